// Stand-in for Unity's engine object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): destroyed-is-null comparisons, Destroy/Instantiate, component
// lookup, activation. Lifecycle messages and the frame loop live in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextId;

        private readonly int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        internal bool m_Destroying;

        public virtual string name { get; set; } = string.Empty;

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return m_Destroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Takes effect at the end of the frame, or t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t)
        {
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            EngineHost.ScheduleDestroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.DestroyNow(obj);
        }

        /// <summary>Scenes never unload here, so nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in EngineHost.LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    var c = go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Instantiate(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)Activator.CreateInstance(GetType(), true);
            Serialization.CopyFields(this, copy, null);
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>False for prefabs: they get no messages and are never found.</summary>
        internal bool m_Live;
        private string m_Tag = "Untagged";

        public GameObject(string name, params Type[] components) : this(name, true, false)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool live, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
            if (live)
            {
                m_Live = true;
                EngineHost.RegisterObject(this);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag in this stub, whereas Unity throws when the tag is
            // not defined in the project's tag list.
            set { m_Tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = AddComponentRaw(componentType);
            if (c != null && !(c is Transform))
            {
                EngineHost.ComponentAdded(c);
            }
            return c;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    m_Transform.ReplaceWith(new RectTransform());
                    return m_Transform;
                }
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component that can be added");
                return null;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            var found = Collect(c => c is T, false, true, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public Component GetComponent(Type type)
        {
            var found = Collect(type.IsInstanceOfType, false, true, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(Collect(c => c is T, false, true, false));
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = Collect(c => c is T, true, includeInactive, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Cast<T>(Collect(c => c is T, true, includeInactive, false));
        }

        private static T[] Cast<T>(List<Component> found)
        {
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }

        private List<Component> Collect(Func<Component, bool> match, bool children, bool includeInactive, bool first)
        {
            var list = new List<Component>();
            CollectInto(this, match, children, includeInactive, first, list);
            return list;
        }

        private static void CollectInto(GameObject go, Func<Component, bool> match, bool children, bool includeInactive, bool first, List<Component> list)
        {
            if ((!includeInactive && !go.activeInHierarchy) || (first && list.Count > 0))
            {
                return;
            }
            foreach (var c in go.m_Components)
            {
                if (!c.m_Destroyed && match(c))
                {
                    list.Add(c);
                }
            }
            if (children)
            {
                foreach (var child in go.m_Transform.m_Children)
                {
                    CollectInto(child.m_GameObject, match, true, includeInactive, first, list);
                }
            }
        }

        /// <summary>"a/b" matches b whose parent is a ("/a/b": a is a root).</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool absolute = name.StartsWith("/");
            foreach (var go in EngineHost.LiveObjects())
            {
                if (go.activeInHierarchy && MatchesPath(go, parts, absolute))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject go, string[] parts, bool absolute)
        {
            var t = go.m_Transform;
            for (int i = parts.Length - 1; i >= (absolute ? 1 : 0); i--)
            {
                if (t == null || t.m_GameObject.name != parts[i])
                {
                    return false;
                }
                t = t.m_Parent;
            }
            return !absolute || t == null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            // Every primitive here gets a BoxCollider sized to its shape and no MeshFilter. Unity
            // instead adds a MeshFilter holding the mesh, with a SphereCollider for Sphere, a
            // CapsuleCollider for Capsule and Cylinder, a MeshCollider for Plane and Quad, and a
            // BoxCollider only for Cube.
            var box = go.AddComponent<BoxCollider>();
            switch (type)
            {
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder:
                    box.size = new Vector3(1f, 2f, 1f);
                    break;
                case PrimitiveType.Plane:
                    box.size = new Vector3(10f, 0f, 10f);
                    break;
                case PrimitiveType.Quad:
                    box.size = new Vector3(1f, 1f, 0f);
                    break;
            }
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>Engine components' own reaction to becoming active (AudioSource.playOnAwake).</summary>
        internal virtual void OnEngineEnable()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineHost.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;

        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
            {
                EngineHost.StopCoroutines(this, co => co.m_Root == routine);
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                EngineHost.StopCoroutines(this, co => co == routine);
            }
        }
    }

    public class ScriptableObject : Object
    {
    }
}
