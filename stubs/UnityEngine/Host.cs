// Stand-in for Unity's player loop (the host-only EngineHost), UnityEngine.Time, and coroutines
// (Coroutine, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate). Messages (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnTriggerEnter) are found by
// name through reflection, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine (not in Unity): Step runs one frame; nothing else does.</summary>
    public static class EngineHost
    {
        private struct PendingDestroy
        {
            public Object target;
            public double due;
        }

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<PendingDestroy> s_Pending = new List<PendingDestroy>();
        private static int s_Phase;

        /// <summary>Raised each frame right after Update (DOTween advances its tweens here).</summary>
        public static event Action AfterUpdate;

        public static event Action Resetting;

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            // FixedUpdate runs exactly once per Step, whatever the deltaTime. Unity instead runs
            // it zero or more times per frame, on its fixed timestep.
            Phase("FixedUpdate");
            s_Phase++;
            Physics.DetectTriggers();
            RunCoroutines(Coroutine.Wait.FixedUpdate);
            // Starts run after the FixedUpdate pass, so a behaviour that is new this frame gets
            // its first FixedUpdate one frame later. Unity calls Start before the first
            // FixedUpdate.
            RunStarts();
            Phase("Update");
            s_Phase++;
            try
            {
                AfterUpdate?.Invoke();
            }
            catch (Exception e)
            {
                Messages.Report(e, null, "AfterUpdate");
            }
            RunCoroutines(Coroutine.Wait.Frame);
            Phase("LateUpdate");
            // OnGUI gets one call per frame here, with no event. Unity calls it several times per
            // frame, at least once for layout and once for repaint, plus once for each input
            // event.
            Phase("OnGUI");
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            ProcessDestroys();
            s_Objects.RemoveAll(go => go.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Reset()
        {
            // OnDestroy may create objects (a singleton looked up again); a few rounds clear those too.
            for (int round = 0; round < 5; round++)
            {
                var roots = Roots();
                if (roots.Length == 0)
                {
                    break;
                }
                foreach (var root in roots)
                {
                    DestroyNow(root);
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Pending.Clear();
            Physics.ResetState();
            Time.ResetState();
            Input.ResetState();
            Resources.ClearCache();
            PlayerPrefs.Drop();
            RenderSettings.ResetState();
            Screen.ResetState();
            SceneManagement.SceneManager.ResetState();
            Resetting?.Invoke();
        }

        public static GameObject[] Roots()
        {
            return s_Objects.FindAll(go => !go.m_Destroyed && go.m_Transform.m_Parent == null).ToArray();
        }

        internal static GameObject[] LiveObjects()
        {
            return s_Objects.FindAll(go => !go.m_Destroyed).ToArray();
        }

        internal static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        private static bool CanReceive(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.m_Awoken && b.enabled && b.m_GameObject.activeInHierarchy;
        }

        private static void Phase(string message)
        {
            s_Phase++;
            foreach (var b in s_Behaviours.ToArray())
            {
                if (b.m_Started && CanReceive(b))
                {
                    Messages.Send(b, message);
                }
            }
        }

        private static void RunStarts()
        {
            // Objects made by a Start also start in this frame, before the Update pass.
            for (int pass = 0; pass < 10; pass++)
            {
                s_Phase++;
                bool any = false;
                foreach (var b in s_Behaviours.ToArray())
                {
                    if (!b.m_Started && CanReceive(b))
                    {
                        b.m_Started = true;
                        any = true;
                        if (Messages.Send(b, "Start") is IEnumerator routine)
                        {
                            StartCoroutine(b, routine);
                        }
                    }
                }
                if (!any)
                {
                    break;
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_Live && c.m_GameObject.activeInHierarchy)
            {
                Awaken(c);
            }
        }

        private static void Awaken(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_Awoken || mb.m_Destroyed)
                {
                    return;
                }
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Messages.Send(mb, "Awake");
                if (!mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy)
                {
                    Enable(mb);
                }
            }
            else if (!(c is Behaviour b) || b.enabled)
            {
                c.OnEngineEnable();
            }
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.m_OnEnableCalled)
            {
                mb.m_OnEnableCalled = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_GameObject.m_Live || b.m_Destroyed || !b.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (b is MonoBehaviour mb)
            {
                if (!mb.m_Awoken)
                {
                    return;
                }
                if (mb.enabled)
                {
                    Enable(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
            else if (b.enabled)
            {
                b.OnEngineEnable();
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.m_Live || go.m_Destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                ActivateTree(go);
            }
            else if (!now && wasActive)
            {
                DeactivateTree(go);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy || go.m_Destroyed)
                {
                    return;
                }
                if (c is MonoBehaviour mb && mb.m_Awoken)
                {
                    if (mb.enabled && !mb.m_Destroyed)
                    {
                        Enable(mb);
                    }
                }
                else if (!(c is Transform))
                {
                    Awaken(c);
                }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    ActivateTree(child.m_GameObject);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopOwnedBy(mb);
                }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    DeactivateTree(child.m_GameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!Object.IsNull(obj))
            {
                s_Pending.Add(new PendingDestroy { target = obj, due = Time.timeAsDouble + Math.Max(0f, t) });
            }
        }

        private static void ProcessDestroys()
        {
            // An OnDestroy may ask for more destroys: those due now still go in this frame.
            for (int round = 0; round < 10; round++)
            {
                double now = Time.timeAsDouble + 1e-6;
                var due = s_Pending.FindAll(p => p.due <= now);
                if (due.Count == 0)
                {
                    return;
                }
                s_Pending.RemoveAll(p => p.due <= now);
                foreach (var p in due)
                {
                    DestroyNow(p.target);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj) || obj.m_Destroying)
            {
                return;
            }
            obj.m_Destroying = true;
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                obj.m_Destroying = false;
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && c.m_GameObject.m_Live)
                {
                    Disable(mb);
                    if (mb.m_Awoken)
                    {
                        Messages.Send(mb, "OnDestroy");
                    }
                    StopOwnedBy(mb);
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            CollectTree(go, all);
            if (go.m_Live)
            {
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb)
                        {
                            Disable(mb);
                        }
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed)
                        {
                            Messages.Send(mb, "OnDestroy");
                        }
                    }
                }
            }
            go.m_Transform.SetParentRaw(null);
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                foreach (var c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        StopOwnedBy(mb);
                    }
                }
            }
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, into);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.m_Live || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner) && match(co))
                {
                    co.m_Done = true;
                }
            }
        }

        private static void StopOwnedBy(MonoBehaviour owner)
        {
            StopCoroutines(owner, co => true);
        }

        private static void RunCoroutines(Coroutine.Wait phase)
        {
            s_Phase++;
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                bool ready;
                switch (phase)
                {
                    case Coroutine.Wait.Frame:
                        ready = Time.frameCount > co.m_YieldFrame
                            && (co.m_Wait == Coroutine.Wait.Frame
                                || (co.m_Wait == Coroutine.Wait.Seconds && Time.timeAsDouble + 1e-5 >= co.m_ResumeAt));
                        break;
                    default:
                        ready = co.m_Wait == phase;
                        break;
                }
                if (ready && co.m_YieldPhase < s_Phase)
                {
                    Advance(co);
                }
            }
        }

        /// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested at once.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Messages.Report(e, co.m_Owner, "coroutine");
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_YieldPhase = s_Phase;
                co.m_YieldFrame = Time.frameCount;
                co.m_WaitFor = null;
                switch (yielded)
                {
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.Wait.Seconds;
                        co.m_ResumeAt = Time.timeAsDouble + w.m_Seconds;
                        break;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.Wait.EndOfFrame;
                        break;
                    case WaitForFixedUpdate _:
                        co.m_Wait = Coroutine.Wait.FixedUpdate;
                        break;
                    case Coroutine other when !other.m_Done:
                        co.m_Wait = Coroutine.Wait.Coroutine;
                        co.m_WaitFor = other;
                        break;
                    default:
                        co.m_Wait = Coroutine.Wait.Frame;
                        break;
                }
                return;
            }
        }

        /// <summary>Ends the coroutine and resumes, at once, those that yielded it.</summary>
        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            foreach (var waiter in s_Coroutines.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Coroutine && ReferenceEquals(waiter.m_WaitFor, co)
                    && !waiter.m_Owner.m_Destroyed && waiter.m_Owner.m_GameObject.activeInHierarchy)
                {
                    waiter.m_WaitFor = null;
                    Advance(waiter);
                }
            }
        }
    }

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string name, Type argType)
        {
            if (s_Cache.TryGetValue((type, name), out var cached))
            {
                return cached;
            }
            MethodInfo found = null;
            var args = argType == null ? Type.EmptyTypes : new[] { argType };
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            }
            s_Cache[(type, name)] = found;
            return found;
        }

        /// <summary>Returns the message's result (a Start may be a coroutine).</summary>
        internal static object Send(object target, string name)
        {
            return Invoke(target, Find(target.GetType(), name, null), name, null);
        }

        internal static void Send(object target, string name, object arg, Type argType)
        {
            Invoke(target, Find(target.GetType(), name, argType), name, new[] { arg });
        }

        private static object Invoke(object target, MethodInfo method, string name, object[] args)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e, target, name);
            }
            return null;
        }

        /// <summary>As Unity does, an exception in a message is reported and the frame goes on.</summary>
        internal static void Report(Exception e, object target, string what)
        {
            string where = target == null ? what : target.GetType().Name + "." + what;
            // Exceptions go straight to standard error rather than through Debug, so nothing that
            // listens on the log sees them. Unity logs them as exceptions in its own console and
            // log.
            Console.Error.WriteLine("Exception in " + where + ": " + e);
        }
    }

    public static class Time
    {
        private static double s_Time;

        public static float time { get { return (float)s_Time; } }
        internal static double timeAsDouble { get { return s_Time; } }
        public static float deltaTime { get; private set; }
        /// <summary>Follows game time (the frames), not the wall clock.</summary>
        public static float realtimeSinceStartup { get { return (float)s_Time; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            s_Time += dt;
            frameCount++;
        }

        internal static void ResetState()
        {
            s_Time = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public sealed class Coroutine
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine
        }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal double m_ResumeAt;
        internal int m_YieldPhase;
        internal int m_YieldFrame;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }
    }
}
