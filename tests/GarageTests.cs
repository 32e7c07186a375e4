/*
 * Tests for the garage screen, GuiCarSelection, run against a scene that Garage builds from plain
 * GameObjects. Each test seeds the Store and Configuration singletons before it calls Garage,
 * because the screen reads the coins, owned bikes, upgrade levels and selected index when it
 * builds. The tests then tap buttons by collider name or press Escape. They check labels, which
 * objects are active, the store's counts, the stored configuration and the loaded scene.
 */
using System.Linq;
using Market;
using UnityEngine;
using Xunit;

public class GarageTests : World
{
	/// <summary>
	/// The buy panel. The Buy button is created under it, so it is hidden together with the panel.
	/// </summary>
	private GameObject buy;
	/// <summary>
	/// For each level bar, its Level, Max and Next transforms in that order. Bar reads their x
	/// scales back.
	/// </summary>
	private readonly Transform[][] bars = new Transform[3][];

	// The garage scene: GUI Camera with the buttons GuiCarSelection names, the bikes, Base, the confirm prefab.
	private void Garage(float coins = 0)
	{
		// Coins are given before the screen exists, so its first money label already shows them.
		// The default of 0 leaves the balance unchanged.
		Store.Instance.Give(Store.Instance.FindCoin(), coins);
		// Children of this inactive holder stay inactive, so the confirm dialog built under it is
		// a template, not a live dialog.
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		RoundScene.PrefabsList(holder);
		new GameObject("IxviRo").AddComponent<AlbeTix.IxviRo.IxviRo>();
		GameObject confirm = RoundScene.Child(holder, "GuiConfirm");
		RoundScene.Button(confirm, "Button_Yes", "btn_confirm_yes");
		RoundScene.Button(confirm, "Button_No", "btn_confirm_no");
		GameObject gui = new GameObject("GUI Camera");
		gui.AddComponent<Camera>();
		buy = RoundScene.Child(gui, "Ob_buy");
		GameObject area = RoundScene.Child(gui, "Area");
		// The rotation area is raised to y = 50 and given a 200-wide collider, which the drag test
		// touches.
		area.transform.localPosition = new Vector3(0, 50, 0);
		RoundScene.Add<BoxCollider>(RoundScene.Child(area, "area_rotation"), "size", new Vector3(200, 10, 1));
		GameObject play = RoundScene.Button(gui, "Button_Play", "btn_play");
		GameObject engine = RoundScene.Button(gui, "Button_Engine", "btn_buyupgradeEngine");
		GameObject handling = RoundScene.Button(gui, "Button_Handling", "btn_buyupgradeHandling");
		GameObject brake = RoundScene.Button(gui, "Button_Brake", "btn_buyupgradeBrake");
		// Each bar's Level, Max and Next transforms go both into its LevelBar fields and into
		// bars, so the tests read the same objects the component scales. Bar 0 is speed, 1 is
		// handling and 2 is brake, matching the _levelSpeed, _levelHandling and _levelBrake pairs
		// below.
		var levels = new LevelBar[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject bar = RoundScene.Child(gui, "Bar" + i);
			bars[i] = new[] { "Level", "Max", "Next" }.Select(part => RoundScene.Child(bar, part).transform).ToArray();
			levels[i] = RoundScene.Add<LevelBar>(bar, "_barLevel", bars[i][0], "_barMax", bars[i][1], "_barNext", bars[i][2]);
		}
		// Fields are set as name and value pairs. play, engine, handling and brake each fill two
		// fields, so both names refer to the same button. A LayerMask of -1 has every bit set, so
		// every layer is included.
		RoundScene.Add<GuiCarSelection>(gui, "Layer", (LayerMask)(-1), "btn_play", play, "Ob_buy", buy,
			"btn_buy", RoundScene.Button(buy, "Button_Buy", "btn_buy"), "btn_engine", engine, "btn_handling", handling, "btn_brake", brake,
			"GuiConfirmPrefab", confirm, "LabelMoney", Label(gui, "LabelMoney"), "LabelCarPrice", Label(buy, "LabelCarPrice"),
			"LabelUpgradeEnginePrice", Label(gui, "LabelEngine"), "LabelUpgradeBrakePrice", Label(gui, "LabelBrake"),
			"LabelUpgradeHandlingPrice", Label(gui, "LabelHandling"), "_levelSpeed", levels[0], "_levelHandling", levels[1],
			"_levelBrake", levels[2], "_base", new GameObject("Base").transform, "_button_Back", RoundScene.Button(gui, "Button_Back", "btn_back"),
			"_button_Store", RoundScene.Button(gui, "Button_Store", "btn_store"), "_button_Play", play,
			"_Button_BuyUpgradeEngine", engine, "_Button_BuyUpgradeHandling", handling, "_Button_BuyUpgradeBrake", brake,
			"_Button_LeftMoto", RoundScene.Button(gui, "Button_LeftMoto", "btn_prevcar"), "_Button_RightMoto", RoundScene.Button(gui, "Button_RightMoto", "btn_nextcar"),
			"_Button_LeftColor", RoundScene.Button(gui, "Button_LeftColor", "btn_prevColor"), "_Button_RightColor", RoundScene.Button(gui, "Button_RightColor", "btn_nextColor"));
		// Advances a tenth of a second of frames, so the screen has started before any assertion
		// runs.
		Frames(0.1f);
	}

	private static TextMesh Label(GameObject parent, string name) => RoundScene.Child(parent, name).AddComponent<TextMesh>();

	/// <summary>
	/// A missing object makes this throw rather than return an empty string.
	/// </summary>
	private static string Text(string label) => GameObject.Find(label).GetComponent<TextMesh>().text;

	private static CarController Bike() => Object.FindObjectOfType<CarController>();

	/// <summary>
	/// GameObject.Find skips inactive objects, so this also works as a visibility check.
	/// </summary>
	private static bool Shown(string name) => GameObject.Find(name) != null;

	// The level, max and next bars' lengths.
	private float[] Bar(int bar) => bars[bar].Select(t => t.localScale.x).ToArray();

	private static void MaxUpgrades(ePlayerCarType type)
	{
		// Giving 1 - Quantity sets the ticket count to exactly one: an unowned bike gets +1 and an
		// owned one gets 0. Each upgrade is then given 3.
		Store.Instance.Give(Store.Instance.FindCarTicket(type), 1 - Store.Instance.FindCarTicket(type).Quantity);
		foreach (eUpgradeType upgrade in new[] { eUpgradeType.Engine, eUpgradeType.Brake, eUpgradeType.Handling })
			Store.Instance.Give(Store.Instance.FindUpgradeTicket(type, upgrade), 3);
	}

	[Fact]
	public void StartShowsTheCoinsAndTheStoredBikeWithoutItsListener()
	{
		// Stored index 3 is expected to bring up CarT100, and 12345 coins are expected to print
		// with a thousands separator.
		Configuration.Instance.setIndexCarSelected(3);
		Garage(12345);
		Assert.Equal("12,345", Text("LabelMoney"));
		Assert.Equal(ePlayerCarType.CarT100, Bike().getCarType());
		Assert.Null(Bike().GetComponent<AudioListener>());
	}

	[Fact]
	public void TheArrowsBrowseTheSevenBikesAndWrap()
	{
		Garage();
		// The query is lazy: ToArray on the next line performs the seven taps in order, and each
		// records the bike then on show. Starting from type 1, they read 2 to 7 and then wrap back
		// to 1.
		var seen = Enumerable.Range(0, 7).Select(_ => { Tap("btn_nextcar"); return (int)Bike().getCarType(); });
		Assert.Equal(new[] { 2, 3, 4, 5, 6, 7, 1 }, seen.ToArray());
		// One step back from the first bike wraps to CarDucati1199.
		Tap("btn_prevcar");
		Assert.Equal(ePlayerCarType.CarDucati1199, Bike().getCarType());
		// After all the browsing, only one object may carry a CarController, so each change must
		// remove the previous bike.
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.GetComponent<CarController>() != null));
	}

	[Fact]
	public void AnOwnedBikeShowsPlayUpgradesAndBars()
	{
		// With 3,000 coins the starting bike is owned, and its 2,000 engine upgrade is affordable.
		// Each bar reads level, max and next: speed is 11, 17 and 13 scaled by 0.6, handling is 6,
		// 9 and 7, and brake is 2, 5 and 3.
		Garage(3000);
		Assert.True(Shown("Button_Play") && Shown("Button_Engine") && !Shown("Ob_buy"));
		Assert.Equal("2,000", Text("LabelEngine"));
		Assert.Equal(new[] { 11 * 0.6f, 17 * 0.6f, 13 * 0.6f }, Bar(0));
		Assert.Equal(new[] { 6f, 9f, 7f }, Bar(1));
		Assert.Equal(new[] { 2f, 5f, 3f }, Bar(2));
		// Engine is raised to level 3 and brake to level 2. Stepping to the next bike and back
		// makes the screen read the new levels.
		Store.Instance.Give(Store.Instance.FindUpgradeTicket(ePlayerCarType.CarXV750, eUpgradeType.Engine), 3);
		Store.Instance.Give(Store.Instance.FindUpgradeTicket(ePlayerCarType.CarXV750, eUpgradeType.Brake), 2);
		Tap("btn_nextcar");
		Tap("btn_prevcar");
		// A maxed engine leaves an empty price label and no button. The brake still shows its
		// 10,000 price, but its button is expected hidden because 3,000 coins do not cover it.
		Assert.Equal("", Text("LabelEngine"));
		Assert.Equal("10,000", Text("LabelBrake"));
		Assert.True(!Shown("Button_Engine") && !Shown("Button_Brake") && Shown("Button_Handling"));
	}

	/// <summary>
	/// 5,000 coins fall short of the 10,000 price and 15,000 cover it. The panel and the price show
	/// either way; only the Buy button depends on the coins.
	/// </summary>
	[Theory]
	[InlineData(5000, false)]
	[InlineData(15000, true)]
	public void ABikeNotOwnedShowsItsPriceAndBuyButtonWhenTheCoinsCoverIt(float coins, bool buyable)
	{
		Garage(coins);
		// The next bike, CarXR600r, starts unowned, so the buy panel shows instead of Play and the
		// upgrades.
		Tap("btn_nextcar");
		Assert.True(Shown("Ob_buy") && !Shown("Button_Play") && !Shown("Button_Engine"));
		Assert.Equal("10,000", Text("LabelCarPrice"));
		Assert.Equal(buyable, Shown("Button_Buy"));
	}

	[Theory]
	[InlineData("btn_confirm_yes")]
	[InlineData("btn_confirm_no")]
	public void BuyingABikeGoesThroughOneConfirmDialog(string answer)
	{
		Garage(15000);
		Tap("btn_nextcar");
		Tap("btn_buy");
		// FindGameObjectsWithTag returns only active objects, so the inactive template is not
		// counted and exactly one live dialog must exist.
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "Button_Yes"));
		Tap(answer);
		bool yes = answer == "btn_confirm_yes";
		// Either answer closes the dialog. Yes spends 10,000 of 15,000, leaving 5,000; it grants
		// the bike ticket, shows Play and logs the purchase event. No leaves everything as it was.
		Assert.Null(GameObject.Find("Button_Yes"));
		Assert.Equal(yes ? 5000 : 15000, Store.Instance.FindCoin().Stock);
		Assert.Equal(yes ? 1 : 0, Store.Instance.FindCarTicket(ePlayerCarType.CarXR600r).Quantity);
		Assert.Equal(yes ? "5,000" : "15,000", Text("LabelMoney"));
		Assert.Equal(yes, Shown("Button_Play"));
		Assert.Equal(yes, Said("SaveEvent(CarSelection, CompraMoto, CarXR600r, CarXR600r)"));
	}

	[Fact]
	public void UpgradesAreBoughtThroughTheirButtonsUpToLevelThree()
	{
		// 100,000 coins cover all nine purchases: three levels of each of three upgrades, each
		// confirmed with Yes.
		Garage(100000);
		foreach (string button in new[] { "btn_buyupgradeEngine", "btn_buyupgradeBrake", "btn_buyupgradeHandling" })
			for (int level = 0; level < 3; level++)
			{
				Tap(button);
				Tap("btn_confirm_yes");
			}
		foreach (eUpgradeType upgrade in new[] { eUpgradeType.Engine, eUpgradeType.Brake, eUpgradeType.Handling })
			Assert.Equal(3, Store.Instance.FindUpgradeTicket(ePlayerCarType.CarXV750, upgrade).upgradeLevel);
		// The expected spend is 3 × 17,000 = 51,000, which leaves 49,000.
		Assert.Equal(100000 - 3 * 17000, Store.Instance.FindCoin().Stock);
		// Maxing the last upgrade logs BuyAllUpgrade, and no upgrade button stays visible.
		Assert.True(Said("SaveEvent(CarSelection, BuyAllUpgrade, CarXV750, CarXV750)"));
		Assert.False(Shown("Button_Engine") || Shown("Button_Brake") || Shown("Button_Handling"));
	}

	[Theory]
	[InlineData(4, "ACHIEVEMENT_ID_ENTHUSIAST_COLLECTOR")]
	[InlineData(7, "ACHIEVEMENT_ID_GRAND_COLLECTOR")]
	public void CollectorsAreCountedOnThePurchaseThatCompletesThem(int bikes, string achievement)
	{
		// Bike types 2 through bikes become owned with every upgrade at 3. For bikes = 4, that is
		// types 2, 3 and 4.
		for (int i = 2; i <= bikes; i++) MaxUpgrades((ePlayerCarType)i);
		// The starting bike has brake and handling at 3 and engine at 2, so the single engine
		// purchase below completes it. The 10,000 coins pay for that purchase.
		Store.Instance.Give(Store.Instance.FindUpgradeTicket(ePlayerCarType.CarXV750, eUpgradeType.Brake), 3);
		Store.Instance.Give(Store.Instance.FindUpgradeTicket(ePlayerCarType.CarXV750, eUpgradeType.Handling), 3);
		Store.Instance.Give(Store.Instance.FindUpgradeTicket(ePlayerCarType.CarXV750, eUpgradeType.Engine), 2);
		Garage(10000);
		// Building the screen alone unlocks nothing; only the completing purchase does.
		Assert.False(Said("UnlockAchievement"));
		Tap("btn_buyupgradeEngine");
		Tap("btn_confirm_yes");
		Assert.True(Said("UnlockAchievement(" + achievement + ")"));
		// The enthusiast achievement is expected only in the four-bike case. With seven bikes,
		// only the grand collector is unlocked.
		Assert.Equal(bikes == 4, Said("ENTHUSIAST"));
	}

	[Fact]
	public void TheColourArrowsStoreThePaintsTheBikeHas()
	{
		Garage();
		// The query is lazy, so ToArray performs the six taps.
		var stored = new[] { "btn_nextColor", "btn_nextColor", "btn_nextColor", "btn_prevColor", "btn_prevColor", "btn_prevColor" }
			.Select(b => { Tap(b); return Configuration.Instance.getPlayerCarColor(ePlayerCarType.CarXV750); });
		// Three taps forward store 1, 2, 2 and three taps back store 1, 0, 0, so the colour index
		// stops at 0 and at 2 instead of wrapping.
		Assert.Equal(new[] { 1, 2, 2, 1, 0, 0 }, stored.ToArray());
		// Back at colour 0, Paint0 is active and Paint1 is not.
		Assert.True(Shown("Paint0") && !Shown("Paint1"));
	}

	[Fact]
	public void DraggingTurnsTheBikeHalfADegreeAPixelElseItSpins()
	{
		Garage();
		Transform bike = Bike().transform;
		float y = bike.rotation.eulerAngles.y;
		// Left alone for two seconds, the bike turns 10 degrees about y. The angle is compared to
		// two decimal places.
		Frames(2);
		Assert.Equal(y + 10, bike.rotation.eulerAngles.y, 2);
		// Touching the rotation area stops the spin. A move of 40 then turns the bike by -20
		// degrees, half a degree per unit.
		Touch("area_rotation", TouchPhase.Began);
		y = bike.rotation.eulerAngles.y;
		Touch("area_rotation", TouchPhase.Moved, 40);
		Assert.Equal(y - 20, bike.rotation.eulerAngles.y, 2);
	}

	[Theory]
	[InlineData("btn_play", "SceneConductorSelection")]
	[InlineData("btn_back", "SceneMainMenu")]
	[InlineData(null, "SceneMainMenu")]
	[InlineData("btn_store", "SceneStore")]
	public void TheButtonsLeaveForTheirScenes(string button, string scene)
	{
		// The ticket makes CarXR600r owned, and one tap selects it at index 1.
		Store.Instance.Give(Store.Instance.FindCarTicket(ePlayerCarType.CarXR600r), 1);
		Garage();
		Tap("btn_nextcar");
		// A null button stands for the Escape key.
		if (button == null) Escape(); else Tap(button);
		Assert.Equal(scene, Application.loadedLevelName);
		// Only Play stores the bike on show and its index. Back, Escape and Store leave the
		// configuration at CarXV750, index 0.
		bool play = button == "btn_play";
		Assert.Equal(play ? ePlayerCarType.CarXR600r : ePlayerCarType.CarXV750, Configuration.Instance.getPlayerCarType());
		Assert.Equal(play ? 1 : 0, Configuration.Instance.getIndexCarSelect());
	}

	[Fact]
	public void PlayLoadsTheNextSceneOnce()
	{
		Garage();
		GuiCarSelection garage = Object.FindObjectOfType<GuiCarSelection>();
		// Continuar is called twice with another scene loaded in between. The scene stays
		// SceneElsewhere, so the second call loads nothing.
		garage.Continuar();
		Host.Frame(1 / 60f);
		Application.LoadLevel("SceneElsewhere");
		garage.Continuar();
		Host.Frame(1 / 60f);
		Assert.Equal("SceneElsewhere", Application.loadedLevelName);
	}

	[Fact]
	public void SlidingOffAPressedButtonEndsItsPress()
	{
		Garage();
		// Pressing shrinks the button to scale 0.9. A Moved touch of 1 ends the press and restores
		// scale 1.
		Touch("btn_back", TouchPhase.Began);
		Assert.Equal(0.9f, GameObject.Find("Button_Back").transform.localScale.x, 3);
		Touch("btn_back", TouchPhase.Moved, 1);
		Assert.Equal(1f, GameObject.Find("Button_Back").transform.localScale.x);
	}
}
