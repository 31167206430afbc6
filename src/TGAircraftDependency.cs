using UnityEngine;

public class TGAircraftDependency : MonoBehaviour
{
	public bool started = false;

	// TGAircraftFacade.initFacade calls this for every dependency once the aircraft is in the
	// scene, then confirmStarted.
	public virtual void aircraftOnScene()
	{
	}

	public void confirmStarted()
	{
		started = true;
	}
}
