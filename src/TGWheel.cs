using UnityEngine;

/// <summary>
/// Holds tuning values and per-step state for one wheel. No behaviour is defined here, and the
/// public state fields are exposed for inspection.
/// </summary>
public class TGWheel : MonoBehaviour {

	public AnimationCurve frictionCurve;
	public AnimationCurve tractionCurve;
	
	public float tireGrip;
	
	public Transform suspensionAnchor; 		// End of our suspension, where the line/spring ends when fully extended
	public Transform suspensionArm; 		// A representation of where the tire actually is
	
	public float radius; 					// The radius of the tire, which should match the model
	
	public float suspensionRun; 			// Length of the suspension travels from fully extended to fully compressed
	public float damp; 						// Damping force on the suspension, en N⋅s/m
	public float suspensionForce; 			// Strength of the suspension looking for a normalized (0 to 1) value... I think..
	public float brakeForce; 				// How much brake force to apply to this wheel
	
	public float wheelMass; 				// Mass of the wheel itself (for rotation)
	public float deltaRpm;					// Difference between RPM actual/target
	public float wheelInertia; 				// Wheel moment of inertia
	
	// These are all of the variables used in our various calculations or the inspector (for value checking)
	public RaycastHit hit; 					// Where the raycast hits
	public Vector3 pointVelocity; 			// Velocity at the point where the wheel meets the ground
	public float pvX; 						// Velocity in the local x-plane
	public float pvZ; 						// Velocity in the local z-plane
	public float sideSlip; 					// Amount of wheel slip in angles
	public bool onGround; 					// True if it hits something
	public float rpm; 						// RPM of just this wheel
	public float trpm; 						// 'Target RPM' for that last ground hit, if the wheels are slipping... 
	public float rpmDiff; 					// Difference between RPM actual/target
	public float compression; 				// How compressed the suspension is. 1 is fully extended, 0 is fully compressed
	
	public AudioSource audioSource;
	public bool playAudio;
	
	
	
}
