/*
 * Holds the latest remote config that the native side pushes as set_config JSON, and tells
 * registered observers when it is replaced. RemoteConfig starts as a default GiftRemoteConfig and
 * is never set to null, because ReloadConfig ignores null.
 */
using SollaRo.Utils;
using System;
using UnityEngine;


namespace SollaRo
{
    public class GiftConfigCache : Singleton<GiftConfigCache>
    {
        const string GiftMessageSetConfig = "set_config";
        /// <summary>
        /// Multicast delegate; adding the same method twice makes it run twice on each reload.
        /// </summary>
        private Action configReLoadedObservers;
        GiftRemoteConfig config;
        public GiftConfigCache()
        {
            config = new GiftRemoteConfig();
        }

        public GiftRemoteConfig RemoteConfig
        {
            get { return config; }
        }
        public void RegisterAsAnObserverToReceiveNativeConfig()
        {
            MessageConnectUnityClient.Instance.AddMessageReceiver(GiftMessageSetConfig, setConfig);
        }
        public void ReloadConfig(GiftRemoteConfig theConfig)
        {
            if (theConfig != null)
            {
                 config = theConfig;
                Debug.Log("did reload config");
                if (configReLoadedObservers != null)
                {
                    // Observers run synchronously within this call, after the new config is
                    // stored, so they read the new values.
                    configReLoadedObservers(); 
                }
            }
        }
        public void AddConfigReLoadedObserver(Action observer)
        {
            configReLoadedObservers += observer;
        }
        public void RemoveConfigReLoadedObserver(Action observer)
        {
            configReLoadedObservers -= observer;
        }
        #region communication Message
        private string setConfig(string configJson)
        {
            Debug.Log("Did Set Config "+configJson);
            GiftRemoteConfig config = LitJson.JsonMapper.ToObject<GiftRemoteConfig>(configJson);
            ReloadConfig(config);
            // This reply goes back to the message bus whether or not parsing produced a config.
            return "complete";
        }
        #endregion
    }
}
