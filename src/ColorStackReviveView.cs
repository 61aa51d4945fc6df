/*
 * Runs the revive panel shown after a failed run: a five-second countdown, a draining ring, and
 * two buttons that either try a rewarded video or end the run. When the countdown coroutine
 * reaches zero it ends the game. Pressing revive pauses the countdown and hands control to the
 * video control, whose callbacks continue the level on a rewarded view, end it on a failed view,
 * or restart the countdown when no video became ready. Each branch also logs analytics events
 * tagged with the saved level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ColorStackReviveView : WindowViewController
{
    [SerializeField]
    private Button yesBtn;
    [SerializeField]
    private Button giveUpBtn;
    [SerializeField]
    private Text cdTimeText;
    [SerializeField]
    private Image fillImg;
    [SerializeField]
    private Image count_downBg;
    [SerializeField]
    private Text Title;

    [SerializeField]
    private LetMeOutWatchVideoProcessControl m_WatchVideoControl;

    /// <summary>
    /// Seconds left before the run ends by itself; the coroutine lowers it once per second.
    /// </summary>
    private int leftTime = 5;
    private float fillAmount = 1;
    private float decreaseRate;
    public GameState gameState;
    public static bool isGameOver;
    private IEnumerator m_CDEnumerator;

    /// <summary>
    /// True while the countdown is paused. It only stops the ring from draining; the coroutine is
    /// stopped separately with StopCoroutine.
    /// </summary>
    private bool m_CDWait;

    private void Start()
    {
        decreaseRate = 0.2f;
        // 0.2 per second for five seconds takes fillAmount from 1 to 0, so the ring empties at the
        // same time the text countdown ends. The enumerator is kept so the buttons can stop this
        // exact coroutine.
        m_CDEnumerator = cd();
        StartCoroutine(m_CDEnumerator);
        AnimationSequence();
        yesBtn.onClick.AddListener(clickYesBtn);
        giveUpBtn.onClick.AddListener(clickGiveUpBtn);
    }

    private IEnumerator cd()
    {
        while (leftTime > 0)
        {
            yield return new WaitForSeconds(1);
            leftTime--;
            cdTimeText.text = leftTime.ToString();
            // The game ends right after the text shows 0. For example, from five the text reads 4,
            // 3, 2, 1, 0, and the fifth tick fails the game.
            if (leftTime == 0)
            {
                mDidFailGame();
            }
        }
    }

    private void Update()
    {
        if (!m_CDWait)
        {
            // fillAmount keeps falling below zero while the view stays open; Mathf.Max clamps only
            // the value that is displayed.
            fillAmount -= Time.deltaTime * decreaseRate;
            fillImg.fillAmount = Mathf.Max(0, fillAmount);
        }
    }

    /// <summary>
    /// Builds one DOTween sequence that fades the panel background to half alpha, then brings in
    /// each element in turn. Scaled elements start at zero, overshoot to 1.1 and settle at 1.
    /// </summary>
    public void AnimationSequence()
    {
        Sequence ourSequence = DOTween.Sequence();
        ourSequence.Append(transform.GetComponent<Image>().DOFade(0.5f, 0.1f));
        Title.transform.localScale = Vector3.zero;
        ourSequence.Append(Title.transform.DOScale(Vector3.one * 1.1f, 0.05f)).Append(Title.transform.DOScale(Vector3.one, 0.05f));
        ourSequence.Append(count_downBg.DOFade(1, 0.05f));
        ourSequence.Append(fillImg.DOFade(1, 0.05f));
        cdTimeText.transform.localScale = Vector3.zero;
        ourSequence.Append(cdTimeText.transform.DOScale(Vector3.one * 1.1f, 0.05f)).Append(cdTimeText.transform.DOScale(Vector3.one, 0.05f));
        yesBtn.transform.localScale = Vector3.zero;
        ourSequence.Append(yesBtn.transform.DOScale(Vector3.one * 1.1f, 0.05f)).Append(yesBtn.transform.DOScale(Vector3.one, 0.05f));
        ourSequence.Append(giveUpBtn.transform.GetComponent<Text>().DOFade(1, 0.1f));
    }

    /// <summary>
    /// Logs only when the panel is shown; hiding does nothing here.
    /// </summary>
    public void ReviveShowStatusChanged(bool show)
    {
        if (show)
        {
            Singleton<EventLogger>.Instance.LogEvent("show_revive_page", "result", "level_" + GTData.Prefs.Level);
            StackRunEventsManager.LogShowReviveView(GTData.Prefs.Level);
        }
    }

    public void clickYesBtn()
    {
        // Stops the countdown and freezes the ring so the run cannot end while a video is loading
        // or playing.
        StopCoroutine(m_CDEnumerator);
        m_CDWait = true;
        // The callbacks are assigned, not added, so each click replaces any earlier handlers on
        // the shared control.
        m_WatchVideoControl.WatchVideoCallback = VideoPlayResult;
        m_WatchVideoControl.VideoDidFinishCallback = LogVideoDidFinish;
        m_WatchVideoControl.StillNoVideoAfterWaiting = StillNoVideoAfterWaiting;
        m_WatchVideoControl.where = "revive";
        m_WatchVideoControl.WatchVideo();
        LogClickReviveAction("revive");
        // Readiness is checked here only for logging; WatchVideo makes its own check to decide
        // whether to play now or wait.
        string videoLoadStatus = GiftVideoAds.GiftVideoAdsHelper.Instance.IsVideoReady("global", null, false) ? "revive_load_ok" : "revive_load_failed";
        Singleton<EventLogger>.Instance.LogEvent("video_load_result", "result", videoLoadStatus);

        StackRunEventsManager.LogClickReviveView("revive", GTData.Prefs.Level);
    }
    /// <summary>
    /// Static, so the revive count carries over between panel instances. The control calls
    /// VideoPlayResult before LogVideoDidFinish, so the count logged there already includes the
    /// current revive, e.g. save_me_1 for the first.
    /// </summary>
    private static int reviveTimes = 0;
    private void VideoPlayResult(bool success)
    {
        if (success)
        {
            mContinueGame();
            reviveTimes++;
        }
        else
        {
            mDidFailGame();
        }
        StackRunEventsManager.LogReviveResult(success, GTData.Prefs.Level);
    }
    /// <summary>
    /// Called when no video became ready in time. The revive is logged as failed, and the countdown
    /// and ring resume.
    /// </summary>
    private void StillNoVideoAfterWaiting()
    {
        StackRunEventsManager.LogShouldShowAds(true, "video", false);
        StackRunEventsManager.LogReviveResult(false, GTData.Prefs.Level);

        // A fresh enumerator loops on the current leftTime, so the countdown continues from the
        // remaining seconds instead of starting again at five.
        m_CDEnumerator = cd();
        m_CDWait = false;
        StartCoroutine(m_CDEnumerator);
    }

    private void LogVideoDidFinish(GiftVideoAds.GiftVideoAdType platform, string placementId, bool hasReward)
    {
        StackRunEventsManager.LogShouldShowAds(true, "video", true);
        StackRunEventsManager.LogVideoImpression(platform.ToString(), placementId, "revive");
        StackRunEventsManager.LogCompleteVideo(platform.ToString(), placementId, hasReward);

        if (hasReward)
        {
            Singleton<EventLogger>.Instance.LogEvent("save_me_times", "result", "save_me_" + reviveTimes);
            int currentLevel = GTData.Prefs.Level;
            Singleton<EventLogger>.Instance.OnGameUse("sb_save_me", 1);
        }
    }

    /// <summary>
    /// Ends the run at once. The countdown is stopped first so it cannot call mDidFailGame a second
    /// time later.
    /// </summary>
    public void clickGiveUpBtn()
    {
        StopCoroutine(m_CDEnumerator);
        m_CDWait = true;
        mDidFailGame();
        Singleton<EventLogger>.Instance.LogEvent("click_save_me_page", "action", "close");
        LogClickReviveAction("close");
        StackRunEventsManager.LogClickReviveView("close", GTData.Prefs.Level);
    }

    /// <summary>
    /// Sets the static isGameOver flag and moves the world to GameFinished. It is reached from the
    /// countdown, the give-up button and a failed video.
    /// </summary>
    private void mDidFailGame()
    {
        isGameOver = true;
        gameState = GameState.GameFinished;
        GTWorld.Instance.GameStateChange(GameState.GameFinished, GameOverType.None);
    }

    /// <summary>
    /// The revive itself is left to the current level's ReviveByVideo.
    /// </summary>
    private void mContinueGame()
    {
        gameState = GameState.Gameplay;
        GTWorld.Instance.currentLevel.ReviveByVideo();
    }

    private void LogClickReviveAction(string action)
    {
        // For example, level 12 with action close gives level_12_close.
        string actionString = "level_" + GTData.Prefs.Level + "_" + action;
        Singleton<EventLogger>.Instance.LogEvent("click_revive_page", "action", actionString);
    }
}
