/*
 * Covers the revive offer after a failed run: watching a video to continue, the countdown running
 * out, giving up, the path with no video, and the interstitial after repeated fails. A remote
 * config pushed through the native bridge at start enables revive with 3 lives and 4 seconds
 * unbeatable. FailWithReviveOn then steers into a losing tower, so each test that uses it starts
 * with the revive panel shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ReviveTests : GameTest
{
    /// <summary>
    /// Passed as StartPlaying's atStart command, so the config is applied before the wait for the
    /// start screen.
    /// </summary>
    private const string ReviveConfig = "native set_config {\"misc_config\":{\"revive_by_video\":{\"enable\":true,\"revive_life\":3,\"unbeatable_time\":4}}}";

    private GameObject Revive
    {
        get { return View("ColorStackGamePlayView/Revive"); }
    }

    /// <summary>
    /// Shared precondition: the config is accepted, the game sits in GameFail rather than
    /// GameFinished, and the panel is active with its show event logged.
    /// </summary>
    private void FailWithReviveOn()
    {
        StartPlaying(ReviveConfig);
        Assert.Contains("native answer: complete", Output.ToString());
        SteerIntoFirstOtherTower();
        Assert.Equal(GameState.GameFail, World.gameState);
        Assert.True(Revive.activeSelf);
        Assert.Contains("\"event_name\":\"show_revive_page\"", Output.ToString());
    }

    [Fact]
    public void VideoRevivesWithLifeAndUnbeatableTimeOnce()
    {
        FailWithReviveOn();
        // Tapping Yes resumes play at once with the configured 3 pieces and an unbeatable window.
        Run("click UIRoot/ColorStackGamePlayView/Revive/YesBtn", "wait 0.1");

        Assert.Equal(GameState.Gameplay, World.gameState);
        Assert.Equal(3, Player.num);
        Assert.Contains("\"event_name\":\"revive_result\"", Output.ToString());
        Assert.True(World.currentLevel.ShouldBeUnbeatable());
        // Row 2's right-hand tower (Red 20) costs nothing while unbeatable.
        var controller = LevelStackRun.splineController;
        // Passing a quarter of the spline carries the stack past that tower, and the count is
        // still 3.
        Assert.True(RunUntil(() => controller.Position > 0.25f * controller.Length, 3));
        Assert.Equal(3, Player.num);

        // Zeroing the unbeatable timestamp ends the window. The next losing tower then ends the
        // run at 0 pieces with the failed view and no further revive.
        LevelStackRun.current.UnbeatableTimestampSeconds = 0;
        Run("press 650 500", "move 800 500", "release");
        Assert.True(RunUntil(() => World.gameState == GameState.GameFinished, 8));
        Assert.Equal(0, Player.num);
        Assert.NotNull(View("ColorStackGamefailedView"));
    }

    [Fact]
    public void CountdownEndsTheRoundAndGiveUpEndsItAtOnce()
    {
        FailWithReviveOn();
        // At 2.05 s the countdown reads 3 and the fill is about 0.6, consistent with a five-second
        // countdown: (5 − 2) / 5 = 0.6. Three more seconds finish the round.
        Run("wait 2.05");
        Assert.Equal("3", View("ColorStackGamePlayView/Revive/CdTimeText").GetComponent<Text>().text);
        Assert.Equal(0.6f, View("ColorStackGamePlayView/Revive/CountDownFill").GetComponent<Image>().fillAmount, 1);
        Run("wait 3");
        Assert.Equal(GameState.GameFinished, World.gameState);
        Assert.NotNull(View("ColorStackGamefailedView"));

        // After continuing from the failed view, a second fail shows the panel again. Give up then
        // finishes the run at once and logs a close action.
        Run("click UIRoot/ColorStackGamefailedView/container/TabToContinue");
        Assert.True(RunUntil(() => World.gameState == GameState.GameReady, 3));
        Run("press 500 500", "release");
        SteerIntoFirstOtherTower();
        Assert.True(Revive.activeSelf);
        Run("click UIRoot/ColorStackGamePlayView/Revive/GiveUpBtn", "wait 0.1");
        Assert.Equal(GameState.GameFinished, World.gameState);
        Assert.Contains("\"action\":\"close\"", Output.ToString());
    }

    [Fact]
    public void WithoutVideoTheAlertWaitsThenTheCountdownGoesOn()
    {
        FailWithReviveOn();
        // Clearing the video builder leaves no video to show, so tapping Yes opens a loading alert
        // instead.
        GiftVideoAds.GiftVideoAdsHelper.Instance.InitializeBuilder(null);
        Run("wait 1.05", "click UIRoot/ColorStackGamePlayView/Revive/YesBtn", "wait 0.1");
        Assert.NotNull(View("LetMeOutLoadingAlert"));
        var toast = View("ColorStackGamePlayView/Revive/Toast").GetComponent<CanvasGroup>();

        // The alert closes after about three seconds and a toast appears. The countdown has not
        // run down in the meantime: it still reads 4, and the state is still GameFail.
        Run("wait 3.2");
        Assert.Null(View("LetMeOutLoadingAlert"));
        Assert.Equal(1f, toast.alpha, 2);
        Assert.Equal("4", View("ColorStackGamePlayView/Revive/CdTimeText").GetComponent<Text>().text);
        Assert.Equal(GameState.GameFail, World.gameState);

        // The toast fades out within 2.1 s, and the countdown then moves on to 3 and ends the
        // round.
        Run("wait 2.1");
        Assert.Equal(0f, toast.alpha, 2);
        Run("wait 1");
        Assert.Equal("3", View("ColorStackGamePlayView/Revive/CdTimeText").GetComponent<Text>().text);
        Assert.True(RunUntil(() => World.gameState == GameState.GameFinished, 4));
    }

    [Fact]
    public void FailInterstitialShowsAfterTwoFailsInARow()
    {
        // The first fail shows no interstitial. After the second fail in a row, continuing shows
        // and closes one, and ShouldShowGameFailAd(1) then returns false.
        StartPlaying();
        SteerIntoFirstOtherTower();
        Run("click UIRoot/ColorStackGamefailedView/container/TabToContinue");
        Assert.DoesNotContain("LogInterstitialDidImpression", Output.ToString());
        Assert.True(RunUntil(() => World.gameState == GameState.GameReady, 3));

        Run("press 500 500", "release");
        SteerIntoFirstOtherTower();
        Run("click UIRoot/ColorStackGamefailedView/container/TabToContinue");
        Assert.Contains("LogInterstitialDidImpression", Output.ToString());
        Assert.Contains("LogDidCloseInterstitial", Output.ToString());
        Assert.True(RunUntil(() => World.gameState == GameState.GameReady, 3));
        Assert.False(GiftAdsShow.GameFailAdsControl.ShouldShowGameFailAd(1));
    }
}
