/*
 * Tests for the IxviRo ad plugin and its cross-promotion bubbles. Listener records which closing
 * callback arrives, so a test can check that every registered listener hears each event whether or
 * not an ad is shown. The cross-promotion test reads its ad list from an environment variable and
 * a temporary image file. It clears both in finally so that later tests do not see them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeTix.IxviRo;
using AlbeTix.IxviRo.CrossPromotion;
using UnityEngine;
using Xunit;

public class IxviRoTests : World
{
	/// <summary>
	/// Records each callback as a short word; the rewarded callback also records its flag.
	/// </summary>
	private class Listener : IBXListener
	{
		public readonly List<string> heard = new List<string>();
		public void onAdLoadClosed() => heard.Add("load");
		public void onAdWinClosed() => heard.Add("win");
		public void onAdLoseClosed() => heard.Add("lose");
		public void onAdExitClosed() => heard.Add("exit");
		public void onAdRewardedClosed(bool reward) => heard.Add("rewarded " + reward);
	}

	private static IxviRo Plugin() => new GameObject("IxviRo").AddComponent<IxviRo>();

	[Fact]
	public void AnAdIsSkippedOrShownByFrequencyAndEveryListenerIsTold()
	{
		IxviRo ixviRo = Plugin();
		Listener first = new Listener(), second = new Listener(), removed = new Listener();
		ixviRo.AddListener(first);
		ixviRo.AddListener(second);
		ixviRo.AddListener(removed);
		ixviRo.RemoveListener(removed);
		// Each entry pairs a plugin call with the text the plugin is expected to log and the word
		// the listeners should hear. OnLose logs OnDie.
		var calls = new (Action call, string plugin, string heard)[]
		{
			(ixviRo.OnLoaded, "OnLoaded()", "load"), (ixviRo.OnWin, "OnWin(1, 1)", "win"),
			(ixviRo.OnLose, "OnDie(1, 1)", "lose"), (ixviRo.OnApplicationExit, "OnApplicationExit()", "exit"),
		};
		// At frequency 0 the calls log nothing, and at 1 each logs its plugin call. Listeners hear
		// the event in both cases.
		foreach (float frequency in new[] { 0f, 1f })
		{
			ixviRo.SetAdFrecuency(frequency);
			foreach (var c in calls)
			{
				first.heard.Clear();
				second.heard.Clear();
				// Clears the recorded output, so the Said check below sees only this call.
				output.GetStringBuilder().Clear();
				c.call();
				Assert.Equal(frequency == 1f, Said(c.plugin));
				Assert.Equal(new[] { c.heard }, first.heard);
				Assert.Equal(new[] { c.heard }, second.heard);
			}
		}
		// The listener removed before any call hears nothing.
		Assert.Empty(removed.heard);
	}

	[Fact]
	public void ASecondIxviRoIsDestroyedAndTheFirstStays()
	{
		IxviRo first = Plugin();
		IxviRo second = Plugin();
		// One frame lets the second instance remove itself. Unity overloads ==, so a destroyed
		// component compares equal to null; a plain null assert would not see that.
		Host.Frame(1 / 60f);
		Assert.True(second == null);
		Assert.Same(first, IxviRo.GetInstance());
	}

	[Fact]
	public void CallbacksReceiveThePluginsAnswer()
	{
		IxviRo ixviRo = Plugin();
		var answers = new List<string>();
		var listener = new Listener();
		ixviRo.AddListener(listener);
		// Both callbacks run before the asserts, each with true, and the rewarded ad tells the
		// listener that the reward was earned.
		ixviRo.Prompt("title", "message", ok => answers.Add("prompt " + ok));
		ixviRo.GetCoinsPressed(ok => answers.Add("coins " + ok));
		ixviRo.ShowRewardedAd("test");
		Assert.Equal(new[] { "prompt True", "coins True" }, answers);
		Assert.Equal(new[] { "rewarded True" }, listener.heard);
	}

	[Fact]
	public void CrossPromotionDocksLaunchesAndPopsBubbles()
	{
		string image = Path.Combine(Path.GetTempPath(), "bubble-" + Guid.NewGuid() + ".png");
		File.WriteAllBytes(image, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32 });
		// Two ads are separated by ';', and each is a link and an image path split by '|'. The
		// second image path does not exist.
		Environment.SetEnvironmentVariable("IXVIRO_CROSS_PROMOTION_ADS", "https://example.org/one|file://" + image + ";https://example.org/two|file:///nowhere/none.png");
		try
		{
			// The bubble template sits under an inactive holder, so it stays inactive.
			GameObject holder = new GameObject("Prefabs");
			holder.SetActive(false);
			GameObject prefab = RoundScene.Child(holder, "Bubble");
			prefab.AddComponent<Rigidbody>();
			prefab.AddComponent<Animator>();
			prefab.AddComponent<SpriteRenderer>();
			prefab.AddComponent<BubbleController>();
			prefab.AddComponent<AdBubbleEventHandler>();
			GameObject background = new GameObject("Background");
			// Bubbles dock at x = 4.
			RoundScene.Add<CrossPromotionController>(new GameObject("CrossPromotion"), "_bubblePrefab", prefab, "_background", background, "_dockPosition", new Vector3(4, 0, 0));
			new GameObject("CrossPromotionManager").AddComponent<CrossPromotionManager>();
			Plugin();
			// A tenth of a second of frames lets the ads load and a bubble dock.
			Frames(0.1f);

			var docked = UnityEngine.Object.FindObjectOfType<BubbleController>();
			Assert.True(docked.docked);
			Assert.Equal("https://example.org/one", docked.url);
			// The docked bubble's sprite is expected to come from the temporary file.
			Assert.Equal(64, docked.GetComponent<SpriteRenderer>().sprite.texture.width);
			// GetAd is expected to return the same ad on two calls in a row.
			Assert.Same(CrossPromotionManager.GetInstance().GetAd(), CrossPromotionManager.GetInstance().GetAd());

			// This ad's image path is missing. Its download runs on the docked bubble's coroutine
			// with a null callback.
			var failed = new CrossPromotionAd("https://example.org/two", "file:///nowhere/none.png");
			docked.StartCoroutine(failed.DownloadImage(null));
			var handler = docked.GetComponent<AdBubbleEventHandler>();
			// Two presses still give only one active bubble, and they show the background and
			// enter bubble mode.
			handler.OnPointerDown();
			handler.OnPointerDown();
			var controller = UnityEngine.Object.FindObjectOfType<CrossPromotionController>();
			Assert.Equal(1, controller.activeBubbleCount);
			Assert.True(background.activeSelf && CrossPromotionManager.GetInstance().isInBubbleMode);
			Frames(0.4f);
			// After 0.4 s the bubble has left the dock at x = 4 but has not yet passed 0.5.
			Assert.InRange(docked.transform.position.x, 0.5f, 3.5f);
			Frames(0.7f);
			// By this time the failed download has left that ad unavailable with an empty link,
			// and the bubble is no longer docked.
			Assert.False(failed.IsAvailable());
			Assert.Equal("", failed.OnTouched());
			Assert.False(docked.docked);

			// After a pop, the link is not yet opened at 0.5 s but is opened by 1.1 s. The bubble
			// is then destroyed and the background hidden.
			handler.OnClick();
			Assert.True(docked.popped);
			Frames(0.5f);
			Assert.False(Said("Application.OpenURL https://example.org/one"));
			Frames(0.6f);
			Assert.True(Said("Application.OpenURL https://example.org/one"));
			Assert.True(docked == null);
			Assert.False(background.activeSelf);

			// A new docked bubble takes its place. Pressing it and then leaving bubble mode
			// destroys it within one frame.
			var newer = UnityEngine.Object.FindObjectOfType<BubbleController>();
			Assert.True(newer.docked);
			newer.GetComponent<AdBubbleEventHandler>().OnPointerDown();
			CrossPromotionManager.GetInstance().ExitBubbleMode();
			Host.Frame(1 / 60f);
			Assert.False(CrossPromotionManager.GetInstance().isInBubbleMode);
			Assert.True(newer == null);
			Assert.False(background.activeSelf);
		}
		finally
		{
			Environment.SetEnvironmentVariable("IXVIRO_CROSS_PROMOTION_ADS", null);
			File.Delete(image);
		}
	}
}
