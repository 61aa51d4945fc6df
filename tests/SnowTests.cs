/*
 * Checks a snow-mode run from start to failure. The test starts level 0 with the snow flag set. It
 * then checks the snow carpets and the paintable snow textures. It presses Go and steers into a
 * tower. After the run ends, it checks that snow pieces were spawned and some were returned to the
 * resource pool, that paint hits reached the textures, and that the active piece stops turning.
 */
using System.Linq;
using MMO.Framework;
using PaintIn3D;
using UnityEngine;
using Xunit;

public class SnowTests : GameTest
{
    private static LevelStackRunSnowItem[] SnowItems()
    {
        // Searches every root, inactive children included, so pieces parked inactive in the pool
        // are counted too.
        return EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<LevelStackRunSnowItem>(true)).ToArray();
    }

    [Fact]
    public void SnowRunPaintsTheRoadAndPoolsSnowPieces()
    {
        StartGame(0, true);
        Assert.Null(Player.trail);
        // Every carpet under TowerRoot must be the snow variant's clone.
        Assert.All(GameObject.Find("TowerRoot").GetComponentsInChildren<LevelStackRunCarpet>(), c => Assert.Equal("LevelStackRunCarpet Snow(Clone)", c.name));
        var textures = LevelStackRun.current.transform.Find("Snow Mesh").GetComponentsInChildren<P3dPaintableTexture>();
        Assert.NotEmpty(textures);
        Assert.All(textures, t => Assert.True(t.Activated && t.Width == 256 && t.Height == 2048));

        Run("click UIRoot/ColorStackGuideView/GoBtn", "press 500 500", "release", "wait 0.03");
        Assert.Empty(SnowItems());
        // Into row 1's right-hand tower: the run fails about 30 units along, in the snow.
        SteerIntoFirstOtherTower();
        Assert.Equal(GameState.GameFinished, World.gameState);
        var items = SnowItems();
        var active = items.First(s => s.gameObject.activeInHierarchy);
        Assert.Contains(items, s => !s.gameObject.activeInHierarchy && s.transform.parent.name == "GTResourcePool");
        // The piece count is bounded by the distance travelled. For example, at Position 30 the
        // bound is 30 / 30 * 60 * 4 / 2 = 120.
        Assert.True(items.Length < LevelStackRun.splineController.Position / 30f * 60 * 4 / 2);
        Assert.True(textures.Sum(t => t.Hits.Count) > 0);
        Assert.NotNull(Player.GetComponentInChildren<P3dPaintSphere>());

        // The rotation is sampled after the run has finished. Waiting 0.2 seconds must leave it
        // exactly unchanged.
        var rotation = active.transform.localRotation;
        Run("wait 0.2");
        Assert.Equal(rotation, active.transform.localRotation);
    }
}
