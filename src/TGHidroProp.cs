/*
 * Each physics step, spins this object about its forward axis from the parent engine's rpm. It
 * also stores the inertia and a scaled engine force.
 */
using UnityEngine;

public class TGHidroProp : MonoBehaviour {

	public float mass;
	public float radius;
	public float efficiencyFactor;
	public float outputForce;
	public float shaftLength;
	
	public TGSimpleEngine connectedEngine;
	public Rigidbody targetRigidbody;
	
	public float inertiaMoment;
	public float angularAccel;
	public float deltaRotation;
	
	void Start ()
	{
		connectedEngine = transform.parent.GetComponent<TGSimpleEngine>();
	}
	
	void FixedUpdate()
	{
		inertiaMoment = mass * (radius * radius);
		
		// 955 rpm gives about 100, which Rotate uses as degrees per second.
		deltaRotation = (connectedEngine.rpm / 9.549f);
		
		outputForce = connectedEngine.outputForce * efficiencyFactor;
		
		transform.Rotate(Vector3.forward, deltaRotation * Time.deltaTime);
		
		
	}
	
}
