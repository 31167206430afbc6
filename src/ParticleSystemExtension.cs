/*
 * Extension methods that each set one value on a ParticleSystem's emission or main module, so a
 * caller changes it in a single call.
 */
using UnityEngine;

// Setters over the particle modules, so callers can change one value in a line.
public static class ParticleSystemExtension
{
    public static void SetEmissionRate(this ParticleSystem particleSystem, float rate)
    {
        // Unity's module structs write through to their particle system, so assigning on this
        // local copy changes the system; C# rejects assigning a member of the struct straight from
        // the property.
        ParticleSystem.EmissionModule emission = particleSystem.emission;
        emission.rateOverTime = rate;
    }

    public static void SetStartLifetime(this ParticleSystem particleSystem, float lifetime)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        main.startLifetime = lifetime;
    }

    public static void SetEmissionSize(this ParticleSystem particleSystem, float size)
    {
        // The emission size and the start size are one value, so both method names set it.
        SetStartSize(particleSystem, size);
    }

    public static void SetStartSize(this ParticleSystem particleSystem, float size)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        main.startSize = size;
    }

    public static void SetEmissionColor(this ParticleSystem particleSystem, Color color)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        main.startColor = color;
    }

    public static void SetStartSpeed(this ParticleSystem particleSystem, float speed)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        main.startSpeed = speed;
    }

    public static void SetMaxParticles(this ParticleSystem particleSystem, int maxParticles)
    {
        ParticleSystem.MainModule main = particleSystem.main;
        main.maxParticles = maxParticles;
    }
}
