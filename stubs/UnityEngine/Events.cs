// Stand-in for Unity: UnityEngine.Events (UnityEvent, UnityAction); listeners added in code or by the scene are called for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners() { listeners.Clear(); }

        // A listener set in the inspector: the target object, the method's name and its argument, kept as data, so that
        // Instantiate points the copy's listener at the copied target, as Unity does. Unity calls these before the others.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                call.target.GetType().GetMethod(call.methodName, call.argument == null ? Type.EmptyTypes : new[] { call.argument.GetType() })
                    .Invoke(call.target, call.argument == null ? null : new[] { call.argument });
        }
    }

    [Serializable]
    class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
