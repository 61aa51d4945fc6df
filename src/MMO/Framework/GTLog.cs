/*
 * Console logging filtered by tag: a message prints only after Open has added its tag to a static
 * set, and it appears as "[tag] message". D and G both use Debug.Log, W uses Debug.LogWarning and
 * E uses Debug.LogError.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MMO.Framework
{

    public class GTLog
    {
        static private HashSet<string> mLogSets = null;
        static GTLog()
        {
            mLogSets = new HashSet<string>();
        }

        /// <summary>
        /// Tags are matched exactly and case-sensitively; opening the same tag twice has no extra
        /// effect.
        /// </summary>
        public static void Open(string tag)
        {
            mLogSets.Add(tag);
        }

        public static void D(string tag, object obj)
        {
            if (mLogSets.Contains(tag))
            {
                Debug.Log("[" + tag + "] " + obj);
            }
        }

        public static void G(string tag, object obj)
        {
            if (mLogSets.Contains(tag))
            {
                Debug.Log("[" + tag + "] " + obj);
            }
        }

        public static void W(string tag, object obj)
        {
            if (mLogSets.Contains(tag))
            {
                Debug.LogWarning("[" + tag + "] " + obj);
            }
        }

        public static void E(string tag, object obj)
        {
            if (mLogSets.Contains(tag))
            {
                Debug.LogError("[" + tag + "] " + obj);
            }
        }
    }

    public class GTLogTag
    {
        public const string TAG_ACTOR = "TAG_ACTOR";
    }
}
