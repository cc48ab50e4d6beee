using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

/// <summary>
/// This class controls the garage game object. Handle the behaviour of buttons and so on.
/// </summary>
public class GarageControllerNew : MonoBehaviour {

	/// <summary>
	/// cars array
	/// </summary>
	public GameObject[] cars;

	/// <summary>
	/// prices array for each car
	/// </summary>
	public int[] price;

	/// <summary>
	/// The prev button.
	/// </summary>
	public GameObject prevBtn;

	/// <summary>
	/// The next button.
	/// </summary>
	public GameObject nextBtn;

	/// <summary>
	/// The buy button.
	/// </summary>
	public GameObject buyBtn;

	/// <summary>
	/// The select button.
	/// </summary>
	public GameObject selectBtn;

	/// <summary>
	/// The select text.
	/// </summary>
	public GameObject selectTxt;

	/// <summary>
	/// The price text.
	/// </summary>
	public GameObject priceTxt;

	/// <summary>
	/// The index of the current car.
	/// </summary>
	private int currentCarIndex;

	/// <summary>
	/// The index of the car.
	/// </summary>
	private int selectedCarIndex;

	// Use this for initialization
	void Start () {

		// Car 0 is marked owned on every start, so the first vehicle never shows a buy button.
		PlayerPrefs.SetInt ("Car0", 1);

		// The key "Car" holds the chosen index; ownership uses "Car" plus an index, such as
		// "Car3". The saved index must lie inside cars or ShowCar throws.
		selectedCarIndex = PlayerPrefs.GetInt ( "Car", 0);
		currentCarIndex = selectedCarIndex;

		ShowCar();
	}


	/// <summary>
	/// Ons the button next.
	/// </summary>
	public void OnBtnNext() {
		currentCarIndex ++;
		ShowCar();
	}

	/// <summary>
	/// Ons the button previous.
	/// </summary>
	public void OnBtnPrev() {
		currentCarIndex --;
		ShowCar();
	}

	/// <summary>
	/// Ons the button buy.
	/// </summary>
	public void OnBtnBuy() {
		PlayerMoneyNew moneyController = GameObject.FindObjectOfType<PlayerMoneyNew> ();
		if (!moneyController)
			return;

		// Equal money is enough, and price needs one entry per car.
		if (price [currentCarIndex] <= moneyController.GetMoney ()) {
			//We have money

			//buy it
			moneyController.AddMoney(-(price[currentCarIndex]));
			// The ownership flag is saved before OnBtnSelect so its refresh shows the bike as
			// owned.
			PlayerPrefs.SetInt("Car" + currentCarIndex, 1 );
			Analytics.CustomEvent("Bike_" + currentCarIndex + "_buyed");
			//select it
			OnBtnSelect();
			
		}
	}

	/// <summary>
	/// The index to show the car.
	/// </summary>
	void ShowCar() {
		foreach (GameObject car in cars ) {
			car.SetActive(false);
		}

		cars[currentCarIndex].SetActive(true);


		// Disabling prev at 0 and next at the last index keeps currentCarIndex inside cars.
		prevBtn.GetComponent<Button> ().interactable = ( currentCarIndex == 0) ? false : true;
		nextBtn.GetComponent<Button> ().interactable = ( currentCarIndex == cars.Length -1) ? false : true;

		RefreshGui ();
	}

	/// <summary>
	/// Ons the button select.
	/// </summary>
	public void OnBtnSelect() {
		//The player selected this car
		selectedCarIndex = currentCarIndex;
		PlayerPrefs.SetInt ( "Car", selectedCarIndex);
		Analytics.CustomEvent("Bike_" + currentCarIndex + "_selected");

		RefreshGui ();
	}

	/// <summary>
	/// Refreshs the GUI.
	/// </summary>
	void RefreshGui(){
		if ( PlayerPrefs.GetInt ("Car" + currentCarIndex, 0) == 0 ) {
			//we can buy this car
			buyBtn.SetActive(true);
			priceTxt.GetComponent<Text> ().text = price[currentCarIndex].ToString();
			// The parent is hidden with the price so the whole price panel disappears.
			priceTxt.transform.parent.gameObject.SetActive( true);

			selectTxt.SetActive(false);
			selectBtn.SetActive(false);
		}else{
			buyBtn.SetActive(false);
			priceTxt.transform.parent.gameObject.SetActive( false);
			// This compares against the saved choice, not selectedCarIndex.
			if ( PlayerPrefs.GetInt ( "Car", 0) == currentCarIndex){
				//we have selected this car
				selectTxt.SetActive(true);
				selectBtn.SetActive(false);
			}else{
				//we didn't select this car yet
				selectTxt.SetActive(false);
				selectBtn.SetActive(true);

			}
		}
	}

	/// <summary>
	/// Ons the button free coins.
	/// </summary>
	public void OnBtnFreeCoins() {
	}

	/// <summary>
	/// Ons the button free coins ok.
	/// </summary>
	public void OnBtnFreeCoinsOk() {
		//Show the ads
		if (AdsManager.Instance) {
			AdsManager.Instance.ShowAdsReward ();
		}

		Analytics.CustomEvent("OnBtnFreeCoinsOk");

	}

	/// <summary>
	/// This method is called when the ads is watched
	/// and grants a reward
	/// </summary>
	public void Reward() {
		PlayerMoneyNew moneyController = GameObject.FindObjectOfType<PlayerMoneyNew> ();
		// Each watched reward adds a fixed 500 coins.
		moneyController.AddMoney (500);
		Analytics.CustomEvent("Reward_granted");
	}
	
}
