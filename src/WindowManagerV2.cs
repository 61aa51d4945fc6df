/*
 * Keeps one list of open views in the order they were shown, each tagged with its layer. ShowView
 * loads the prefab, instantiates it under a root created on first need and records it. CloseView
 * searches from the newest entry, so a layer acts as a stack.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows view prefabs (Resources "Views/" + name) under one UI root. Each layer keeps a stack of
/// its views; CloseView(layer) closes the top view of that layer, CloseView(-1) the topmost view
/// of all.
/// </summary>
public static class WindowManagerV2
{
    public const int PopUpLayer = 100;
    private const string ViewPath = "Views/";

    private class ViewEntry
    {
        public string name;
        public int layer;
        public GameObject view;
    }

    private static readonly List<ViewEntry> m_Views = new List<ViewEntry>();
    private static GameObject m_Root;

    public static Vector2 DesignResolution { get; private set; }

    public static void SetDesignResolution(Vector2 resolution)
    {
        DesignResolution = resolution;
    }

    public static GameObject ShowView(string name, int layer, bool flag1, bool flag2, bool flag3, int order = 0)
    {
        var prefab = Resources.Load<GameObject>(ViewPath + name);
        if (prefab == null)
        {
            Debug.LogError("WindowManagerV2: no view " + name);
            return null;
        }
        // GetRoot runs before the entry is added, so if it has to rebuild the root and clear the
        // list, the new view is still recorded.
        var view = Object.Instantiate(prefab, GetRoot());
        view.name = name;
        m_Views.Add(new ViewEntry { name = name, layer = layer, view = view });
        return view;
    }

    public static GameObject ShowPopUpView(string name)
    {
        return ShowView(name, PopUpLayer, false, true, true);
    }

    public static void CloseView(int layer)
    {
        // Views destroyed elsewhere are pruned first so they never count as a layer's top.
        m_Views.RemoveAll(entry => entry.view == null);
        // Example: shown A (layer 0), B (100), C (0); CloseView(100) closes B, and CloseView(-1)
        // then closes C.
        for (int i = m_Views.Count - 1; i >= 0; i--)
        {
            if (layer == -1 || m_Views[i].layer == layer)
            {
                Object.Destroy(m_Views[i].view);
                m_Views.RemoveAt(i);
                return;
            }
        }
    }

    private static Transform GetRoot()
    {
        if (m_Root == null)
        {
            // A new root means the old one was destroyed together with its views, so their entries
            // are dropped.
            m_Views.Clear();
            m_Root = new GameObject("UIRoot");
            m_Root.AddComponent<Canvas>();
            Object.DontDestroyOnLoad(m_Root);
        }
        return m_Root.transform;
    }
}
