/*
 * Sets the helicopter exhaust particles from the ChopperController: emission follows motor input,
 * and lifetime shortens as the rigidbody moves faster.
 */
using UnityEngine;

public class HelicopterExhausts : MonoBehaviour 
{
	
	public ParticleSystem[] ExhaustGasses;
	ChopperController chopper;

	const float emission = 400f;
	const float EmissionMult = 3f;
	const float LifeTimeMult = 1f;

	public const float HelicopterMaxSpeed = 600f;

	void Awake()
	{
		for (int i = 0; i < ExhaustGasses.Length; i++) 
		{
			// Emitting one particle and clearing it at once starts each system without leaving a
			// particle on screen.
			ExhaustGasses [i].Emit (1);
			ExhaustGasses [i].Clear ();
		}
	}

	// Use this for initialization
	void Start () 
	{
		chopper = GetComponent<ChopperController> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		for (int i = 0; i < ExhaustGasses.Length; i++) 
		{
            ExhaustGasses[i].SetEmissionRate(emission * chopper.motorInput * EmissionMult);
            // Lifetime is 0.15 at rest, 0.1 at speed 30, and zero at speed 90.
            ExhaustGasses[i].SetStartLifetime((0.15f - chopper.myBody.velocity.magnitude / HelicopterMaxSpeed) * LifeTimeMult);
		}
	}
}
