// Stand-in for the Gift SDK's GiftAdsShow: GiftAdsShowManager (the ad shown after a stage, with its
// completion) and GameFailAdsControl (when a game-fail ad is due). It is a stand-in: the manager
// shows the interstitial that GiftInterstitialHelper has ready, or reports none; the fail-ad rule is
// computed from the results it is told.
using System;
using GiftInterstitialAds;
using UnityEngine;

namespace GiftAdsShow
{
    /// <summary>What ShowAdAfterFinishStage did: adType "interstitial" or "video", null for no ad.</summary>
    public class GiftAdsShowCompletion
    {
        public string adType;
        public bool showSuccess;
        public string adPlatform;
        public string placementId;
        public bool hasReward;
    }

    public class GiftAdsShowManager
    {
        // The placement key the game asks for every ad with.
        private const string PlacementKey = "global";

        public static GiftAdsShowManager Instance { get; } = new GiftAdsShowManager();

        /// <summary>
        /// After a finished stage, shows the ready interstitial and completes once it is dismissed;
        /// with none ready, completes at once with no ad (adType null).
        /// </summary>
        public void ShowAdAfterFinishStage(string stage, int level, Action<GiftAdsShowCompletion> completion)
        {
            GiftAdsShowCompletion result = new GiftAdsShowCompletion();
            bool shown = GiftInterstitialHelper.Instance.IsInterstitialReady(PlacementKey)
                && GiftInterstitialHelper.Instance.ShowInterstitial(stage, PlacementKey, (platform, placementKey, placementId) =>
                {
                    result.adType = "interstitial";
                    result.showSuccess = true;
                    result.adPlatform = platform;
                    result.placementId = placementId;
                });
            Debug.Log("GiftAdsShowManager: after " + stage + " of level " + level + ": " + (shown ? result.adType + " " + result.placementId : "no ad"));
            if (completion != null)
            {
                completion(result);
            }
        }
    }

    /// <summary>
    /// A game-fail ad is due when the last two results told were failures and no fail ad has been
    /// shown since the earlier of them.
    /// </summary>
    public static class GameFailAdsControl
    {
        // Failures told in a row since the last success or the last fail ad shown.
        private static int s_FailuresSinceLastAd;

        public static void MarkGameResult(int level, bool success)
        {
            s_FailuresSinceLastAd = success ? 0 : s_FailuresSinceLastAd + 1;
        }

        public static bool ShouldShowGameFailAd(int level)
        {
            return s_FailuresSinceLastAd >= 2;
        }

        public static void DidShowGameFailAd(int level)
        {
            s_FailuresSinceLastAd = 0;
        }
    }
}
