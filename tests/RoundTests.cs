/*
 * Drives whole rounds of the Game component through Host frames of 1/60 s, checking the countdown,
 * scoring, checkpoints, revive, the traffic pool, day or night coins, pausing, leaderboard
 * rounding and sounds. Round and Race are shared setup that other test classes reuse: Round builds
 * the scene and runs one frame, and Race carries on from there until the state is inGame. Results
 * are read through Game's getters, through objects found by name, and through Said, which searches
 * the captured console output.
 */
using System.Linq;
using Market;
using UnityEngine;
using Xunit;

public class RoundTests : World
{
	// Builds the round's scene for a player who has chosen the controls before, and runs Game's Start.
	public static Game Round(eGameMode mode = eGameMode.OneWay)
	{
		Configuration.Instance.setGameMode(mode);
		Configuration.Instance.setInputSelectionShowed();
		Game game = RoundScene.Build().GetComponent<Game>();
		Host.Frame(1 / 60f);
		return game;
	}

	// Runs the countdown until the race starts, with the bike held at the given speed in m/s, and one
	// frame more: Game reads the speedometer of the frame before.
	public static Game Race(eGameMode mode = eGameMode.OneWay, float speed = 0)
	{
		Game game = Round(mode);
		game.getPlayerCar().rigidbody.velocity = new Vector3(0, 0, speed);
		while (game.getGameState() != eGameState.inGame) Host.Frame(1 / 60f);
		Host.Frame(1 / 60f);
		return game;
	}

	/// <summary>
	/// Returns the name of the sprite on the CountDown object, or null when it shows no sprite.
	/// </summary>
	private static string CountShown() => GameObject.Find("CountDown").GetComponent<SpriteRenderer>().sprite?.name;

	[Fact]
	public void ARoundCountsDownRacesAndEndsWithTheCoinsSaved()
	{
		Game game = Round();
		// The 0.1 s offset puts each later one-second sample 0.1 s into a digit, away from the
		// frame where the digit changes.
		Frames(0.1f);
		var shown = new[] { 1, 2, 3, 4 }.Select(_ => { Frames(1); return CountShown(); }).ToArray();
		Assert.Equal(new[] { "3", "2", "1", "GO" }, shown);
		Assert.Equal(eGameState.inGame, game.getGameState());

		float distance = game.getDistance();
		Frames(2);
		// Compared to one decimal: 2 s of racing adds 20 to the distance, and the score equals the
		// distance while nothing else has scored.
		Assert.Equal(20f, game.getDistance() - distance, 1);
		Assert.Equal(game.getDistance(), game.getScore());

		// The 2 s plus 28.5 s pass the 30 s the timer starts with, so the revive offer is up, and
		// Escape declines it.
		Frames(28.5f);
		Assert.NotNull(GameObject.Find("GuiRevive(Clone)"));
		Escape();
		Host.Frame(1 / 60f);
		Assert.NotNull(GameObject.Find("GuiEndGame(Clone)"));
		// Coins are half the score rounded down, so a score of 305 saves 152; the submitted score
		// is rounded to a whole number.
		Assert.Equal(Mathf.Floor(game.getScore() * 0.5f), Store.Instance.FindCoin().Stock);
		Assert.True(Said("SubmitScore(LEADERBOARD_ID_SCORE, " + Mathf.RoundToInt(game.getScore()) + ")"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ARaceEndsAtTheFirstCheckpointAndIsWonOnceAheadOfTheRival(bool ahead)
	{
		Configuration.Instance.setIndexCarSelected(2);
		Game game = Race(eGameMode.Race);
		GameObject rival = GameObject.FindWithTag("IACarRace"), player = game.getPlayerCar();
		Assert.Equal(player.GetComponent<CarController>().getCarType(), rival.GetComponent<CarController>().getCarType());
		Assert.NotNull(rival.GetComponentInChildren<AnimatorToRagdoll>());
		// The rival starts on the same type of car, 5 units to the left of the player on x.
		Assert.Equal(player.transform.position.x - 5, rival.transform.position.x);

		// With the rival at z 0 the player counts as ahead, and at z 1000 as behind; two
		// checkpoints end the race, and only a win adds 3000 and both achievements.
		rival.transform.position = new Vector3(rival.transform.position.x, 0, ahead ? 0 : 1000);
		game.addcheckPoint();
		game.addcheckPoint();
		Assert.Equal(ahead ? 3000 : 0, game.getScore());
		Assert.Equal(ahead, Said("UnlockAchievement(ACHIEVEMENT_ID_WIN_RACE)"));
		Assert.Equal(ahead, Said("UnlockIncrementalAchievement(ACHIEVEMENT_ID_WIN_RACES_INCREMENTAL, 1)"));
		// After 1.2 s the race is over, with the end screen and no revive offer.
		Frames(1.2f);
		Assert.Equal(eGameState.end, game.getGameState());
		Assert.NotNull(GameObject.Find("GuiEndGame(Clone)"));
		Assert.Null(GameObject.Find("GuiRevive(Clone)"));
	}

	[Fact]
	public void CheckpointsAddScoreAndTimeAndUnlockTheirAchievementsInTurn()
	{
		Game game = Race();
		game.addcheckPoint();
		// A single checkpoint is worth 500.
		Assert.Equal(500, game.getScore());
		Frames(1);
		// From 30 s, one second leaves about 29; after addTime the timer reads exactly 25.
		Assert.Equal(29f, game.getTimer(), 1);
		game.addTime();
		Assert.Equal(25f, game.getTimer());
		for (int i = 1; i <= 6; i++)
		{
			// Checkpoint counts 1 to 5 each unlock their own achievement, and the sixth unlocks
			// none.
			game.IncCheckpointInThisGame();
			Assert.Equal(i <= 5, Said("UnlockAchievement(ACHIEVEMENT_ID_CHECKPOINT_" + i + ")"));
		}
	}

	[Fact]
	public void TwoWayCountsTheOppositeLaneLeftOfFortyPercentAboveItsSpeed()
	{
		Game game = Race(eGameMode.TwoWay, 20);
		GameObject bike = game.getPlayerCar();
		Frames(1);
		Assert.Equal(0, game.getOppositeDistance());
		// At 20 m/s, moving the bike to x 5 puts it in the opposite lane.
		bike.transform.position = new Vector3(5, 0, 50);
		float score = game.getScore();
		Frames(1);
		Assert.Equal(20f, game.getOppositeDistance(), 1);
		// One second there adds 20 of distance and 20 of opposite distance counted twice: score +
		// 20 + 40.
		Assert.Equal(score + 20 + 2 * 20, game.getScore(), 1);
		bike.rigidbody.velocity = new Vector3(0, 0, 10);
		// One frame at 10 m/s lets Game read the new speed before the reference is taken; below
		// the threshold no opposite distance builds up.
		Host.Frame(1 / 60f);
		float opposite = game.getOppositeDistance();
		Frames(1);
		Assert.Equal(opposite, game.getOppositeDistance());
	}

	[Fact]
	public void HighSpeedTimeCountsAboveItsSpeedAndItsRunStartsAgainBelow()
	{
		Game game = Race(eGameMode.OneWay, 30);
		float score = game.getScore();
		Frames(2);
		Assert.Equal(2f, game.getTotalHighSpeedTime(), 1);
		// At 30 m/s, two seconds add 60 of distance and 20 points per high-speed second: score +
		// 60 + 40.
		Assert.Equal(score + 60 + 20 * 2, game.getScore(), 1);
		game.getPlayerCar().rigidbody.velocity = new Vector3(0, 0, 10);
		Frames(1);
		game.getPlayerCar().rigidbody.velocity = new Vector3(0, 0, 30);
		Frames(1);
		Assert.Equal(3f, game.getTotalHighSpeedTime(), 1);
		// The dip to 10 m/s ends the run, so the total is 3 s and the last run 1 s;
		// SavePlayerGameInfo submits the longest run, 2 s.
		Assert.Equal(1f, game.getLastHighSpeedTime(), 1);
		game.SavePlayerGameInfo();
		Assert.True(Said("SubmitScore(LEADERBOARD_ID_MAX_HIGH_SPEED_TIME, 2)"));
	}

	[Fact]
	public void OvertakesFillTheNitroAndLostHealthOpensTheReviveOffer()
	{
		Game game = Race();
		// 21 overtakes at 50 points each make 1050, and the nitro stops at 100.
		for (int i = 0; i < 21; i++) game.addOvertake();
		Assert.Equal(21 * 50, game.getScore());
		Assert.Equal(100, game.getNitro());
		// From 100, reduceHealth(500) leaves 50, and a further 495 leaves 0.
		game.reduceHealth(500);
		Assert.Equal(50, game.getHealth());
		game.reduceHealth(495);
		Assert.Equal(0, game.getHealth());
		// On the next frame zero health switches the state to revive and shows the offer.
		Host.Frame(1 / 60f);
		Assert.Equal(eGameState.revive, game.getGameState());
		Assert.NotNull(GameObject.Find("GuiRevive(Clone)"));
	}

	[Fact]
	public void TrafficComesFromThePoolAndAReviveTakesItBack()
	{
		Game game = Race();
		// The pool holds eight cars: nine requests give eight active IACar objects and then null.
		GameObject[] cars = Enumerable.Range(0, 9).Select(_ => game.getIACar()).ToArray();
		Assert.Null(cars[8]);
		Assert.True(cars.Take(8).All(c => c.tag == "IACar" && c.activeSelf));
		Assert.Equal(8, game.getIACarsActive());
		// This IACar-tagged object is not from the pool, so the revive destroys it, while pooled
		// car 0 returns to the origin and no car stays active.
		GameObject loose = new GameObject("Loose") { tag = "IACar" };
		cars[0].transform.position = new Vector3(3, 0, 300);
		game.setRevive();
		Host.Frame(1 / 60f);
		// A destroyed Unity object compares equal to null through ==, which Assert.Null would not
		// see.
		Assert.True(loose == null);
		Assert.Equal(Vector3.zero, cars[0].transform.position);
		Assert.Equal(0, game.getIACarsActive());
	}

	[Theory]
	[InlineData(false, 75)]
	[InlineData(true, 112)]
	public void CoinsFollowTheDayOrNightCoefficient(bool night, int coins)
	{
		PlayerPrefs.SetInt("NightMode", night ? 1 : 0);
		// The shadow exists before the race is built, so the night setup can find it by its
		// CarShadow tag.
		GameObject shadow = new GameObject("Shadow") { tag = "CarShadow" };
		Game game = Race();
		for (int i = 0; i < 3; i++) game.addOvertake();
		// Three overtakes score 150, which gives 75 coins by day and 112 by night.
		Assert.Equal(coins, game.getEarnedCoins());
		// At night the sun's red falls to 0.23 and the CarShadow object is destroyed.
		Assert.Equal(night ? 0.23f : 1f, GameObject.Find("SunLight").light.color.r);
		Assert.Equal(night, shadow == null);
	}

	[Fact]
	public void PausingTheApplicationOpensTheOptionsUnlessAVideoIsWatched()
	{
		Game game = Round();
		// Pausing the application during the countdown opens the in-game options.
		Host.Pause(true);
		Host.Frame(1 / 60f);
		Assert.Equal(eGameState.pause, game.getGameState());
		Assert.NotNull(GameObject.Find("GuiInGameOptions(Clone)"));

		game.setGameState(eGameState.begin);
		// 4.2 s from begin carries the round through the countdown into inGame.
		Frames(4.2f);
		// While a video is flagged, pausing leaves the state at inGame; once the flag is cleared,
		// pausing opens the options again.
		game.setVioVideo(true);
		Host.Pause(true);
		Host.Frame(1 / 60f);
		Assert.Equal(eGameState.inGame, game.getGameState());
		game.setVioVideo(false);
		Host.Pause(true);
		Host.Frame(1 / 60f);
		Assert.Equal(eGameState.pause, game.getGameState());
		Assert.NotNull(GameObject.Find("GuiInGameOptions(Clone)"));
	}

	[Fact]
	public void InitAgainStartsAFreshRound()
	{
		Game game = Race(eGameMode.OneWay, 10);
		game.addOvertake();
		game.reduceHealth(100);
		Frames(1);
		GameObject roads = GameObject.Find("Roads");
		game.init();
		Host.Frame(1 / 60f);
		// init resets score, distance, timer and health to 0, 0, 30 and 100, and returns to the
		// countdown.
		Assert.Equal(new float[] { 0, 0, 30, 100 }, new[] { game.getScore(), game.getDistance(), game.getTimer(), game.getHealth() });
		Assert.Equal(eGameState.begin, game.getGameState());
		// The old Roads object is destroyed and a new one is built in its place.
		Assert.True(roads == null);
		Assert.NotNull(GameObject.Find("Roads"));
		Frames(1.1f);
		// The countdown restarts and shows 3 after 1.1 s.
		Assert.Equal("3", CountShown());
	}

	[Fact]
	public void TheLeaderBoardReportsWholeNumbersAndShowsThem()
	{
		new GameObject("IxviRo").AddComponent<AlbeTix.IxviRo.IxviRo>();
		LeaderBoard board = new GameObject("LeaderBoard").AddComponent<LeaderBoard>();
		// Values are reported as whole numbers: 12.6 gives 13, 3.2 gives 3, 7.7 gives 8, and 100.5
		// gives 100, because Mathf.RoundToInt rounds a half to the even neighbour.
		board.reportScore(12.6f);
		board.reportMaxHighSpeedTime(3.2f);
		board.reportDistance(100.5f);
		board.reportOppositeDistance(7.7f);
		board.showLeaderBoard();
		Assert.True(Said("ShowLeaderboards(LEADERBOARD_ID_SCORE 13, LEADERBOARD_ID_MAX_HIGH_SPEED_TIME 3, LEADERBOARD_ID_DISTANCE 100, LEADERBOARD_ID_OPPOSITE_DISTANCE 8)"));
	}

	[Fact]
	public void SoundsPlayOnGamesSourceAndTheNitroFades()
	{
		Game game = Race();
		game.playHornSound();
		game.playCrashSound();
		game.playSkidSound();
		game.playBackfireSound();
		// Each sound prints "Game plays" followed by its clip name.
		foreach (string clip in new[] { "Horn", "Crash", "Skid", "Backfire" }) Assert.True(Said("Game plays " + clip));
		game.playBackNitroSound();
		AudioSource nitro = game.AudioSourceNitro.audio;
		Assert.True(nitro.isPlaying);
		Host.Frame(1 / 60f);
		game.StopBackNitroSound();
		// StopBackNitroSound lowers the volume from 0.75 by the last frame's 1/60 s, to about
		// 0.7333.
		Assert.Equal(0.75f - 1 / 60f, nitro.volume, 4);
	}
}
