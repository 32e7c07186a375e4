/*
 * Parses the plug-in's cross-promotion line into ads, starts each ad's image download, and hands
 * ready ads out in rotation through GetAd. The scene's CrossPromotionController is the other half:
 * a finished download asks it to dock a bubble, and docking pulls an ad back from GetAd.
 * isInBubbleMode and ExitBubbleMode find that controller on each call and read or tear down its
 * bubble list and background, keeping no state of their own. The first instance survives scene
 * loads and later copies destroy themselves.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AlbeTix.IxviRo.CrossPromotion
{
    public class CrossPromotionManager : MonoBehaviour
    {
        private static CrossPromotionManager s_instance = null;

        /// <summary>
        /// Only grows: SetAds appends, so a second call adds its ads after the first ones, repeats
        /// included.
        /// </summary>
        private List<CrossPromotionAd> _ads = new List<CrossPromotionAd>();
        /// <summary>
        /// Where the next GetAd search starts; after a hit it points just past the ad handed out.
        /// </summary>
        private int _nextAd = 0;

        /**
         * Returns the singleton instance for CrossPromotionManager class.
         * */
        public static CrossPromotionManager GetInstance()
        {
            return CrossPromotionManager.s_instance;
        }

        void Awake()
        {
            if (CrossPromotionManager.s_instance == null)
            {
                CrossPromotionManager.s_instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /**
         * True while launched bubbles are out.
         * */
        public bool isInBubbleMode
        {
            get
            {
                CrossPromotionController controller = FindObjectOfType<CrossPromotionController>();
                return controller != null && controller.activeBubbleCount > 0;
            }
        }

        /**
         * Takes the plug-in's line: ads separated by ';', each one "url|imageUrl".
         * */
        public void SetAds(string line)
        {
            // Entries without exactly one '|' are skipped, so a trailing ';' or a bare url adds
            // nothing; "a|b;c|d;" yields two ads.
            foreach (string entry in line.Split(';'))
            {
                string[] parts = entry.Split('|');
                if (parts.Length == 2)
                {
                    CrossPromotionAd ad = new CrossPromotionAd(parts[0].Trim(), parts[1].Trim());
                    _ads.Add(ad);
                    StartCoroutine(ad.DownloadImage(OnImageDownloaded));
                }
            }
        }

        private void OnImageDownloaded()
        {
            CrossPromotionController controller = FindObjectOfType<CrossPromotionController>();
            if (controller != null)
            {
                controller.GetNextAd(0f);
            }
        }

        /**
         * The next ad whose image has arrived, in turn; null while there is none.
         * */
        public CrossPromotionAd GetAd()
        {
            // Example: three ads, _nextAd 1, ad 1 not ready, ad 2 ready: ad 2 is returned and
            // _nextAd becomes (1+1+1)%3 = 0. An empty list skips the loop, so there is no modulo
            // by zero.
            for (int i = 0; i < _ads.Count; i++)
            {
                CrossPromotionAd ad = _ads[(_nextAd + i) % _ads.Count];
                if (ad.IsAvailable())
                {
                    _nextAd = (_nextAd + i + 1) % _ads.Count;
                    return ad;
                }
            }
            return null;
        }

        public void ExitBubbleMode()
        {
            CrossPromotionController controller = FindObjectOfType<CrossPromotionController>();
            foreach (BubbleController bubble in controller.activeBubbles)
            {
                Destroy(bubble.gameObject);
            }
            controller.activeBubbles.Clear();
            controller.activeBubbleCount = 0;
            controller.OnBackgroundRelease();
        }
    }
}
