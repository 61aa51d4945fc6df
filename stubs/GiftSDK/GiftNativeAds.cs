// Stand-in for the Gift SDK's GiftNativeAds (native ads): GiftNativeAdHelper and the Unity builder.
// It is a stand-in: no ad network is reached. The game only hands the helper its builder; no native
// ad is ever asked for.
using System;
using UnityEngine;

namespace GiftNativeAds
{
    /// <summary>The Unity native ads source.</summary>
    public class GiftUnityNativeAdsManagerBuilder
    {
    }

    public class GiftNativeAdHelper
    {
        public static GiftNativeAdHelper Instance { get; } = new GiftNativeAdHelper();

        private GiftUnityNativeAdsManagerBuilder m_Builder;

        /// <summary>Creates the builder of that type as the native ads source; null leaves none.</summary>
        public void InitializeBuilder(Type builderType)
        {
            m_Builder = builderType == null ? null : Activator.CreateInstance(builderType) as GiftUnityNativeAdsManagerBuilder;
            Debug.Log("GiftNativeAdHelper: native ads source " + (m_Builder == null ? "none" : builderType.Name));
        }
    }
}
