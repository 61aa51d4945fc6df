// Stand-in for the Gift SDK's GiftUnityLaunch: GiftAppLaunchControl (the launch and its sign-in) and
// IAppTracker. It is a stand-in for a sign-in service: there is no server to sign in to here, so
// the launch says it runs and its login always fails (LoginFailed).
using System;
using UnityEngine;

namespace GiftUnityLaunch
{
    /// <summary>An install tracker handed to the launch. The launch calls nothing on it.</summary>
    public interface IAppTracker
    {
    }

    public class GiftAppLaunchControl
    {
        public static GiftAppLaunchControl Instance { get; } = new GiftAppLaunchControl();

        public event Action LoginSuccess;
        public event Action ReLoginSuccessOnChannelChanged;
        public event Action LoginFailed;

        /// <summary>Runs the launch: the login fails, so LoginFailed is raised.</summary>
        public void StartLaunch(IAppTracker tracker)
        {
            Debug.Log("GiftAppLaunchControl: launch started, tracker " + (tracker == null ? "none" : tracker.GetType().Name));
            Debug.Log("GiftAppLaunchControl: login failed: no sign-in service here");
            if (LoginFailed != null)
            {
                LoginFailed();
            }
        }
    }
}
