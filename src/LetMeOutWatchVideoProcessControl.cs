/*
 * Plays a rewarded video for a caller, or waits up to three seconds for one to become ready. A
 * ready video is played at once, with handlers that report success or failure through
 * WatchVideoCallback. Otherwise a loading window opens, and a timeout coroutine and a ready-status
 * observer race; whichever fires first wins. The timeout shows a toast and calls
 * StillNoVideoAfterWaiting. mVideoAdsBeginTime blocks a second play during the first three seconds
 * of one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GiftVideoAds;


public class LetMeOutWatchVideoProcessControl : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup m_Toast;
    [SerializeField]
    private string VideoLoadingViewName;

    [HideInInspector]
    public string where;

    /// <summary>
    /// Set by the caller before WatchVideo. True means a rewarded view finished; false means an
    /// error or no reward.
    /// </summary>
    public Action<bool> WatchVideoCallback;
    public Action StillNoVideoAfterWaiting;

    public GiftVideoAds.GiftVideoWillPlayHandler VideoWillPlayCallback;
    public GiftVideoAds.GiftVideoDidFinishHandler VideoDidFinishCallback;

    private Coroutine mWaitingVideoReadyCoroutine;

    private float mVideoAdsBeginTime;
    /// <summary>
    /// Serves both as the wait for a video to load and as the window in which repeat WatchVideo
    /// calls are ignored.
    /// </summary>
    private const int mVideoAdsMaxDelayTime = 3;

    // Use this for initialization
    private void Awake ()
    {
        m_Toast.alpha = 0f;
    }

    private void OnDestroy()
    {
        GiftVideoAdsHelper.Instance.RemoveVideoStatusUpdatingObserver(VideoStatusDidUpdateHandler);
        if (mWaitingVideoReadyCoroutine != null)
        {
            StopCoroutine(mWaitingVideoReadyCoroutine);
            mWaitingVideoReadyCoroutine = null;
        }
    }

    public void ClearToast()
    {
        m_Toast.alpha = 0f;
    }

    public void WatchVideo()
    {
        // Returns without doing anything if a play started less than three seconds ago and has not
        // finished. For example, a start at t=10 blocks calls until t=13.
        if (DuringVideoAds())
        {
            return;
        }

        m_Toast.alpha = 0f;
        
        float showLoadingDelayTime = mVideoAdsMaxDelayTime; 

        if (GiftVideoAdsHelper.Instance.IsVideoReady("global", null, false))
        {
            mWillTryShowVideoAds();
            GiftVideoAdsHelper.Instance.SetVideoWillPlayHandler(videoWillPlay);
            GiftVideoAdsHelper.Instance.SetVideoDidFinishHandler(videoDidFinished);
            GiftVideoAdsHelper.Instance.PlayVideo(where, "global");
        }
        else
        {
            WindowManagerV2.ShowView(VideoLoadingViewName, 10, false, true, true);
            mWaitingVideoReadyCoroutine = StartCoroutine(DismissAlertAfterDelay(showLoadingDelayTime));
            // The coroutine handle doubles as the waiting flag that VideoStatusDidUpdateHandler
            // checks. The loading window is closed with CloseView(10) by whichever of the timeout
            // or the observer fires first.
            GiftVideoAdsHelper.Instance.AddVideoStatusUpdatingObserver(VideoStatusDidUpdateHandler);
        }
    }

    private IEnumerator DismissAlertAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        WindowManagerV2.CloseView(10);
        // Clearing the handle turns off the observer's path, so a ready status that arrives later
        // no longer plays a video.
        mWaitingVideoReadyCoroutine = null;

        // Kills any running fade, shows the toast for two seconds, then starts fading it out and
        // notifies the caller without waiting for that fade to finish.
        m_Toast.DOKill();
        m_Toast.DOFade(1.0f, 0.25f);
        yield return new WaitForSeconds(2);
        m_Toast.DOFade(0f, 0.25f);
        if (StillNoVideoAfterWaiting != null)
        {
            StillNoVideoAfterWaiting();
        }
    }

    private void videoWillPlay(GiftVideoAdType platform, string placementId, string error)
    {
        // A non-empty error counts as a failed play. The caller receives false, and the guard is
        // cleared so WatchVideo can be called again at once.
        if (!string.IsNullOrEmpty(error))
        {
            if (WatchVideoCallback != null)
            {
                WatchVideoCallback(false);
            }
            mDidFinishShowVideoAds();
        }

        // The will-play callback is forwarded in both the error and the normal case.
        if (VideoWillPlayCallback != null)
        {
            VideoWillPlayCallback(platform, placementId, error);
        }
    }

    private void videoDidFinished(GiftVideoAdType platform, string placementId, bool hasReward)
    {
        // WatchVideoCallback runs before VideoDidFinishCallback, so state changed in the first is
        // already visible to the second.
        if (hasReward)
        {
            Debug.Log("hint view video did finished, will play hint");
            if (WatchVideoCallback != null)
            {
                WatchVideoCallback(true);
            }
        }
        else
        {
            
            if (WatchVideoCallback != null)
            {
                WatchVideoCallback(false);
            }
        }

        if (VideoDidFinishCallback != null)
        {
            VideoDidFinishCallback(platform, placementId, hasReward);
        }

        // Resets the begin time so that DuringVideoAds stops blocking.
        mDidFinishShowVideoAds();

        Singleton<EventLogger>.Instance.LogWatchVideo(platform.ToString(), placementId, where);
    }

    public void VideoStatusDidUpdateHandler(string placementKey, bool isReady)
    {
        // A ready status counts only while the timeout coroutine is running; after it has fired or
        // been stopped, updates are ignored.
        bool waitingForUnityAdsStatus = mWaitingVideoReadyCoroutine != null;

        if (waitingForUnityAdsStatus && isReady)
        {
            WindowManagerV2.CloseView(10);
            // Stopping the timeout ensures no toast or StillNoVideoAfterWaiting follows a video
            // that did start.
            StopCoroutine(mWaitingVideoReadyCoroutine);
            mWaitingVideoReadyCoroutine = null;

            mWillTryShowVideoAds();
            GiftVideoAdsHelper.Instance.SetVideoWillPlayHandler(videoWillPlay);
            GiftVideoAdsHelper.Instance.SetVideoDidFinishHandler(videoDidFinished);
            GiftVideoAdsHelper.Instance.PlayVideo(where, "global");
        }
    }

    public bool DuringVideoAds()
    {
        return Time.time - mVideoAdsBeginTime < mVideoAdsMaxDelayTime;
    }

    private void mWillTryShowVideoAds()
    {
        mVideoAdsBeginTime = Time.time;
    }

    private void mDidFinishShowVideoAds()
    {
        // With zero, DuringVideoAds returns false once Time.time passes three seconds.
        mVideoAdsBeginTime = 0;
    }
}
