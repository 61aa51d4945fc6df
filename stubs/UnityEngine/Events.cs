// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): runtime
// listeners plus the persistent calls a prefab wires in the inspector (a target object and a method
// name), which Instantiate copies with the target remapped like any serialized reference.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField]
        internal Object m_Target;
        [SerializeField]
        internal string m_MethodName;
    }

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        /// <summary>Persistent calls first, then listeners in the order added.</summary>
        public void Invoke()
        {
            InvokePersistent();
            foreach (var call in m_Calls.ToArray())
            {
                call();
            }
        }

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        /// <summary>A GameObject target without the method passes the call to its first component that has it.</summary>
        private void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName))
                {
                    continue;
                }
                object target = call.m_Target;
                var method = FindMethod(target.GetType(), call.m_MethodName);
                // Unity binds a persistent call to a method on the target's own type and does not
                // fall through to the components of a GameObject target, so a call that works here
                // can fail there.
                if (method == null && target is GameObject go)
                {
                    foreach (var c in go.GetComponents<Component>())
                    {
                        method = FindMethod(c.GetType(), call.m_MethodName);
                        if (method != null)
                        {
                            target = c;
                            break;
                        }
                    }
                }
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.m_MethodName + " on " + call.m_Target.name);
                    continue;
                }
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var m in type.GetMethods(flags))
            {
                // Only methods with no parameters match. Unity's persistent calls can also pass
                // one inspector-set argument (an int, float, string, bool or Object), and this
                // stub cannot find or call such methods.
                if (m.Name == name && m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
