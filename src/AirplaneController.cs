using UnityEngine;

// The pilot's control inputs, written by TGAircraftFacade and read by TGAircraft each step.
public class AirplaneController : MonoBehaviour
{
	public float inputAileron;
	public float inputElevator;
	public float inputRudder;
	public float hudElevatorTrim;
	public float hudRudderAxisTrim;
	public bool spoilersON;

	public void setSpoilerOn(bool on)
	{
		spoilersON = on;
		TGAircraft.aircraft.spoilersOn = on;
	}
}
