/*
 * A singleton holding static global settings; Init stores the width-to-height ratio in WH (1080 by
 * 1920 gives 0.5625), then reads the saved user preferences.
 */
using MMO.Framework;
using UnityEngine;

public class GTData : GTSingleton<GTData>
{
    public static UserPrefs Prefs;

    public static float WH = 1;

    //游玩模式
    public static GameMode Mode;

    public static bool Snow = false;

    public override void Init()
    {
        WH = (Screen.width * 1f) / (Screen.height * 1f);

        LoadSettings();
    }

    private void LoadSettings()
    {
        Prefs = UserPrefs.Read();
    
    }
}
