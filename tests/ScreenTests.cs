/*
 * Drives the revive offer, the end screen, the double-coins popup and the in-game options through
 * Tap, Touch and Escape, starting from rounds built by RoundTests.Race. TimeUp lets a round's
 * timer run out with a chosen coin stock, EndScreen goes on to the end screen, and Paused opens
 * the options in the middle of a race. The static rewardedAdReady and rewardedAdWatched flags on
 * com.bridadex.IxviRo decide whether a rewarded video is offered and finished. Results are read
 * from Store's coin stock, the "coin" PlayerPrefs value, objects found by name and the printed
 * output.
 */
using Market;
using UnityEngine;
using Xunit;

public class ScreenTests : World
{
	// A one-way race at 10 m/s whose time runs out with the bike at z 700 and the given coins in the Store.
	private static Game TimeUp(float coins)
	{
		Game game = RoundTests.Race(eGameMode.OneWay, 10);
		Store.Instance.Give(Store.Instance.FindCoin(), coins);
		// The bike is moved to z 700 so a revive can be checked against a known spot.
		game.getPlayerCar().transform.position = new Vector3(10, 0, 700);
		// 30.1 s of frames runs out the 30 s timer, so the revive offer is up when this returns.
		Frames(30.1f);
		return game;
	}

	// The end screen, reached through the revive offer when a rewarded video is ready, else straight.
	private static Game EndScreen(bool rewarded = true)
	{
		// The flag is set before time runs out, because it decides whether the revive offer
		// appears.
		com.bridadex.IxviRo.rewardedAdReady = rewarded;
		Game game = TimeUp(0);
		// With a video ready, the offer appears and Escape declines it; without one, the round
		// goes straight on, and 1.1 s lets the end screen appear.
		if (rewarded) Escape();
		Frames(1.1f);
		return game;
	}

	/// <summary>
	/// Reads whether the named button's EffectButton is enabled.
	/// </summary>
	private static bool Enabled(string button) => GameObject.Find(button).GetComponent<EffectButton>().getBtnEnable();

	[Fact]
	public void ReviveByCoinsRebuildsTheBikeWhereTheRoundStopped()
	{
		Game game = TimeUp(800);
		Assert.True(Enabled("Button_Video") && Enabled("Button_Coins"));
		GameObject bike = game.getPlayerCar();
		// A coins revive costs 500: a stock of 800 leaves 300, both in the Store and in
		// PlayerPrefs.
		Tap("btn_reviveCoins_yes");
		Assert.Equal(300, Store.Instance.FindCoin().Stock);
		Assert.Equal(300, PlayerPrefs.GetFloat("coin"));
		// The old bike is destroyed, and a new one stands at z 700 with full health, a 30 s timer
		// and the countdown running.
		Assert.True(bike == null);
		Assert.Equal(700, game.getPlayerCar().transform.position.z);
		Assert.Equal(100, game.getHealth());
		Assert.Equal(30, game.getTimer());
		Assert.Equal(eGameState.begin, game.getGameState());
		Assert.Null(GameObject.Find("GuiRevive(Clone)"));
	}

	[Fact]
	public void WithTooFewCoinsTheCoinsOfferIsDimmedAndDoesNothing()
	{
		TimeUp(100);
		// Below 500 coins the button is disabled and tinted to half red, and tapping it spends
		// nothing and leaves the offer open.
		Assert.False(Enabled("Button_Coins"));
		Assert.Equal(0.5f, GameObject.Find("Button_Coins").GetComponent<SpriteRenderer>().color.r);
		Tap("btn_reviveCoins_yes");
		Assert.Equal(100, Store.Instance.FindCoin().Stock);
		Assert.NotNull(GameObject.Find("GuiRevive(Clone)"));
	}

	[Fact]
	public void WithoutAVideoOrCoinsTheRoundEnds()
	{
		// With no video and no coins the offer never appears, and the round ends within 1.1 s.
		com.bridadex.IxviRo.rewardedAdReady = false;
		Game game = TimeUp(0);
		Frames(1.1f);
		Assert.Equal(eGameState.end, game.getGameState());
		Assert.Null(GameObject.Find("GuiRevive(Clone)"));
		Assert.NotNull(GameObject.Find("GuiEndGame(Clone)"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ReviveByVideoFollowsTheRewardedAd(bool watched)
	{
		com.bridadex.IxviRo.rewardedAdWatched = watched;
		Game game = TimeUp(0);
		Tap("btn_reviveVideo_yes");
		// The video button asks the plug-in for a rewarded ad with the callback goReviveYesVideo;
		// a finished ad revives into the countdown, and an unfinished one opens the end screen.
		Assert.True(Said("ShowRewardedAd(goReviveYesVideo)"));
		Assert.Equal(watched ? eGameState.begin : eGameState.end, game.getGameState());
		Assert.Null(GameObject.Find("GuiRevive(Clone)"));
		Assert.Equal(!watched, GameObject.Find("GuiEndGame(Clone)") != null);
		if (!watched) Tap("btn_restart");
		while (game.getGameState() != eGameState.inGame) Host.Frame(1 / 60f);
		Host.Pause(true);
		Frames(0.1f);
		Assert.NotNull(GameObject.Find("GuiInGameOptions(Clone)"));
	}

	[Theory]
	[InlineData("btn_revive_no")]
	[InlineData(null)]
	public void NoOrEscapeOpensTheEndScreen(string button)
	{
		TimeUp(0);
		if (button == null) Escape(); else Tap(button);
		Assert.Null(GameObject.Find("GuiRevive(Clone)"));
		Assert.NotNull(GameObject.Find("GuiEndGame(Clone)"));
	}

	[Fact]
	public void TheEndScreenReportsOnceAndRestartsAFreshRound()
	{
		Game game = EndScreen();
		Frames(1);
		// Even a second after the end screen appears, the score has been submitted only once.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(output.ToString(), "SubmitScore\\(LEADERBOARD_ID_SCORE"));
		Tap("btn_restart");
		// Restarting prints OnDie(1, 1, False) and resets the round to the countdown with a score
		// of 0.
		Assert.True(Said("OnDie(1, 1, False)"));
		Assert.Null(GameObject.Find("GuiEndGame(Clone)"));
		Assert.Equal(eGameState.begin, game.getGameState());
		Assert.Equal(0, game.getScore());
	}

	[Fact]
	public void TheEndScreenGoesToTheGarageWithTheMenuMusic()
	{
		EndScreen();
		Tap("btn_mainmenu");
		Assert.Equal("SceneCarSelection", Application.loadedLevelName);
		Assert.True(Said("MusicSource plays MenuMusic"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DoubleCoinsGivesTheCoinsAgainAndThePopupClosesBackToTheScreen(bool byEscape)
	{
		Game game = EndScreen();
		float coins = Store.Instance.FindCoin().Stock;
		Tap("btn_AdsReward");
		Assert.Equal(2 * coins, Store.Instance.FindCoin().Stock);
		Assert.Equal(2 * coins, PlayerPrefs.GetFloat("coin"));
		Assert.Equal(coins.ToString(), GameObject.Find("Text").GetComponent<TextMesh>().text);
		// A GameObject converts to false when Find returns null, so this checks that all three are
		// hidden while the popup is open.
		Assert.False(GameObject.Find("Botonera") || GameObject.Find("Labels") || GameObject.Find("GameOverBoxNativeAd"));
		if (byEscape) Escape(); else Tap("popup-reward");
		Assert.Null(GameObject.Find("Popup_Reward"));
		// Closing the popup shows the doubled amount on the Coins label and brings back the end
		// screen's parts.
		Assert.Equal((2 * coins).ToString(), GameObject.Find("Coins").GetComponent<TextMesh>().text);
		Assert.True(GameObject.Find("Botonera") && GameObject.Find("GameOverBoxNativeAd") && GameObject.Find("Button_RemoveAds"));
		// Escape on the end screen leads to the garage scene.
		Escape();
		Assert.Equal("SceneCarSelection", Application.loadedLevelName);
	}

	[Fact]
	public void RemoveAdsMeetsAnUnpaidAnswer()
	{
		EndScreen(false);
		Tap("btn_removeads");
		// The billing answer is unpaid, so the ticket stays unbought and the button stays.
		Assert.True(Said("Billing: removeads not paid"));
		Assert.False(Store.Instance.FindTicket("removeads").IsBought());
		Assert.NotNull(GameObject.Find("Button_RemoveAds"));
	}

	private static Game Paused()
	{
		Game game = RoundTests.Race(eGameMode.OneWay, 10);
		// One second of racing gives a nonzero score before the pause, and 0.1 s lets the options
		// open.
		Frames(1);
		Host.Pause(true);
		Frames(0.1f);
		return game;
	}

	[Theory]
	[InlineData("btn_resume")]
	[InlineData("btn_cruz")]
	[InlineData(null)]
	public void ResumingTheOptionsInGameReturnsToTheCountdown(string button)
	{
		Game game = Paused();
		if (button == null) Escape(); else Tap(button);
		Assert.Equal(eGameState.begin, game.getGameState());
		Assert.Null(GameObject.Find("GuiInGameOptions(Clone)"));
	}

	[Theory]
	[InlineData("btn_restart")]
	[InlineData("btn_mainmenu")]
	public void LeavingTheOptionsInGameSavesTheCoins(string button)
	{
		Game game = Paused();
		// The expected coins are half the score rounded down.
		int coins = (int)Mathf.Floor(game.getScore() * 0.5f);
		Tap(button);
		Assert.True(Said("OnDie(1, 1, False)"));
		Assert.Equal(coins, Store.Instance.FindCoin().Stock);
		Assert.Equal(coins, PlayerPrefs.GetFloat("coin"));
		if (button == "btn_restart")
		{
			Assert.Equal(eGameState.begin, game.getGameState());
			Assert.Equal(0, game.getScore());
			Assert.Null(GameObject.Find("GuiInGameOptions(Clone)"));
		}
		else
		{
			Assert.Equal("SceneCarSelection", Application.loadedLevelName);
			// After leaving for the garage, timeScale reads 1.
			Assert.Equal(1, Time.timeScale);
		}
	}

	[Fact]
	public void SlidingOffAPressedButtonEndsItsPress()
	{
		Paused();
		Transform button = GameObject.Find("Button_Resume").transform;
		// Pressing shrinks the button to 0.9; moving the touch one unit right, off the button,
		// restores scale 1 without resuming.
		Touch("btn_resume", TouchPhase.Began);
		Assert.Equal(0.9f, button.localScale.x, 3);
		Touch("btn_resume", TouchPhase.Moved, 1);
		Assert.Equal(1f, button.localScale.x);
		Assert.NotNull(GameObject.Find("GuiInGameOptions(Clone)"));
	}
}
