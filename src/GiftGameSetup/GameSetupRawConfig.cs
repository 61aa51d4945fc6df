/*
 * Defines the config asset edited in the Unity inspector and the plain runtime copy that GameSetup
 * works from. GameSetupConfig's constructor loads the asset from Resources by name and copies its
 * fields. It turns each ad builder enum into a System.Type found by class name. In debug builds it
 * then lets the test product manager rewrite the IAP product ids.
 */
using System.Collections.Generic;
using UnityEngine;
namespace GiftGameSetup
{
    /// <summary>
    /// One in-app product; the test product manager may overwrite ProductId but leaves SKU as it
    /// is.
    /// </summary>
    [System.Serializable]
    public class GiftIAPProductConfig
    {
        public string ProductId;
        public string SKU;
    }
    /// <summary>
    /// Asset edited in the inspector; the Header attributes only group fields there.
    /// </summary>
    [System.Serializable]
    public class GameSetupRawConfig : ScriptableObject
    {
        public string ClientName;
        public string MoneySceneName;
        public string GoodSceneName;
        public string HarmlessSceneName;
        public bool ShouldStartIndependently;
        public bool ShouldShowUnitySetting;
        public bool InDebugMode;
        /// <summary>
        /// Defaults to true for new assets, so scene switching is on unless it is turned off.
        /// </summary>
        public bool AutoSwitchScenes = true;
        [Header("ADs")]
        public GiftInterstitialBuilderType GiftInterstitialBuilder;
        public GiftVideoBuilderType GiftVideoBuilder;
        public GiftNativeAdsBuilderType GiftNativeAdsBuilder;

        [Header("Facebook")]
        public string FacebookId;

        [Header("AppsFlyer")]
        public string AppsFlyerKey;
        public string AppsFlyerIOSAppID;

        [Header("EventLogger")]
        public bool IOSEventLoggerType;
        public bool UnityUmengEventLoggerType;
        public string UmengAppKey;

        [Header("IAP Products Ids")]
        public List<GiftIAPProductConfig> Consumable;
        public List<GiftIAPProductConfig> NonConsumable;
        public List<GiftIAPProductConfig> Subscription;
    }
    /// <summary>
    /// Runtime copy read by GameSetup; each ad builder is held as a resolved type, or null when its
    /// class name did not resolve.
    /// </summary>
    public class GameSetupConfig
    {
        public string ClientName;
        public string MoneySceneName;
        public string GoodSceneName;
        public string HarmlessSceneName;
        public bool AutoSwitchScenes;
        public bool ShouldStartIndependently;
        public bool ShouldShowUnitySetting;
        public bool InDebugMode;
        public System.Type GiftInterstitialBuilder;
        public System.Type GiftVideoBuilder;
        public System.Type GiftNativeAdsBuilder;
        public string FacebookId;
        public string AppsFlyerKey;
        public string AppsFlyerIOSAppID;
        public bool IOSEventLoggerType;
        public bool UnityUmengEventLoggerType;
        public string UmengAppKey;

        public List<GiftIAPProductConfig> ConsumableProducts;
        public List<GiftIAPProductConfig> NonConsumableProducts;
        public List<GiftIAPProductConfig> SubscriptionProducts;

        public GameSetupConfig(string configFileName)
        {
            // Resources.Load gives null when no asset of that name and type exists, and the first
            // field read below then throws.
            GameSetupRawConfig config = Resources.Load<GameSetupRawConfig>(configFileName);
            ClientName = config.ClientName;
            MoneySceneName = config.MoneySceneName;
            GoodSceneName = config.GoodSceneName;
            HarmlessSceneName = config.HarmlessSceneName;
            AutoSwitchScenes = config.AutoSwitchScenes;
            ShouldStartIndependently = config.ShouldStartIndependently;
            ShouldShowUnitySetting = config.ShouldShowUnitySetting;
            InDebugMode = config.InDebugMode;
            GiftInterstitialBuilder = GetInterstitialBuilder(config.GiftInterstitialBuilder);
            GiftVideoBuilder = GetVideoBuilder(config.GiftVideoBuilder);
            GiftNativeAdsBuilder = GetNativeAdsBuilder(config.GiftNativeAdsBuilder);
            FacebookId = config.FacebookId;
            AppsFlyerKey = config.AppsFlyerKey;
            // A null or empty id becomes an empty string, so callers never see null here.
            AppsFlyerIOSAppID = string.IsNullOrEmpty(config.AppsFlyerIOSAppID) ? string.Empty : config.AppsFlyerIOSAppID;
            IOSEventLoggerType = config.IOSEventLoggerType;
            UnityUmengEventLoggerType = config.UnityUmengEventLoggerType;
            UmengAppKey = config.UmengAppKey;

            // These are the asset's own list objects, not copies, so the product id rewrites below
            // change the items of the loaded asset in memory.
            ConsumableProducts = config.Consumable;
            NonConsumableProducts = config.NonConsumable;
            SubscriptionProducts = config.Subscription;
            bool inDebug = false;
            // Same rule as GameSetup's debug mode: release builds never use test products.
            if (!UnityEngine.Debug.isDebugBuild)
            {
                inDebug = false;
            }
            else
            {
                inDebug = InDebugMode;
            }
            // Runs after the product lists are copied; with inDebug false it returns at once.
            GameSetupiOSIAPTestProductManager.ReplaceToTestProductId(ConsumableProducts, NonConsumableProducts, SubscriptionProducts,inDebug);
        }
        private System.Type GetInterstitialBuilder(GiftInterstitialBuilderType type)
        {
            // The Unity builder is the fallback for any enum value the switch does not list.
            string cName = "GiftInterstitialAds.GiftUnityInterstitialBuilder";

            switch (type)
            {
                case GiftInterstitialBuilderType.IOS:
                    cName = "GiftInterstitialAds.GiftIOSInterstitialBuilder";
                    break;
                case GiftInterstitialBuilderType.Unity:
                    cName = "GiftInterstitialAds.GiftUnityInterstitialBuilder";
                    break;
                case GiftInterstitialBuilderType.None:
                    cName = "GiftInterstitialAds.NoInterstitialBuilder";
                    break;
            }

            // Type.GetType with a namespace-qualified name searches only the calling assembly and
            // mscorlib, and returns null when the type is not found.
            System.Type classType = System.Type.GetType(cName);
            return classType;
        }
        private System.Type GetVideoBuilder(GiftVideoBuilderType type)
        {
            // Unlisted values fall back to the Unity video builder.
            string cName = "GiftVideoAds.GiftUnityVideoAdBuilder";

            switch (type)
            {
                case GiftVideoBuilderType.IOS:
                    cName = "GiftVideoAds.GiftIOSVideoAdsBuilder";
                    break;
                case GiftVideoBuilderType.Unity:
                    cName = "GiftVideoAds.GiftUnityVideoAdBuilder";
                    break;
                case GiftVideoBuilderType.None:
                    cName = "GiftVideoAds.NoVideoBuilder";
                    break;
            }

            System.Type classType = System.Type.GetType(cName);
            return classType;
        }
        private System.Type GetNativeAdsBuilder(GiftNativeAdsBuilderType type)
        {
            // Here the IOS case and the fallback name the same class.
            string cName = "GiftNativeAds.GiftNativeAdsManagerBuilder";

            switch (type)
            {
                case GiftNativeAdsBuilderType.IOS:
                    cName = "GiftNativeAds.GiftNativeAdsManagerBuilder";
                    break;
                case GiftNativeAdsBuilderType.Unity:
                    cName = "GiftNativeAds.GiftUnityNativeAdsManagerBuilder";
                    break;
                case GiftNativeAdsBuilderType.None:
                    cName = "GiftNativeAds.NoBuilder";
                    break;
            }

            System.Type classType = System.Type.GetType(cName);
            return classType;
        }

    }

}
