using UnityEngine;

/// <summary>
/// Scales the jet exhaust particle speed with the throttle.
/// </summary>
public class JetEngineManager : TGAircraftDependency
{
	public ParticleSystem emiter;

	private float speedHasToBe;
	private float speed;
	private bool run = false;
	private int frameskip = 0;

	private float minSpeed = 1.0f;
	private float maxSpeed = 3.0f;
	private float constantValue = 1.3f;

	private void Awake()
	{
		// Emitting a single particle and then clearing it leaves the system empty.
		emiter.Emit(1);
		emiter.Clear();
	}
	private void Start()
	{
		// The effect is turned off for aircraft whose name contains "f117".
		if (TGAircraft.aircraft.name.IndexOf("f117") >= 0)
			this.enabled = false;

		speedHasToBe = minSpeed;
		if (TGAircraft.aircraft.name.IndexOf("spaceshuttle") >= 0)
			constantValue = 3.5f;
	}
    public override void aircraftOnScene()
    {
        speedHasToBe = minSpeed;
        run = true;
    }

	void Update ()
	{
		if (run)
		{
			frameskip++;
			// The engine is updated every 5th frame.
			if (frameskip % 5 == 0)
			{
				updateJetEngine();
				frameskip = 0;
			}
		}
	}

	void updateJetEngine()
	{
		float s = TGStaticsAndTools.clamp(TGAircraftFacade.getThrottle(), 0.0f, 1.0f);
		// Maps the throttle 0..1 to a target speed of 1..3; for example 0.5 gives 2.
		speedHasToBe = minSpeed + (s * (maxSpeed - minSpeed));
		// Speed moves 0.05 toward the target per update, so going from 1 to 3 takes about 40
		// updates, or 200 frames.
		speed += (speed < speedHasToBe ? 0.05f : -0.05f); 

		var em_main = emiter.main;
		ParticleSystem.MinMaxCurve emspeed = em_main.startSpeed;


		// Below 10% throttle the emission size is set to 0.
		emiter.SetEmissionSize (s > 0.1f ? constantValue : 0f);

		emspeed.constant = speed;
		em_main.startSpeed = emspeed;
	}
}
