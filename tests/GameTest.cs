using System;
using System.IO;
using System.Linq;
using GiftAdsShow;
using SollaRo;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own persistent-data folder, an empty engine and fresh remote config and
/// user; the game starts the way example/ starts it, and what it prints is kept in Output.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    protected readonly Commands Host;
    protected readonly string DataPath;
    private readonly TextWriter m_Console = Console.Out;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "colorstack-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Restart();
        Console.SetOut(Output);
        Host = new Commands(Output);
    }

    /// <summary>
    /// An empty engine, as after quitting the app; saved data stays.
    /// </summary>
    protected static void Restart()
    {
        EngineHost.Reset();
        Debug.unityLogger.logEnabled = true;
        GiftConfigCache.Instance.ReloadConfig(new GiftRemoteConfig());
        typeof(GiftUserInfoCache).GetField("user", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(GiftUserInfoCache.Instance, new GiftUser());
        GiftVideoAds.GiftVideoAdsHelper.Instance.InitializeBuilder(typeof(GiftVideoAds.GiftUnityVideoAdBuilder));
        GameFailAdsControl.MarkGameResult(0, true);
        typeof(GiftUnityAdsHelper.DebugEventLogManager).GetField("s_Enabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, false);
    }

    public virtual void Dispose()
    {
        Console.SetOut(m_Console);
        EngineHost.Reset();
    }

    /// <summary>
    /// Starts the game with a saved level (0: nothing saved) and runs it to the start screen.
    /// </summary>
    protected void StartGame(int savedLevel = 0, bool snow = false, string atStart = "wait 0")
    {
        if (savedLevel > 0)
        {
            new UserPrefs { Level = savedLevel }.Save();
        }
        ExampleScene.Build(snow);
        Run(atStart, "wait 3.5");
    }

    /// <summary>
    /// From the start screen (guide closed if shown) into play.
    /// </summary>
    protected void StartPlaying(string atStart = "wait 0")
    {
        StartGame(0, false, atStart);
        if (View("ColorStackGuideView") != null)
        {
            Run("click UIRoot/ColorStackGuideView/GoBtn", "wait 0.3");
        }
        Run("press 500 500", "release");
    }

    /// <summary>
    /// Steers the 1-piece stack into level 1's first right-hand tower (Yellow 2).
    /// </summary>
    protected void SteerIntoFirstOtherTower()
    {
        Run("press 500 500", "move 650 500", "release");
        Assert.True(RunUntil(() => World.gameState != GameState.Gameplay, 3));
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            Host.Execute(line);
        }
    }

    protected string Screen()
    {
        var before = Output.ToString().Length;
        Run("screen");
        return Output.ToString().Substring(before);
    }

    protected static GTWorld World
    {
        get { return GTWorld.Instance; }
    }

    protected static LevelStackRunTower Player
    {
        get { return LevelStackRun.current.player; }
    }

    protected static GameObject View(string name)
    {
        return ExampleScene.Find("UIRoot/" + name);
    }

    /// <summary>
    /// Runs frames until the condition holds, at most the given game seconds.
    /// </summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 15f)
    {
        for (float t = 0; t < seconds; t += ExampleScene.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            EngineHost.Step(ExampleScene.FrameTime);
        }
        return condition();
    }
}
