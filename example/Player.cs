// The start: plays the Unity player's part. It builds what the game's two scenes hold, wires the
// fields as the inspector would, runs the player loop and turns typed commands into taps (a call of
// the handler a button is wired to) and trigger hits (a SendMessage with the other collider).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
	/// <summary>
	/// Seconds per frame of the host loop: each command and each step of Wait advances the world by
	/// this much, times Time.timeScale.
	/// </summary>
	public const float frame = 0.1f;
	/// <summary>
	/// Set once in Open and copied into every AdsManager that BuildGarage makes.
	/// </summary>
	public static Market market;
	// The objects of the scene last built that commands reach.
	public static AdsManager ads;
	public static GarageControllerNew garage;
	public static Utils utils;
	/// <summary>
	/// lines follows the value order of CheckpointType, so the start, checkpoint and finishline
	/// commands hit indexes 0, 1 and 2 of it.
	/// </summary>
	public static GameObject[] lines, spheres;
	public static GameObject finish, water, cargoCheck;
	/// <summary>
	/// Line triggers are sent carCollider; the bonus, finish and water triggers are sent bike; the
	/// cargo check is sent cargo.
	/// </summary>
	public static Collider bike, carCollider, cargo;
	public static ToggleControls toggleControls;

	// Each command with the scene it belongs to (null: anywhere).
	static readonly Dictionary<string, (string scene, Action<string> run)> commands = new Dictionary<string, (string, Action<string>)>
	{
		// A command is the first word of a line, and the rest of the line, spaces kept, is its
		// argument; handlers that need none ignore it. The lambdas read garage, lines and the
		// other fields when they run, so they reach the objects of the scene built last.
		["next"] = ("Garage", a => Tap(garage.nextBtn, garage.OnBtnNext)),
		["prev"] = ("Garage", a => Tap(garage.prevBtn, garage.OnBtnPrev)),
		["buy"] = ("Garage", a => Tap(garage.buyBtn, garage.OnBtnBuy)),
		["select"] = ("Garage", a => Tap(garage.selectBtn, garage.OnBtnSelect)),
		["coins"] = ("Garage", a => garage.OnBtnFreeCoinsOk()),
		["play"] = ("Garage", a => utils.LoadScene("Level")),
		["start"] = ("Level", a => lines[0].SendMessage("OnTriggerEnter", carCollider)),
		["checkpoint"] = ("Level", a => lines[1].SendMessage("OnTriggerEnter", carCollider)),
		["finishline"] = ("Level", a => lines[2].SendMessage("OnTriggerEnter", carCollider)),
		["bonus"] = ("Level", a => spheres[int.Parse(a)].SendMessage("OnTriggerStay", bike)),
		["finish"] = ("Level", a => finish.SendMessage("OnTriggerEnter", bike)),
		["water"] = ("Level", a => water.SendMessage("OnTriggerEnter", bike)),
		["cargo"] = ("Level", a => cargoCheck.SendMessage("OnTriggerExit", cargo)),
		["controls"] = ("Level", a => toggleControls.OnSelectControls(int.Parse(a))),
		["restart"] = ("Level", a => utils.Restart()),
		["garage"] = ("Level", a => utils.LoadScene("Garage")),
		["ads"] = ("Level", a => utils.ShowAds()),
		["rate"] = (null, a => utils.RateGame()),
		["url"] = (null, a => utils.OpenUrl(a)),
		["wait"] = (null, a => Wait(float.Parse(a))),
		["quit"] = (null, a => utils.Quit()),
	};

	/// <summary>
	/// Reads commands from standard input until the input ends or the game quits. An optional first
	/// argument names the Market; a name that is not one throws before anything runs.
	/// </summary>
	static void Main(string[] args)
	{
		// Loaded before Open, so the garage's first frame already reads the saved prefs.
		PlayerPrefs.Keep("PlayerPrefs.txt");
		var running = true;
		// Quitting only flips this flag, so the loop ends after the current command and its frame.
		Application.quitting += () => running = false;
		Open(args.Length > 0 ? Enum.Parse<Market>(args[0]) : Market.GooglePlay);
		// This first frame runs Awake, OnEnable and Start of the garage's behaviours before any
		// command arrives.
		Host.Frame(frame);
		string line;
		while (running && (line = Console.ReadLine()) != null)
			Run(line);
	}

	// Launch: the garage opens first; frames have not run yet.
	public static void Open(Market storeMarket)
	{
		market = storeMarket;
		Application.identifier = "com.example.bikes";
		Advertisement.gameId = "1000000";
		// Must be set before LoadScene, which destroys the objects not kept and then calls it to
		// fill the new scene.
		Host.buildScene = Build;
		SceneManager.LoadScene("Garage");
	}

	// One command, then one frame.
	public static void Run(string line)
	{
		// Split keeps at most two parts: "bonus 1" gives "bonus" and "1", and a blank line gives a
		// single empty word, which is an unknown command.
		var words = line.Trim().Split(' ', 2);
		try
		{
			// The scene check compares with the name LoadScene set last, so "start" typed in the
			// garage only prints a message.
			if (!commands.TryGetValue(words[0], out var command))
				Console.WriteLine("Unknown command: " + line);
			else if (command.scene != null && command.scene != SceneManager.GetActiveScene().name)
				Console.WriteLine(words[0] + " is for the " + command.scene + " scene");
			else
				command.run(words.Length > 1 ? words[1] : "");
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			// A missing or non-numeric number (FormatException) or a bonus index past the two
			// spheres (IndexOutOfRangeException) lands here; any other exception still ends the
			// program.
			Console.WriteLine("Bad argument: " + line);
		}
		// Every line, even an unknown or refused one, advances one frame, so Update and the Invoke
		// timers keep running between commands.
		Host.Frame(frame);
	}

	/// <summary>
	/// Counts real frames, not game time: Host.Frame scales each one by Time.timeScale, so at a
	/// scale of 0.01, Wait(30) moves game time about 0.3 seconds. Wait(0.25f) runs three frames, at
	/// 0, 0.1 and 0.2.
	/// </summary>
	public static void Wait(float seconds)
	{
		for (float time = 0; time < seconds; time += frame)
			Host.Frame(frame);
	}

	// A hidden or switched-off button takes no tap.
	static void Tap(GameObject button, Action handler)
	{
		// The object and its parents must be active and Button.interactable must be true; the
		// handler is then called directly, as the button's click would call it.
		if (button.activeInHierarchy && button.GetComponent<Button>().interactable)
			handler();
		else
			Console.WriteLine(button.name + " can't be tapped");
	}

	/// <summary>
	/// Objects start active unless told otherwise; inactive ones still get their components, which
	/// the host wakes on the next frame.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		gameObject.SetActive(active);
		return gameObject;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

	/// <summary>
	/// Called by SceneManager.LoadScene after the old objects are gone. Each scene also gets a coin
	/// text and a Utils, so utils is reassigned on every build.
	/// </summary>
	static void Build(string scene)
	{
		if (scene == "Garage")
			BuildGarage();
		else
			BuildLevel();
		// The money component shares the Coins object with its Text; none of its fields is set
		// here.
		Add<Text>("Coins").gameObject.AddComponent<PlayerMoneyNew>();
		utils = Add<Utils>("Utils");
	}

	static void BuildGarage()
	{
		// A garage opened again builds a second AdsManager, which destroys itself.
		ads = Add<AdsManager>("AdsManager");
		// The nine AdColony ids come in threes: an app id, an interstitial zone and a rewarded
		// zone per store. They are set before the first frame, so the AdsManager's Awake and Start
		// already see them.
		ads.market = market;
		ads.adcolonyAppId_GP = "app_gp";
		ads.adcolonyZone_GP = "interstitial_gp";
		ads.adcolonyZoneV4VC_GP = "rewarded_gp";
		ads.adcolonyAppId_Am = "app_am";
		ads.adcolonyZone_Am = "interstitial_am";
		ads.adcolonyZoneV4VC_Am = "rewarded_am";
		ads.adcolonyAppId_ios = "app_ios";
		ads.adcolonyZone_ios = "interstitial_ios";
		ads.adcolonyZoneV4VC_ios = "rewarded_ios";
		ads.delayBetweenAds = 30;
		// The stub grants a reward only for zones in this set; the union adds nothing new when the
		// garage is built again.
		AdColony.Ads.rewardedZones.UnionWith(new[] { "rewarded_gp", "rewarded_am", "rewarded_ios" });

		garage = Add<GarageControllerNew>("Garage");
		// Bikes and prices pair by index: bike 0 is free, bike 1 costs 1000 and bike 2 costs 2500.
		garage.cars = new[] { Make("Bike 0"), Make("Bike 1"), Make("Bike 2") };
		garage.price = new[] { 0, 1000, 2500 };
		garage.prevBtn = Add<Button>("Prev").gameObject;
		garage.nextBtn = Add<Button>("Next").gameObject;
		garage.buyBtn = Add<Button>("Buy").gameObject;
		garage.selectBtn = Add<Button>("Select").gameObject;
		garage.selectTxt = Make("Selected");
		// The Text sits under its own panel object; the garage is given the Text's object, not the
		// panel.
		garage.priceTxt = Add<Text>("Price", Make("Price Panel").transform).gameObject;
		Add<AmazonSwitcher>("Store Button");
		// Two store buttons that differ only in isAmazon.
		Add<AmazonSwitcher>("Amazon Store Button").isAmazon = true;
	}

	static void BuildLevel()
	{
		var gameController = Add<GameController>("MAIN");
		// Timer must share this object, because GameController's Start fetches it with
		// GetComponent.
		gameController.gameObject.tag = "MAIN";
		gameController.gameObject.AddComponent<Timer>();
		// Starts hidden; Water gets this same object, so both ways of losing show one screen.
		gameController.loseGui = Make("Lose Screen", null, false);
		// Panel order follows control types 0 G-sensor, 1 arrows and 2 wheel, which SetControlType
		// uses as indexes.
		gameController.controls = new[] { Make("G-Sensor Controls"), Make("Arrows Controls"), Make("Wheel Controls") };
		Add<Checkpoints>("Checkpoints").checkpointsLabel = Add<Text>("Checkpoints Label");
		lines = Enum.GetValues<CheckpointType>().Select(type =>
		{
			var line = Add<Checkpoint>(type.ToString());
			line.checkpointType = type;
			return line.gameObject;
		}).ToArray();
		// The spheres stand apart on z, at 50 and 120; "bonus 0" and "bonus 1" pick them by this
		// index.
		spheres = new[] { Add<BonusSphere>("Bonus 0").gameObject, Add<BonusSphere>("Bonus 1").gameObject };
		spheres[0].transform.position = new Vector3(0, 0, 50);
		spheres[1].transform.position = new Vector3(0, 0, 120);

		var winMenu = Make("Win Menu", null, false);
		var finishTrigger = Add<Finish>("Finish");
		finishTrigger.winMenu = winMenu;
		finishTrigger.checkpointTxt = Add<Text>("Checkpoints Text", winMenu.transform);
		finishTrigger.timeTxt = Add<Text>("Time Text", winMenu.transform);
		finishTrigger.moneyTxt = Add<Text>("Money Text", winMenu.transform);
		finish = finishTrigger.gameObject;
		var waterTrigger = Add<Water>("Water");
		waterTrigger.loseGui = gameController.loseGui;
		water = waterTrigger.gameObject;

		bike = Add<Collider>("Bike");
		bike.gameObject.tag = "Player";
		// A child of the bike, so it counts as hidden whenever the bike is.
		carCollider = Add<Collider>("Car Collider", bike.transform);
		carCollider.gameObject.tag = "Car Collider";
		cargo = Add<Collider>("Cargo");
		var cargoVolume = Add<CheckingCargo>("Cargo Check");
		cargoVolume.cargo = cargo.gameObject;
		cargoCheck = cargoVolume.gameObject;
		var rearCamera = Add<RearLookAt>("Rear Camera");
		rearCamera.target = bike.transform;
		// Five units behind the bike along z.
		rearCamera.transform.localPosition = new Vector3(0, 0, -5);

		// The toggles are handed over as objects; their Toggle components carry isOn.
		toggleControls = Add<ToggleControls>("Toggle Controls");
		toggleControls.toggleGSensor = Add<Toggle>("G-Sensor Toggle").gameObject;
		toggleControls.toggleArrows = Add<Toggle>("Arrows Toggle").gameObject;
		toggleControls.toggleWheel = Add<Toggle>("Wheel Toggle").gameObject;
	}
}
