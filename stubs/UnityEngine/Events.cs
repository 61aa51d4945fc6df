// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEventBase, UnityEvent, UnityEvent<T0>):
// runtime listeners plus the persistent calls a prefab wires in the inspector (a target object and a
// method name), which Instantiate copies with the target remapped like any serialized reference.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField]
        internal Object m_Target;
        [SerializeField]
        internal string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        /// <summary>
        /// Calls each persistent method: with no arguments, or with the event's argument when it takes
        /// one. A GameObject target without the method passes the call to its first component that has it.
        /// </summary>
        protected void InvokePersistent(object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName))
                {
                    continue;
                }
                object target = call.m_Target;
                var method = FindMethod(target.GetType(), call.m_MethodName, args);
                if (method == null && target is GameObject go)
                {
                    foreach (var c in go.GetComponents<Component>())
                    {
                        method = FindMethod(c.GetType(), call.m_MethodName, args);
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
                    method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var m in type.GetMethods(flags))
            {
                if (m.Name != name)
                {
                    continue;
                }
                var ps = m.GetParameters();
                if (ps.Length == 0 || (ps.Length == 1 && args != null && args.Length == 1
                    && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0]))))
                {
                    return m;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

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
            InvokePersistent(null);
            foreach (var call in m_Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Calls.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
