// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent with runtime and inspector-wired listeners).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener wired in the inspector: a method by name on a target object, with an optional fixed argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke(object[] args)
        {
            if (target == null) return;
            object receiver = target;
            MethodInfo m = FindMethod(receiver.GetType(), args.Length);
            // When the target is a GameObject that lacks the method, this stub calls it on the
            // first of its components that has one; Unity calls a persistent listener only on the
            // object it names.
            if (m == null && target is GameObject go)
                foreach (Component c in go.GetComponents<Component>())
                    if ((m = FindMethod(c.GetType(), args.Length)) != null) { receiver = c; break; }
            if (m == null) throw new MissingMethodException(target.GetType().Name, methodName);
            ParameterInfo[] ps = m.GetParameters();
            object[] call = ps.Length == 0 ? null : args.Length == ps.Length ? args : new object[] { Convert.ChangeType(argument, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
            m.Invoke(receiver, call);
        }

        MethodInfo FindMethod(Type t, int argCount)
        {
            MethodInfo found = null;
            for (; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == argCount)) found = m;
            return found;
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        protected void InvokePersistent(object[] args) { foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(args); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}
