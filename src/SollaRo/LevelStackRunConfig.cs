/*
 * A colour palette asset for the stack-run level. It holds road colours and, for each of the red,
 * yellow and cyan types, colours for city, skybox, fog, ambient light, tower, trail, handle and
 * progress. LevelStackRunTower.GenerateColor reads the Tower, Progress and Handle entries through
 * LevelStackRun.config. The revive settings class beside it is plain data.
 */
using UnityEngine;
namespace SollaRo
{
    public class StackRunConfigReviveConfig
    {
        public bool enable;
        public int revive_life;
        public int unbeatable_time;
    }
}

public class LevelStackRunConfig : ScriptableObject
{

    #region 普通道路
    public Color RoadBlackColor = Color.black;

    public Color RoadWhiteColor = Color.white;

    #endregion

    #region 红球
    /// <summary>
    /// Space adds a 20-pixel gap in the inspector before each colour group.
    /// </summary>
    [Space(20)]
    public Color RedCityColor = Color.red;

    public Color RedSkyboxColor = Color.red;

    public Color RedFogColor = Color.red;

    public Color RedAmbientLightColor = Color.red;

    /// <summary>
    /// Cast to Color32 and set on every mesh of a red tower; RedProgressColor becomes that tower's
    /// current colour and so its trail start colour.
    /// </summary>
    public Color RedTowerColor = Color.red;

    public Color RedTrailColor = Color.red;

    /// <summary>
    /// The handle and progress colours are given as 0–255 components.
    /// </summary>
    public Color RedHandleColor = new Color32(249, 52, 49, 255);

    public Color RedProgressColor = new Color32(248, 97, 76, 255);
    #endregion

    #region 黄球
    [Space(20)]
    public Color YellowCityColor = Color.yellow;

    public Color YellowSkyboxColor = Color.yellow;

    public Color YellowFogColor = Color.yellow;

    public Color YellowAmbientLightColor = Color.yellow;

    public Color YellowTowerColor = Color.yellow;

    public Color YellowTrailColor = Color.yellow;

    public Color YellowHandleColor = new Color32(235, 128, 8, 255);

    public Color YellowProgressColor = new Color32(255, 169, 0, 255);
    #endregion

    #region 青球
    [Space(20)]
    public Color CyanCityColor = Color.cyan;

    public Color CyanSkyboxColor = Color.cyan;

    public Color CyanFogColor = Color.cyan;

    public Color CyanAmbientLightColor = Color.cyan;

    public Color CyanTowerColor = Color.cyan;

    public Color CyanTrailColor = Color.cyan;

    public Color CyanHandleColor = new Color32(55, 103, 255, 255);

    public Color CyanProgressColor = new Color32(70, 214, 255, 255);
    #endregion

}
