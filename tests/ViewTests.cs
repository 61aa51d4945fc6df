/*
 * Drives the UI by path-based click, press and wait commands, then checks the resulting views,
 * settings and log output. The guide appears only on the first start, and the settings button
 * appears from the second start on. OpenSettings relies on this by starting, restarting and
 * starting again before it opens the settings. Other tests check that the vibration setting
 * persists across restarts and mutes haptic logs, and that feedback builds an escaped mailto link.
 * The remaining tests check the timing of the debug-tap sequence, the pressed-button offset and
 * the timed and manual closing of the loading alert.
 */
using UnityEngine;
using Xunit;

public class ViewTests : GameTest
{
    [Fact]
    public void GuideShowsOnTheFirstRunOnly()
    {
        StartGame();
        // The guide image must sit at y 0, to 1 decimal place, when first shown.
        Assert.Equal(0f, View("ColorStackGuideView/GuideImg").transform.localPosition.y, 1);
        Run("click UIRoot/ColorStackGuideView/GoBtn", "wait 0.1");
        Assert.Null(View("ColorStackGuideView"));

        // After the restart the guide is gone for good and the settings button is active.
        Restart();
        StartGame();
        Assert.Null(View("ColorStackGuideView"));
        Assert.True(View("ColorStackStartPlayView/SettingBtn").activeSelf);
    }

    /// <summary>
    /// The settings button shows from the second run on, once the guide has been seen.
    /// </summary>
    private void OpenSettings()
    {
        // The second StartGame reaches a start screen whose SettingBtn is active, which the click
        // below needs.
        StartGame();
        Restart();
        StartGame();
        Run("click UIRoot/ColorStackStartPlayView/SettingBtn", "wait 0.1");
    }

    [Fact]
    public void VibrationSwitchPersistsAndSilencesHaptics()
    {
        OpenSettings();
        // The first click on VibrationBtn turns vibration off. Each click on the switch then flips
        // it: on, then off again.
        Run("click UIRoot/SettingView/VibrationBtn", "wait 0.3");
        Assert.False(VibrationControl.GetVibrationStatus());
        Run("click UIRoot/SettingView/VibrationSwitch");
        Assert.True(VibrationControl.GetVibrationStatus());
        Run("click UIRoot/SettingView/VibrationSwitch", "wait 0.3");
        Assert.False(VibrationControl.GetVibrationStatus());
        Run("click UIRoot/SettingView/BackBtn", "wait 0.1");
        Assert.Null(View("SettingView"));

        Restart();
        StartGame();
        Run("click UIRoot/ColorStackStartPlayView/SettingBtn", "wait 0.1");
        // A negative handle x after a fresh restart shows that the off state was saved and
        // reloaded.
        Assert.True(View("SettingView/VibrationSwitch/Handle").transform.localPosition.x < 0);
        Run("click UIRoot/SettingView/BackBtn", "press 500 500", "release");
        // Playing until the player's count reaches 4 gives haptic events a chance to fire. Because
        // vibration is off, none may be logged.
        Assert.True(RunUntil(() => Player.num == 4, 3));
        Assert.DoesNotContain("Haptic: MediumImpact", Output.ToString());
    }

    [Fact]
    public void FeedbackOpensAMailWithTheDeviceDetails()
    {
        OpenSettings();
        // A null user_id must appear in the mail body as "Anonymous".
        Run("native set_user {\"user_id\":null}", "click UIRoot/SettingView/FeedbackBtn");

        var output = Output.ToString();
        Assert.Contains("Application.OpenURL: mailto:", output);
        Assert.Contains("?subject=Feedback&body=", output);
        Assert.Contains("User%20ID%3a%20Anonymous", output);
        Assert.Contains("Device%20Model%3a%20" + WWW.EscapeURL(SystemInfo.deviceModel).Replace("+", "%20"), output);
        Assert.DoesNotContain("+", output.Substring(output.IndexOf("mailto:")));
    }

    [Fact]
    public void TenQuickDebugTapsSwitchTheDebugLogOn()
    {
        OpenSettings();
        // Nine taps 0.2 seconds apart are followed by a 0.6 second pause. The tenth tap after that
        // pause must not enable the debug log.
        for (int i = 0; i < 9; i++)
        {
            Run("click UIRoot/SettingView/DebugBtn", "wait 0.2");
        }
        Run("wait 0.6", "click UIRoot/SettingView/DebugBtn");
        Assert.False(GiftUnityAdsHelper.DebugEventLogManager.isDebugLogEnabled());

        // The tap at the end of the previous block starts a new streak. Nine more quick taps make
        // ten in a row, which enables the log.
        for (int i = 0; i < 9; i++)
        {
            Run("click UIRoot/SettingView/DebugBtn", "wait 0.2");
        }
        Assert.True(GiftUnityAdsHelper.DebugEventLogManager.isDebugLogEnabled());
        // Once the log is enabled, a single further tap must write to the output.
        var before = Output.ToString().Length;
        Run("click UIRoot/SettingView/DebugBtn");
        Assert.NotEqual(before, Output.ToString().Length);
    }

    [Fact]
    public void PressedButtonContentMovesDownUntilReleased()
    {
        StartGame();
        var content = View("ColorStackStartPlayView/StartBtn/Content").transform;
        var effect = View("ColorStackStartPlayView/StartBtn").GetComponent<LetMeOutPressedEffect>();

        // The effect is called directly with null event data. After 0.1 seconds the content sits
        // 10 units lower, and pointer exit returns it to 0.
        effect.OnPointerDown(null);
        Run("wait 0.1");
        Assert.Equal(-10f, content.localPosition.y, 2);
        effect.OnPointerExit(null);
        Run("wait 0.1");
        Assert.Equal(0f, content.localPosition.y, 2);
    }

    [Fact]
    public void LoadingAlertSpinsAndClosesAfterItsTime()
    {
        StartGame();
        // With a time of 1, the alert is still up at 0.5 seconds, drawn at sorting order 1 with
        // its spinner turned. It is gone by 1.1 seconds.
        LetMeOutLoadingAlert.ShowLoading(1);
        Run("wait 0.5");
        var alert = View("LetMeOutLoadingAlert");
        Assert.Equal(1, alert.GetComponent<Canvas>().sortingOrder);
        Assert.NotEqual(0f, alert.transform.Find("Loading").localEulerAngles.z);
        Run("wait 0.6");
        Assert.Null(View("LetMeOutLoadingAlert"));

        // Called without a time, the alert is still closed here by an explicit DismissLoading
        // after 2 seconds. The start view must remain afterwards.
        LetMeOutLoadingAlert.ShowLoading();
        Run("wait 2");
        LetMeOutLoadingAlert.DismissLoading();
        Run("wait 0.1");
        Assert.Null(View("LetMeOutLoadingAlert"));
        Assert.NotNull(View("ColorStackStartPlayView"));
    }
}
