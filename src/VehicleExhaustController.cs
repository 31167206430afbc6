/*
 * Drives exhaust particle systems from the VehicleController on the same object. Each frame while
 * the vehicle isn't destroyed, emission scales with throttle and particle lifetime shrinks as
 * speed rises.
 */
using UnityEngine;
using EVP;

public class VehicleExhaustController : MonoBehaviour {

    public ParticleSystem[] Exhausts;
    VehicleController vehicleC;
    float emission = 60;
    public float EmissionMult = 1;
    public float LifeTimeMult = 1;
    // Use this for initialization


    private void Awake()
    {
        for (int i = 0; i < Exhausts.Length; i++)
        {
            // Emits one particle and clears it right away, leaving each system empty at start.
            Exhausts[i].Emit(1);
            Exhausts[i].Clear();
        }
    }

    void Start () {

        vehicleC = GetComponent<VehicleController>();
        
    }
	
	// Update is called once per frame
	void Update () {
        if (!vehicleC.vehiclefindScript.isDestroyed)
        {
            for (int i = 0; i < Exhausts.Length; i++)
            {
                // Zero throttle gives zero emission; a throttle of 0.5 gives a rate of 30 ×
                // EmissionMult.
                Exhausts[i].SetEmissionRate(emission * vehicleC.throttleInput * EmissionMult);
                // Lifetime = (0.15 − speed / maxSpeedForward) × LifeTimeMult. For example, speed 4
                // with a maximum of 40 gives 0.05, and from 15% of top speed upward the value is
                // zero or below.
                Exhausts[i].SetStartLifetime((0.15f - vehicleC.m_rigidbody.velocity.magnitude / vehicleC.maxSpeedForward) * LifeTimeMult);
            }
        }
    }
}
