/*
 * Reads one command per call, splits it into arguments and dispatches on the first word to drive
 * the headless game: pointer input, clicks delivered straight to pointer handlers, [ContextMenu]
 * methods run by reflection, messages on the native bus, and a text dump of the UI and game state.
 * Press, move, release, gui and a successful call each step one frame of ExampleScene.FrameTime
 * afterwards so the game sees the change before the next command. Normal output goes to the writer
 * given at construction, while exceptions from native and call go to standard error. Execute
 * returns false only for quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MMO.Framework;
using SollaRo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's commands, one a line: wait, press, move, release, click, call, add, gui, native,
/// screen, quit. Execute returns false on quit.
/// </summary>
public class Commands
{
    /// <summary>
    /// Receives every answer and "no such" message; exceptions are written to Console.Error
    /// instead.
    /// </summary>
    private readonly TextWriter m_Out;

    public Commands(TextWriter output)
    {
        m_Out = output;
    }

    public bool Execute(string line)
    {
        // Split honours double quotes, so a hierarchy path with spaces can be passed as one
        // argument.
        var args = Split(line);
        // A blank or whitespace-only line gives no arguments and counts as a no-op, so the read
        // loop keeps going.
        if (args.Count == 0)
        {
            return true;
        }
        switch (args[0])
        {
            case "wait":
                // The argument is seconds in invariant-culture form; Run turns it into frames,
                // e.g. "wait 0.5" runs 30 frames.
                ExampleScene.Run(Number(args[1]));
                break;
            case "press":
            case "move":
                // Move is handled exactly like press: the pointer is held down at the new x, y
                // with z fixed at 0.
                SetPointer(true, new Vector3(Number(args[1]), Number(args[2]), 0));
                break;
            case "release":
                // Release keeps the pointer where it is and changes only the button state.
                SetPointer(false, Input.mousePosition);
                break;
            case "click":
                Click(args[1]);
                break;
            case "call":
                Call(args[1], args[2]);
                break;
            case "add":
                // The type is looked up by full name in the assembly that holds GTWorld; the new
                // object is named after the type's short name.
                var type = typeof(GTWorld).Assembly.GetType(args[1]);
                if (type == null)
                {
                    m_Out.WriteLine("no type " + args[1]);
                    break;
                }
                new GameObject(type.Name).AddComponent(type);
                break;
            case "gui":
                // With three parts the last two go to HostType; with two, the name goes to
                // HostClick. Either way one frame runs afterwards.
                if (args.Count > 2)
                {
                    GUILayout.HostType(args[1], args[2]);
                }
                else
                {
                    GUILayout.HostClick(args[1]);
                }
                EngineHost.Step(ExampleScene.FrameTime);
                break;
            case "native":
                // The payload is the rest of the line as written (JSON keeps its quotes).
                var raw = line.Trim().Split(new[] { ' ' }, 3);
                // Splitting into at most three parts keeps the payload intact, e.g. "native
                // set_config {"a": 1}" gives the payload {"a": 1} with its quotes, which Split
                // would have removed. A line with only a name gives an empty payload.
                var payload = raw.Length > 2 ? raw[2] : string.Empty;
                try
                {
                    // ReceiveNativeMessage returns null when the bus is not connected or has no
                    // receiver for the name, so the answer then prints as empty.
                    m_Out.WriteLine("native answer: " + MessageConnectUnityClient.Instance.ReceiveNativeMessage(args[1], payload));
                }
                catch (Exception e)
                {
                    // The exception is only reported, so the command loop carries on with the next
                    // line.
                    Report(e, "native " + args[1]);
                }
                break;
            case "screen":
                Screen();
                break;
            case "quit":
                // False ends Program's read loop.
                return false;
            default:
                m_Out.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    /// <summary>
    /// Mouse button 0 and touch 0 follow the host's pointer; one frame runs so the game sees it.
    /// </summary>
    private static void SetPointer(bool down, Vector3 position)
    {
        Input.SetMouse(down, position);
        Input.SetTouch(down, position);
        EngineHost.Step(ExampleScene.FrameTime);
    }

    /// <summary>
    /// Delivers a click without a raycast: every IPointerDownHandler, then every IPointerUpHandler,
    /// then every IPointerClickHandler on the object itself is called with one shared
    /// PointerEventData. Parents are not reached and no frame is stepped.
    /// </summary>
    private void Click(string path)
    {
        var go = ExampleScene.Find(path);
        if (go == null)
        {
            m_Out.WriteLine("no object at " + path);
            return;
        }
        var data = new PointerEventData(EventSystem.current);
        foreach (var handler in go.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(data);
        }
        foreach (var handler in go.GetComponents<IPointerUpHandler>())
        {
            handler.OnPointerUp(data);
        }
        foreach (var handler in go.GetComponents<IPointerClickHandler>())
        {
            handler.OnPointerClick(data);
        }
    }

    /// <summary>
    /// Runs a [ContextMenu] method of a component at the path, as the editor's menu does.
    /// </summary>
    private void Call(string path, string method)
    {
        var go = ExampleScene.Find(path);
        // A missing object gives an empty component list, so control falls through to the "no
        // context menu" message.
        foreach (var component in go == null ? new Component[0] : go.GetComponents<Component>())
        {
            // Public and non-public instance methods are both searched; the first component in
            // GetComponents order with a matching [ContextMenu] method is the one run.
            var info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null && info.GetCustomAttributes(typeof(ContextMenu), true).Length > 0)
            {
                try
                {
                    // No arguments are passed, so only parameterless methods can be invoked.
                    info.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps the thrown exception in TargetInvocationException;
                    // reporting the inner one shows the real error. No frame is stepped after a
                    // failure.
                    Report(e.InnerException ?? e, component.GetType().Name + "." + method);
                    return;
                }
                EngineHost.Step(ExampleScene.FrameTime);
                // The child count of the object is a quick check on what the method built.
                m_Out.WriteLine("called " + method + ": " + path + " has " + go.transform.childCount + " children");
                return;
            }
        }
        m_Out.WriteLine("no context menu " + method + " at " + path);
    }

    /// <summary>
    /// As the engine does for its messages, an exception is reported and the game goes on.
    /// </summary>
    private static void Report(Exception e, string what)
    {
        Console.Error.WriteLine("Exception in " + what + ": " + e);
    }

    /// <summary>
    /// Prints the active UI tree under UIRoot, then the GTWorld state, the current level and
    /// player, the towers and carpets under TowerRoot, and, with snow on, snow pool counts and
    /// paint hits.
    /// </summary>
    private void Screen()
    {
        var ui = ExampleScene.Find("UIRoot");
        if (ui != null)
        {
            // Only the children of UIRoot are printed, so depth-0 lines are the views and the root
            // itself never appears.
            foreach (Transform view in ui.transform)
            {
                PrintUI(view, 0);
            }
        }
        var world = GTWorld.Instance;
        m_Out.WriteLine("state: " + world.gameState + ", gameOverType: " + world.gameOverType + ", saved level: " + GTData.Prefs.Level);
        var level = LevelStackRun.current;
        if (level != null && level.player != null)
        {
            var player = level.player;
            m_Out.WriteLine("level: " + level.name);
            m_Out.WriteLine("player: " + player.num + " pieces, " + player.colorType + ", position " + player.transform.position
                            + ", path " + LevelStackRun.splineController.Position.ToString("0.0", CultureInfo.InvariantCulture)
                            + " of " + LevelStackRun.splineController.Length.ToString("0.0", CultureInfo.InvariantCulture));
        }
        var towerRoot = GameObject.Find("TowerRoot");
        if (towerRoot != null)
        {
            var towers = towerRoot.GetComponentsInChildren<LevelStackRunTower>();
            // Each tower prints as its name, colour type and "x" followed by its count.
            m_Out.WriteLine("towers: " + string.Join(", ", towers.Select(t => t.name + " " + t.colorType + " x" + t.num)));
            var carpets = towerRoot.GetComponentsInChildren<LevelStackRunCarpet>();
            m_Out.WriteLine("carpets: " + string.Join(", ", carpets.Select(c => c.name + " " + c.colorType)));
        }
        if (GTData.Snow)
        {
            // Passing true also collects inactive items, so pieces parked in the pool are counted;
            // active in hierarchy means out, inactive means in the pool.
            var snow = EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<LevelStackRunSnowItem>(true)).ToList();
            // With no current level there are no textures, and the paint-hits list prints empty.
            var textures = level == null ? new PaintIn3D.P3dPaintableTexture[0] : level.p3dPaintableTextures;
            m_Out.WriteLine("snow pieces: " + snow.Count(s => s.gameObject.activeInHierarchy) + " out, " + snow.Count(s => !s.gameObject.activeInHierarchy)
                            + " in the pool; paint hits: " + string.Join(", ", textures.Select(t => t.name + " " + t.Width + "x" + t.Height + " " + t.Hits.Count)));
        }
    }

    /// <summary>
    /// Depth first, indenting two spaces per level. A node that is itself inactive is skipped
    /// together with its whole subtree.
    /// </summary>
    private void PrintUI(Transform node, int depth)
    {
        if (!node.gameObject.activeSelf)
        {
            return;
        }
        var parts = new List<string> { new string(' ', depth * 2) + node.name };
        var text = node.GetComponent<Text>();
        if (text != null)
        {
            parts.Add("text \"" + text.text + "\"");
        }
        var image = node.GetComponent<Image>();
        if (image != null)
        {
            parts.Add("image " + image.color + " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        var button = node.GetComponent<Button>();
        if (button != null)
        {
            parts.Add("button" + (button.interactable ? "" : " (not interactable)"));
        }
        var group = node.GetComponent<CanvasGroup>();
        if (group != null)
        {
            parts.Add("alpha " + group.alpha.ToString("0.00", CultureInfo.InvariantCulture));
        }
        var slider = node.GetComponent<Slider>();
        if (slider != null)
        {
            parts.Add("slider " + slider.value.ToString("0.000", CultureInfo.InvariantCulture));
        }
        // All the parts found for a node go on one line, joined with " | ".
        m_Out.WriteLine(string.Join(" | ", parts));
        foreach (Transform child in node)
        {
            PrintUI(child, depth + 1);
        }
    }

    private static float Number(string text)
    {
        // Invariant culture makes "0.5" parse the same on every locale; text that is not a number
        // throws FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits at spaces; "double quotes" keep a part with spaces together.
    /// </summary>
    private static List<string> Split(string line)
    {
        // Example: `click "UIRoot/Main View/Play"` gives ["click", "UIRoot/Main View/Play"]. Quote
        // characters toggle quoting and are dropped, and an unclosed quote runs to the end of the
        // line.
        var args = new List<string>();
        var current = new System.Text.StringBuilder();
        bool quoted = false, any = false;
        foreach (var c in line.Trim())
        {
            if (c == '"')
            {
                quoted = !quoted;
                // Setting any here makes "" produce an empty argument rather than nothing.
                any = true;
            }
            else if (c == ' ' && !quoted)
            {
                // Checking any keeps runs of spaces from producing empty arguments.
                if (any)
                {
                    args.Add(current.ToString());
                }
                current.Clear();
                any = false;
            }
            else
            {
                current.Append(c);
                any = true;
            }
        }
        if (any)
        {
            args.Add(current.ToString());
        }
        return args;
    }
}
