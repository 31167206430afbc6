// Stand-in for Unity: AudioSource, AudioClip, AudioListener; nothing is heard, but a playing source's time runs to its clip's end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    // The scene gives a clip its length in seconds.
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Plays in real time (Time.timeScale does not slow audio), paused while AudioListener.pause; a play-on-awake
    // source starts when it becomes active and enabled, and stops when it is no longer.
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_All = new List<AudioSource>();
        [NonSerialized] bool m_Playing, m_WasOn;
        [NonSerialized] float m_Time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }

        public bool isPlaying { get { return m_Playing; } }

        public float time { get { return m_Time; } set { m_Time = value; } }

        // From the time that was set, or from the start when it was already playing.
        public void Play()
        {
            if (m_Playing) m_Time = 0f;
            m_Playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip) { }

        public void Stop() { m_Playing = false; m_Time = 0f; }

        protected internal override void OnEngineAttached() { s_All.Add(this); }
        protected internal override void OnEngineDestroy() { s_All.Remove(this); }

        internal static void StepAll(float dt)
        {
            foreach (AudioSource a in s_All.ToArray())
            {
                if (a.m_Destroyed || a.gameObject.m_IsAsset) continue;
                bool on = a.isActiveAndEnabled;
                if (on && !a.m_WasOn && a.playOnAwake && !a.m_Playing) a.Play();
                if (!on && a.m_WasOn) a.Stop();
                a.m_WasOn = on;
                if (!a.m_Playing || AudioListener.pause) continue;
                if (a.clip == null) { a.Stop(); continue; }
                a.m_Time += Time.unscaledDeltaTime * a.pitch;
                if (a.m_Time < a.clip.length) continue;
                if (a.loop) a.m_Time = a.clip.length > 0f ? a.m_Time % a.clip.length : 0f;
                else a.Stop();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    // src only names the namespace in a using directive.
    internal sealed class AudioPlaceholder { }
}
