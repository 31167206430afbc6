// Stand-in for Unity: Animation, Animator and their assets; states, their time, parameters, transitions and root motion are kept for real, no clip is sampled.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.AI;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54, LastBone = 55
    }

    // The scene gives a clip its length and wrap mode; nothing is sampled.
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal bool m_Enabled;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }

        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip.length; } }
        public float normalizedTime { get { return time / length; } set { time = value * length; } }
    }

    // The legacy Animation: the playing states advance by speed each frame; a Once clip stops and rewinds at its end.
    public class Animation : Behaviour
    {
        static readonly List<Animation> s_All = new List<Animation>();
        AnimationClip m_Clip;
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_Names = new List<string>();
        [NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        [NonSerialized] bool m_Started;

        public AnimationClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; if (value != null && !m_Names.Contains(value.name)) AddClip(value, value.name); }
        }

        public bool playAutomatically { get; set; } = true;
        /// <summary>
        /// Only stored: StepAll advances every enabled state whatever this is set to, while Unity
        /// stops animating an object whose renderers are off screen when the type is
        /// BasedOnRenderers.
        /// </summary>
        public AnimationCullingType cullingType { get; set; }

        public void AddClip(AnimationClip clip, string newName) { m_Clips.Add(clip); m_Names.Add(newName); }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (m_States.TryGetValue(name, out s)) return s;
                int i = m_Names.IndexOf(name);
                if (i < 0) return null;
                return m_States[name] = new AnimationState(m_Clips[i], name);
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States.Values) if (s.m_Enabled) return true;
                return false;
            }
        }

        public bool Play() { return m_Clip != null && Play(m_Clip.name); }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in m_States.Values) if (s != state) Rewind(s);
            state.m_Enabled = true;
            return true;
        }

        public void Stop(string name) { AnimationState s = this[name]; if (s != null) Rewind(s); }

        static void Rewind(AnimationState s) { s.m_Enabled = false; s.time = 0f; }

        protected internal override void OnEngineAttached() { s_All.Add(this); }
        protected internal override void OnEngineDestroy() { s_All.Remove(this); }

        internal static void StepAll(float dt)
        {
            foreach (Animation a in s_All.ToArray())
            {
                if (a.m_Destroyed || a.gameObject.m_IsAsset || !a.isActiveAndEnabled) continue;
                if (!a.m_Started) { a.m_Started = true; if (a.playAutomatically) a.Play(); }
                foreach (AnimationState s in a.m_States.Values)
                {
                    if (!s.m_Enabled) continue;
                    s.time += s.speed * dt;
                    if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) continue;
                    if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, s.length);
                    else if (s.time > s.length || s.time < 0f) Rewind(s);
                }
            }
        }
    }

    // The controller asset as designer data: per layer its states (the default state first) and transitions.
    public class RuntimeAnimatorController : Object
    {
        public List<Layer> layers = new List<Layer>();
        public List<Parameter> parameters = new List<Parameter>();

        public class Parameter { public string name; public float defaultValue; }   // bools: 1 or 0

        public class Layer
        {
            public string name = "Base Layer";
            public float defaultWeight;   // layer 0 always weighs 1
            public List<State> states = new List<State>();
            public List<Transition> transitions = new List<Transition>();
        }

        public class State
        {
            public string name;
            public int nameHash;   // Unity's hash of the name; set for a state that src knows only by its hash
            public float length = 1f;   // seconds
            public bool loop;
            public float speed = 1f;
            public Vector3 rootVelocity;   // local m/s at speed 1, times the float rootVelocityParameter when it is named
            public string rootVelocityParameter;
            public string rootVelocityParameterX;   // a 2D blend tree: the sideways part times this float parameter instead
            public List<Curve> curves = new List<Curve>();   // clip curves that drive float parameters
            public List<Event> events = new List<Event>();   // clip events: functions called on the object's scripts
        }

        // An animation event: at this normalized time of the state, `function` is called on the object's scripts.
        public class Event { public float time; public string function; public object parameter; }

        // Writes curve.Evaluate(normalized time of the state within 0..1) into the float parameter while the state plays.
        public class Curve { public string parameter; public AnimationCurve curve; }

        public class Transition
        {
            public string from = "Any";   // a state name, or "Any" (never into the state that is already current)
            public string to;
            public List<Condition> conditions = new List<Condition>();
            public bool hasExitTime;
            public float exitTime;   // normalized time of the state
        }

        public enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

        public class Condition { public ConditionMode mode; public string parameter; public float threshold; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_NormalizedTime, m_Speed;

        public int shortNameHash { get { return m_Hash; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float speed { get { return m_Speed; } }
    }

    // Parameters by hash (Unity's CRC32 of the name); each frame every state advances, root motion is computed
    // from the state's root velocity and the first transition whose conditions hold is taken.
    public class Animator : Behaviour
    {
        static readonly List<Animator> s_All = new List<Animator>();
        static readonly uint[] s_Crc = MakeCrcTable();
        static readonly Dictionary<string, int> s_Hashes = new Dictionary<string, int>();

        class LayerRun { public RuntimeAnimatorController.Layer data; public RuntimeAnimatorController.State state; public float time, weight; }

        RuntimeAnimatorController m_Controller;
        Transform[] m_Bones = new Transform[(int)HumanBodyBones.LastBone];
        [NonSerialized] RuntimeAnimatorController m_Bound;
        [NonSerialized] List<LayerRun> m_Layers = new List<LayerRun>();
        [NonSerialized] Dictionary<int, float> m_Params = new Dictionary<int, float>();
        [NonSerialized] Dictionary<int, float> m_DampVelocity = new Dictionary<int, float>();
        [NonSerialized] HashSet<int> m_Triggers = new HashSet<int>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        /// <summary>
        /// Only UnscaledTime is told apart in Step; AnimatePhysics advances with the frame's dt
        /// like Normal, while Unity steps such an animator in the physics loop.
        /// </summary>
        public AnimatorUpdateMode updateMode { get; set; }
        public Vector3 deltaPosition { get; private set; }

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        /// <summary>
        /// True here as soon as SetBoneTransform has mapped any bone, while Unity takes this from
        /// whether the avatar is humanoid.
        /// </summary>
        public bool isHuman { get { return Array.Exists(m_Bones, b => b != null); } }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return m_Bones[(int)humanBoneId]; }

        // Not Unity's: the scene maps the avatar's bones.
        public void SetBoneTransform(HumanBodyBones humanBoneId, Transform bone) { m_Bones[(int)humanBoneId] = bone; }

        // CRC-32 of the UTF-8 name, as Unity hashes names (src keeps such hashes as constants).
        public static int StringToHash(string name)
        {
            int hash;
            if (s_Hashes.TryGetValue(name, out hash)) return hash;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return s_Hashes[name] = (int)~crc;
        }

        static int HashOf(RuntimeAnimatorController.State s) { return s.nameHash != 0 ? s.nameHash : StringToHash(s.name); }

        static uint[] MakeCrcTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }

        // A new controller, or Rebind: parameters, layer weights and states back to the controller's defaults.
        void Bind(bool force = false)
        {
            if (!force && m_Bound == m_Controller) return;
            m_Bound = m_Controller;
            m_Params.Clear();
            m_DampVelocity.Clear();
            m_Triggers.Clear();
            m_Layers.Clear();
            if (m_Controller == null) return;
            foreach (var p in m_Controller.parameters) m_Params[StringToHash(p.name)] = p.defaultValue;
            foreach (var layer in m_Controller.layers)
                m_Layers.Add(new LayerRun { data = layer, state = layer.states.Count > 0 ? layer.states[0] : null, weight = m_Layers.Count == 0 ? 1f : layer.defaultWeight });
        }

        public void Rebind() { Bind(true); }

        float Get(int id) { Bind(); float v; return m_Params.TryGetValue(id, out v) ? v : 0f; }
        void Set(int id, float value) { Bind(); m_Params[id] = value; }

        public float GetFloat(string name) { return Get(StringToHash(name)); }
        public float GetFloat(int id) { return Get(id); }
        public bool GetBool(int id) { return Get(id) != 0f; }
        public void SetFloat(string name, float value) { Set(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Set(id, value); }
        public void SetBool(string name, bool value) { Set(StringToHash(name), value ? 1f : 0f); }
        public void SetBool(int id, bool value) { Set(id, value ? 1f : 0f); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { Set(id, 1f); m_Triggers.Add(id); }

        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float velocity;
            m_DampVelocity.TryGetValue(id, out velocity);
            float v = Mathf.SmoothDamp(Get(id), value, ref velocity, dampTime, float.PositiveInfinity, deltaTime);
            m_DampVelocity[id] = velocity;
            Set(id, v);
        }

        public float GetLayerWeight(int layerIndex) { Bind(); return layerIndex < m_Layers.Count ? m_Layers[layerIndex].weight : 0f; }

        public void SetLayerWeight(int layerIndex, float weight) { Bind(); if (layerIndex < m_Layers.Count) m_Layers[layerIndex].weight = weight; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Bind();
            if (layerIndex >= m_Layers.Count || m_Layers[layerIndex].state == null) return new AnimatorStateInfo();
            LayerRun l = m_Layers[layerIndex];
            return new AnimatorStateInfo { m_Hash = HashOf(l.state), m_NormalizedTime = l.time / l.state.length, m_Speed = l.state.speed };
        }

        // Cross-fades and transitions here switch state at once, so a layer is never between two states.
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }

        // An unknown state changes nothing (Unity warns); NegativeInfinity keeps the time of a state that is already playing.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Bind();
            for (int i = 0; i < m_Layers.Count; i++)
            {
                if (layer >= 0 && i != layer) continue;
                LayerRun l = m_Layers[i];
                var state = l.data.states.Find(s => HashOf(s) == stateNameHash || StringToHash(l.data.name + "." + s.name) == stateNameHash);
                if (state == null) continue;
                if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime * state.length;
                else if (state != l.state) l.time = 0f;
                l.state = state;
                return;
            }
        }

        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        protected internal override void OnEngineAttached() { s_All.Add(this); }
        protected internal override void OnEngineDestroy() { s_All.Remove(this); }

        // The core calls this once; agents, legacy animations, animators and audio advance after Update, before LateUpdate.
        internal static void Init()
        {
            Engine.AnimationStepped += NavMeshAgent.StepAll;
            Engine.AnimationStepped += Animation.StepAll;
            Engine.AnimationStepped += StepAll;
            Engine.AnimationStepped += AudioSource.StepAll;
        }

        static void StepAll(float dt)
        {
            foreach (Animator a in s_All.ToArray())
                if (!a.m_Destroyed && !a.gameObject.m_IsAsset && a.isActiveAndEnabled && a.m_Controller != null) a.Step(dt);
        }

        void Step(float dt)
        {
            Bind();
            dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : dt) * speed;
            Vector3 root = Vector3.zero;
            for (int i = 0; i < m_Layers.Count; i++)
            {
                LayerRun l = m_Layers[i];
                var state = l.state;
                if (state == null) continue;
                float before = l.time / state.length;
                l.time += dt * state.speed;
                float t = l.time / state.length;
                if (i == 0 || l.weight > 0f) FireEvents(state, before, t);
                if (i == 0 || l.weight > 0f)
                    foreach (var c in state.curves) m_Params[StringToHash(c.parameter)] = c.curve.Evaluate(state.loop ? t - Mathf.Floor(t) : Mathf.Clamp01(t));
                if (i == 0 || state.rootVelocity != Vector3.zero)
                {
                    Vector3 v = state.rootVelocity * state.speed * (string.IsNullOrEmpty(state.rootVelocityParameter) ? 1f : Get(StringToHash(state.rootVelocityParameter)));
                    if (!string.IsNullOrEmpty(state.rootVelocityParameterX)) v.x = state.rootVelocity.x * state.speed * Get(StringToHash(state.rootVelocityParameterX));
                    root = i == 0 ? v : Vector3.Lerp(root, v, l.weight);
                }
                TakeTransition(l, t);
            }
            deltaPosition = transform.rotation * root * dt;
            bool handled = false;
            foreach (Component c in gameObject.m_Components)
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.enabled && Engine.FindMethod(mb.GetType(), "OnAnimatorMove", 0) != null) handled = true;
            if (handled) Engine.SendMessageTo(gameObject, "OnAnimatorMove", null);
            else if (applyRootMotion) transform.position += deltaPosition;
        }

        // Events whose time the state passed this frame (each loop of a looping state fires them again).
        void FireEvents(RuntimeAnimatorController.State state, float before, float after)
        {
            foreach (var e in state.events)
            {
                bool passed = state.loop
                    ? Mathf.Floor(after - e.time) > Mathf.Floor(before - e.time)
                    : before <= e.time && after > e.time || before >= e.time && after < e.time;
                if (passed) Engine.SendMessageTo(gameObject, e.function, e.parameter);
            }
        }

        // Any-state transitions first, then the current state's, in list order.
        void TakeTransition(LayerRun l, float normalizedTime)
        {
            for (int pass = 0; pass < 2; pass++)
                foreach (var tr in l.data.transitions)
                {
                    bool any = tr.from == "Any";
                    if (any != (pass == 0) || (any ? tr.to == l.state.name : tr.from != l.state.name)) continue;
                    if (tr.hasExitTime && normalizedTime < tr.exitTime) continue;
                    if (!tr.conditions.TrueForAll(Holds)) continue;
                    foreach (var c in tr.conditions)
                    {
                        int id = StringToHash(c.parameter);
                        if (m_Triggers.Remove(id)) m_Params[id] = 0f;
                    }
                    var next = l.data.states.Find(s => s.name == tr.to);
                    if (next == null) return;
                    l.state = next;
                    l.time = 0f;
                    return;
                }
        }

        bool Holds(RuntimeAnimatorController.Condition c)
        {
            float v = Get(StringToHash(c.parameter));
            switch (c.mode)
            {
                case RuntimeAnimatorController.ConditionMode.If: return v != 0f;
                case RuntimeAnimatorController.ConditionMode.IfNot: return v == 0f;
                case RuntimeAnimatorController.ConditionMode.Greater: return v > c.threshold;
                case RuntimeAnimatorController.ConditionMode.Less: return v < c.threshold;
                case RuntimeAnimatorController.ConditionMode.Equals: return v == c.threshold;
                default: return v != c.threshold;
            }
        }
    }
}
