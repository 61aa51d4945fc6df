using System.Collections.Generic;
using UnityEngine;
namespace MMO.Framework
{
    /// <summary>
    /// One loaded asset bundle. RefObjects is a set, so each GameObject using it is tracked only
    /// once.
    /// </summary>
    public class GTResourceBundle
    {
        /// <summary>
        /// 资源名
        /// </summary>
        public string AssetBundleName = string.Empty;

        public AssetBundle AB;

        /// <summary>
        /// ab 包的依赖列表
        /// </summary>
        public List<string> Deps = new List<string>();

        /// <summary>
        /// 跟踪那些 gameobect 在使用这个 ab 包
        /// </summary>
        public HashSet<GameObject> RefObjects = new HashSet<GameObject>();

        public ResourceLoadState State;

        public float UnloadTime = -1;
    }
}
