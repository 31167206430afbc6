/*
 * Each physics step counts the grounded TGNovaWheel children. It spawns touchdown smoke for wheels
 * that land after time in the air. It exposes ground-contact tests built on that count.
 */
using UnityEngine;

public class TGWheelsManager : MonoBehaviour {

	private int qtdeGrounded;
	
	private TGNovaWheel[] wheels;
	/// <summary>
	/// For each wheel: 1 while grounded, then one less for each airborne step.
	/// </summary>
	private int[] groundedWheel;
	
	public GameObject smokeGroundPrefab;

	private AudioSource audioRoll;
	
	private int ctdAnyHit = 0;
	
	public void Start()
	{
		wheels = GetComponentsInChildren<TGNovaWheel>();
		groundedWheel = new int[wheels.Length];
		audioRoll = TGAircraft.aircraft.aircraftCreator.soundRoll.GetComponent<AudioSource>();
		
		
		for(int i=0; i<wheels.Length; i++)
		{
			groundedWheel[i] = 0;
		}
		
	}
	
	public void setGearState(bool down)
	{
		TGAircraft.aircraft.gearDown = down;
	}
	
	
	void FixedUpdate () 
	{
		ctdAnyHit++;
		
		if(wheels != null)
		{
			
			qtdeGrounded = 0;
			
			
			for(int i=0; i<wheels.Length; i++)
			{
				// Smoke needs four airborne steps, giving values 0, -1, -2 and -3. A grounded step
				// then spawns the smoke and resets the value to 0.
				bool outletGround = groundedWheel[i] <= -3 && wheels[i].isGrounded; 
				groundedWheel[i] = wheels[i].isGrounded ? 1 : groundedWheel[i]-1;
				
				if(wheels[i].isGrounded)
				{
					qtdeGrounded ++;
				}
				
				if(outletGround)
				{
					groundedWheel[i] = 0;
					
					TGStaticsAndTools.InstantiateAtZero(smokeGroundPrefab, wheels[i].transform);
				}
				
				
			}
			
			audioRoll.volume = 0f;
		}
		
		
		
	}
	public bool onSky()
	{
		return qtdeGrounded == 0;
	}
	
	public bool isGrounded()
	{
		return qtdeGrounded >= 3;
	}
	
	public bool isGroundedTwoWheelsOrMore()
	{
		return qtdeGrounded >= 2;
	}
	
	public bool anyHitsGround()
	{
		
		bool anyHit = qtdeGrounded > 0;
		
		ctdAnyHit = anyHit ? 0 : ctdAnyHit;
		
		// Stays true for the first 150 steps after this object starts. It also stays true for 150
		// steps after the last call that saw a grounded wheel, because the counter is reset only
		// here.
		anyHit = ctdAnyHit < 150 ? true : anyHit;
		
		return anyHit;
	}
	
	
}
