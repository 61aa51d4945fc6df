// Stand-in for the Gift SDK's GiftUnityAdsHelper debug tools: DebugEventLogManager (the ad event
// debug log switch) and DebugEventLogController (its debug view). It is a stand-in: the switch is
// kept in memory and the view is only announced, there is no screen to draw it on.
using UnityEngine;

namespace GiftUnityAdsHelper
{
    public static class DebugEventLogManager
    {
        private static bool s_Enabled;

        public static bool isDebugLogEnabled()
        {
            return s_Enabled;
        }

        public static void EnableDebugLog()
        {
            s_Enabled = true;
            Debug.Log("DebugEventLogManager: debug event log enabled");
        }
    }

    public static class DebugEventLogController
    {
        public static void ShowDebugView()
        {
            Debug.Log("DebugEventLogController: debug view opens");
        }
    }
}
