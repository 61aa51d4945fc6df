/*
 * Creates persistent canvas roots on request and keeps a list of them. Init drops roots that have
 * since been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Framework
{
    /// <summary>
    /// Keeps the window roots that the loading view sets up.
    /// </summary>
    public class GTWindowManager : GTSingleton<GTWindowManager>
    {
        private readonly List<Transform> m_Roots = new List<Transform>();

        public override void Init()
        {
            m_Roots.RemoveAll(root => root == null);
        }

        public Transform AddRoot()
        {
            // Named after the current count: with two roots kept, the next one is "WindowRoot2".
            var root = new GameObject("WindowRoot" + m_Roots.Count);
            root.AddComponent<Canvas>();
            Object.DontDestroyOnLoad(root);
            m_Roots.Add(root.transform);
            return root.transform;
        }
    }
}
