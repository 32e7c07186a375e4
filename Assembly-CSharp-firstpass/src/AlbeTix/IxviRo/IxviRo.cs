/*
 * Bridges the game to an Android plug-in class from one persistent object: many public methods
 * open a fresh AndroidJavaClass and forward to a static Java method with CallStatic, returning its
 * answer unchanged. OnLoaded, OnWin, OnLose() and OnApplicationExit first pass a random frequency
 * gate. When the gate says skip, the matching IBXListener event fires at once, so the game follows
 * the same path as after a closed ad. Private handlers taking a string, such as OnPromptResult
 * whose name Prompt sends to the plug-in, turn answers into listener events or a stored callback.
 * Cross-promotion ads are fetched once and handed to CrossPromotionManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Linq;
using System.Xml;

using AlbeTix.IxviRo.CrossPromotion;

namespace AlbeTix.IxviRo
{
    public class IxviRo : MonoBehaviour
    {
        private const string XML_RESOURCES_PATH = "/Plugins/Android/BxResources/res/";
        private const string XML_FILENAME = "string.xml";

        /// <summary>
        /// Set by the first Awake only; GetInstance returns null before that.
        /// </summary>
        private static IxviRo s_instance = null;

        private string _xmlFolder = string.Empty;
        private string _defaultLanguage = "es";
        private string _data = string.Empty;

        private XmlDocument _xmlDocument = null;

        [SerializeField]
        private bool m_debug = false;

        /// <summary>
        /// Holds one callback at a time: a second Prompt before the answer replaces the first, and
        /// the callback is not cleared after use.
        /// </summary>
        private System.Action<bool> m_promptCallback;
        /// <summary>
        /// Same single-slot rule for GetCoinsPressed and OnGetCoinsAdClosed.
        /// </summary>
        private System.Action<bool> m_getCoinsAdClosedCallback;

        [SerializeField]
        private bool isBannerShowAvailable = true;

        [SerializeField]
        private bool _IsGetCoinsAvailable = true;

        [SerializeField]
        private bool _IsDailyRewardAvailable = true;

        [SerializeField]
        private string _DailyRewardId = "dia3";

        /// <summary>
        /// Created only in Initialize, so AddListener or RemoveListener on the kept instance before
        /// its Awake, or on a destroyed duplicate, hits a null list.
        /// </summary>
        private List<IBXListener> _bxListeners;
        /// <summary>
        /// Turns true only once the ad line has reached CrossPromotionManager; while it is false,
        /// every InitCrossPromotion call asks the plug-in again.
        /// </summary>
        private bool _crossPromotionInitialized;

        /// <summary>
        /// Fraction of gated ad requests that reach the plug-in; the 1.0 default lets all of them
        /// through until SetAdFrecuency is called.
        /// </summary>
        private float m_adFrecuency = 1.0f;

        [SerializeField]
        private bool _isRewardAdAvailableToShow;
        /// <summary>
        /// Last rewarded-ad result stored by onAdRewardedClosedResult, serialized so it is visible
        /// in the inspector.
        /// </summary>
        [SerializeField]
        private bool _testReward;

        /**
         * Returns the singleton instance for IxviRo class.
         * */
        public static IxviRo GetInstance()
        {
            return IxviRo.s_instance;
        }
        
        /**
         * Logging behaviour getter / setter.
         * */
        public bool Debugging
        {
            get { return m_debug; }
            set { m_debug = value; }
        }

        void Awake()
        {
            // The first instance survives scene loads and runs Initialize; any later copy destroys
            // its own game object and never initializes its fields.
            if (IxviRo.s_instance == null)
            {
                IxviRo.s_instance = this;
                DontDestroyOnLoad(gameObject);

                Initialize();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        private void Initialize()
        {
            // Gives the kept instance an empty listener list and clears the cross-promotion flag;
            // this runs in Awake, before any Start.
            _bxListeners = new List<IBXListener>();
            _defaultLanguage = string.Empty;
            _xmlFolder = string.Empty;
            _data = string.Empty;
            _xmlDocument = null;

            _crossPromotionInitialized = false;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
        }

        void Start()
        {
            // Start runs after the Awake of every object in the loaded scene, so a
            // CrossPromotionManager in the same scene has set its instance by now; otherwise
            // InitCrossPromotion leaves its flag false for a later retry.
            this.InitCrossPromotion();
        }
        
        /**
         * 
         * Performs the test to decide if the ad should be shown or skipped.
         * If the ad is shown, the event "onAdLoadClosed" will be fired.
         * */
        public void OnLoaded()
        {
            // On a skip, onAdLoadClosed listeners are notified synchronously, before OnLoaded
            // returns.
            if (this.ShouldAdBeShownByFrecuency())
            {
                AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
                pluginClass.CallStatic("OnLoaded");
            }
            else
            {
                if (Debugging) Debug.Log("IxviRo.OnLoaded().AdSkipped");
                onAdLoadClosedResult();
            }
        }

        public void EnterGame()
        {
            // EnterGame and ExitGame only notify the plug-in and keep no state here; the Java
            // names are EnterInGame and ExitInGame.
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("EnterInGame");
        }

        public void ExitGame()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("ExitInGame");
        }

        /**
         * Allows the banner to be shown or not to be shown.
         * */
        public bool IsBannerShowAvailable
        {
            get { return isBannerShowAvailable; }
            set { isBannerShowAvailable = value; }             
        }

        public bool IsBannerShowing()
        {
            // The preset false is always replaced by the plug-in's answer; it is not a fallback.
            // The same holds for the presets in the other getters here.
            bool result = false;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<bool>("IsBannerShowing");

            return result;
        }

        public void SetBannerPosition(int position)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // position is passed to the plug-in unchanged; nothing here checks its range.
            pluginClass.CallStatic("SetBannerPosition", position);
        }

        /**
         * To be called when the player completes a level.
         * This will trigger the following events:
         * 
         * onAdWinClosed -> when add was show
         * */
        public void OnWin()
        {
            // A skipped win notifies onAdWinClosed listeners at once, as in OnLoaded; the 1, 1
            // arguments go to the plug-in unchanged.
            if (this.ShouldAdBeShownByFrecuency())
            {
                AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
                pluginClass.CallStatic("OnWin", 1, 1);
            }
            else
            {
                if (Debugging) Debug.Log("IxviRo.OnWin().AdSkipped");
                onAdWinClosedResult();
            }
        }

        /**
         * To be called when the player has been defeated.
         * This will trigger the following events:
         * 
         * onAdLoseClosed -> when add was show
         * */
        public void OnLose()
        {
            // A skip notifies onAdLoseClosed listeners at once, as in OnLoaded.
            if (this.ShouldAdBeShownByFrecuency())
            {
                // This log runs for every shown attempt, whatever Debugging says.
                Debug.Log("IxviRo.OnLose()");
                AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
                pluginClass.CallStatic("OnDie", 1, 1);
            }
            else
            {
                if (Debugging) Debug.Log("IxviRo.OnLose().Skipped");
                onAdLoseClosedResult();
            }
        }

        /**
         * To be called when the user exits from game.
         * If onInGameExit is true, only interstitial custom ad can be shown.
         * If onInGameExit is false, some interstitial or custom event can be shown
         */
        public void OnLose(bool onInGameExit)
        {
            // Unlike OnLose(), there is no frequency gate and no listener event: the plug-in is
            // always called, with onInGameExit after the same 1, 1 pair, so a three-argument OnDie
            // is resolved.
            Debug.Log("IxviRo.OnLose()");
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("OnDie", 1, 1, onInGameExit);
        }

        /**
         * To call from a custom event on the game. If active, a custom event will be shown
         */
        public void OnCustomEvent()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("OnCustomEvent");
        }

        /**
         * To be called when the user press More games button.
         * This will trigger a more games action
         * */
        public void OnMoreGames()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("OnMoreGames");
        }


        /**
         * To be called when the player is going to exit.
         * This will trigger the following events:
         * 
         * onAdExitClosed -> when add was show
         * */
        public void OnApplicationExit()
        {
            // Gated like OnWin; a skip notifies onAdExitClosed listeners.
            if (this.ShouldAdBeShownByFrecuency())
            {
                AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
                pluginClass.CallStatic("OnApplicationExit");
            }
            else
            {
                if (Debugging) Debug.Log("IxviRo.OnApplicationExit().AdSkipped");
                onAdExitClosedResult();
            }
        }

        /**
         * To be called when an IAB purchase has been commited.
         * This disables the ads.
         * */
        public void OnPurchaseCompleted()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Ads are switched off only on the Java side; IsAdsEnabled reads that state back on
            // each call, and no C# copy is kept.
            pluginClass.CallStatic("SetAdsEnabled", false);
        }

        /**
         * If ads are enabled. Ads are enabled by default, but can be disable when a purchase is notified.
         * */
        public bool IsAdsEnabled()
        {
            bool result = true;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<bool>("IsAdsEnabled");

            return result;
        }

        /**
         * Allow the GetCoins button to be show or not to be shown.
         */                
        public bool IsGetCoinsAvailable()
        {
            bool result = false;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<bool>("IsGetCoinsAvailable");

            return result;
        }

        public void GetCoinsPressed(System.Action<bool> callback)
        {
            // The callback is stored before the ad is requested, so OnGetCoinsAdClosed finds it
            // whenever the answer comes.
            m_getCoinsAdClosedCallback = callback;
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("ShowGetCoinsAd");
        }

        private void OnGetCoinsAdClosed(string param)
        {
            // Boolean.Parse accepts "true" or "false" in any case with surrounding spaces; other
            // text throws FormatException. With no callback stored, the answer is dropped.
            if (m_getCoinsAdClosedCallback != null)
                m_getCoinsAdClosedCallback(Boolean.Parse(param));
        }

        /**
          * RewardedVideoAd functions
          */
        public void SetAdReward(int reward)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");

            // SetAdReward and GetAdReward each go straight to the plug-in; no reward is stored on
            // the C# side.
            pluginClass.CallStatic("SetAdReward", reward);
        }

        public bool IsRewardedAdAvailableToShow()
        {
            bool result = false;
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<bool>("IsRewardedAdAvailableToShow");
            return result;
        }

        public void ShowRewardedAd(string action)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");

            // action is forwarded as is; this method stores no callback, unlike GetCoinsPressed.
            pluginClass.CallStatic("ShowRewardedAd", action);
        }

        public bool IsAdRewardAvailable()
        {
            bool result = false;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<bool>("IsAdRewardAvailable");

            return result;
        }

        public int GetAdReward()
        {
            int result = -1;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<int>("GetAdReward");

            return result;
        }

        public void SaveEvent(string aScreen, string aCategory, string aAction, string aLabel)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("SaveEvent", aScreen, aCategory, aAction, aLabel);
        }

        /// <summary>
        /// AndroidJavaClass builds the Java signature from the C# argument types, so value must
        /// stay a long to reach the five-argument SaveEvent.
        /// </summary>
        public void SaveEvent(string aScreen, string aCategory, string aAction, string aLabel, long value)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("SaveEvent", aScreen, aCategory, aAction, aLabel, value);
        }

        public void Rate(string url)
        {
            // Rate only opens url through Application.OpenURL and does not call the plug-in.
            Application.OpenURL(url);
        }


        /**
         * DoubleCoins functions
         */
        public bool IsDoubleCoinsAdAvailable()
        {
            bool result = false;

            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");

            // Asks the plug-in the same IsGetCoinsAvailable question as IsGetCoinsAvailable, so
            // both methods read the same plug-in value.
            result = pluginClass.CallStatic<bool>("IsGetCoinsAvailable");

            return result;
        }

        public void ShowDoubleCoinsAd()
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");

            // No callback is stored here, unlike GetCoinsPressed.
            pluginClass.CallStatic("ShowDoubleCoinsAd");

        }

        /**
         * RateMe functions
         */
        public int IsRateAvailable()
        {
            int result = 1;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<int>("IsRateAvailable");

            return result;
        }

        public void HasRated()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("HasRated");
        }

        public bool ShowRate()
        {
            bool result = false;

            // Answers true without asking the plug-in.
            result = true;

            return result;
        }

        public void SendFeedback()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("SendFeedback");
        }

        public void Share(string subject, string message)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // The third argument is the market_url property fetched through GetStringProperty,
            // with the literal handed to the plug-in as its default; GetInstance() is this object
            // once Awake has run.
            pluginClass.CallStatic("Share", subject, message, GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.example.game"));
        }

        public void ShowGooglePlus()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("ShowGooglePlusOne");
        }

        public void HideGooglePlus()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("HideGooglePlusOne");
        }

        public void GPGLogin()
        {
        }

        public bool IsGPGAuthenticated()
        {
            bool result = false;

            return result;
        }

        private void InitCrossPromotion()
        {
            // Called from Start and again from onAdsServerRequestCompleted. Example: Start gets an
            // empty line, so the flag stays false; a later call gets "a|b" while a manager exists,
            // so SetAds runs and every later call returns at once.
            if (_crossPromotionInitialized == false)
            {
                string crossPromotionAds = string.Empty;

                AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
                crossPromotionAds = pluginClass.CallStatic<string>("GetCrossPromotionAds");

                if (crossPromotionAds != string.Empty)
                {
                    Debug.Log("IxviRo - Setting crossPromotionAds with line: " + crossPromotionAds);
                    // Without a manager the line is dropped and the flag stays false, so the next
                    // call asks the plug-in again.
                    if (CrossPromotionManager.GetInstance() != null)
                    {
                        CrossPromotionManager.GetInstance().SetAds(crossPromotionAds);
                        _crossPromotionInitialized = true;
                    }
                }
            }
        }

        //Notifications functions 
        public void SetGameNotification(string title, string description, int time, int priority, int repeats, string iconName)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Forwarded unchanged; the four-argument overload below sends repeats 0 and an empty
            // iconName to the same Java method.
            pluginClass.CallStatic("AddGameNotification", title, description, time, priority, repeats, iconName);
        }
        public void SetGameNotification(string title, string description, int time, int priority)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("AddGameNotification", title, description, time, priority, 0, string.Empty);
        }
        public void SetGameNotificationActive(bool aActive)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("SetGameNotificationActive", aActive);
        }
        public void ClearGameNotifications()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("ClearGameNotifications");
        }
        //Daily rewards 
        public void DailyRewardInit(bool aNotificate)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("DailyRewardInit", aNotificate);
        }
        public bool IsDailyRewardAvailable()
        {
            bool result = false;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Each daily reward getter asks the plug-in on every call; nothing is cached on the C#
            // side.
            result = pluginClass.CallStatic<bool>("IsDailyRewardAvailable");

            return result;
        }

        public string GetDailyRewardId()
        {
            string result = string.Empty;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<string>("GetDailyRewardId");

            return result;
        }

        public int GetDailyRewardValue()
        {
            int result = -1;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<int>("GetDailyRewardValue");

            return result;
        }

        public string GetDailyRewardTitle()
        {
            string result = string.Empty;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<string>("GetDailyRewardTitle");

            return result;
        }

        public string GetDailyRewardDescription()
        {
            string result = string.Empty;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<string>("GetDailyRewardDescription");

            return result;
        }

        /// <summary>
        /// Show Custom Ad
        /// </summary>
        public void ShowCustomAd()
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // CallStatic matches Java method names exactly, so showCustomAd, isCustomAdAvailable
            // and hideNativeAd must keep the lowercase spelling the plug-in uses.
            pluginClass.CallStatic("showCustomAd",0);
        }

        /// <summary>
        /// Check if Custom Ad is Available
        /// </summary>
        public bool CanShowCustomAd()
        {
            bool result = false;

            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<bool>("isCustomAdAvailable");

            // Logged on every call, whatever Debugging says.
            Debug.Log("Return value on CanShowNativeAdFacebook: " + result);
            return result;
        }

        /// <summary>
        /// Hide native ad if visible or do nothing if not.
        /// </summary>
        public void HideCustomAd()
        {
            AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("hideNativeAd");
        }

        /// <summary>
        /// Answers an empty string for any input without asking the plug-in; only the one-argument
        /// overload reaches it.
        /// </summary>
        public string GetLanguageValue(string property, string langId, string defaultValue)
        {
            return string.Empty;
        }

        public string GetLanguageValue(string property)
        {
            string result = string.Empty;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // property goes to getBXvalues with "-" as its second argument, and the plug-in's
            // string is returned unchanged.
            result = pluginClass.CallStatic<string>("getBXvalues", property, "-");

            return result;
        }

        /**
         * 
         * Allow the player to choose the application language.
         */
        public string GetApplicationLanguage()
        {
            string result = string.Empty;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Note the lowercase a in Getapplicationlanguage and Setapplicationlanguage; the names
            // must match the Java methods exactly.
            result = pluginClass.CallStatic<string>("Getapplicationlanguage");

            return result;
        }
        public void SetApplicationLanguage(string aLanguage)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("Setapplicationlanguage", aLanguage);
        }

        public void GPGShowLeaderboard(string id)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Leaderboard and achievement calls pass ids straight through; nothing is checked or
            // cached here.
            pluginClass.CallStatic("ShowLeaderboard", id);
        }

        public void GPGShowLeaderboards()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("ShowLeaderboards");
        }

        public void GPGReportScore(long score, string id)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // The plug-in takes id before score, the reverse of this method's parameters.
            pluginClass.CallStatic("SubmitScore", id, score);
        }

        public void GPShowAchievements()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("ShowAchievements");
        }

        public void GPUnlockAchievement(string aAchievementId)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("UnlockAchievement", aAchievementId);
        }

        public void GPUnlockIncrementalAchievement(string aAchievementId, int aIncrement)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // aIncrement goes to the plug-in as an int with no range check here.
            pluginClass.CallStatic("UnlockIncrementalAchievement", aAchievementId, aIncrement);
        }

        public string GetStringProperty(string property, string defaultValue)
        {
            string result = defaultValue;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // defaultValue is handed to the plug-in and its answer replaces result, so any
            // fallback is applied on the Java side, not here.
            result = pluginClass.CallStatic<string>("GetStringProperty", property, defaultValue);


            return result;
        }

        public int GetIntProperty(string property, int defaultValue)
        {
            int result = defaultValue;

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Same as GetStringProperty: the plug-in applies defaultValue.
            result = pluginClass.CallStatic<int>("GetIntProperty", property, defaultValue);

            return result;
        }

        public void Prompt(string title, string msg, System.Action<bool> callback)
        {
            m_promptCallback = callback;
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            
            // The object name and the method name travel as strings, so OnPromptResult must keep
            // this exact name for the answer to come back.
            pluginClass.CallStatic("ShowMsgWithCB", title, msg, "IxviRo", "OnPromptResult");
        }

        private void OnPromptResult(string param)
        {
            // Same parsing rule as OnGetCoinsAdClosed, accepting only true or false text in any
            // case and throwing FormatException otherwise; the callback stays set for later
            // answers.
            if (m_promptCallback != null)
                m_promptCallback(Boolean.Parse(param));
        }

        public string GetPackageName()
        {
            // The preset string is replaced by the plug-in's answer; the Debugging log names the
            // call, not the result.
            string result = "err_no_2577";

            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            result = pluginClass.CallStatic<string>("getPackageName");

            if (m_debug) Debug.Log("IxviRo.GetPackageName()");

            return result;
        }

        public void AddListener(IBXListener aListener)
        {
            // Duplicates are allowed; a listener added twice hears each event twice.
            _bxListeners.Add(aListener);
        }
        public void RemoveListener(IBXListener aListener)
        {
            // Only the first matching entry is removed. break leaves the loop right after Remove,
            // because enumerating a List after it changes throws InvalidOperationException. A
            // listener not in the list changes nothing.
            foreach (IBXListener l in _bxListeners)
            {
                if (l == aListener)
                {
                    _bxListeners.Remove(l);
                    break;
                }
            }
        }
        public void RemoveAllListener()
        {
            _bxListeners.Clear();
        }

        private void onAdLoadClosedResult()
        {
            // The loop runs over a copy, so a listener may add or remove listeners inside its
            // callback; such changes apply from the next event. The other event methods below do
            // the same.
            foreach (IBXListener l in _bxListeners.ToArray())
            {
                l.onAdLoadClosed();
            }
        }
        private void onAdWinClosedResult()
        {
            foreach (IBXListener l in _bxListeners.ToArray())
            {
                l.onAdWinClosed();
            }
        }
        private void onAdLoseClosedResult()
        {
            foreach (IBXListener l in _bxListeners.ToArray())
            {
                l.onAdLoseClosed();
            }
        }
        private void onAdExitClosedResult()
        {
            foreach (IBXListener l in _bxListeners.ToArray())
            {
                l.onAdExitClosed();
            }
        }
        private void onAdRewardedClosedResult(string data)
        {
            // Only the exact lowercase "true" counts: "True", "1" or anything else gives false,
            // and a null data throws before any listener runs.
            _testReward = data.Equals("true");
            foreach (IBXListener l in _bxListeners.ToArray())
            {
                l.onAdRewardedClosed(_testReward);
            }
        }

        private void onAdsServerRequestCompleted()
        {
            // Another entry to InitCrossPromotion, so a line that was empty at Start can arrive
            // later; after success it does nothing.
            InitCrossPromotion();
        }

        /**
         * 
         * Indicates how often an ad should be shown. Values goes from 0.0 to 1.0, where 0.0 means never and 1.0 means always.
         * */
        public void SetAdFrecuency(float frecuency)
        {
            if (m_debug) Debug.Log(String.Format("IxviRo.SetAdFrecuency({0})", frecuency));
            // Stored without clamping: a value above 1 acts like 1, and below 0 no gated ad is
            // ever shown.
            m_adFrecuency = frecuency;
        }

        /**
         * 
         * Selects randomly if an ad must be shown or not.
         * */
        private bool ShouldAdBeShownByFrecuency()
        {
            // Unity's float Random.Range includes both ends, so 1.0 always shows and 0.0 still
            // shows on an exact 0 draw. Example: frequency 0.3 with draw 0.25 shows the ad, and
            // with draw 0.6 skips it.
            float result = UnityEngine.Random.Range(0.0f, 1f);
            if (m_debug) Debug.Log(String.Format("IxviRo.ShouldAdBeShownByFrecuency({0}, {1})", result, m_adFrecuency));
            return (result <= m_adFrecuency);
        }

        public bool isConsentAccepted()
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            // Consent state lives in the plug-in; these two methods read and write it with no C#
            // copy.
            return pluginClass.CallStatic<bool>("isConsentAccepted");
        }

        public void saveConsentAccepted(bool valor)
        {
            AndroidJavaObject pluginClass = new AndroidJavaClass("com.bridadex.IxviRo");
            pluginClass.CallStatic("saveConsentAccepted", valor);
        }
    }
}
