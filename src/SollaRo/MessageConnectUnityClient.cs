using System;
using System.Collections.Generic;
using SollaRo.Utils;
using UnityEngine;

namespace SollaRo
{
    /// <summary>
    /// The message bus between the native client (the host app) and the game: a message from the
    /// native client goes to the receiver registered under its name, whose answer goes back.
    /// </summary>
    public class MessageConnectUnityClient : Singleton<MessageConnectUnityClient>
    {
        private readonly Dictionary<string, Func<string, string>> m_Receivers = new Dictionary<string, Func<string, string>>();
        private bool m_Connected;

        public void ConnectWithCClient()
        {
            m_Connected = true;
            Debug.Log("MessageConnectUnityClient: connected with the native client");
        }

        public void AddMessageReceiver(string name, Func<string, string> receiver)
        {
            m_Receivers[name] = receiver;
        }

        /// <summary>
        /// Called by the native client. Returns the receiver's answer, or null when the bus is not
        /// connected or nobody receives that name.
        /// </summary>
        public string ReceiveNativeMessage(string name, string payload)
        {
            Func<string, string> receiver;
            if (!m_Connected || !m_Receivers.TryGetValue(name, out receiver))
            {
                Debug.LogWarning("MessageConnectUnityClient: no receiver for " + name);
                return null;
            }
            return receiver(payload);
        }
    }

    public static class Client
    {
        public static string ClientName { get; private set; }

        public static void SetClientName(string clientName)
        {
            ClientName = clientName;
        }
    }

    public static class SollaRoDebug
    {
        public static bool DebugAttached { get; private set; }

        public static void AttachDebug(bool attach)
        {
            DebugAttached = attach;
        }
    }
}
