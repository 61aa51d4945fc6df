// Stand-in for the AppsFlyer SDK's Unity side (global namespace): AppsFlyerDataManager (configured
// with the dev key and the iOS app id) and AppsFlyerTrackerCallbacks (the MonoBehaviour that
// receives AppsFlyer's callbacks). It is a stand-in: AppsFlyer's service is outside, so the
// configuration is printed and no callback ever arrives.
using UnityEngine;

public class AppsFlyerDataManager
{
    public static AppsFlyerDataManager Instance { get; } = new AppsFlyerDataManager();

    public void ConfigureAppsFlyer(string devKey, string appId)
    {
        Debug.Log("AppsFlyerDataManager: configured dev key " + devKey + ", app id " + appId);
    }
}

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
}
