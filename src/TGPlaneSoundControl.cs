/*
 * Starts the aircraft's looping sounds when it enters the scene. For Jato and Fighter types, it
 * also calls out altitude thresholds during descent. Every 0.1 s, updateAltitudeVoices checks the
 * altimeter against eleven thresholds, each one above its named height. It plays a callout once
 * per descent through each threshold. A callout is re-armed only after the aircraft is again above
 * that threshold.
 */
using UnityEngine;

public class TGPlaneSoundControl : TGAircraftDependency{

	public AudioSource Roll;
	public AudioSource Stall;
	public AudioSource Passanger;
	public AudioSource PassangerScreaming;
	public AudioSource Explosion;
	public AudioSource SeatBelt;
	
	public AudioSource altitude10;
	public AudioSource altitude20;
	public AudioSource altitude30;
	public AudioSource altitude40;
	public AudioSource altitude50;
	public AudioSource altitude100;
	public AudioSource altitude200;
	public AudioSource altitude300;
	public AudioSource altitude400;
	public AudioSource altitude500;
	public AudioSource altitude1000;
	
	public AudioSource rcCrash1;
	public AudioSource rcCrash2;
	public AudioSource rcCrash3;
	
	public float stallAngle;
	
	/// <summary>
	/// All flags start blocked, so no callout plays until the aircraft has first risen above that
	/// threshold.
	/// </summary>
	bool altitude10Blocked = true;
	bool altitude20Blocked = true;
	bool altitude30Blocked = true;
	bool altitude40Blocked = true;
	bool altitude50Blocked = true;
	bool altitude100Blocked = true;
	bool altitude200Blocked = true;
	bool altitude300Blocked = true;
	bool altitude400Blocked = true;
	bool altitude500Blocked = true;
	bool altitude1000Blocked = true;
	
	public override void aircraftOnScene() 
	{
		Roll.Play ();
		Stall.Play ();
		// Passanger plays only when PassangerScreaming is assigned.
		if(PassangerScreaming != null)
		{
			Passanger.Play();
			PassangerScreaming.Play();
		}
		
		if(TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Jato ||
			TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Fighter)
		{
			// Other aircraft types get no altitude callouts, but updateAudios is scheduled for
			// every type.
			InvokeRepeating("updateAltitudeVoices",0.1f, 0.1f);
		}
		
		InvokeRepeating("updateAudios",0.1f, 0.1f);
	}
	
	public void playExplosionSound()
	{
		Explosion.Play();
		Explosion.volume = 1f;
		// Loops at full volume until StopExplosionSound is called.
		Explosion.loop = true;
	}
	
	public void StopExplosionSound()
	{
		Explosion.Stop();
	}
	
	
	
	
	public void updateAltitudeVoices()
	{
		// Volumes are set back to 1 on every tick.
		float volDefault = 1.0f;
		altitude10.volume = volDefault;
		altitude20.volume = volDefault;
		altitude30.volume = volDefault;
		altitude40.volume = volDefault;
		altitude50.volume = volDefault;
		altitude100.volume = volDefault;
		altitude200.volume = volDefault;
		altitude300.volume = volDefault;
		altitude400.volume = volDefault;
		altitude500.volume = volDefault;
		altitude1000.volume = volDefault;
		
		// A threshold fires when altitude is at or below it and its flag is clear. After a climb
		// to 60, descending to 51 plays altitude50 and blocks it, and 41 then plays altitude40.
		if(TGAircraftFacade.altimeterAltitude <= 11 && ! altitude10Blocked)
		{
			 altitude10Blocked = true;
			 altitude10.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 21 && ! altitude20Blocked)
		{
			 altitude20Blocked = true;
			 altitude20.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 31 && ! altitude30Blocked)
		{
			 altitude30Blocked = true;
			 altitude30.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 41 && ! altitude40Blocked)
		{
			 altitude40Blocked = true;
			 altitude40.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 51 && ! altitude50Blocked)
		{
			 altitude50Blocked = true;
			 altitude50.Play();
		}
		// A large drop between ticks fires several at once: from 120 to 45, altitude100 and
		// altitude50 both play in the same tick.
		if(TGAircraftFacade.altimeterAltitude <= 101 && ! altitude100Blocked)
		{
			 altitude100Blocked = true;
			 altitude100.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 201 && ! altitude200Blocked)
		{
			 altitude200Blocked = true;
			 altitude200.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 301 && ! altitude300Blocked)
		{
			 altitude300Blocked = true;
			 altitude300.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 401 && ! altitude400Blocked)
		{
			 altitude400Blocked = true;
			 altitude400.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 501 && ! altitude500Blocked)
		{
			 altitude500Blocked = true;
			 altitude500.Play();
		}
		if(TGAircraftFacade.altimeterAltitude <= 1001 && ! altitude1000Blocked)
		{
			 altitude1000Blocked = true;
			 altitude1000.Play();
		}
		
		// Re-arming needs altitude strictly above the threshold. At exactly 11 the flag stays
		// blocked, so hovering there cannot repeat the callout.
		if(TGAircraftFacade.altimeterAltitude> 11 ) altitude10Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 21 ) altitude20Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 31 ) altitude30Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 41 ) altitude40Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 51 ) altitude50Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 101 ) altitude100Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 201 ) altitude200Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 301 ) altitude300Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 401 ) altitude400Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 501 ) altitude500Blocked = false;
		if(TGAircraftFacade.altimeterAltitude> 1001 ) altitude1000Blocked = false;
		
	}
	
	public void updateAudios()
	{
		
	}
}
