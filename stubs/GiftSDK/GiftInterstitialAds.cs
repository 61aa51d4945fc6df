// Stand-in for the Gift SDK's GiftInterstitialAds (interstitial ads): GiftInterstitialHelper and the
// Unity builder. It is a stand-in: no ad network is reached. The builder handed to InitializeBuilder
// makes the helper ready; with none nothing is ready. A ready interstitial shows at once: impression,
// then dismiss. Nobody taps an ad here, so the click handler is kept but never called.
using System;
using UnityEngine;

namespace GiftInterstitialAds
{
    /// <summary>
    /// The Unity Ads source. Here its interstitials are loaded as soon as it exists, for every
    /// placement; a placement key has no id table behind it, so the key is the placement id.
    /// </summary>
    public class GiftUnityInterstitialBuilder
    {
        public string Platform
        {
            get { return "Unity"; }
        }

        public bool IsInterstitialReady(string placementKey)
        {
            return true;
        }

        public string PlacementId(string placementKey)
        {
            return placementKey;
        }
    }

    public class GiftInterstitialHelper
    {
        public static GiftInterstitialHelper Instance { get; } = new GiftInterstitialHelper();

        private GiftUnityInterstitialBuilder m_Builder;
        // Each handler gets (platform, placementKey, placementId).
        private Action<string, string, string> m_DidClickHandler;
        private Action<string, string, string> m_DidImpressionHandler;
        private Action<string, string, string> m_DidDismissHandler;

        /// <summary>
        /// Creates the builder of that type as the interstitial source; null (or a type that is no
        /// interstitial builder) leaves no source, so nothing is ready.
        /// </summary>
        public void InitializeBuilder(Type builderType)
        {
            m_Builder = builderType == null ? null : Activator.CreateInstance(builderType) as GiftUnityInterstitialBuilder;
            Debug.Log("GiftInterstitialHelper: interstitial source " + (m_Builder == null ? "none" : builderType.Name));
        }

        public bool IsInterstitialReady(string placementKey)
        {
            return m_Builder != null && m_Builder.IsInterstitialReady(placementKey);
        }

        public void SetInterstitialDidClickHandler(Action<string, string, string> handler)
        {
            m_DidClickHandler = handler;
        }

        public void SetInterstitialDidImpressionHandler(Action<string, string, string> handler)
        {
            m_DidImpressionHandler = handler;
        }

        public void SetInterstitialDidDismissHandler(Action<string, string, string> handler)
        {
            m_DidDismissHandler = handler;
        }

        /// <summary>
        /// Shows the placement's interstitial to the handlers set: impression, then dismiss.
        /// Returns whether one was shown; with none ready nothing is called.
        /// </summary>
        public bool ShowInterstitial(string where, string placementKey)
        {
            return show(where, placementKey, m_DidImpressionHandler, m_DidDismissHandler);
        }

        /// <summary>
        /// For GiftAdsShowManager: shows to its own callbacks only, not to the handlers a view set
        /// for its own show (that view may be gone by now).
        /// </summary>
        internal bool ShowInterstitial(string where, string placementKey, Action<string, string, string> didDismiss)
        {
            return show(where, placementKey, null, didDismiss);
        }

        private bool show(string where, string placementKey, Action<string, string, string> didImpression, Action<string, string, string> didDismiss)
        {
            if (!IsInterstitialReady(placementKey))
            {
                Debug.Log("GiftInterstitialHelper: no interstitial is ready for placement " + placementKey + " (where " + where + ")");
                return false;
            }

            string platform = m_Builder.Platform;
            string placementId = m_Builder.PlacementId(placementKey);
            Debug.Log("GiftInterstitialHelper: show " + platform + " interstitial " + placementId + " (where " + where + ")");
            if (didImpression != null)
            {
                didImpression(platform, placementKey, placementId);
            }
            Debug.Log("GiftInterstitialHelper: " + platform + " interstitial " + placementId + " dismissed");
            if (didDismiss != null)
            {
                didDismiss(platform, placementKey, placementId);
            }
            return true;
        }
    }
}
