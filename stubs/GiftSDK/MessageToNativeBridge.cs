// Stand-in for the Gift SDK's MessageToNativeBridge (global namespace), which sends a message from
// Unity to the native client app around it. It is a stand-in: the native client is the host, so
// each message is printed for it.
using UnityEngine;

public static class MessageToNativeBridge
{
    public static void SendMessageToNative(string name, string payload)
    {
        Debug.Log("MessageToNativeBridge: " + name + " " + payload);
    }
}
