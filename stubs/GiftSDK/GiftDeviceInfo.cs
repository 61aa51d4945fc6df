// Stand-in for the Gift SDK's GiftDeviceInfo: GiftDeviceCommonInfoFetcher, the device facts the game
// sends with its analytics. It is a stand-in: every value is read from this machine; what this
// machine does not have (an advertising id, a store channel) comes back empty.
using System;
using System.IO;
using UnityEngine;

namespace GiftDeviceInfo
{
    public static class GiftDeviceCommonInfoFetcher
    {
        private static string s_AdvertiseId = string.Empty;

        /// <summary>
        /// The store channel the app was installed from. A channel is set by the store build's
        /// manifest; this machine has none, so it is empty.
        /// </summary>
        public static string UmengChannelString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Fetches the advertising id and calls back whether one was found. This machine has no
        /// advertising id service, so the answer is false and the id stays empty.
        /// </summary>
        public static void StartFetch(Action<bool> callback)
        {
            s_AdvertiseId = string.Empty;
            Debug.Log("GiftDeviceCommonInfoFetcher: no advertising id on this machine");
            if (callback != null)
            {
                callback(false);
            }
        }

        public static string OriginalAdvertiseId()
        {
            return s_AdvertiseId;
        }

        public static string OSTypeVersion()
        {
            return SystemInfo.operatingSystem;
        }

        public static string DeviceModel()
        {
            return SystemInfo.deviceModel;
        }

        /// <summary>The name of the user signed in on this machine.</summary>
        public static string DeviceSavedUserName()
        {
            return Environment.UserName;
        }

        /// <summary>This machine's id (/etc/machine-id where it exists), else its name.</summary>
        public static string OriginalDeviceId()
        {
            try
            {
                if (File.Exists("/etc/machine-id"))
                {
                    string id = File.ReadAllText("/etc/machine-id").Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            return Environment.MachineName;
        }

        public static string Platform()
        {
            return Application.platform.ToString();
        }
    }
}
