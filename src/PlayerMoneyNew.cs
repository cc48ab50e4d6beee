/*
 * Keeps the coin balance in PlayerPrefs under Money and, after each change, rewrites a Text on the
 * same object if one exists.
 */
using UnityEngine;

public class PlayerMoneyNew : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Refresh();
	}
	
	public void Refresh()
	{
		if(GetComponent<UnityEngine.UI.Text>())
		{
			GetComponent<UnityEngine.UI.Text>().text = GetMoney().ToString();
		}
	}
	
	public void AddMoney(int amount)
	{	
		PlayerPrefs.SetInt("Money", GetMoney() + amount);
		Refresh();
	}
	
	public int GetMoney()
	{
		return PlayerPrefs.GetInt("Money", 0); 
	}
}
