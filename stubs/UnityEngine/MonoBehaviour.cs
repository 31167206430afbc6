// Stand-in for Unity: MonoBehaviour; its messages, coroutines and Invoke run as the engine runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Root;
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_Frame;
        internal bool m_Done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnableCalled;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal Engine.Messages m_Messages;

        /// <summary>
        /// Starts false in this stub, unlike Unity, where useGUILayout is true by default; nothing
        /// here reads it.
        /// </summary>
        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        internal void EnabledChanged()
        {
            if (m_GameObject == null || !m_Awoken || !m_GameObject.activeInHierarchy) return;
            if (enabled && !m_OnEnableCalled) { m_OnEnableCalled = true; Engine.Call(this, m_Messages.OnEnable); }
            else if (!enabled && m_OnEnableCalled) { m_OnEnableCalled = false; Engine.Call(this, m_Messages.OnDisable); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = this, m_Root = routine };
            co.m_Stack.Push(routine);
            m_Coroutines.Add(co);
            Engine.s_Coroutines.Add(co);
            Engine.Advance(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return StartCoroutine(r as IEnumerator);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                if (co.m_Root == routine || co.m_Stack.Contains(routine)) Engine.Stop(co);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(routine); }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in m_Coroutines.ToArray())
                if (co.m_Root.GetType().Name.StartsWith("<" + methodName + ">")) Engine.Stop(co);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_Coroutines.ToArray()) Engine.Stop(co);
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        public bool IsInvoking() { return Engine.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Builds the object with its parameterless constructor, non-public ones included, and
        /// calls neither Awake nor OnEnable in this stub, unlike Unity, which runs both on a new
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }
}
