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

    /// <summary>Each message is one line on standard output while unityLogger.logEnabled.</summary>
    public static class Debug
    {
        private static readonly Logger s_Logger = new Logger();

        public static Logger unityLogger { get { return s_Logger; } }
        public static bool isDebugBuild { get { return true; } }

        private static void Write(string prefix, object message)
        {
            if (s_Logger.logEnabled)
            {
                Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message) { Write(string.Empty, message); }
        public static void LogFormat(string format, params object[] args) { Write(string.Empty, string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
    }

    public static class Application
    {
        /// <summary>UNITY_PERSISTENT_DATA_PATH when set, else &lt;temp&gt;/unity-persistent; created if missing.</summary>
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

        /// <summary>The build output folder, without a trailing separator.</summary>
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

        /// <summary>The game assembly's version, e.g. "1.0.0".</summary>
        public static string version
        {
            get { return typeof(Application).Assembly.GetName().Version?.ToString(3) ?? "1.0.0"; }
        }

        /// <summary>Unity's default bundle identifier pattern with the game assembly's name.</summary>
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

    /// <summary>A 1080 x 1920 portrait phone screen.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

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

    /// <summary>Read from this machine.</summary>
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

        /// <summary>The machine id when the system has one, else the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return ReadFirst("/etc/machine-id", "/var/lib/dbus/machine-id") ?? Environment.MachineName; }
        }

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

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Only the mouse buttons: no keyboard is read.</summary>
    public enum KeyCode
    {
        None = 0,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>
    /// Mouse button 0 and one touch, both set by the host (SetMouse, SetTouch); Down / Up and the
    /// touch phase come from comparing with the previous frame.
    /// </summary>
    public static class Input
    {
        private static bool s_MouseHeld;
        private static bool s_MouseHeldLastFrame;
        private static bool s_MouseDown;
        private static bool s_MouseUp;
        private static Vector3 s_MousePosition;
        private static bool s_TouchHeld;
        private static bool s_TouchHeldLastFrame;
        private static Vector2 s_TouchPosition;
        private static Vector2 s_TouchLastPosition;
        private static Touch s_Touch;

        /// <summary>Host only: button 0 held or not, and the pointer position in screen pixels.</summary>
        public static void SetMouse(bool held, Vector3 position)
        {
            s_MouseHeld = held;
            s_MousePosition = position;
        }

        /// <summary>Host only: touch 0 down (touchCount 1) or up (touchCount 0), at a screen position.</summary>
        public static void SetTouch(bool down, Vector2 position)
        {
            s_TouchHeld = down;
            s_TouchPosition = position;
        }

        internal static void BeginFrame()
        {
            s_MouseDown = s_MouseHeld && !s_MouseHeldLastFrame;
            s_MouseUp = !s_MouseHeld && s_MouseHeldLastFrame;
            s_MouseHeldLastFrame = s_MouseHeld;
            if (s_TouchHeld)
            {
                bool began = !s_TouchHeldLastFrame;
                var delta = began ? Vector2.zero : s_TouchPosition - s_TouchLastPosition;
                s_Touch = new Touch
                {
                    position = s_TouchPosition,
                    deltaPosition = delta,
                    phase = began ? TouchPhase.Began : delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved
                };
            }
            s_TouchLastPosition = s_TouchPosition;
            s_TouchHeldLastFrame = s_TouchHeld;
        }

        internal static void ResetState()
        {
            s_MouseHeld = s_MouseHeldLastFrame = s_MouseDown = s_MouseUp = false;
            s_MousePosition = Vector3.zero;
            s_TouchHeld = s_TouchHeldLastFrame = false;
            s_TouchPosition = s_TouchLastPosition = Vector2.zero;
            s_Touch = default(Touch);
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

        public static int touchCount { get { return s_TouchHeld ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_TouchHeld)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            var touch = s_Touch;
            touch.position = s_TouchPosition;
            return touch;
        }
    }

    /// <summary>The scene's skybox material (with "_Color"), fog colour and ambient light.</summary>
    public static class RenderSettings
    {
        public static Material skybox { get; set; } = NewSkybox();
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);

        private static Material NewSkybox()
        {
            var m = new Material("Skybox", "Skybox/Procedural");
            m.SetColor("_Color", Color.white);
            return m;
        }

        internal static void ResetState()
        {
            skybox = NewSkybox();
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

    /// <summary>Keys evaluated with straight lines between them (tangents are not kept), held flat outside.</summary>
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

    /// <summary>Nothing is drawn, so there is nothing to batch.</summary>
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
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
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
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
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute(float height)
        {
            this.height = height;
        }
    }

    /// <summary>Marks a method the editor's context menu runs (the example's `call` command does).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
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
        public bool isLoaded { get { return true; } }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(name);
        }
    }

    /// <summary>One scene whose name LoadScene changes; no object is unloaded or loaded.</summary>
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
