/*
 * Every physics step this maps player input axes onto the steer, throttle, brake and handbrake
 * inputs of a VehicleController, but only while VehicleFindScript says the player is inside. Start
 * must run first to fetch both components.
 */
using UnityEngine;

namespace EVP
{
	public class VehicleStandardInput : MonoBehaviour {

		public VehicleController target;
		VehicleFindScript vehicleFindScript;

		public bool continuousForwardAndReverse = true;

		void Start()
		{
			if(target == null)target = GetComponent<VehicleController>();
			vehicleFindScript = GetComponent<VehicleFindScript>();
		}

		void FixedUpdate()
		{

			// Handbrake is not reset here, so its last value stays on the controller.
			if (!vehicleFindScript.PlayerInsideThisVehicle) 
			{
				target.throttleInput = 0f;
				target.brakeInput = 0f;
				target.steerInput = 0f;
				return;
			}

			float steer = Mathf.Clamp(InputController.GetAxis(InputAxis.Horizontal) , -1 , 1);
			// The vertical axis is split into two halves: an axis of -0.6 gives throttle 0 and
			// reflectedThrottle 0.6.
			float throttle = Mathf.Clamp01(InputController.GetAxis(InputAxis.Vertical));
			float reflectedThrottle = Mathf.Clamp01(-InputController.GetAxis(InputAxis.Vertical));
			float handbrake = Mathf.Clamp01(InputController.GetAxis(InputAxis.HandBrake));

			float brake = 0f;
			float calculatedThrottle = 0f;

			if (TGTools.isMobilePlatform () && GTA2GameManager.instance.UsingAccelerometer) 
			{
				// Accelerometer x replaces the axis steer and is not clamped to -1..1.
				steer = GTA2GameManager.instance.calibrationManager.FixedAcceleration ().x;
			}

			// Above 0.1 speed, pulling back brakes; near a stop, pulling back past 0.1 reverses;
			// pushing forward while reversing faster than 0.1 only brakes. Any other case leaves
			// throttle and brake at zero.
			if (continuousForwardAndReverse == true)
			{
				float throttleDezeadZone = 0.1f;
				float brakeDezeadZone = 0.1f;
				if (target.speed > throttleDezeadZone) // going forward (throttle! gas!)
				{	
					calculatedThrottle = throttle;
					brake = reflectedThrottle;
				}
				else if(reflectedThrottle > brakeDezeadZone) // stopped, time to reverse (reverse! reverse!)
				{
					calculatedThrottle = -reflectedThrottle;
					brake = 0f;
				}
				else if(throttle > brakeDezeadZone) // if you tap the throttle a little bit while reversing, you'll stop
				{
					if (target.speed < -throttleDezeadZone) // reversing, so stability is going to be far less. 
					{
						calculatedThrottle = 0;
						brake = throttle;
					}
					else
					{
						calculatedThrottle = throttle;
						brake = 0f;
					}
				}
			}
			else
			{
				// Holding either Control key turns a pulled-back stick into reverse instead of
				// brake.
				bool mobileversion = Input.GetKey (KeyCode.LeftControl) || Input.GetKey (KeyCode.RightControl);
				if (!mobileversion) 
				{		
					calculatedThrottle = throttle;
					brake = reflectedThrottle;
				}
				else  
				{		
					calculatedThrottle = -reflectedThrottle;
					brake = 0f;
				}
			}


			target.steerInput = steer;
			target.throttleInput = calculatedThrottle;
			target.brakeInput = brake;
			target.handbrakeInput = handbrake;
	
		}
			
	}

}
