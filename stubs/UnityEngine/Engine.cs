// Stand-in for Unity: the player loop, the scene, Instantiate's copy and the messages. Not Unity's API: the start
// (example/) and the tests drive the game through Engine (BeginScene, EndScene, MakePrefab, Step, Run, Quit, EditMode)
// and read the scene view's debug lines (DrawnLines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static bool s_Loading;
        static int s_Suspended;
        static float s_FixedAccumulator;

        // Raised in each fixed step after every FixedUpdate: physics moves bodies and sends its messages here.
        public static event Action FixedStepped;

        // Raised each frame after Update, coroutines and Invoke, before LateUpdate, with Time.deltaTime.
        public static event Action<float> AnimationStepped;

        static Engine()
        {
            Physics.Init();
            Animator.Init();
        }

        // The lines that Debug.DrawLine and DrawRay show in the scene view, each until its duration has passed.
        public struct Line { public Vector3 start, end; public Color color; public float until; }
        public static readonly List<Line> DrawnLines = new List<Line>();

        public static IEnumerable<GameObject> SceneObjects { get { return s_Scene.Where(g => !g.m_Destroyed); } }

        public static bool IsLoading { get { return s_Loading; } }

        // Unloads the scene that is there and starts loading a new one: objects made until EndScene get no message.
        public static void BeginScene()
        {
            foreach (GameObject go in s_Scene.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Scene.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            DrawnLines.Clear();
            s_DestroyQueue.Clear();
            s_FixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            s_Loading = true;
        }

        // Ends loading as Unity ends a scene load: serialized defaults, then Awake and OnEnable of every active object.
        public static void EndScene()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed) ApplyDefaults(mb, 0);
            s_Loading = false;
            foreach (GameObject go in s_Scene.ToArray())
                if (!go.m_Destroyed) Wake(go);
        }

        // Makes a hierarchy a prefab asset: out of the scene, never sent a message; Instantiate copies it.
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.m_GameObject.m_IsAsset = true;
                s_Scene.Remove(t.m_GameObject);
                foreach (Component c in t.m_GameObject.m_Components)
                    if (c is MonoBehaviour mb) { s_Behaviours.Remove(mb); ApplyDefaults(mb, 0); }
            }
            return go;
        }

        // Makes a call as the Unity editor makes it in edit mode: the components that it adds get no message.
        public static void EditMode(Action call)
        {
            s_Suspended++;
            try { call(); }
            finally { s_Suspended--; }
        }

        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += frame) Step(Mathf.Min(frame, seconds - t));
        }

        public static void Step(float frame = 1f / 30f)
        {
            Time.BeginFrame(frame);
            Input.BeginFrame();
            DrawnLines.RemoveAll(l => l.until < Time.time);
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                foreach (MonoBehaviour mb in Running()) Call(mb, mb.m_Messages.FixedUpdate);
                FixedStepped?.Invoke();
                ResumeWhere(co => co.m_Wait is WaitForFixedUpdate);
                Time.EndFixed();
            }
            foreach (MonoBehaviour mb in Running()) Call(mb, mb.m_Messages.Update);
            ResumeWhere(ReadyAfterUpdate);
            RunInvokes();
            AnimationStepped?.Invoke(Time.deltaTime);
            foreach (MonoBehaviour mb in Running()) Call(mb, mb.m_Messages.LateUpdate);
            ResumeWhere(co => co.m_Wait is WaitForEndOfFrame);
            RunDestroys();
        }

        public static void Quit()
        {
            // Only OnApplicationQuit is sent, to awoken behaviours, and the scene stays as it is.
            // Unity goes on to disable and destroy every object on quit, sending OnDisable and
            // OnDestroy.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, mb.m_Messages.Get("OnApplicationQuit"));
            PlayerPrefs.Save();
        }

        // The behaviours at the frame's start, each checked as it is reached: one switched off or destroyed earlier in
        // the frame gets no further call, as in Unity.
        static IEnumerable<MonoBehaviour> Running()
        {
            return s_Behaviours.ToArray().Where(mb => !mb.m_Destroyed && mb.m_Started && mb.enabled && mb.m_GameObject.activeInHierarchy);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_Destroyed || mb.m_Started || !mb.m_Awoken || !mb.enabled || !mb.m_GameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    any = true;
                    Call(mb, mb.m_Messages.Start);
                }
            }
        }

        // ---- messages ----

        internal sealed class Messages
        {
            readonly MonoBehaviour m_Target;
            readonly Dictionary<string, Action> m_Cache = new Dictionary<string, Action>();
            public Action Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;

            public Messages(MonoBehaviour target)
            {
                m_Target = target;
                Awake = Get("Awake"); OnEnable = Get("OnEnable"); Start = Get("Start"); Update = Get("Update");
                FixedUpdate = Get("FixedUpdate"); LateUpdate = Get("LateUpdate"); OnDisable = Get("OnDisable"); OnDestroy = Get("OnDestroy");
            }

            public Action Get(string name)
            {
                Action a;
                if (m_Cache.TryGetValue(name, out a)) return a;
                MethodInfo m = FindMethod(m_Target.GetType(), name, 0);
                if (m != null)
                {
                    MonoBehaviour t = m_Target;
                    if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) a = () => t.StartCoroutine((IEnumerator)m.Invoke(t, null));
                    else if (m.ReturnType == typeof(void)) a = (Action)m.CreateDelegate(typeof(Action), t);
                    else a = () => m.Invoke(t, null);
                }
                m_Cache[name] = a;
                return a;
            }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int parameters = -1)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name, parameters), out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters))
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            s_Methods[(type, name, parameters)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, Action a)
        {
            if (a == null) return;
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException tie ? tie.InnerException : e); }
        }

        // Calls `message` on every MonoBehaviour of the object that has it, as Unity sends OnTriggerEnter and the like.
        public static void SendMessageTo(GameObject go, string message, object arg)
        {
            if (go == null || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || !mb.m_Awoken) continue;
                MethodInfo m = FindMethod(mb.GetType(), message);
                if (m == null) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                try
                {
                    object r = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
                    if (r is IEnumerator routine) mb.StartCoroutine(routine);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            s_Scene.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            mb.m_Messages = new Messages(mb);
            if (c.m_GameObject.m_IsAsset) return;
            s_Behaviours.Add(mb);
            if (!s_Loading && s_Suspended == 0 && c.m_GameObject.activeInHierarchy) WakeOne(mb);
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, mb.m_Messages.Awake);
            }
            if (!mb.m_Destroyed && mb.enabled && !mb.m_OnEnableCalled && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                Call(mb, mb.m_Messages.OnEnable);
            }
        }

        static void Wake(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) WakeOne(mb);
            foreach (Transform child in go.transform.m_Children.ToArray()) Wake(child.m_GameObject);
        }

        static void Sleep(GameObject go)
        {
            if (!go.m_ActiveSelf) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                foreach (Coroutine co in mb.m_Coroutines.ToArray()) Stop(co);
                if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, mb.m_Messages.OnDisable); }
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) Sleep(child.m_GameObject);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (s_Loading || s_Suspended > 0 || go.m_IsAsset) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Wake(go);
            else
            {
                bool self = go.m_ActiveSelf;
                go.m_ActiveSelf = true;
                Sleep(go);
                go.m_ActiveSelf = self;
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            // Unity's Destroy always waits until later in the current frame. Here, an object
            // destroyed while a scene is loading, or a prefab asset, goes at once.
            if (s_Loading || obj is GameObject g && g.m_IsAsset) { DestroyNow(obj); return; }
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var entry in s_DestroyQueue.ToArray())
            {
                if (entry.Value > Time.time + 1e-5f) continue;
                s_DestroyQueue.Remove(entry);
                if (!entry.Key.m_Destroyed) DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                DestroyTree(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                return;
            }
            if (obj is Component c)
            {
                // A Transform is skipped silently. Unity refuses too, but it logs an error that a
                // Transform cannot be destroyed.
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    foreach (Coroutine co in mb.m_Coroutines.ToArray()) Stop(co);
                    if (mb.m_OnEnableCalled) { mb.m_OnEnableCalled = false; Call(mb, mb.m_Messages.OnDisable); }
                    if (mb.m_Awoken) Call(mb, mb.m_Messages.OnDestroy);
                    s_Behaviours.Remove(mb);
                    s_Invokes.RemoveAll(i => i.Target == mb);
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                c.OnEngineDestroy();
                return;
            }
            obj.m_Destroyed = true;
            obj.OnEngineDestroy();
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, mb.m_Messages.OnDestroy);
                    s_Behaviours.Remove(mb);
                    s_Invokes.RemoveAll(i => i.Target == mb);
                }
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                c.m_Destroyed = true;
                c.OnEngineDestroy();
            }
            go.m_Destroyed = true;
            go.OnEngineDestroy();
            s_Scene.Remove(go);
        }

        // ---- coroutines ----

        internal static void Advance(Coroutine co)
        {
            co.m_Wait = null;
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is Coroutine other && other.m_Done) continue;
                co.m_Wait = y ?? s_NextFrame;
                co.m_WaitUntil = y is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
                co.m_Frame = Time.frameCount;
                return;
            }
        }

        static readonly object s_NextFrame = new object();

        static bool ReadyAfterUpdate(Coroutine co)
        {
            if (co.m_Frame >= Time.frameCount) return false;
            object w = co.m_Wait;
            if (w is WaitForSeconds) return Time.time >= co.m_WaitUntil - 1e-5f;
            if (w is Coroutine other) return other.m_Done;
            return !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame);
        }

        static void ResumeWhere(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { Stop(co); continue; }
                if (ready(co)) Advance(co);
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Owner.m_Coroutines.Remove(co);
            s_Coroutines.Remove(co);
        }

        internal static void Stop(Coroutine co) { if (!co.m_Done) Finish(co); }

        // ---- Invoke ----

        sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due, Repeat;
            public int Frame;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Due = Time.time + time, Repeat = repeat, Frame = Time.frameCount });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(i => i.Target == mb && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return s_Invokes.Any(i => i.Target == mb && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_Invokes.ToArray())
            {
                if (entry.Frame >= Time.frameCount || entry.Due > Time.time + 1e-5f || !s_Invokes.Contains(entry)) continue;
                if (entry.Repeat > 0f) entry.Due += entry.Repeat;
                else s_Invokes.Remove(entry);
                if (entry.Target.m_Destroyed) { s_Invokes.Remove(entry); continue; }
                MethodInfo m = FindMethod(entry.Target.GetType(), entry.Method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + entry.Target.GetType().Name + "." + entry.Method + " couldn't be called."); continue; }
                MonoBehaviour t = entry.Target;
                Call(t, () => m.Invoke(t, null));
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if (source == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            s_Suspended++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform, s = source.transform;
                t.m_LocalPosition = s.position;
                t.m_LocalRotation = s.rotation;
                t.m_LocalScale = s.m_Parent == null ? s.m_LocalScale : s.lossyScale;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, from.GetType(), 0);
                foreach (var pair in map.ToArray())
                    if (pair.Value is MonoBehaviour mb) ApplyDefaults(mb, 0);
                if (position.HasValue)
                {
                    if (parent != null) t.SetParent(parent, true);
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    if (!worldStays) { t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale; }
                    t.SetParent(parent, worldStays);
                }
                foreach (var pair in map.ToArray())
                    if (pair.Value is Component c && !(c is Transform)) c.OnEngineAttached();
            }
            finally { s_Suspended--; }
            if (!s_Loading) Wake(copy);
            object result;
            return map.TryGetValue(original, out result) ? (Object)result : copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, true);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform t = copy.transform, s = source.transform;
            t.m_LocalPosition = s.m_LocalPosition;
            t.m_LocalRotation = s.m_LocalRotation;
            t.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform) CopyFields(s, t, map, typeof(RectTransform), 0);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = copy;
                copy.m_Components.Add(n);
                map[c] = n;
                ComponentAdded(n);
            }
            foreach (Transform child in s.m_Children)
            {
                GameObject childCopy = CopyTree(child.m_GameObject, map);
                childCopy.transform.m_Parent = t;
                t.m_Children.Add(childCopy.transform);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            CopyFields(original, copy, map, original.GetType(), 0);
            typeof(Object).GetField("m_InstanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, GetNextId());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static int GetNextId() { return new Object().GetInstanceID(); }

        static readonly object Skip = new object();
        static readonly Assembly s_EngineAssembly = typeof(Engine).Assembly;

        static bool IsEngineType(Type t) { return t.Assembly == s_EngineAssembly; }

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = all || IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, Type type, int depth)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            foreach (FieldInfo f in Fields(type, false))
            {
                object v = CopyValue(f.GetValue(from), map, depth, IsEngineType(f.DeclaringType));
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engine)
        {
            if (v == null) return null;
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (t.IsValueType)
            {
                if ((IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false)) && t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => typeof(Object).IsAssignableFrom(f.FieldType)))
                {
                    object boxed = RuntimeHelpers.GetUninitializedObject(t);
                    CopyFields(v, boxed, map, t, depth + 1);
                    return boxed;
                }
                return v;
            }
            if (depth > 10) return Skip;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, depth + 1, engine); n.SetValue(e == Skip ? null : e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object c = CopyValue(e, map, depth + 1, engine); n.Add(c == Skip ? null : c); }
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (IsEngineType(t) || !t.IsGenericType))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, map, t, depth + 1);
                return n;
            }
            return engine && v is Delegate ? v : Skip;
        }

        // Unity's serializer gives every serialized field of a scene or prefab object a value: "" for strings, an empty
        // array or list, a new instance of a serializable class (made without a constructor call when it has no
        // parameterless one).
        static void ApplyDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && IsSerializable(ft.GetElementType())) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(ft.GetGenericArguments()[0])) v = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft))
                        v = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                            ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
                    if (v != null) f.SetValue(target, v);
                }
                if (v != null && IsSerializableClass(v.GetType()) && !IsEngineType(v.GetType())) ApplyDefaults(v, depth + 1);
                else if (v is Array arr && arr.Length > 0 && IsSerializableClass(ft.GetElementType()) && !IsEngineType(ft.GetElementType()))
                    foreach (object e in arr) if (e != null) ApplyDefaults(e, depth + 1);
            }
        }

        static bool IsSerializable(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && t != typeof(string)
                && (!t.IsGenericType || IsEngineType(t));
        }
    }
}
