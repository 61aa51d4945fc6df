using UnityEngine;
using MMO.Framework;

namespace MMO.Framework {
    /// <summary>
    /// 框架应用类
    /// </summary>
    public class GTApp  {

        /// <summary>
        /// All settings are plain static fields, so any code can change them at runtime and readers
        /// get the new value without notice.
        /// </summary>
        public static bool IsLaunched = false;
        /// <summary>
        /// 是否使用引导
        /// </summary>
        public static bool IsUseGuide = false;
        /// <summary>
        /// 是否使用可编程资源队列
        /// </summary>
        public static bool IsUseScriptableAssetData = true;
        /// <summary>
        /// 隐藏旧界面
        /// </summary>
        public static bool IsSingle = true;

        /// <summary>
        /// 原始屏幕宽度
        /// </summary>
        public static int OriginScreenWidth = 1920;
        /// <summary>
        /// 原始屏幕高度
        /// </summary>
        public static int OriginScreenHeight = 1080;
    }
}
