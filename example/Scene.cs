/*
 * Builds in code the root objects the game expects at start-up: a spline controller that carries
 * the main camera and its CameraController, hidden line and ring sprites, an event system, a
 * GTWorld wired to the camera that logs its state changes, and a GTLauncher configured before it
 * comes alive. Run advances the engine in fixed steps, and Find resolves slash-separated paths
 * from the roots for Commands.
 */
using System;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the game scene's root objects as the Unity scene holds them, and runs frames.
/// </summary>
public static class ExampleScene
{
    /// <summary>
    /// 60 steps per simulated second; the single steps in Commands use the same length.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    public static void Build(bool snow)
    {
        var controller = new GameObject("LevelStackRunController");
        controller.AddComponent<SplineController>();
        var cameraGo = new GameObject("Main Camera");
        cameraGo.tag = "MainCamera";
        cameraGo.transform.SetParent(controller.transform, false);
        // The camera follows the spline controller at this local offset, above and behind it.
        cameraGo.transform.localPosition = new Vector3(0, 6, -8);
        cameraGo.AddComponent<Camera>();
        var cameraController = cameraGo.AddComponent<CameraController>();
        var lines = new GameObject("Lines");
        lines.transform.SetParent(cameraGo.transform, false);
        for (int i = 0; i < 4; i++)
        {
            var line = new GameObject("Line" + i);
            line.transform.SetParent(lines.transform, false);
            line.AddComponent<SpriteRenderer>();
        }
        // The lines and the ring exist from the start but begin inactive.
        lines.SetActive(false);
        var ring = new GameObject("yuanquan");
        ring.transform.SetParent(cameraGo.transform, false);
        ring.AddComponent<SpriteRenderer>();
        ring.SetActive(false);

        new GameObject("EventSystem").AddComponent<EventSystem>();

        var world = new GameObject("GTWorld").AddComponent<GTWorld>();
        world.gameCamera = cameraController;
        world.GameStateObservers += (oldState, newState) => Console.WriteLine("GTWorld: " + oldState + " -> " + newState);

        // The scene sets the launcher's fields before it comes alive, as Unity's loader does.
        var launcherGo = new GameObject("GTLauncher");
        launcherGo.SetActive(false);
        var launcher = launcherGo.AddComponent<GTLauncher>();
        launcher.gameMode = GameMode.Game1;
        launcher.useSnow = snow;
        launcherGo.SetActive(true);
    }

    public static void Run(float seconds)
    {
        // Rounded to whole frames: 0.5 s gives 30, 0.01 s gives 1 (0.6 rounds up), 0.005 s gives
        // 0, and a negative time runs nothing.
        int frames = Mathf.RoundToInt(seconds / FrameTime);
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Step(FrameTime);
        }
    }

    /// <summary>
    /// The live object at a hierarchy path whose first part is a root's name, or null.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Only the first slash splits, e.g. "UIRoot/View/Button" gives the root name "UIRoot" and
        // "View/Button" for Transform.Find.
        var parts = path.Split(new[] { '/' }, 2);
        foreach (var root in EngineHost.Roots())
        {
            // Roots that share a name are tried in order until one holds the child path.
            if (root.name != parts[0])
            {
                continue;
            }
            if (parts.Length == 1)
            {
                return root;
            }
            var child = root.transform.Find(parts[1]);
            if (child != null)
            {
                return child.gameObject;
            }
        }
        return null;
    }
}
