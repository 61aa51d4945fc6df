/*
 * Covers the startup flow and the level setup. The tests check the logged state transitions into
 * GameReady and which views are shown. They also check the saved level, the player's starting
 * count and colour, the spline start position, the towers built from the level data and the fog
 * colour. Two tests check which layout prefab and which data asset a saved level and the snow flag
 * select. A last test checks that asking for the current state again raises no observer call and
 * builds no second start view.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartReachesStartScreenWithGuideAndLevelOneBuilt()
    {
        StartGame();

        var output = Output.ToString();
        // The log must show the loading transition before the ready transition.
        Assert.True(output.IndexOf("None -> GameLoading") < output.IndexOf("GameLoading -> GameReady"));
        Assert.Equal(GameState.GameReady, World.gameState);
        Assert.Null(View("ColorStackLoadingView"));
        Assert.NotNull(View("ColorStackStartPlayView"));
        Assert.NotNull(View("ColorStackGuideView"));
        Assert.False(View("ColorStackStartPlayView/SettingBtn").activeSelf);
        Assert.Equal(1, GTData.Prefs.Level);
        Assert.Equal(1, Player.num);
        Assert.Equal(LevelStackRun.current.data.playerColType, Player.colorType);
        Assert.NotNull(Player.trail);
        // The player starts 2% of the way along the spline, compared to 3 decimals. For example, a
        // length of 500 gives a position of 10.
        Assert.Equal(LevelStackRun.splineController.Length * 0.02f, LevelStackRun.splineController.Position, 3);
        var towerRoot = GameObject.Find("TowerRoot").transform;
        var towerItems = LevelStackRun.current.data.items.Count(i => i.type == LevelStackRunDataItem.ObjType.Towner);
        // Each tower entry in the level data produces three LevelStackRunTower components. For
        // example, 4 entries give 12.
        Assert.Equal(towerItems * 3, towerRoot.GetComponentsInChildren<LevelStackRunTower>().Length);
        Assert.NotNull(towerRoot.Find("LevelStackRunTower 1-1"));
        Assert.NotNull(towerRoot.GetComponentInChildren<LevelStackRunFinishLine>());
        Assert.Equal(LevelStackRun.config.CyanFogColor, RenderSettings.fogColor);
    }

    [Fact]
    public void LayoutFollowsSavedLevelAndSnowMode()
    {
        // Each tuple is a saved level, the snow flag and the expected layout prefab. Levels 5, 6
        // and 7 map to layouts 1, 0 and 2, and level 6 with snow maps to Snow_0.
        foreach (var (level, snow, layout) in new[] { (5, false, "LevelStackRun_1 Standard"), (6, false, "LevelStackRun_0 Standard"),
                                                     (7, false, "LevelStackRun_2 Standard"), (6, true, "LevelStackRun_Snow_0 Standard") })
        {
            // Restarting before each case keeps one case's scene and state from leaking into the
            // next.
            Restart();
            StartGame(level, snow);
            Assert.Equal(layout + "(Clone)", LevelStackRun.current.name);
        }
    }

    [Fact]
    public void LevelWithoutDataUsesLevelOnesData()
    {
        StartGame(3);

        Assert.Equal(3, GTData.Prefs.Level);
        // Assert.Same requires the exact asset instance loaded for level 1, not just equal
        // content.
        Assert.Same(Resources.Load<LevelStackRunData>("LevelStackRun/LevelDatas/LevelStackRun_1"), LevelStackRun.current.data);
    }

    [Fact]
    public void StateChangeToTheSameStateIsIgnored()
    {
        StartGame();
        int changes = 0;
        // Counts every observer callback made after the game is already in GameReady.
        World.GameStateObservers += (oldState, newState) => changes++;

        World.GameStateChange(GameState.GameReady);
        // The wait lets any deferred work from the state request run before the assertions.
        Run("wait 0.1");

        Assert.Equal(0, changes);
        // A duplicate state change would have built a second start view, so exactly one must
        // exist.
        Assert.Single(ExampleScene.Find("UIRoot").GetComponentsInChildren<ColorStackStartPlayView>());
    }
}
