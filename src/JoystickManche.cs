/*
 * Runs each physics step while the player is in this vehicle. It reads stick input from the
 * accelerometer on mobile when that is enabled, or from InputController otherwise. It then clamps
 * the input and applies a dead zone. Roll and pitch go to TGAircraftFacade unless autopilot is on,
 * and throttle is sent either way.
 */
using UnityEngine;

public class JoystickManche : MonoBehaviour {

	public static float rudderButton = 0f;
	/// <summary>
	/// Shared copy of the roll and pitch input, written before clamping and before the
	/// screen-rotation adjustment.
	/// </summary>
	public static Vector2 axis = Vector2.zero;
	
	float manualX;
	float manualY;
	float manualZ;
	
	VehicleFindScript vehicleFind;
	
	void Start(){
		vehicleFind = GetComponent<VehicleFindScript> ();
	}	
	void FixedUpdate()
	{
		if(!vehicleFind.PlayerInsideThisVehicle){
			return;
		}
		if(TGTools.isMobilePlatform())
		{
			if(GTA2GameManager.instance.UsingAccelerometer){
				AccelerometerInputs();
				// Must follow AccelerometerInputs, because it rewrites the manualX that call
				// produced.
				AccelerometerWithScreenRotation();
			} else {
				KeyboardAndJoystickInputs();
			}
		} else {
		KeyboardAndJoystickInputs();
		}
		
		manualX = Mathf.Clamp (manualX, -max, max);
		manualY = Mathf.Clamp (manualY, -max, max);
		manualZ = Mathf.Clamp (manualZ, -max, max);
		
		manualX = Mathf.Abs(manualX) < min ? 0 : manualX;
		// Pitch uses a dead zone ten times smaller, so 0.005 survives on Y but is zeroed on X and
		// Z.
		manualY = Mathf.Abs(manualY) < min/10f ? 0 : manualY;
		manualZ = Mathf.Abs(manualZ) < min ? 0 : manualZ;
		
		if(!TGAircraft.aircraft.autoPilot.autoPilotOn)
		{
			TGAircraftFacade.setAileronInput(manualX);
			TGAircraftFacade.setElevatorInput(manualY);
		}
		TGAircraftFacade.changeThrottle(InputController.GetAxis(InputAxis.Throttle));
		
	}
	
	void AccelerometerWithScreenRotation(){
		if(TGAircraft.aircraftTransform == null){ return; }
		 
		Vector3 aircraftRotations = TGAircraft.aircraftTransform.localEulerAngles;
		
		aircraftRotations.x = aircraftRotations.x >= 180 ? aircraftRotations.x - 360 : aircraftRotations.x;
		aircraftRotations.y = aircraftRotations.y >= 180 ? aircraftRotations.y - 360 : aircraftRotations.y;
		aircraftRotations.z = aircraftRotations.z >= 180 ? aircraftRotations.z - 360 : aircraftRotations.z;
		
		aircraftRotations.z = -aircraftRotations.z;

		float maxRollAngle = 90;
		float maxPitchAngle = 90;
		
		aircraftRotations.z = aircraftRotations.z < -maxRollAngle ? -maxRollAngle : aircraftRotations.z > maxRollAngle ? maxRollAngle : aircraftRotations.z;
		aircraftRotations.y = aircraftRotations.y < -maxPitchAngle ? -maxPitchAngle : aircraftRotations.y > maxPitchAngle ? maxPitchAngle : aircraftRotations.y;
		
		Vector3 deslocRotations = new Vector3(manualY * maxPitchAngle, 0f, manualX * maxRollAngle);
		// The current bank is subtracted from 75% of the input angle. Level with manualX 0.4 gives
		// -27 and so manualX 0.3. With a negated roll of 18, the same input gives -9 and so
		// manualX 0.1.
		Vector3 finalRotations = new Vector3 (aircraftRotations.x - deslocRotations.x, aircraftRotations.y - deslocRotations.y, aircraftRotations.z - (deslocRotations.z * .75f));
		manualX = - finalRotations.z / maxRollAngle;
	}
	
	Vector3 accel = Vector3.zero;
	
	private void AccelerometerInputs()
	{
		// Time.deltaTime here is the fixed step, because this runs from FixedUpdate.
		accel = GTA2GameManager.instance.calibrationManager.FixedAcceleration () * Time.deltaTime;
		manualX = accel.x * vehicleFind.RollMultiplier;
		manualY = -accel.y * vehicleFind.PitchMultiplier;

		axis.x = manualX;
		axis.y = manualY;
	}
	
	private void KeyboardAndJoystickInputs(){
		manualX = InputController.GetAxis (InputAxis.Horizontal);
		manualY = -InputController.GetAxis (InputAxis.Vertical);		
		manualZ = InputController.GetAxis (InputAxis.Rudder);
		axis.x = manualX;
		axis.y = manualY;
	}	
	
	private float max = 1;
	private float min = 0.01f;
}
