/*
 * xUnit tests that drive the game through Player, both by its typed commands and by direct calls.
 * They judge it by PlayerPrefs, by which objects are active and by the lines the stubs print. The
 * state they touch is static: the Host's objects and timers, PlayerPrefs, the ad stubs' events and
 * caches, Time and Console.Out. That is why the constructor resets the world, the prefs and
 * AdColony, and why the assembly turns test parallelization off. A test opens a scene, advances
 * frames with Player.Run and Player.Wait, and checks the screen with Printed, PrintedInOrder and
 * AdsShown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and empty PlayerPrefs, builds the scenes as example/ does,
// and reads the screen from standard output.
public class GameTests
{
	/// <summary>
	/// Collects all Console output of the test; Debug.LogError writes to Console.Error, so its
	/// lines never land here.
	/// </summary>
	readonly StringWriter screen = new StringWriter();

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test. Host.Clear runs
	/// before SetOut, so OnDisable output of the old objects stays out of this test's screen.
	/// </summary>
	public GameTests()
	{
		Host.Clear();
		PlayerPrefs.DeleteAll();
		AdColony.Ads.Reset();
		Console.SetOut(screen);
	}

	/// <summary>
	/// delayBetweenAds is set after Open has built the garage but before its first frame, so the
	/// AdsManager wakes up with it. A Level test reaches the level through the play command, from
	/// the garage, as a player would.
	/// </summary>
	static void Open(string scene, Market market = Market.GooglePlay, float delayBetweenAds = 30)
	{
		Player.Open(market);
		Player.ads.delayBetweenAds = delayBetweenAds;
		Host.Frame(Player.frame);
		if (scene == "Level")
			Player.Run("play");
	}

	/// <summary>
	/// Matches whole lines only: "Fail" does not match a line that merely contains it.
	/// </summary>
	bool Printed(string line) => screen.ToString().Split(Environment.NewLine).Contains(line);

	/// <summary>
	/// Each search starts where the previous text was found, so the texts must appear in the given
	/// order; two equal texts may match the same spot.
	/// </summary>
	void PrintedInOrder(params string[] texts)
	{
		var at = 0;
		foreach (var text in texts)
		{
			at = screen.ToString().IndexOf(text, at);
			Assert.True(at >= 0, text + " is not printed in order");
		}
	}

	/// <summary>
	/// Counts the lines that start with one of the prefixes the ad stubs print when they show an
	/// ad.
	/// </summary>
	int AdsShown() => Regex.Matches(screen.ToString(), "^(AdColony|Chartboost|Unity Ads):", RegexOptions.Multiline).Count;

	/// <summary>
	/// False if the object or any of its parents is inactive.
	/// </summary>
	static bool Shown(GameObject gameObject) => gameObject.activeInHierarchy;

	[Fact]
	public void Garage_buys_and_selects_bikes_with_coins()
	{
		// Bike 1 is selected and owned, with 1000 coins; the first frame is expected to mark bike
		// 0 as owned as well.
		PlayerPrefs.SetInt("Car", 1);
		PlayerPrefs.SetInt("Car1", 1);
		PlayerPrefs.SetInt("Money", 1000);
		Open("Garage");
		var garage = Player.garage;
		Assert.Equal(1, PlayerPrefs.GetInt("Car0"));
		Assert.True(Shown(garage.cars[1]) && Shown(garage.selectTxt));
		Player.Run("prev");
		Assert.True(Shown(garage.cars[0]) && Shown(garage.selectBtn) && !Shown(garage.buyBtn));
		Assert.False(garage.prevBtn.GetComponent<Button>().interactable);
		Player.Run("next");
		Player.Run("next");
		Assert.False(garage.nextBtn.GetComponent<Button>().interactable);
		Assert.True(Shown(garage.buyBtn) && Shown(garage.priceTxt));
		Assert.Equal("2500", garage.priceTxt.GetComponent<Text>().text);
		// The price of 2500 is more than the 1000 held, so nothing changes. After AddMoney(1500),
		// the same tap spends exactly 2500, leaves 0 and selects bike 2.
		Player.Run("buy");
		Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("Car2"));
		GameObject.FindObjectOfType<PlayerMoneyNew>().AddMoney(1500);
		Player.Run("buy");
		Assert.Equal(0, PlayerPrefs.GetInt("Money"));
		Assert.Equal(1, PlayerPrefs.GetInt("Car2"));
		Assert.Equal(2, PlayerPrefs.GetInt("Car"));
		Assert.True(Shown(garage.selectTxt) && !Shown(garage.buyBtn) && !Shown(garage.priceTxt));
		Player.Run("prev");
		Player.Run("prev");
		Player.Run("select");
		Assert.Equal(0, PlayerPrefs.GetInt("Car"));
		Assert.True(Shown(garage.selectTxt) && !Shown(garage.selectBtn));
	}

	[Fact]
	public void Coins_live_in_Money_and_show_on_their_text()
	{
		PlayerPrefs.SetInt("Money", 700);
		Open("Garage");
		var money = GameObject.FindObjectOfType<PlayerMoneyNew>();
		Assert.Equal("700", money.GetComponent<Text>().text);
		money.AddMoney(-200);
		Assert.Equal(500, PlayerPrefs.GetInt("Money"));
		Assert.Equal("500", money.GetComponent<Text>().text);
	}

	[Fact]
	public void Rewarded_videos_pay_500_coins_network_by_network()
	{
		Open("Garage");
		// Each rewarded video pays 500, so three taps give 1500, one network after the other.
		Player.Run("coins");
		Player.Run("coins");
		Player.Run("coins");
		Assert.Equal(1500, PlayerPrefs.GetInt("Money"));
		PrintedInOrder("AdColony: rewarded_gp", "Chartboost: rewarded video", "Unity Ads: rewardedVideo");
	}

	[Fact]
	public void Interstitials_wait_the_delay_and_take_turns()
	{
		// Of the five ads calls, only three are expected to show an ad, one per network in turn.
		// The call right after opening and the one right after a shown ad fall inside the
		// 30-second delay.
		Open("Level", Market.AppStore);
		var first = AdsManager.Instance;
		Player.Run("ads");
		Player.Wait(30);
		Player.Run("ads");
		Player.Run("ads");
		Player.Wait(30);
		Player.Run("ads");
		Player.Wait(30);
		Player.Run("ads");
		Assert.Equal(3, AdsShown());
		PrintedInOrder("AdColony: interstitial_ios", "Chartboost: interstitial", "Unity Ads: video");
		// The new garage's AdsManager destroys itself, so Player.ads turns false while Instance
		// still refers to the first one.
		Player.Run("garage");
		Assert.False(Player.ads);
		Assert.Same(first, AdsManager.Instance);
	}

	[Fact]
	public void Interstitials_pass_networks_with_no_ad_and_fail_with_none()
	{
		// Changed before the first frame: with no Amazon AdColony app id and no delay, both calls
		// are expected to fall through to Chartboost.
		Player.Open(Market.Amazon);
		Player.ads.adcolonyAppId_Am = "";
		Player.ads.delayBetweenAds = 0;
		Host.Frame(Player.frame);
		Player.utils.ShowAds();
		Player.utils.ShowAds();
		Assert.Equal(2, Regex.Matches(screen.ToString(), "Chartboost: interstitial").Count);
		Assert.Equal(2, AdsShown());
		// Chartboost's cache is static and outlives each test; emptying it is expected to leave
		// ShowAds with no ad, so it prints Fail.
		Chartboost.interstitials.Clear();
		Player.utils.ShowAds();
		Assert.True(Printed("Fail"));
	}

	[Theory]
	[InlineData(Market.GooglePlay, true, false)]
	[InlineData(Market.Amazon, true, true)]
	[InlineData(Market.Amazon, false, false)]
	public void Store_buttons_follow_the_market(Market market, bool withAdsManager, bool amazon)
	{
		Player.Open(market);
		// Destroyed before its first frame, so this AdsManager never wakes; Amazon is then
		// expected to get the same buttons as Google Play.
		if (!withAdsManager)
			UnityEngine.Object.DestroyImmediate(Player.ads.gameObject);
		Host.Frame(Player.frame);
		Assert.Equal(amazon, Printed("Store Button hidden"));
		Assert.Equal(!amazon, Printed("Amazon Store Button hidden"));
	}

	[Fact]
	public void Race_lines_run_the_timer_once()
	{
		Open("Level");
		var timer = GameObject.FindObjectOfType<Timer>();
		// The bike is tagged Player, not Car Collider, so the start line is expected to ignore it
		// and the timer stays at 00:00.
		Player.lines[0].SendMessage("OnTriggerEnter", Player.bike);
		Player.Wait(5);
		Assert.Equal("00:00", timer.GetFormatTime());
		Player.Run("start");
		// 75 seconds of frames at scale 1 give 01:15. The second checkpoint, one frame later,
		// would print the same time, so a single match shows it was not logged again.
		Player.Wait(75);
		Player.Run("checkpoint");
		Player.Run("checkpoint");
		Assert.Single(Regex.Matches(screen.ToString(), "Checkpoint :   01:15"));
		Player.Run("finishline");
		// Crossing the start again after the finish is expected not to restart the timer: ten more
		// seconds leave it at 01:15.
		Player.Run("start");
		Player.Wait(10);
		Assert.Equal("01:15", timer.GetFormatTime());
	}

	[Fact]
	public void Bonus_sphere_counts_once_and_moves_the_save_point()
	{
		Open("Level");
		// Sent the car collider rather than the bike, the sphere stays shown.
		Player.spheres[1].SendMessage("OnTriggerStay", Player.carCollider);
		Assert.True(Shown(Player.spheres[1]));
		Player.Run("bonus 1");
		// Two hits on the same sphere count once, so the label reads 1.
		Player.Run("bonus 1");
		var checkpoints = GameObject.FindObjectOfType<Checkpoints>();
		Assert.False(Shown(Player.spheres[1]));
		Assert.Equal("1", checkpoints.checkpointsLabel.text);
		Assert.Equal((0f, 1f, 120f), (checkpoints.savePointPos.x, checkpoints.savePointPos.y, checkpoints.savePointPos.z));
	}

	[Theory]
	[InlineData(0, 2)]
	[InlineData(5, 5)]
	public void Finish_pays_by_sector_and_raises_LastSector(int lastSector, int expectedLastSector)
	{
		// With Sector 1, the finish is expected to raise LastSector from 0 to 2 but to leave 5
		// alone, so it only ever grows.
		PlayerPrefs.SetInt("Sector", 1);
		PlayerPrefs.SetInt("LastSector", lastSector);
		Open("Level", Market.GooglePlay, 0);
		Player.Run("bonus 0");
		Player.Run("finish");
		// A second finish pays nothing more, so Money stays at 1000; a delay of 0 lets the
		// interstitial show at once.
		Player.Run("finish");
		Assert.True(Printed("Win Menu shown"));
		Assert.True(Printed("Checkpoints Text: Checkpoints :   1"));
		Assert.True(Printed("Time Text: Time :   00:00"));
		Assert.True(Printed("Money Text: Money :   1000   coins"));
		Assert.Equal(1000, PlayerPrefs.GetInt("Money"));
		Assert.Equal(0, Time.timeScale);
		PrintedInOrder("AdColony: interstitial_gp", "Analytics: Level_1_completed");
		Assert.Equal(expectedLastSector, PlayerPrefs.GetInt("LastSector"));
	}

	[Fact]
	public void Water_loses_the_level()
	{
		Open("Level", Market.GooglePlay, 0);
		Player.Run("water");
		Assert.True(Shown(GameObject.FindObjectOfType<GameController>().loseGui));
		// Losing slows time to a hundredth rather than stopping it, unlike the win, which sets the
		// scale to 0.
		Assert.Equal(0.01f, Time.timeScale);
		PrintedInOrder("AdColony: interstitial_gp", "Analytics: Water_Falling");
	}

	[Fact]
	public void Losing_the_cargo_loses_the_level()
	{
		Open("Level", Market.GooglePlay, 0);
		var loseGui = GameObject.FindObjectOfType<GameController>().loseGui;
		// Only the cargo leaving the volume counts; the bike leaving it does not.
		Player.cargoCheck.SendMessage("OnTriggerExit", Player.bike);
		Assert.False(Shown(loseGui));
		Player.Run("cargo");
		Assert.True(Shown(loseGui));
		Assert.Equal(0.01f, Time.timeScale);
		Assert.True(Printed("AdColony: interstitial_gp"));
	}

	[Theory]
	[InlineData(2, 2)]
	[InlineData(7, 0)]
	public void Saved_control_type_turns_its_toggle_on(int saved, int expected)
	{
		PlayerPrefs.SetInt("ControlType", saved);
		Open("Level");
		var controls = Player.toggleControls;
		var toggles = new[] { controls.toggleGSensor, controls.toggleArrows, controls.toggleWheel };
		Assert.Equal(new[] { expected }, Enumerable.Range(0, 3).Where(i => toggles[i].GetComponent<Toggle>().isOn));
	}

	[Fact]
	public void Chosen_controls_are_saved_and_shown_half_a_second_later()
	{
		Open("Level");
		var panels = GameObject.FindObjectOfType<GameController>().controls;
		// The choice is saved at once, but its panel shows only after half a second of frames.
		Player.Run("controls 1");
		Assert.Equal(1, PlayerPrefs.GetInt("ControlType"));
		Assert.False(Shown(panels[1]));
		Player.Wait(0.5f);
		Assert.Equal(new[] { false, true, false }, panels.Select(Shown));
		// An out-of-range choice is expected to save 0.
		Player.Run("controls 5");
		Assert.Equal(0, PlayerPrefs.GetInt("ControlType"));
	}

	[Fact]
	public void Rear_camera_looks_from_the_bike_through_itself()
	{
		Open("Level");
		var rotation = GameObject.FindObjectOfType<RearLookAt>().transform.localRotation;
		// The camera sits 5 units behind the bike, so it is expected to face along -z, away from
		// the bike. That is a half turn about Y: y is ±1 and w is 0.
		Assert.Equal(1, Math.Abs(rotation.y), 5);
		Assert.Equal(0, rotation.w, 5);
	}

	[Fact]
	public void Utils_load_scenes_with_time_running()
	{
		Open("Level");
		Player.utils.SetTimeScale(0);
		// Restart is expected to set the time scale back to 1 before reloading.
		Player.Run("restart");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Player.utils.SetTimeScale(0);
		Player.utils.LoadSceneDelay("Garage");
		// The stub's timers run on scaled time, which was set to 0, yet the scene is expected to
		// change between 2.8 and 3.1 seconds of frames.
		Player.Wait(2.8f);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Player.Wait(0.3f);
		Assert.Equal("Garage", SceneManager.GetActiveScene().name);
		Player.utils.SetTimeScale(0);
		Player.Run("play");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void Utils_open_addresses_send_events_and_quit()
	{
		var quit = false;
		Application.quitting += () => quit = true;
		Open("Garage");
		Player.Run("rate");
		Player.Run("url https://example.com");
		Player.utils.Analytics("Menu_opened");
		Player.Run("quit");
		// The rating address is built from Application.identifier, which Open set.
		PrintedInOrder("Open https://play.google.com/store/apps/details?id=com.example.bikes", "Open https://example.com", "Analytics: Menu_opened");
		Assert.True(quit);
	}

	[Fact]
	public void Md5Sum_hashes_text_and_salt()
	{
		// Expected digits from md5sum of "helloYOUR_SALT_1" and "helloYOUR_SALT_2".
		Assert.Equal("f0d265a9e8fe5dac2e4a1702993e510c", Utilities.Md5Sum("hello", 0));
		Assert.Equal("ec197904970e630e041b3b7661066e91", Utilities.Md5Sum("hello", 7));
	}
}
