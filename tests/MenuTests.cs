/*
 * Tests for the main menu, options, mode selection and control selection screens. Each screen is
 * built by one helper from plain GameObjects, with an IxviRo plugin and a GUI camera. Tests seed
 * Configuration, consent or billing before building a screen. They then tap buttons or press
 * Escape and check the loaded scene, stored settings, which objects are active and the plugin
 * calls logged.
 */
using System.Linq;
using AlbeTix.IxviRo;
using AlbeTix.IxviRo.CrossPromotion;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
	/// <summary>
	/// Creates the plugin object and GUI Camera shared by all four screen builders. The camera is
	/// returned as the parent for each screen's buttons.
	/// </summary>
	private static GameObject Gui()
	{
		new GameObject("IxviRo").AddComponent<IxviRo>();
		GameObject gui = new GameObject("GUI Camera");
		gui.AddComponent<Camera>();
		return gui;
	}

	/// <summary>
	/// Three tutorial pictures. The help test expects the third one for accelerometer turning with
	/// touch-area acceleration.
	/// </summary>
	private static Sprite[] Pictures() => new[] { new Sprite { name = "Tutorial0" }, new Sprite { name = "Tutorial1" }, new Sprite { name = "Tutorial2" } };

	private static void MainMenu(bool leaderBoard = true)
	{
		// Without the LeaderBoard object, the menu removes its button, as one test checks.
		if (leaderBoard) new GameObject("LeaderBoard").AddComponent<LeaderBoard>();
		new GameObject("CrossPromotionManager").AddComponent<CrossPromotionManager>();
		GameObject cross = new GameObject("CrossPromotion");
		// A cross-promotion controller with a Background child, which the Escape test expects to
		// be hidden once the bubble mode ends.
		RoundScene.Add<CrossPromotionController>(cross, "_background", RoundScene.Child(cross, "Background"));
		GameObject gui = Gui();
		GameObject help = RoundScene.Child(gui, "Sprite_Help");
		help.AddComponent<SpriteRenderer>();
		help.AddComponent<BoxCollider>();
		// The help sprite starts inactive and has a collider, so a tap on it can close it.
		help.SetActive(false);
		GameObject removeAds = RoundScene.Button(gui, "Button_RemoveAds", "btn_removeads"), rate = RoundScene.Button(gui, "Button_Rate", "btn_rate");
		// The remove-ads and rate buttons each fill two fields whose names differ only in case.
		RoundScene.Add<GuiMainMenu>(gui, "_btn_removeads", removeAds, "_btn_Removeads", removeAds, "_btn_Rate", rate, "_btn_rate", rate,
			"_btn_Leaderboard", RoundScene.Button(gui, "Button_Leaderboard", "btn_leaderboard"), "_btn_Share", RoundScene.Button(gui, "Button_Share", "btn_share"),
			"_btn_Play", RoundScene.Button(gui, "Button_Play", "btn_play"), "_btn_Option", RoundScene.Button(gui, "Button_Options", "btn_options"),
			"_btn_Help", RoundScene.Button(gui, "Button_Help", "btn_help"), "_btn_Achivements", RoundScene.Button(gui, "Button_Achivements", "btn_Achivements"),
			"_Sprite_Help", help, "_ImagenesTutorial", Pictures());
		Frames(0.1f);
	}

	private static void Options()
	{
		Gui();
		// A MusicSource with an AudioSource lets the music test read the volume.
		new GameObject("MusicSource").AddComponent<AudioSource>();
		RoundScene.Options(null);
		Frames(0.1f);
	}

	private static void ModeSelection()
	{
		GameObject gui = Gui(), modes = RoundScene.Child(gui, "ModeButtons"), popup = RoundScene.Child(gui, "RatePopUp");
		// The local function captures n and increments it before use, so each button sits 2 units
		// further left. btn_oneway sits at x = -2, btn_twoway at -4 and btn_race at -6, then
		// btn_yes at -8 and btn_no at -10.
		int n = 0;
		GameObject Button(GameObject parent, string name)
		{
			GameObject b = RoundScene.Child(parent, name);
			b.transform.localPosition = new Vector3(-2 * ++n, 0, 0);
			b.AddComponent<BoxCollider>();
			b.AddComponent<ButtonEffect>();
			return b;
		}
		RoundScene.Add<GuiModeSelection>(gui, "Layer", (LayerMask)(-1), "_button_Back", RoundScene.Button(gui, "Button_Back", "btn_back"),
			"_button_OneWay", Button(modes, "btn_oneway"), "_button_TwoWay", Button(modes, "btn_twoway"), "_button_Race", Button(modes, "btn_race"),
			"_modeButtons", modes, "_ratePopUp", popup, "_button_Yes", Button(popup, "btn_yes"), "_button_No", Button(popup, "btn_no"));
		Frames(0.1f);
	}

	private static void InputSelection()
	{
		GameObject gui = Gui(), back = RoundScene.Button(gui, "Button_Back", "btn_back"), play = RoundScene.Button(gui, "Button_Play", "btn_play");
		RoundScene.Add<GuiInputSelection>(gui, "Layer", (LayerMask)(-1), "_btn_back", back, "_btn_play", play, "_button_Back", back, "_button_Play", play,
			"_btn_input1", RoundScene.Button(gui, "Button_Input1", "btn_inputmode1"), "_btn_input2", RoundScene.Button(gui, "Button_Input2", "btn_inputmode2"),
			"_btn_input3", RoundScene.Button(gui, "Button_Input3", "btn_inputmode3"));
		Frames(0.1f);
	}

	/// <summary>
	/// The null-conditional returns null when a renderer has no sprite. A missing object makes this
	/// throw.
	/// </summary>
	private static string Sprite(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>().sprite?.name;

	private static bool Shown(string name) => GameObject.Find(name) != null;

	/// <summary>
	/// For example, "on,off,off" when only the first input button shows its on sprite.
	/// </summary>
	private static string Lit() => string.Join(",", new[] { 1, 2, 3 }.Select(i => Sprite("Button_Input" + i)));

	[Theory]
	[InlineData("btn_play", "SceneCarSelection")]
	[InlineData("btn_options", "SceneOptions")]
	public void TheMainMenuLoadsItsScenesAndAsksTheLoginOnTheFirstVisit(string button, string scene)
	{
		MainMenu();
		// The first visit marks the leaderboard login as shown.
		Assert.True(Configuration.Instance.getLoginLeaderboardShowed());
		Tap(button);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void TheMainMenuReachesThePluginForLeaderboardsRateShareAndAchievements()
	{
		MainMenu();
		// Each button is tapped once. The asserts then look for each plugin call or link in the
		// output.
		foreach (string button in new[] { "btn_leaderboard", "btn_rate", "btn_share", "btn_Achivements" }) Tap(button);
		Assert.True(Said("ShowLeaderboards("));
		Assert.True(Said("Application.OpenURL https://play.google.com/store/apps/details?id=com.solvedex.racethetrafficmoto"));
		Assert.True(Said("Share(Race the Traffic Moto, Hey! I'm playing Race the Traffic Moto. Get your bike and let's race!, https://play.google.com/store/apps/details?id=com.example.game)"));
		Assert.True(Said("ShowAchievements("));
	}

	[Fact]
	public void WithoutALeaderBoardItsButtonIsRemoved()
	{
		MainMenu(false);
		Assert.False(Shown("btn_leaderboard"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HelpShowsThePictureOfTheStoredControlsUntilTappedOrEscape(bool tap)
	{
		// Accelerometer turning with touch-area acceleration selects Tutorial2.
		Configuration.Instance.setTurnMode(eInputMode.turnAccelerometer);
		Configuration.Instance.setAccelerationMode(eInputMode.accelerateTouchArea);
		MainMenu();
		Tap("btn_help");
		Assert.Equal("Tutorial2", Sprite("Sprite_Help"));
		// A tap on the picture or Escape closes help either way, and this Escape does not reach
		// the exit handling.
		if (tap) Tap("Sprite_Help"); else Escape();
		Assert.False(Shown("Sprite_Help"));
		Assert.False(Said("OnApplicationExit"));
	}

	private class PaidBilling : IBilling
	{
		/// <summary>
		/// Every purchase succeeds.
		/// </summary>
		public bool Purchase(string productId) => true;
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RemoveAdsHidesItsButtonOnlyOnceBought(bool paid)
	{
		// Only the paid case replaces the billing service.
		if (paid) Billing.service = new PaidBilling();
		MainMenu();
		Tap("btn_removeads");
		// A completed purchase marks the ticket bought, stores 1 under removeads, hides the button
		// and turns ads off. An unpaid tap leaves all four as they were.
		Assert.Equal(paid, Market.Store.Instance.FindTicket("removeads").IsBought());
		Assert.Equal(paid ? 1 : 0, PlayerPrefs.GetFloat("removeads"));
		Assert.Equal(!paid, Shown("Button_RemoveAds"));
		Assert.Equal(!paid, IxviRo.GetInstance().IsAdsEnabled());
		// Escape still calls OnApplicationExit, and with ads off the plugin logs that no ad was
		// shown.
		Escape();
		Assert.True(Said("OnApplicationExit()"));
		Assert.Equal(paid, Said("no ad shown"));
	}

	[Fact]
	public void EscapeEndsTheBubbleModeElseTheExitAdQuits()
	{
		MainMenu();
		var controller = Object.FindObjectOfType<CrossPromotionController>();
		// A bubble is registered by hand before CheckPopup, so the first Escape has a bubble to
		// end.
		BubbleController bubble = new GameObject("Bubble").AddComponent<BubbleController>();
		controller.activeBubbles.Add(bubble);
		controller.activeBubbleCount = 1;
		controller.CheckPopup();
		// The first Escape destroys the bubble and hides the background without any exit call.
		Escape();
		Assert.True(bubble == null);
		Assert.False(Shown("Background") || Said("OnApplicationExit"));
		// With no bubble left, the second Escape runs the exit ad and quits.
		Escape();
		Assert.True(Said("OnApplicationExit()"));
		Assert.True(Said("Application.Quit"));
	}

	[Fact]
	public void MusicAndSoundFlipTheirValueVolumeAndSprite()
	{
		Options();
		// Each tap flips its setting. Off sets the music source and AudioListener.volume to 0 and
		// shows the off sprites; a second tap restores 1 and the on sprites.
		Tap("btn_music");
		Tap("btn_sound");
		Assert.False(Configuration.Instance.getMusic() || Configuration.Instance.getSound());
		Assert.Equal(0, GameObject.Find("MusicSource").audio.volume);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("offoff", Sprite("Button_Music") + Sprite("Button_Sound"));
		Tap("btn_music");
		Tap("btn_sound");
		Assert.True(Configuration.Instance.getMusic() && Configuration.Instance.getSound());
		Assert.Equal(1, GameObject.Find("MusicSource").audio.volume);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("onon", Sprite("Button_Music") + Sprite("Button_Sound"));
	}

	[Theory]
	[InlineData("btn_inputmode1", eInputMode.turnAccelerometer, eInputMode.accelerateTouchArea, "on,off,off")]
	[InlineData("btn_inputmode2", eInputMode.turnTouchButton, eInputMode.accelerateTouchButton, "off,on,off")]
	[InlineData("btn_inputmode3", eInputMode.turnTouchArea, eInputMode.accelerateAutomatic, "off,off,on")]
	public void EachControlButtonStoresItsPairAndLightsAlone(string button, eInputMode turn, eInputMode accelerate, string lit)
	{
		Options();
		// Each button stores a turn mode and an acceleration mode together, and lights only
		// itself.
		Tap(button);
		Assert.Equal(turn, Configuration.Instance.getInputMode().turnMode);
		Assert.Equal(accelerate, Configuration.Instance.getInputMode().accelerateMode);
		Assert.Equal(lit, Lit());
	}

	[Fact]
	public void TheConsentPanelOpensClosesRevokesAndShowsThePolicy()
	{
		Options();
		Tap("btn_gdpr_show");
		Assert.True(Shown("Panel_gdpr"));
		// No and Escape both close the panel. Escape does not leave the scene, whose name stays
		// empty.
		Tap("btn_gdpr_no");
		Assert.False(Shown("Panel_gdpr"));
		Tap("btn_gdpr_show");
		Escape();
		Assert.False(Shown("Panel_gdpr"));
		Assert.Equal("", Application.loadedLevelName);
		Tap("btn_gdpr_show");
		// Revoking clears the stored consent, and the policy button opens its link.
		Tap("btn_gdpr_revoke");
		Assert.False(IxviRo.GetInstance().isConsentAccepted());
		Tap("btn_gdpr_policy");
		Assert.True(Said("Application.OpenURL https://publisher.example/privacy-policy/"));
	}

	[Fact]
	public void TheRevokeButtonIsHiddenWithoutConsent()
	{
		// Consent is stored as refused before the options screen is built.
		com.bridadex.IxviRo.saveConsentAccepted(false);
		Options();
		Assert.False(Shown("Button_Revoke"));
	}

	[Theory]
	[InlineData("btn_back")]
	[InlineData("btn_cruz")]
	[InlineData(null)]
	public void TheOptionsGoBackToTheMainMenu(string button)
	{
		Options();
		if (button == null) Escape(); else Tap(button);
		Assert.Equal("SceneMainMenu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("btn_yes")]
	[InlineData("btn_no")]
	public void TheRatePopupShowsWhileARatingIsDue(string answer)
	{
		ModeSelection();
		// With no rating recorded, the popup shows in place of the mode buttons.
		Assert.True(Shown("RatePopUp") && !Shown("ModeButtons"));
		Tap(answer);
		Assert.True(!Shown("RatePopUp") && Shown("ModeButtons"));
		bool yes = answer == "btn_yes";
		Assert.Equal(yes, Said("Application.OpenURL https://play.google.com/store/apps/details?id=com.solvedex.racethetrafficmoto"));
		// After Yes the rate count is expected to be 0, and after No it is 1.
		Assert.Equal(yes ? 0 : 1, IxviRo.GetInstance().IsRateAvailable());
	}

	[Theory]
	[InlineData("btn_oneway", eGameMode.OneWay)]
	[InlineData("btn_twoway", eGameMode.TwoWay)]
	[InlineData("btn_race", eGameMode.Race)]
	public void EachModeIsStoredAndLoadsTheTimeSelection(string button, eGameMode mode)
	{
		// The test starts from a mode other than the one tapped, so the stored value has to
		// change.
		Configuration.Instance.setGameMode(eGameMode.TwoWay == mode ? eGameMode.Race : eGameMode.TwoWay);
		// Recording a rating keeps the popup away, so the mode buttons can be tapped.
		com.bridadex.IxviRo.HasRated();
		ModeSelection();
		Tap(button);
		Assert.Equal(mode, Configuration.Instance.getGameMode());
		Assert.Equal("SceneTimeSelection", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("btn_back")]
	[InlineData(null)]
	public void ModeSelectionGoesBackToTheRiders(string button)
	{
		ModeSelection();
		// The first Escape closes the rate popup and shows the mode buttons; only the second
		// Escape leaves.
		if (button == null)
		{
			Escape();
			Assert.True(Shown("ModeButtons"));
			Escape();
		}
		else Tap(button);
		Assert.Equal("SceneConductorSelection", Application.loadedLevelName);
	}

	[Fact]
	public void ControlSelectionStoresTheModeOnPressAndOnRelease()
	{
		InputSelection();
		// A press on the first button stores its turn mode, and a release on the third stores its
		// acceleration mode. Each lights only its own button.
		Touch("btn_inputmode1", TouchPhase.Began);
		Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.getInputMode().turnMode);
		Assert.Equal("on,off,off", Lit());
		Touch("btn_inputmode3", TouchPhase.Ended);
		Assert.Equal(eInputMode.accelerateAutomatic, Configuration.Instance.getInputMode().accelerateMode);
		Assert.Equal("off,off,on", Lit());
	}

	[Fact]
	public void PlayMarksTheControlsShownAndLoadsTheRound()
	{
		InputSelection();
		Tap("btn_play");
		// Play marks the controls tutorial as shown before loading the round.
		Assert.True(Configuration.Instance.getTutorialShowed());
		Assert.Equal("SceneGame", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("btn_back")]
	[InlineData(null)]
	public void ControlSelectionGoesBackToTheTimeSelection(string button)
	{
		InputSelection();
		if (button == null) Escape(); else Tap(button);
		Assert.Equal("SceneTimeSelection", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(0, "btn_play", "Button_Play")]
	[InlineData(1, "btn_back", "Button_Back")]
	[InlineData(2, "btn_back", "Button_Back")]
	public void SlidingOffAPressedButtonEndsItsPress(int screen, string collider, string button)
	{
		// On each of the three screens, a press shrinks the button to 0.9, and a Moved touch of 1
		// restores scale 1.
		if (screen == 0) MainMenu(); else if (screen == 1) ModeSelection(); else InputSelection();
		Touch(collider, TouchPhase.Began);
		Assert.Equal(0.9f, GameObject.Find(button).transform.localScale.x, 3);
		Touch(collider, TouchPhase.Moved, 1);
		Assert.Equal(1f, GameObject.Find(button).transform.localScale.x);
	}
}
