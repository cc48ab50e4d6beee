/*
 * Ends a level when the player enters the finish trigger. It shows the win menu with checkpoint
 * count, time and reward, pays coins, pauses time, requests an interstitial and unlocks the next
 * sector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class Finish : MonoBehaviour
{
	public GameObject winMenu;
	
	public Text checkpointTxt;
	public Text timeTxt;
	public Text moneyTxt;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			gameObject.SetActive(false);
			winMenu . SetActive(true);
			
			checkpointTxt.text = "Checkpoints :   " + FindObjectOfType<Checkpoints>().checkpointsAmount.ToString();
			timeTxt.text = "Time :   " + FindObjectOfType<Timer>().GetFormatTime();
			
			//Save Money
			PlayerMoneyNew playerMoney = FindObjectOfType<PlayerMoneyNew>();
			// The reward scales with the current sector: sector 0 pays 500 and sector 2 pays 1500.
			playerMoney.AddMoney(500 * (PlayerPrefs.GetInt("Sector", 0) + 1));
			moneyTxt.text = "Money :   " + 500*(PlayerPrefs.GetInt("Sector", 0) + 1) + "   coins";
			
			//Stop Time
			Time.timeScale = 0;
			
			//Ads
			if(AdsManager.Instance)
			{
				// ShowAds runs after timeScale is set to 0, so the interstitial countdown is
				// frozen at whatever value it has here.
				AdsManager.Instance.ShowAds();
			}
			
			//Unity Analytics
			Analytics.CustomEvent("Level_" + PlayerPrefs.GetInt("Sector", 0) + "_completed");
			// LastSector only grows, so replaying an earlier sector never lowers it.
			if(PlayerPrefs.GetInt("Sector", 0) + 1 > PlayerPrefs.GetInt("LastSector", 0))
			{
				PlayerPrefs.SetInt("LastSector",PlayerPrefs.GetInt("Sector", 0) + 1);
			}
		}
	}
}
