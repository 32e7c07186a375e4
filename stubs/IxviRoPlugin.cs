// Stand-in for the Android ad and services plug-in com.bridadex.IxviRo, reached through
// AndroidJavaClass. Every ad is ready and shown at once while ads are enabled: it logs each call to
// standard output, keeps the state of its pairs, and calls the object named "IxviRo" back as the
// device does.
// The cross-promotion ads line is read from the environment variable IXVIRO_CROSS_PROMOTION_ADS.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.bridadex
{
	public static class IxviRo
	{
		// A rewarded video is ready, and the player watches it to the end.
		public static bool rewardedAdReady, rewardedAdWatched;
		private static bool adsEnabled, consentAccepted, rated;
		private static int adReward;
		private static string language;
		private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		private static readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

		static IxviRo() => Reset();

		internal static void Reset()
		{
			rewardedAdReady = rewardedAdWatched = adsEnabled = consentAccepted = true;
			rated = false;
			adReward = 0;
			language = "es";
			scores.Clear();
			achievements.Clear();
		}

		private static void Log(string call, params object[] args) => Debug.Log("IxviRo plug-in: " + call + "(" + string.Join(", ", args) + ")");

		private static void Back(string method, string value = null) => GameObject.Find("IxviRo").SendMessage(method, value);

		// While ads are disabled no ad is shown, and the object "IxviRo" is still called back.
		private static void Ad(string method, string call, params object[] args)
		{
			Log(call, args);
			if (!adsEnabled) Debug.Log("IxviRo plug-in: ads disabled, no ad shown");
			Back(method);
		}

		public static void OnLoaded() => Ad("onAdLoadClosedResult", "OnLoaded");
		public static void OnWin(int a, int b) => Ad("onAdWinClosedResult", "OnWin", a, b);
		public static void OnDie(int a, int b) => Ad("onAdLoseClosedResult", "OnDie", a, b);
		public static void OnDie(int a, int b, bool onInGameExit) => Ad("onAdLoseClosedResult", "OnDie", a, b, onInGameExit);
		public static void OnApplicationExit() => Ad("onAdExitClosedResult", "OnApplicationExit");
		public static void ShowRewardedAd(string action) { Log("ShowRewardedAd", action); Back("onAdRewardedClosedResult", rewardedAdWatched ? "true" : "false"); }
		public static void ShowGetCoinsAd() { Log("ShowGetCoinsAd"); Back("OnGetCoinsAdClosed", "true"); }
		public static void ShowMsgWithCB(string title, string msg, string objectName, string method) { Log("ShowMsgWithCB", title, msg, objectName, method); GameObject.Find(objectName).SendMessage(method, "true"); }

		public static void EnterInGame() => Log("EnterInGame");
		public static void ExitInGame() => Log("ExitInGame");
		public static bool IsBannerShowing() { Log("IsBannerShowing"); return true; }
		public static void SetBannerPosition(int position) => Log("SetBannerPosition", position);
		public static void OnCustomEvent() => Log("OnCustomEvent");
		public static void OnMoreGames() => Log("OnMoreGames");
		public static void SetAdsEnabled(bool enabled) { Log("SetAdsEnabled", enabled); adsEnabled = enabled; }
		public static bool IsAdsEnabled() { Log("IsAdsEnabled"); return adsEnabled; }
		public static bool IsGetCoinsAvailable() { Log("IsGetCoinsAvailable"); return true; }
		public static void SetAdReward(int reward) { Log("SetAdReward", reward); adReward = reward; }
		public static int GetAdReward() { Log("GetAdReward"); return adReward; }
		public static bool IsAdRewardAvailable() { Log("IsAdRewardAvailable"); return adReward > 0; }
		public static bool IsRewardedAdAvailableToShow() { Log("IsRewardedAdAvailableToShow"); return rewardedAdReady; }
		public static void SaveEvent(string screen, string category, string action, string label) => Log("SaveEvent", screen, category, action, label);
		public static void SaveEvent(string screen, string category, string action, string label, long value) => Log("SaveEvent", screen, category, action, label, value);
		public static void ShowDoubleCoinsAd() => Log("ShowDoubleCoinsAd");
		public static int IsRateAvailable() { Log("IsRateAvailable"); return rated ? 0 : 1; }
		public static void HasRated() { Log("HasRated"); rated = true; }
		public static void SendFeedback() => Log("SendFeedback");
		public static void Share(string subject, string message, string url) => Log("Share", subject, message, url);
		public static void ShowGooglePlusOne() => Log("ShowGooglePlusOne");
		public static void HideGooglePlusOne() => Log("HideGooglePlusOne");
		public static string GetCrossPromotionAds() { Log("GetCrossPromotionAds"); return Environment.GetEnvironmentVariable("IXVIRO_CROSS_PROMOTION_ADS") ?? string.Empty; }
		public static void AddGameNotification(string title, string description, int time, int priority, int repeats, string iconName) => Log("AddGameNotification", title, description, time, priority, repeats, iconName);
		public static void SetGameNotificationActive(bool active) => Log("SetGameNotificationActive", active);
		public static void ClearGameNotifications() => Log("ClearGameNotifications");
		public static void DailyRewardInit(bool notificate) => Log("DailyRewardInit", notificate);
		public static bool IsDailyRewardAvailable() { Log("IsDailyRewardAvailable"); return false; }
		public static string GetDailyRewardId() { Log("GetDailyRewardId"); return string.Empty; }
		public static int GetDailyRewardValue() { Log("GetDailyRewardValue"); return 0; }
		public static string GetDailyRewardTitle() { Log("GetDailyRewardTitle"); return string.Empty; }
		public static string GetDailyRewardDescription() { Log("GetDailyRewardDescription"); return string.Empty; }
		public static void showCustomAd(int position) => Log("showCustomAd", position);
		public static bool isCustomAdAvailable() { Log("isCustomAdAvailable"); return true; }
		public static void hideNativeAd() => Log("hideNativeAd");
		public static string getBXvalues(string property, string defaultValue) { Log("getBXvalues", property, defaultValue); return defaultValue; }
		public static string Getapplicationlanguage() { Log("Getapplicationlanguage"); return language; }
		public static void Setapplicationlanguage(string value) { Log("Setapplicationlanguage", value); language = value; }
		public static void ShowLeaderboard(string id) => Log("ShowLeaderboard", id, scores.TryGetValue(id, out long s) ? s : 0);
		public static void ShowLeaderboards() => Log("ShowLeaderboards", string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
		public static void SubmitScore(string id, long score) { Log("SubmitScore", id, score); scores[id] = Math.Max(score, scores.TryGetValue(id, out long s) ? s : long.MinValue); }
		public static void ShowAchievements() => Log("ShowAchievements", string.Join(", ", achievements.Select(a => a.Key + " " + a.Value)));
		public static void UnlockAchievement(string id) { Log("UnlockAchievement", id); achievements[id] = 1; }
		public static void UnlockIncrementalAchievement(string id, int increment) { Log("UnlockIncrementalAchievement", id, increment); achievements[id] = (achievements.TryGetValue(id, out int a) ? a : 0) + increment; }
		public static string GetStringProperty(string property, string defaultValue) { Log("GetStringProperty", property, defaultValue); return defaultValue; }
		public static int GetIntProperty(string property, int defaultValue) { Log("GetIntProperty", property, defaultValue); return defaultValue; }
		public static string getPackageName() { Log("getPackageName"); return typeof(IxviRo).Namespace; }
		public static bool isConsentAccepted() { Log("isConsentAccepted"); return consentAccepted; }
		public static void saveConsentAccepted(bool value) { Log("saveConsentAccepted", value); consentAccepted = value; }
	}
}
