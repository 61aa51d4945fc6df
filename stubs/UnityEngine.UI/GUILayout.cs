// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUILayout): nothing is drawn; the host
// answers the controls through HostClick and HostType (stand-in only).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        private static readonly List<string> s_Clicks = new List<string>();
        private static readonly Dictionary<string, string> s_Typed = new Dictionary<string, string>();
        private static string s_LastLabel;

        static GUILayout()
        {
            EngineHost.Resetting += () =>
            {
                s_Clicks.Clear();
                s_Typed.Clear();
                s_LastLabel = null;
            };
        }

        /// <summary>Stand-in only: the next Button(label) returns true, once.</summary>
        public static void HostClick(string label)
        {
            s_Clicks.Add(label);
        }

        /// <summary>Stand-in only: the next TextField drawn right after Label(label) returns text, once.</summary>
        public static void HostType(string label, string text)
        {
            s_Typed[label] = text;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            s_LastLabel = text;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            string typed;
            if (s_LastLabel != null && s_Typed.TryGetValue(s_LastLabel, out typed))
            {
                s_Typed.Remove(s_LastLabel);
                text = typed;
            }
            s_LastLabel = null;
            return text;
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            s_LastLabel = null;
            return s_Clicks.Remove(text);
        }

        public static void Space(float pixels)
        {
            s_LastLabel = null;
        }
    }
}
