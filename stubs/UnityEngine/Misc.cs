// Stand-in for the rest of Unity's engine API the game calls: Debug, Application, Screen, SystemInfo
// (values of this machine), Input and Touch (set by the host), RenderSettings, AnimationCurve,
// StaticBatchingUtility, the engine enums and attributes, and UnityEngine.SceneManagement.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        private static readonly Logger s_Logger = new Logger();

        public static Logger unityLogger { get { return s_Logger; } }
        /// <summary>
        /// This is always true here, whereas Unity gives true only in the Editor and in development
        /// builds, so debug-only branches always run under this stub.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        /// <summary>
        /// Every level goes to standard output as plain text with a prefix, whereas Unity sends
        /// messages to its own log and console, tagged with a log type.
        /// </summary>
        private static void Write(string prefix, object message)
        {
            if (s_Logger.logEnabled)
            {
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message) { Write(string.Empty, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "unity-persistent");
                }
                path = path.TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isMobilePlatform { get { return false; } }
        public static bool isPlaying { get { return true; } }

        public static string version
        {
            get { return typeof(Application).Assembly.GetName().Version?.ToString(3) ?? "1.0.0"; }
        }

        public static string identifier
        {
            get { return "com.DefaultCompany." + typeof(Application).Assembly.GetName().Name; }
        }

        public static NetworkReachability internetReachability
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork
                    : NetworkReachability.NotReachable;
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// This only prints the address and opens nothing, unlike Unity, which hands the URL to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("Application.OpenURL: " + url);
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        /// <summary>
        /// The fullscreen argument is ignored and the new size takes effect at once, whereas Unity
        /// applies a resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void ResetState()
        {
            width = 1080;
            height = 1920;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get
            {
                return ReadFirst("/sys/class/dmi/id/product_name", "/proc/device-tree/model")
                    ?? RuntimeInformation.OSArchitecture + " " + Environment.MachineName;
            }
        }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        private static string ReadFirst(params string[] files)
        {
            foreach (var file in files)
            {
                try
                {
                    if (File.Exists(file))
                    {
                        string text = File.ReadAllText(file).Trim('\0', ' ', '\n', '\r');
                        if (text.Length > 0)
                        {
                            return text;
                        }
                    }
                }
                catch (Exception)
                {
                    // unreadable: try the next one
                }
            }
            return null;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static bool s_MouseHeld;
        private static int s_MouseDownFrame = -1;
        private static Vector3 s_MousePosition;
        private static bool s_TouchHeld;
        private static Vector2 s_TouchPosition;

        public static void SetMouse(bool held, Vector3 position)
        {
            if (held && !s_MouseHeld)
            {
                // The press shows as down during the next frame that runs.
                s_MouseDownFrame = Time.frameCount + 1;
            }
            s_MouseHeld = held;
            s_MousePosition = position;
        }

        public static void SetTouch(bool down, Vector2 position)
        {
            s_TouchHeld = down;
            s_TouchPosition = position;
        }

        internal static void ResetState()
        {
            s_MouseHeld = false;
            s_MouseDownFrame = -1;
            s_MousePosition = Vector3.zero;
            s_TouchHeld = false;
            s_TouchPosition = Vector2.zero;
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        /// <summary>
        /// Only button 0 can ever be down in this stub, whereas Unity also reports the right button
        /// (1) and the middle button (2).
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }

        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && Time.frameCount == s_MouseDownFrame; }

        public static int touchCount { get { return s_TouchHeld ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_TouchHeld)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return new Touch { position = s_TouchPosition };
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Color fogColor { get; set; }
        public static Color ambientLight { get; set; }

        static RenderSettings()
        {
            ResetState();
        }

        internal static void ResetState()
        {
            skybox = new Material("Skybox");
            skybox.SetColor("_Color", Color.white);
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>Straight lines between keys (no tangents), flat outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys ?? new Keyframe[0];
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }
            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Length; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    var a = m_Keys[i - 1];
                    var b = m_Keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// This has an empty body here, whereas Unity merges the static meshes under the root into
        /// combined batches.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        NotEditable = 8,
        DontSave = 52
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane,
        Quad
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4,
        FreezeRotation = 112
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    /// <summary>The example's `call` command runs these methods.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>One scene whose name LoadScene changes; no object is loaded or unloaded.</summary>
    public static class SceneManager
    {
        private const string FirstScene = "Main";
        private static string s_ActiveScene = FirstScene;

        public static Scene GetActiveScene()
        {
            return new Scene { name = s_ActiveScene };
        }

        public static void LoadScene(string sceneName)
        {
            Console.Out.WriteLine("SceneManager.LoadScene: " + sceneName);
            s_ActiveScene = sceneName;
        }

        internal static void ResetState()
        {
            s_ActiveScene = FirstScene;
        }
    }
}
