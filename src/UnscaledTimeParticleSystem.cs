using UnityEngine;

/// <summary>
/// Simulates a Particle System that functions when Time.timescale is 0.
/// </summary>
public class UnscaledTimeParticleSystem : MonoBehaviour
{
    private ParticleSystem thisParticle;

    void Start()
    {
        thisParticle = GetComponent<ParticleSystem>();

        // Emits one particle and clears it straight away to set up the system before it is stepped
        // by hand in Update.
        thisParticle.Emit(1);

        thisParticle.Clear();
    }


    void Update()
    {
        // Steps the particles by real time, so they keep moving while Time.timeScale is 0.
        thisParticle.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
