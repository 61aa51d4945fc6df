/*
 * Plays level 1 through the command host and checks the run's rules: finishing without steering,
 * speed changes along the spline, sideways dragging, towers and carpets changing the stack, and
 * losing every piece. Each test begins with StartPlaying, steers with press, move and release
 * commands at screen coordinates, and waits with RunUntil or wait commands. Results are read from
 * GTWorld's state, the player tower, UI views and the captured Output.
 */
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Sums the absolute per-channel differences, ignoring alpha. For example, (1,0,0) against
    /// (0.5,0.5,0) gives 0.5 + 0.5 + 0 = 1.
    /// </summary>
    private static float Distance(Color a, Color b)
    {
        return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
    }

    [Fact]
    public void RunWithoutSteeringClearsLevelAndTheNextLevelStarts()
    {
        StartPlaying();
        Assert.Equal(GameState.Gameplay, World.gameState);
        Assert.Equal("LEVEL 1", View("ColorStackGamePlayView/ProgressSlider/LevelText").GetComponent<UnityEngine.UI.Text>().text);

        // Left alone, the stack finishes level 1 successfully with 17 pieces, and the saved level
        // advances to 2.
        Assert.True(RunUntil(() => World.gameState == GameState.GameFinished));
        Assert.Equal(GameOverType.Success, World.gameOverType);
        Assert.Equal(17, Player.num);
        Assert.Equal(2, UserPrefs.Read().Level);
        Run("wait 0.5");
        Assert.Equal("LEVEL 1", View("ColorStackGameSuccessView/container/LevelText").GetComponent<UnityEngine.UI.Text>().text);

        // A press held over several frames handles the ad once.
        Run("press 500 500", "wait 0.2", "release", "wait 1");
        // Regex.Matches counts the ad log line, so exactly one pass is required. The game then
        // returns to GameReady with level 2's data loaded.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output.ToString(), "GiftAdsShowManager: after level_passed"));
        Assert.Equal(GameState.GameReady, World.gameState);
        Assert.NotNull(View("ColorStackStartPlayView"));
        Assert.Same(Resources.Load<LevelStackRunData>("LevelStackRun/LevelDatas/LevelStackRun_2"), LevelStackRun.current.data);

        // Restart empties the engine but keeps saved prefs, so a new start resumes at level 2,
        // whose stack begins Red.
        Restart();
        StartGame();
        Assert.Equal(2, GTData.Prefs.Level);
        Assert.Equal(LevelStackRunDataItem.ColType.Red, Player.colorType);
    }

    [Fact]
    public void SpeedRisesPastEachStageAndDropsAtTheFinishLine()
    {
        StartPlaying();
        var controller = LevelStackRun.splineController;
        var lines = GameObject.Find("Main Camera").transform.Find("Lines").gameObject;
        var progress = View("ColorStackGamePlayView/ProgressSlider").GetComponent<CanvasGroup>();
        Assert.Equal(30f, controller.Speed);

        // Jumping the spline position to fractions of its length checks each stage: 0.375 raises
        // the speed from 30 to 36, 0.655 raises it to 42, and 0.993, near the finish, drops it to
        // 18. The speed lines stay active throughout.
        foreach (var (at, speed) in new[] { (0.375f, 36f), (0.655f, 42f), (0.993f, 18f) })
        {
            controller.Position = at * controller.Length;
            Run("wait 0.05");
            Assert.Equal(speed, controller.Speed, 3);
            Assert.True(lines.activeSelf);
        }
        // By the finish, the progress bar has begun fading and a ribbon effect is attached to the
        // camera; the ribbon is gone again within a second.
        Assert.True(progress.alpha < 1f);
        Assert.NotNull(GameObject.Find("Main Camera").transform.Find("ColorRibbon2(Clone)"));
        Run("wait 1");
        Assert.Null(GameObject.Find("Main Camera").transform.Find("ColorRibbon2(Clone)"));
    }

    [Fact]
    public void DragMovesTheStackSidewaysWithinTheRoad()
    {
        StartPlaying();

        // A 50-pixel drag moves the stack 0.5 units, that is 0.01 units per pixel. The later drags
        // would overshoot at that rate and are held to ±1.5.
        Run("press 500 500", "move 550 500");
        Assert.Equal(0.5f, Player.transform.localPosition.x, 3);
        Run("move 900 500");
        Assert.Equal(1.5f, Player.transform.localPosition.x, 3);
        Run("move 0 500");
        Assert.Equal(-1.5f, Player.transform.localPosition.x, 3);
    }

    [Fact]
    public void TowersAddOrKnockOffPiecesAndCarpetsRecolour()
    {
        StartPlaying();
        var config = LevelStackRun.config;

        // Row 1, middle: Cyan 3 onto the Cyan stack of 1.
        Assert.True(RunUntil(() => Player.num != 1, 3));
        // 1 + 3 = 4 pieces, with a medium haptic.
        Assert.Equal(4, Player.num);
        Assert.Contains("Haptic: MediumImpact", Output.ToString());

        // Row 2, left: Yellow 1 knocks one piece off.
        Run("press 500 500", "move 350 500", "release");
        Assert.True(RunUntil(() => Player.num != 4, 3));
        // 4 − 1 = 3, and the one removed piece is held in Player.diuqi.
        Assert.Equal(3, Player.num);
        Assert.Single(Player.diuqi);
        Assert.Contains("Haptic: Warning", Output.ToString());

        // The Red carpet recolours the stack and starts the scene's colour blend.
        Run("press 350 500", "move 500 500", "release");
        Assert.True(RunUntil(() => Player.colorType == LevelStackRunDataItem.ColType.Red, 3));
        // The fog is sampled as soon as the stack turns Red. Half a second later it must lie
        // closer to the red fog colour, which shows a gradual blend rather than a jump.
        var fog = RenderSettings.fogColor;
        Assert.NotEqual(config.CyanFogColor, fog);
        Run("wait 0.5");
        Assert.True(Distance(RenderSettings.fogColor, config.RedFogColor) < Distance(fog, config.RedFogColor));
        Assert.Equal(config.RedProgressColor, View("ColorStackGamePlayView/ProgressSlider/Slider/Fill").GetComponent<UnityEngine.UI.Image>().color);
    }

    [Fact]
    public void LosingEveryPieceFailsTheRun()
    {
        StartPlaying();
        // Waits for Cyan 3 to bring the stack to 4.
        Assert.True(RunUntil(() => Player.num == 4, 3));

        // Row 2, right: Red 20 takes all 4 pieces, never more.
        Run("press 500 500", "move 650 500", "release");
        Assert.True(RunUntil(() => World.gameState == GameState.GameFinished, 3));

        // The count stops at 0, and the state passes through GameFail to GameFinished, with a
        // heavy haptic, a camera shake and the failed view.
        Assert.Equal(0, Player.num);
        Assert.Equal(GameOverType.Fail, World.gameOverType);
        Assert.Contains("Gameplay -> GameFail", Output.ToString());
        Assert.Contains("Haptic: HeavyImpact", Output.ToString());
        Assert.NotEmpty(EZCameraShake.CameraShaker.Instance.ShakeInstances);
        Assert.NotNull(View("ColorStackGamefailedView"));
    }
}
