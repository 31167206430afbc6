using UnityEngine;

public class TGSimpleEngine : MonoBehaviour
{
	public float maxRpm;
	public float maxForce;

	public float rpm;
	public float outputForce;

	void FixedUpdate()
	{
		// Speed and force follow the throttle; reverse throttle counts as idle.
		float throttle = TGStaticsAndTools.clamp(TGAircraftFacade.getThrottle(), 0f, 1f);
		rpm = maxRpm * throttle;
		outputForce = maxForce * throttle;
	}
}
