// Stand-in for the Gift SDK's GiftVideoAds (rewarded video ads): GiftVideoAdsHelper, GiftVideoAdType,
// the will-play and did-finish handlers and the Unity builder. It is a stand-in: no ad network is
// reached. The builder handed to InitializeBuilder makes the helper ready; with none nothing is ready.
// A ready video plays at once: will-play without error, then did-finish with the reward.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GiftVideoAds
{
    /// <summary>The ad platform a video comes from; None while no builder is set.</summary>
    public enum GiftVideoAdType
    {
        None,
        Unity
    }

    public delegate void GiftVideoWillPlayHandler(GiftVideoAdType platform, string placementId, string error);

    public delegate void GiftVideoDidFinishHandler(GiftVideoAdType platform, string placementId, bool hasReward);

    /// <summary>
    /// The Unity Ads source. Here its videos are loaded as soon as it exists, for every placement;
    /// a placement key has no id table behind it, so the key is the placement id.
    /// </summary>
    public class GiftUnityVideoAdBuilder
    {
        public GiftVideoAdType Platform
        {
            get { return GiftVideoAdType.Unity; }
        }

        public bool IsVideoReady(string placementKey)
        {
            return true;
        }

        public string PlacementId(string placementKey)
        {
            return placementKey;
        }
    }

    public class GiftVideoAdsHelper
    {
        public static GiftVideoAdsHelper Instance { get; } = new GiftVideoAdsHelper();

        private GiftUnityVideoAdBuilder m_Builder;
        private GiftVideoWillPlayHandler m_WillPlayHandler;
        private GiftVideoDidFinishHandler m_DidFinishHandler;
        private readonly List<Action<string, bool>> m_StatusObservers = new List<Action<string, bool>>();
        // The placement keys asked about, so a change of source can tell observers their new status.
        private readonly List<string> m_PlacementKeys = new List<string>();

        /// <summary>
        /// Creates the builder of that type as the video source; null (or a type that is no video
        /// builder) leaves no source, so nothing is ready. Observers hear the new status of every
        /// placement asked about so far.
        /// </summary>
        public void InitializeBuilder(Type builderType)
        {
            m_Builder = builderType == null ? null : Activator.CreateInstance(builderType) as GiftUnityVideoAdBuilder;
            Debug.Log("GiftVideoAdsHelper: video source " + (m_Builder == null ? "none" : builderType.Name));
            foreach (string placementKey in m_PlacementKeys.ToArray())
            {
                notifyStatus(placementKey, isReady(placementKey));
            }
        }

        /// <summary>
        /// Whether a video can play now for the placement. The second and third arguments are kept;
        /// no caller reveals what they change.
        /// </summary>
        public bool IsVideoReady(string placementKey, string where, bool flag)
        {
            if (!m_PlacementKeys.Contains(placementKey))
            {
                m_PlacementKeys.Add(placementKey);
            }
            return isReady(placementKey);
        }

        public void SetVideoWillPlayHandler(GiftVideoWillPlayHandler handler)
        {
            m_WillPlayHandler = handler;
        }

        public void SetVideoDidFinishHandler(GiftVideoDidFinishHandler handler)
        {
            m_DidFinishHandler = handler;
        }

        public void AddVideoStatusUpdatingObserver(Action<string, bool> observer)
        {
            if (observer != null && !m_StatusObservers.Contains(observer))
            {
                m_StatusObservers.Add(observer);
            }
        }

        public void RemoveVideoStatusUpdatingObserver(Action<string, bool> observer)
        {
            m_StatusObservers.Remove(observer);
        }

        /// <summary>
        /// Plays the placement's video: will-play with no error, then did-finish with the reward.
        /// With no video ready, will-play reports the error and nothing plays.
        /// </summary>
        public void PlayVideo(string where, string placementKey)
        {
            if (!isReady(placementKey))
            {
                string error = "no video is ready for placement " + placementKey;
                Debug.Log("GiftVideoAdsHelper: " + error + " (where " + where + ")");
                if (m_WillPlayHandler != null)
                {
                    m_WillPlayHandler(GiftVideoAdType.None, placementKey, error);
                }
                return;
            }

            GiftVideoAdType platform = m_Builder.Platform;
            string placementId = m_Builder.PlacementId(placementKey);
            Debug.Log("GiftVideoAdsHelper: play " + platform + " video " + placementId + " (where " + where + ")");
            if (m_WillPlayHandler != null)
            {
                m_WillPlayHandler(platform, placementId, null);
            }
            Debug.Log("GiftVideoAdsHelper: " + platform + " video " + placementId + " finished, rewarded");
            if (m_DidFinishHandler != null)
            {
                m_DidFinishHandler(platform, placementId, true);
            }
        }

        private bool isReady(string placementKey)
        {
            return m_Builder != null && m_Builder.IsVideoReady(placementKey);
        }

        private void notifyStatus(string placementKey, bool ready)
        {
            foreach (Action<string, bool> observer in m_StatusObservers.ToArray())
            {
                observer(placementKey, ready);
            }
        }
    }
}
