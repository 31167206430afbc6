/*
 * Drives the gear through one animation clip. A press recorded by tryingToSetGear is picked up in
 * LateUpdate. LateUpdate plays the clip forward into GEAR_DOWN_TO_UP or backward into
 * GEAR_UP_TO_DOWN, and sets animating to block further toggles. Unblock is scheduled for when
 * playback ends. It settles GEAR_STATE and updates the wheels manager, front light and main
 * wheels. closeInstantly and ForceGearDown set the up or down state directly.
 */
using UnityEngine;

public class GearManager : TGAircraftDependency
{
		
	public static int GEAR_DOWN = 1;
	public static int GEAR_UP = 2;
	public static int GEAR_DOWN_TO_UP = 3;
	public static int GEAR_UP_TO_DOWN = 4;	
	
	public AudioSource gearSound;
	public AudioSource gearSoundEnd;
	
	public float speed = 0.1f;
	
	public int GEAR_STATE = 0;
	
	bool changeState = false;
	public bool animating = false;
	
	Animation animAircraft;
	/// <summary>
	/// True once a GEAR_DOWN_TO_UP toggle has started and false after a GEAR_UP_TO_DOWN one, so it
	/// runs opposite to GEAR_STATE's down.
	/// </summary>
	bool gearDown=false;
	
	public string animationName;
	public TGLight farolFront;
	
	private bool gKeyPressed = false;
	
	// Use this for initialization
	public override void aircraftOnScene()
	{
		animAircraft = GetComponentInChildren<Animation>();
		GEAR_STATE = GEAR_DOWN;
		gearDown = false;
		
	}
	
	public bool isBlocked()
	{
		return animating;
	}
	
	public void tryingToSetGear() 
	{
		
		gKeyPressed = true;
		
		// The press stays armed for one second, so a press made during an animation still starts a
		// toggle if Unblock clears animating within that second.
		Invoke("cancelGPressed",1f);

	}
	
	void cancelGPressed()
	{
		gKeyPressed = false;
	}
	
	public void closeInstantly()
	{
		
		TGAircraft.aircraft.gearDown = true;
		animAircraft[animationName].normalizedTime = 1;
		animAircraft[animationName].speed = -speed;
		animAircraft.Play(animationName);
		
		GEAR_STATE = GEAR_UP;
		gearDown = true;
		
		TGAircraft.aircraft.wheelsManager.setGearState(false);
		
		// The front light is switched only for aircraft types other than WW2.
		if(TGAircraft.aircraft.aircraftInfo.aircraftType != TGAircraftBuilder.AircraftPadrao.WW2)
			farolFront.turnLightOnOff(false);
		
		TGAircraft.aircraft.mainWheels.gameObject.SetActive(false);
		
	}
	
	void LateUpdate () 
	{
		if( (gKeyPressed && !animating) || (changeState && !animating) )
		{
			if(gearDown)
			{
				animAircraft[animationName].normalizedTime = 1;
				animAircraft[animationName].speed = -speed;
				
				GEAR_STATE = GEAR_UP_TO_DOWN;
				
			}
			else
			{
				animAircraft[animationName].normalizedTime = 0;
				animAircraft[animationName].speed = speed;
				
				GEAR_STATE = GEAR_DOWN_TO_UP;
			}
			
			gearSound.volume = 2;
			gearSound.Play();
			
			animating = true;
			gearDown = !gearDown;
			changeState = false;
			
			TGAircraft.aircraft.gearDown = gearDown;
			
			
			animAircraft.Play(animationName);
			
			// Waits the clip's playback time at this speed: a 2 s clip at speed 0.1 gives 20 s.
			Invoke("Unblock", animAircraft[animationName].length / speed);
			
		}
		else
		{
			changeState = false;
		}
	}
	
	public void Unblock()
	{
		animating = false;
		gearSoundEnd.Play();
		if(GEAR_STATE == GEAR_UP_TO_DOWN)
		{
			GEAR_STATE = GEAR_DOWN;
			
			TGAircraft.aircraft.wheelsManager.setGearState(true);
			
			if(TGAircraft.aircraft.aircraftInfo.aircraftType != TGAircraftBuilder.AircraftPadrao.WW2)
			farolFront.turnLightOnOff(true);
			
			TGAircraft.aircraft.mainWheels.gameObject.SetActive(true);
			
		}
		else if(GEAR_STATE == GEAR_DOWN_TO_UP)
		{
			GEAR_STATE = GEAR_UP;
			
			TGAircraft.aircraft.wheelsManager.setGearState(false);
			
			if(TGAircraft.aircraft.aircraftInfo.aircraftType != TGAircraftBuilder.AircraftPadrao.WW2)
			farolFront.turnLightOnOff(false);
			
			TGAircraft.aircraft.mainWheels.gameObject.SetActive(false);
			
			
		}
		
		
		
	}
	
	public void ForceGearDown()
	{
		// Plays backward from the current position at 100 times the speed, which is 10 with the
		// default 0.1, and schedules no Unblock.
		animAircraft[animationName].speed = -speed * 100;
		
		animAircraft.Play(animationName);
		
		gearDown = false;//inverte estado aqui
		animating = false;
		changeState = false;
		TGAircraft.aircraft.gearDown = true;
		
		GEAR_STATE = GEAR_DOWN;

		TGAircraft.aircraft.wheelsManager.setGearState(true);
	}
}
