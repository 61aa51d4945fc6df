/*
 * Three parallel choices, IOS, Unity or None, one each for the interstitial, video and native-ads
 * builders.
 */
namespace GiftGameSetup
{
    public enum GiftInterstitialBuilderType
    {
        IOS,
        Unity,
        None
    }

    public enum GiftVideoBuilderType
    {
        IOS,
        Unity,
        None
    }

    public enum GiftNativeAdsBuilderType
    {
        IOS,
        Unity,
        None
    }
}
