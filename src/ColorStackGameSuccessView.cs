/*
 * Shows the level-complete screen: it displays the cleared level number, fades in the result art
 * and logs the success. Any press seen in Update, or the onTapToContinue callback, fades the art
 * out and runs m_HandleGameOverAds, which picks an ad path from the serialized gameOverType. Each
 * path ends in m_DidFinishHandleGameFinishAds, directly or from an ad callback; it hides the
 * container, fades the background to opaque and switches GTWorld to GameLoading. m_AdsPlayTime is
 * written when ad handling starts and is read by the callbacks to report ad duration.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GiftAdsShow;
using GiftInterstitialAds;

public class ColorStackGameSuccessView : MonoBehaviour
{
    [SerializeField]
    Image bg;
    [SerializeField]
    Image tabToContinue;
    [SerializeField]
    Image completedImg;
    [SerializeField]
    GameOverType gameOverType;
    [SerializeField]
    Text levelText;

    Tweener gameOverBackgroundTB;
    Tweener tabToContinueTB;
    Tweener completedTB;

    /// <summary>
    /// Level shown on this screen, one below the saved level.
    /// </summary>
    int currentLevel;

    private float m_AdsPlayTime;

    #region Life Cycle
    private void Start()
    {
        // GTWorld raises the saved level by one on success, so subtracting one names the level
        // just cleared: a saved 6 shows "LEVEL 5".
        currentLevel = GTData.Prefs.Level - 1;
        levelText.text = "LEVEL " + currentLevel.ToString();
        showViewAnimation();
        StackRunEventsManager.LogPlayGameSuccess(currentLevel);
    }

    /// <summary>
    /// Reacts to a press anywhere on screen, not only on the prompt image.
    /// </summary>
    private void Update()
    {
        
        // Only the frame of the press counts, so holding it starts the fades and ad handling once.
        if (Input.GetMouseButtonDown(0))
        {
            // Both fades take 0.25 s, but ad handling starts at once without waiting for them.
            completedTB = completedImg.DOFade(0, 0.25f).SetEase(Ease.InOutCubic);
            tabToContinueTB = tabToContinue.DOFade(0, 0.25f).SetEase(Ease.InOutCubic);
            m_HandleGameOverAds();
        }
    }

    #endregion

    #region RobobGameOverAnimation
    void showViewAnimation()
    {
        // Kill(false) stops a running prompt fade without completing it, so only the new tween
        // drives its alpha.
        if (tabToContinueTB != null)
        {
            tabToContinueTB.Kill(false);
            tabToContinueTB = null;
        }

        gameOverBackgroundTB = bg.DOFade(0.5f, 0.1f).SetEase(Ease.InOutCubic);
        // Alpha is reset to zero so each fade starts from invisible. The result image appears
        // after 0.1 s, and the prompt reaches just 0.11 alpha after 0.2 s.
        tabToContinue.color = new Color(1, 1, 1, 0);
        tabToContinueTB = tabToContinue.DOFade(0.11f, 0.1f).SetEase(Ease.InOutCubic).SetDelay(0.2f);
        completedImg.color = new Color(1, 1, 1, 0);
        completedTB = completedImg.DOFade(1, 0.1f).SetEase(Ease.InOutCubic).SetDelay(0.1f);
    }
    #endregion

    #region Button callback
    public void onTapToContinue()
    {
        m_HandleGameOverAds();
    }
    #endregion

    #region Ads
    void m_HandleGameOverAds()
    {
        // The flag is true only for Success, and the level passed is the saved level.
        GameFailAdsControl.MarkGameResult(GTData.Prefs.Level, gameOverType == GameOverType.Success);
        m_AdsPlayTime = Time.realtimeSinceStartup;
        switch (gameOverType)
        {
            case GameOverType.Success:
                {
                    Debug.Log("will show game pass ads");
                    // The completion record drives logging: a null adType is logged as no ad, and
                    // any other value is logged as that ad type with its show result. The screen
                    // then finishes whatever the record holds.
                    GiftAdsShowManager.Instance.ShowAdAfterFinishStage("level_passed", GTData.Prefs.Level, (completion) =>
                    {
                        if (completion.adType == null)
                        {
                            StackRunEventsManager.LogShouldShowAds(false, string.Empty, false);
                        }
                        else
                        {
                            StackRunEventsManager.LogShouldShowAds(true, completion.adType, completion.showSuccess);
                        }

                        // Impression and completion are logged only when the matching type was
                        // actually shown. The duration runs from m_AdsPlayTime and is rounded by
                        // Convert.ToInt32 to the nearest whole second.
                        var showedInterstitial = completion.adType == "interstitial" && completion.showSuccess;
                        if (showedInterstitial)
                        {
                            StackRunEventsManager.LogInterstitialImpression(completion.adPlatform, completion.placementId, "clear_level");
                            StackRunEventsManager.LogCompleteInstertitial(completion.adPlatform, completion.placementId, Convert.ToInt32(Time.realtimeSinceStartup - m_AdsPlayTime));
                        }

                        var showedVideo = completion.adType == "video" && completion.showSuccess;
                        if (showedVideo)
                        {
                            StackRunEventsManager.LogVideoImpression(completion.adPlatform, completion.placementId, "clear_level");
                            StackRunEventsManager.LogCompleteVideo(completion.adPlatform, completion.placementId, completion.hasReward);
                        }

                        m_DidFinishHandleGameFinishAds();
                    });
                }

                break;
            case GameOverType.Fail:
                {
                    // Needs both the fail-ad rule and a ready "global" interstitial; if either is
                    // false the screen finishes at once.
                    if (GameFailAdsControl.ShouldShowGameFailAd(GTData.Prefs.Level) && GiftInterstitialHelper.Instance.IsInterstitialReady("global"))
                    {
                        // Handlers are registered before ShowInterstitial, so the dismiss callback
                        // that finishes the screen is in place when the ad runs.
                        GiftInterstitialHelper.Instance.SetInterstitialDidClickHandler(m_InterstitialDidClick);
                        GiftInterstitialHelper.Instance.SetInterstitialDidImpressionHandler(m_InterstitialImpression);
                        GiftInterstitialHelper.Instance.SetInterstitialDidDismissHandler(m_GameFailInterstitialClosed);
                        GiftInterstitialHelper.Instance.ShowInterstitial("level_failed", "global");
                    }
                    else
                    {
                        m_DidFinishHandleGameFinishAds();
                    }
                }

                break;
            case GameOverType.None:
                m_DidFinishHandleGameFinishAds();
                break;
        }
    }

    /// <summary>
    /// The dismiss handler logs the close and reports the fail ad as shown for this level before
    /// finishing the screen.
    /// </summary>
    private void m_GameFailInterstitialClosed(string platform, string placementKey, string placementId)
    {
        Singleton<EventLogger>.Instance.LogDidCloseInterstitial("level_failed", placementKey, placementId, platform);
        GameFailAdsControl.DidShowGameFailAd(GTData.Prefs.Level);
        m_DidFinishHandleGameFinishAds();
    }

    private void m_InterstitialImpression(string platform, string placementKey, string placementId)
    {
        Singleton<EventLogger>.Instance.LogInterstitialDidImpression("level_failed", placementKey, placementId, platform);
        StackRunEventsManager.LogInterstitialImpression(platform, placementId, "level_failed");
        // Here the duration is taken at impression time, from m_AdsPlayTime to when the ad
        // appears.
        StackRunEventsManager.LogCompleteInstertitial(platform, placementId, Convert.ToInt32(Time.realtimeSinceStartup - m_AdsPlayTime));
    }

    private void m_InterstitialDidClick(string platform, string placementKey, string placementId)
    {
        Singleton<EventLogger>.Instance.LogDidClickInterstitial("level_failed", placementKey, placementId, platform);
    }

    private void m_DidFinishHandleGameFinishAds()
    {
        // The "container" child is hidden so only the background remains. The reload to
        // GameLoading happens when the 0.1 s fade to full opacity completes.
        transform.Find("container").gameObject.SetActive(false);
        bg.DOFade(1, 0.1f).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            bg.DOFade(1, 0.2f).SetEase(Ease.InOutCubic);
            GTWorld.Instance.GameStateChange(GameState.GameLoading, GameOverType.None);
        });
    }
    #endregion
}
