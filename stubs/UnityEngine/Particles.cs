// Stand-in for Unity: ParticleSystem and its modules; the modules write through to their system's values, no particle is made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;
        MinMaxCurve m_StartSize = 1f, m_StartSpeed = 5f, m_StartLifetime = 5f, m_RateOverTime = 10f;
        MinMaxGradient m_StartColor = Color.white;
        int m_MaxParticles = 1000;
        bool m_EmissionEnabled = true;
        Burst[] m_Bursts = new Burst[0];
        Vector3 m_ShapeScale = Vector3.one;

        public bool isPlaying { get { return m_Playing; } }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = true; }

        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Playing = false; }

        /// <summary>
        /// Does nothing here, since no particle is ever made; Unity's Clear removes the system's
        /// live particles.
        /// </summary>
        public void Clear() { }

        /// <summary>
        /// Makes no particles here; Unity's Emit spawns count particles at once.
        /// </summary>
        public void Emit(int count) { }

        // Unity fast-forwards the system and leaves it paused.
        public void Simulate(float t, bool withChildren, bool restart) { m_Playing = false; }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Burst
        {
            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
            public Burst(float _time, short _count) { time = _time; minCount = maxCount = _count; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
            public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            public void SetBursts(Burst[] bursts) { m_System.m_Bursts = (Burst[])bursts.Clone(); }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public Vector3 scale { get { return m_System.m_ShapeScale; } set { m_System.m_ShapeScale = value; } }
        }
    }
}
