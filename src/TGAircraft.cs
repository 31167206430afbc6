using UnityEngine;
using System;

public class TGAircraft : MonoBehaviour
{
    /// <summary>
    /// Holds the instance that last ran init.
    /// </summary>
    public static TGAircraft aircraft = null;
    //returns an instance no matter what
    private static Transform aircraftTransformPrivate;
    public static UnityEngine.GameObject dummieForTests;
    public static Transform aircraftTransform
    {
        get {
            // The placeholder is created only once; if the transform is later set to null, the
            // getter returns null, which FixedUpdate checks for.
            if (TGAircraft.aircraftTransformPrivate == null && TGAircraft.dummieForTests == null) {
                TGAircraft.dummieForTests = new UnityEngine.GameObject ("pretentionOfNullError");
                aircraftTransformPrivate = dummieForTests.transform;
                                
            }
            return TGAircraft.aircraftTransformPrivate; 
        } 
        set {
            TGAircraft.aircraftTransformPrivate = value;
        }

    }

    public bool isTailWheel = false;

    public static float altimeterCorrection;
    
    public float EnginePower;
    public float Throttle { get; set;}
    public bool AirBrakes { get; private set; }
    public float ForwardSpeed { get; private set; }
    public float m_MaxEnginePower = 40f;        // The maximum output of the engine.
	public float MaxEnginePower
	{
		get { return m_MaxEnginePower; }
	}
    
    public int IAS = 0;
	public float m_Lift = 0.002f;               // The amount of upwards lift the speed of the plane generates.
    public float m_ZeroLiftSpeed = 300;         // The speed at which lift is no longer applied.
    public float m_RollEffect = 1f;             // The strength of effect for roll input.
    public float m_PitchEffect = 1f;            // The strength of effect for pitch input.
    public float m_YawEffect = 0.2f;            // The strength of effect for yaw input.
    public float m_BankedTurnEffect = 0.5f;     // The amount of turn from bank that the plane automatically performs.
    public float m_AerodynamicEffect = 0.02f;   // How much aerodynamics affect the speed of the aircraft.
    public float m_AutoTurnPitch = 0.5f;        // How much the aircraft auto-pitches when turning.
    public float m_AutoRollLevel = 0.2f;        // How much the aircraft auto-rolls.
    public float m_AutoPitchLevel = 0.2f;       // How much the aircraft auto-pitches.
    public float m_ThrottleChangeSpeed = 0.3f;  // The speed with which the throttle changes.
    public float m_DragIncreaseFactor = 0.001f; // how much drag should increase with speed.

	public float RollAngle { get; private set; }
	public float PitchAngle { get; private set; }
	float m_OriginalAngularDrag;
	float m_AeroFactor;
	public float RollInput { get; private set; }
	public float PitchInput { get; private set; }
	public float YawInput { get; private set; }
	float m_BankedTurnAmount;
    float multiplicador = 1f;
    int timingUpDown = 10;
    int timingTurbulence = 0;
    int nextTurbulence = 10;
    bool turbulenceUp = true;
    float angleTurbulence;
    float turbulenceForce;
    Vector3 forceTurbulence = Vector3.zero;
    float areaWing = 0f, areaElevator = 0f, areaRudder = 0f, areaNonLiftSurface = 0f;
    float throtteHasToBe;
    public bool spoilersOn;
    [HideInInspector]
    public TGWheelsManager wheelsManager;
    public bool gearDown;
    [HideInInspector]
    public TGDestroyAircraft destroyAircraft;
    [HideInInspector]
    public float magnitudeRigidbody;
    public int ctd = 0;
    public Vector3 startVelocity;
    private Rigidbody myBody;

    public float speed;
    public float verticalSpeed;
    public bool tiresBrake;
    public float maxIAS;

    //mascaradores
    [HideInInspector]
    public TGCenterOfMass centerOfMass;
    [HideInInspector]
    public AirplaneController airplaneController;
    [HideInInspector]
    public TGEnginesManager engineManager;
    [HideInInspector]
    public FlapManager flapManager;
    [HideInInspector]
    public TGAircraftInfo aircraftInfo;
    [HideInInspector]
    public GearManager gearManager;
    [HideInInspector]
    public TGAircraftCreator aircraftCreator;
    [HideInInspector]
    public ReverseManager reverseManager;
    [HideInInspector]
    public TGAutoPilot autoPilot;
    [HideInInspector]
    public Light directionalLight;
    [HideInInspector]
    public TGMainWheels mainWheels;
    [HideInInspector]
    public TGPlaneSoundControl planeSoundControl;

    bool inited;

    private Vector3 posAnterior = new Vector3();
    public ChopperController chopperController;
    private float SavedEnginePower = 0;
    public float lFactor = 1f;
    public static bool Stall = false;
    private int ctdVerticalSpeed = 0;
    private float velocityY = 0;
    private TGDestroyRcManager rcDestroyManager;
    private int magnitudeColisao = 0;

    void Awake()
    {
        if (!inited)
        {
            init();
        }
    }

    public void init()
    {
        inited = true;
        aircraft = this;
        TGAircraft.aircraftTransform = GetComponent<Transform>();
        destroyAircraft = GetComponentInChildren<TGDestroyAircraft>();
        myBody = GetComponent<Rigidbody>();
        engineManager = GetComponent<TGEnginesManager>();
		flapManager = GetComponent<FlapManager>();

        wheelsManager = GetComponent<TGWheelsManager>();
        aircraftInfo = GetComponent<TGAircraftInfo>();
        gearManager = GetComponent<GearManager>();
        airplaneController = GetComponent<AirplaneController>();
        centerOfMass = GetComponentInChildren<TGCenterOfMass>();
        aircraftCreator = GetComponent<TGAircraftCreator>();
        reverseManager = GetComponent<ReverseManager>();
        autoPilot = GetComponent<TGAutoPilot>();
        mainWheels = GetComponentInChildren<TGMainWheels>();
        rcDestroyManager = GetComponentInChildren<TGDestroyRcManager>();
        planeSoundControl = GetComponent<TGPlaneSoundControl>();
        // Requires GTA2GameManager.instance to exist before this runs.
        directionalLight = GTA2GameManager.instance.effectsM.directionalLight;
        TGSolid[] surfaces = GetComponentsInChildren<TGSolid>();

        // These sums are not reset, so each call to init adds the surface areas again.
        for (int i = 0; i < surfaces.Length; i++)
        {
            switch (surfaces[i].surface)
            {
                case TGSolid.Surface.NonLift:
                    areaNonLiftSurface += surfaces[i].area;
                    break;
                case TGSolid.Surface.Wing:
                    areaWing += surfaces[i].area;
                    break;
                case TGSolid.Surface.Elevator:
                    areaElevator += surfaces[i].area;
                    break;
                case TGSolid.Surface.Rudder:
                    areaRudder += surfaces[i].area;
                    break;

            }
        }
        TGAircraftFacade.aircraftRigidBody = GetComponent<Rigidbody>();

        m_OriginalAngularDrag = myBody.angularDrag;
        TGAircraftFacade atualFacade = FindObjectOfType<TGAircraftFacade>();

        if (atualFacade == null)
        {
            GameObject obj = new GameObject("FacadeObj");
            atualFacade = obj.AddComponent<TGAircraftFacade>();
        }
        atualFacade.Init();
        atualFacade.initFacade();

        // Mass 50000 kg gives 50, raised to 200; 300000 kg gives 300.
        maxIAS = TGStaticsAndTools.clamp(myBody.mass / 1000f, 200f, 400f);
        myBody.isKinematic = true;
        SavedEnginePower = m_MaxEnginePower;
        AddColliderTags();
    }

    /// <summary>
    /// Tags every MeshCollider in the scene whose name contains "COLLIDER" (case-sensitive);
    /// OnCollisionStay relies on this tag.
    /// </summary>
    void AddColliderTags() {
        MeshCollider[] meshColliders = FindObjectsOfType<MeshCollider>();

        for (int i = 0; i < meshColliders.Length; i++)
        {
            if (meshColliders[i].name.IndexOf("COLLIDER") >= 0) {
                meshColliders[i].tag = "AIRPLANECOLLIDER";
            }
        }
    }

    public void updateAltimeterCorrection(float value)
    {
        altimeterCorrection = value;
    }

    void FixedUpdate()
    {
        if (TGAircraft.aircraftTransform == null || myBody == null)
            return;

        ctd++;

        if (ctd == 500)
            print("iniciou colisoes");
        // The body stays kinematic from init until the 100th physics step, then is released with
        // startVelocity unless collisions are ignored.
        if (ctd == 100)
        {
            if (!destroyAircraft.IgnoreCollision)
            {
                myBody.isKinematic = false;
                myBody.velocity = startVelocity;
            }
        }
        // magnitudeRigidbody still holds last step's speed here, because it is refreshed only
        // below.
        if (Mathf.Abs(TGAircraftFacade.getThrottle()) < 0.05f && Mathf.Abs(magnitudeRigidbody) < 0.01f)
            myBody.velocity = Vector3.zero;
        // A dead aircraft is frozen and skips the flight model and weather for this step.
        if (destroyAircraft.isAirplaneDead)
        {
            myBody.velocity = Vector3.zero;
            myBody.isKinematic = true;
            return;
        }

        magnitudeRigidbody = myBody.velocity.magnitude;
        TGAircraftFacade.magnitudeRigidBody = magnitudeRigidbody;
        speed = magnitudeRigidbody;
        // Converts m/s to km/h: 50 m/s gives 180.
        IAS = (int)(speed * 3.6f);
        TGAircraftFacade.IAS = IAS;
        verticalSpeed = myBody.velocity.y;
        TGAircraftFacade.verticalSpeed = verticalSpeed;
        tiresBrake = TGAircraftFacade.tiresBrake;

        // Helicopters get no flight forces here; only weatherEffects acts on them.
        if (aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Helicopter )
        {
        }
        else if (aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.RemoteControl)
        {
            MoveRc();
        }
        else if (autoPilot.autoPilotOn)
        {
            // Zero inputs hand roll and pitch to AutoLevel.
            Move(0, 0, 0, false);
        }
        else
        {
            Move(airplaneController.inputAileron, -airplaneController.inputElevator, airplaneController.inputRudder, airplaneController.spoilersON);
            
        }
     
        weatherEffects();

    }

    /// <summary>
    /// Remote-control models get only fixed drag values here; no engine or lift forces.
    /// </summary>
    void MoveRc() {
        myBody.drag = 0f;
        myBody.angularDrag = 0.05f;
    }

    public void weatherEffects()
    {
        float windForce = TGAircraftFacade.windSpeed;
        float direction =TGAircraftFacade.windDirection;
        // Shifts the wind bearing by 270 degrees and wraps it back; 100 becomes 370, then 10.
        direction += 270;
        direction = direction >= 360 ? direction - 360 : direction;
        // Aircraft under 5000 kg get a tenth of the wind and turbulence push of heavier ones.
        float deslocMass = myBody.mass < 5000? 10: 100f;

        if (TGAircraftFacade.turbulence != 0)
        {
            multiplicador = TGAircraftFacade.turbulence;
            // With no wind the base force is 2000; turbulence 2 adds 800, giving 2800.
            turbulenceForce = windForce == 0 && multiplicador != 0 ? 2000 : windForce;
            turbulenceForce = turbulenceForce + multiplicador * 400;
            if (ctd % 100 == 0 )
            { 
                angleTurbulence = UnityEngine.Random.Range(0 , 360);
            }
            timingTurbulence++;
            if (timingTurbulence > nextTurbulence)
            {
                timingTurbulence = 0;
                // Turbulence 2 gives mtInter 300, so the next impulse comes 300 to 600 steps
                // later.
                float mtInter = (5 - TGAircraftFacade.turbulence) * 100;
                nextTurbulence = (int)UnityEngine.Random.Range(mtInter, mtInter * 2);
                float impX = Mathf.Cos(Mathf.Deg2Rad * angleTurbulence);
                float impZ = Mathf.Sin(Mathf.Deg2Rad * angleTurbulence);
                // timingTurbulence was just reset to 0, so this test always passes (timingUpDown
                // is at least 10) and the vertical push alternates up and down with every new
                // impulse.
                if (timingTurbulence % timingUpDown == 0)
                {
                    turbulenceUp = !turbulenceUp;
                    timingUpDown = UnityEngine.Random.Range(10, 50);
                }
                // IAS is an int, so this divides in whole steps: 250 km/h gives 2, anything under
                // 200 gives 1.
                float iasMult = IAS / 100;
                iasMult = iasMult <= 1 ? 1 : iasMult;
                // Below 20 m the force is cut to a tenth, and relacaoAltitude scales it from 0 on
                // the ground to 1 at 30 m; 15 m gives 0.5.
                float turFor = TGAircraftFacade.altimeterAltitude < 20f ? turbulenceForce / 10 : turbulenceForce;
                turFor *= iasMult;
                float relacaoAltitude =  TGStaticsAndTools.clamp(TGAircraftFacade.altimeterAltitude / 30,0,1);
                forceTurbulence = new Vector3(impX * turFor, turFor * (turbulenceUp ? 1 : -1), impZ * turFor) * deslocMass * relacaoAltitude;
            }
            // Each impulse is applied only for the first five physics steps after it is chosen,
            // while timingTurbulence is 0 to 4.
            if (timingTurbulence < 5)
                myBody.AddForceAtPosition(forceTurbulence, aircraftTransform.position);
        
            
        }
        float flowImpX = Mathf.Cos(Mathf.Deg2Rad * direction);
        float flowImpZ = Mathf.Sin(Mathf.Deg2Rad * direction);
        // Below 10 km/h the wind adds no push, so a parked aircraft does not drift.
        float auxVel = IAS < 10 ? 0 : windForce;
        Vector3 flowForce = new Vector3(flowImpX * auxVel, 0, flowImpZ * auxVel) * deslocMass;
        myBody.AddForceAtPosition(flowForce, aircraftTransform.position);
    }
    public void Move(float rollInput, float pitchInput, float yawInput, bool airBrakes)
    {
        RollInput = rollInput;
        PitchInput = pitchInput;
        YawInput = yawInput;
        AirBrakes = airBrakes;
        ClampInputs();

        CalculateRollAndPitchAngles();
        AutoLevel();

        CalculateForwardSpeed();
        ControlThrottle();

        CalculateDrag();
        CaluclateAerodynamicEffect();
        CalculateLinearForces();
        CalculateTorque();

  
    }

    void ClampInputs()
    {
        // clamp the inputs to -1 to 1 range
        RollInput = Mathf.Clamp(RollInput, -1, 1);
        PitchInput = Mathf.Clamp(PitchInput, -1, 1);
        YawInput = Mathf.Clamp(YawInput, -1, 1);
    }

    void CalculateRollAndPitchAngles()
    {
        // Calculate roll & pitch angles
        // Calculate the flat forward direction (with no y component).
        Vector3 flatForward = aircraftTransform.forward;
		flatForward.y = 0;
		// If the flat forward vector is non-zero (which it always should be)
		if (flatForward.sqrMagnitude > 0)
		{
			flatForward.Normalize();
			// calculate the flat forward direction relative to the aircraft
			Vector3 localFlatForward = aircraftTransform.InverseTransformDirection(flatForward);
			// The pitch angle is the angle of the flat forward direction from the actual forward
			// direction. It's signed, so think up vs down.
			PitchAngle = Mathf.Atan2(localFlatForward.y, localFlatForward.z);

			// The cross product between the world up vector and our flat forward is the
			// sideways direction on the horizon.
			Vector3 flatRight = Vector3.Cross(Vector3.up, flatForward);

			// Next we calculate our local relative version of this vector.
			var localFlatRight = aircraftTransform.InverseTransformDirection(flatRight);

			// Finally we calculate the angle around the forward axis that our horizon is tilted.
			RollAngle = Mathf.Atan2(localFlatRight.y, localFlatRight.x);
		}
    }

    void AutoLevel()
	{
		// A plane auto-rolls, auto-pitches and auto-turns.
		m_BankedTurnAmount = Mathf.Sin(RollAngle);
		// Auto-levelling acts only while the input is exactly zero.
		if (RollInput == 0f)
		{
            RollInput = -RollAngle * m_AutoRollLevel;
		}
		if (PitchInput == 0f)
		{
			// pitch input is reduced by the auto turn amount
			PitchInput = -PitchAngle * m_AutoPitchLevel;
			// A 30 degree bank gives sin 0.5, squared 0.25, times 0.5 = 0.125 of extra nose-down
			// input.
			PitchInput -= Mathf.Abs(m_BankedTurnAmount*m_BankedTurnAmount*m_AutoTurnPitch);
		}
	}
     
    void CalculateForwardSpeed()
	{
        // Forward speed is the speed in the planes's forward direction (not the same as its velocity, eg if falling in a stall)
	    var localVelocity = aircraftTransform.InverseTransformDirection (myBody.velocity);
	    // Moving backwards counts as zero, which removes lift and torque.
	    ForwardSpeed = Mathf.Max(0, localVelocity.z);
	}

    void ControlThrottle()
    {
        // override throttle if needed
        float atualThrottle = TGAircraftFacade.getThrottle();

        // Throttle moves toward the facade throttle by m_ThrottleChangeSpeed per second, then
        // snaps onto it when close.
        Throttle += Throttle < atualThrottle ? m_ThrottleChangeSpeed * Time.deltaTime : -m_ThrottleChangeSpeed * Time.deltaTime;
        TGStaticsAndTools.clamp(Throttle,0,1);
        Throttle = TGStaticsAndTools.snap (Throttle, atualThrottle, m_ThrottleChangeSpeed);
        // Below 30 km/h a negative (reverse) throttle is dropped to 0.
        Throttle = IAS < 30 ? (Throttle < 0 ? 0 : Throttle) : Throttle;
        // Engine power is tripled on the ground; SavedEnginePower is captured in init, so
        // m_MaxEnginePower edits made after init are overwritten here.
        if (wheelsManager.isGrounded()) {
            m_MaxEnginePower = SavedEnginePower * 3f;
            engineManager.engineOnMultiplier = engineManager.SavedEngineOnMultiplier * 3f;
        } else {
            m_MaxEnginePower = SavedEnginePower;
            engineManager.engineOnMultiplier = engineManager.SavedEngineOnMultiplier;
        }
        float localEnginePower = engineManager.engineOnMultiplier * (Throttle * m_MaxEnginePower);

        EnginePower = (localEnginePower);
        

        // This always overwrites the AirBrakes value passed to Move, so the spoilers input never
        // reaches CalculateDrag; only a throttle of 0.05 or less on the ground sets both brakes.
        if (atualThrottle <= 0.05f && wheelsManager.isGrounded())
        {
            AirBrakes = true;
            tiresBrake = true;
        }
        else
        {
            AirBrakes = false;
            tiresBrake = false;

        } 
    }

    void CalculateDrag()
    {
        float massa = myBody.mass;
        float mdFuslage = 5;
        // Drag in hundredths: base 5, for example airborne at 2500 m with gear up, no flaps or
        // brakes, gives 5 - 1 = 4, drag 0.04.
        mdFuslage = AirBrakes ? mdFuslage + 3 : mdFuslage;
        mdFuslage = gearDown ? mdFuslage + 1.5f : mdFuslage;
        mdFuslage += flapManager.getFlapAngle() / 25;
        mdFuslage = TGAircraftFacade.getThrottle() < 0 ? mdFuslage + 4 : mdFuslage;
        mdFuslage = wheelsManager.isGrounded() ? mdFuslage + 0.5f : mdFuslage;
        mdFuslage = (wheelsManager.isGrounded() && tiresBrake) ? mdFuslage + 15f : mdFuslage;
        float maxAlt = 5000;
        // At 5000 m and above the full 2 is subtracted.
        float reduzAlt = TGStaticsAndTools.clamp(TGAircraftFacade.altimeterAltitude, 0, maxAlt) / maxAlt * 2f;
        mdFuslage -= reduzAlt;
        myBody.drag = mdFuslage / 100;

        // Angular drag scales with forward speed, so it is zero when stopped.
        myBody.angularDrag = m_OriginalAngularDrag * ForwardSpeed;
        // Touching the ground while descending holds vertical velocity at zero for the next 50
        // physics steps, this one included.
        if (verticalSpeed < 0 && wheelsManager.anyHitsGround() ) {
            ctdVerticalSpeed = 50;
        }
        if (ctdVerticalSpeed > 0) {
            myBody.velocity = new Vector3 (myBody.velocity.x, 0, myBody.velocity.z);
            ctdVerticalSpeed--;
        }

        // Stall: below 120 km/h (under 10000 kg) or 200 km/h with no wheel touching, vertical
        // velocity is replaced by a fall that grows 0.05 per step up to -10 m/s, reached after 200
        // steps.
        float stallSpeed = massa < 10000 ? 120f : 200;
        if (TGAircraftFacade.IAS < stallSpeed && !wheelsManager.anyHitsGround())
        {
            velocityY -= 0.05f;
            velocityY = velocityY < -10 ? -10 : velocityY;
            myBody.velocity = new Vector3(myBody.velocity.x, velocityY , myBody.velocity.z);
            Stall = true;
        }
        else
        {
            velocityY = 0;
            Stall = false;
        }
    }

    void CaluclateAerodynamicEffect()
	{
		// calculate how much the aircraft should align itself with the airflow
		// Use dot product to find the difference between where the plane is facing and where it is going
		if (magnitudeRigidbody > 0f)
		{
			// Kill sideways velocity due to aerodynamic effects
            float speedToZero = magnitudeRigidbody > 2 ? m_AerodynamicEffect : 0;
            // The flap term is zero at a flap angle of exactly 1, and follows the throttle's sign,
            // so reverse throttle lowers alignment.
            float flotereFlapeEfect = flapManager.getFlapAngle() == 1 ? 0 : flapManager.getFlapAngle0To1() * m_AerodynamicEffect * 10 * TGAircraftFacade.getThrottle();
            flotereFlapeEfect = IAS < 10 ? 0 : flotereFlapeEfect;
            speedToZero += flotereFlapeEfect;
			// Get the dot amount (with 1 meaning the same direction, 0 is sideways and -1 is reverse)
			m_AeroFactor = Vector3.Dot (aircraftTransform.forward, myBody.velocity.normalized);
			// square the value so the effect fades faster the more the plane is at a slant
			m_AeroFactor *= m_AeroFactor;
			// Destroy the sideways velocity
			Vector3 newVelocity = Vector3.Lerp(myBody.velocity, aircraftTransform.forward * ForwardSpeed,
			                                   m_AeroFactor * ForwardSpeed * speedToZero * Time.deltaTime);

			myBody.velocity = newVelocity;

            
			// LookRotation needs a non-zero direction, hence the velocity check.
			if (magnitudeRigidbody > 0.001f && myBody.velocity != Vector3.zero )
			{
				// on faz a rotacao do objeto no eixo X acompanhar a forca aerodinamica
				// sempre respeitando o vetor FOWARD
				Quaternion rotObjToVel = Quaternion.LookRotation (myBody.velocity, aircraftTransform.up);
				// rotates the plane towards the way it is moving
				myBody.rotation = Quaternion.Slerp(myBody.rotation, rotObjToVel, speedToZero * Time.deltaTime);

			}
		}
    }

    void CalculateLinearForces()
    {
        // Lets apply the linear forces on our aircraftTransform. First the Engine

        Vector3 propuslionForce = Vector3.zero;
        propuslionForce += EnginePower * aircraftTransform.forward;
        // The direction force of lift is based on the planes up direction, but
        // cancelling out the sideways velocity.
        Vector3 normalAerodinamicLift = Vector3.Cross(myBody.velocity, aircraftTransform.right).normalized;

        // generate lift force based on forward speed and angle of attack
        float liftMagnitude = ForwardSpeed * ForwardSpeed *
                              m_AeroFactor * lFactor;
        propuslionForce += liftMagnitude * normalAerodinamicLift;
		// Apply the summed forces
		myBody.AddForce(propuslionForce);
	}

	// this is where we calculate forces that rotate the aircraft (roll, pitch, yaw)
	void CalculateTorque()
	{
		Vector3 torque = Vector3.zero;
		// Pitch turns around the local x axis, yaw around the local y axis
		// and roll around the local z axis.
		Vector3 pitchEffect = PitchInput * m_PitchEffect * aircraftTransform.right;
		Vector3 yawEffect = YawInput * m_YawEffect * aircraftTransform.up;
		Vector3 rollEffect = -RollInput * m_RollEffect * aircraftTransform.forward;
		Vector3 turnEffect = m_BankedTurnAmount * m_BankedTurnEffect * aircraftTransform.up;
		// Sum these factors together to create an x/y/z effect
		torque += pitchEffect + yawEffect + rollEffect + turnEffect;
		// Apply the speed factor to the torque factor
        Vector3 torqueSpeed = torque * ForwardSpeed * m_AeroFactor;
		// Now apply our torque in world space.
        myBody.AddTorque(torqueSpeed);
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        if (aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.RemoteControl)
        {
        } 
        else
        {
            // Contacts on the first physics step are ignored.
            if (ctd > 1) {
                // The index advances for every contact, including ones that make no spark, so each
                // spark slot matches its contact's position in the list.
                int ctdPontos = 0;
                foreach (ContactPoint cp in collisionInfo.contacts) {
                    if (cp.thisCollider.CompareTag ("AIRPLANECOLLIDER")) {
                        if (cp.otherCollider.GetComponent<Rigidbody> () != null) {
                            // Bodies of 50 kg or less make no spark; colliders without a Rigidbody
                            // always do.
                            if (cp.otherCollider.GetComponent<Rigidbody> ().mass > 50) {
                                bool isInTheAir = !wheelsManager.anyHitsGround ();
                                // On the ground a spark counts as airborne only above 80 km/h.
                                isInTheAir = !isInTheAir ? IAS > 80 : isInTheAir;
                                destroyAircraft.updateSparkePosition (ctdPontos, cp.point, isInTheAir);
                            }
                        } else {
                            bool isInTheAir = !wheelsManager.anyHitsGround ();
                            isInTheAir = !isInTheAir ? IAS > 80 : isInTheAir;
                            destroyAircraft.updateSparkePosition (ctdPontos, cp.point, isInTheAir);
                        }
                    } else if (cp.otherCollider.CompareTag ("AIRPLANECOLLIDER")) {
                        if (cp.thisCollider.GetComponent<Rigidbody> () != null) {
                            if (cp.thisCollider.GetComponent<Rigidbody> ().mass > 50) {
                                bool isInTheAir = !wheelsManager.anyHitsGround ();
                                isInTheAir = !isInTheAir ? IAS > 80 : isInTheAir;
                                destroyAircraft.updateSparkePosition (ctdPontos, cp.point, isInTheAir);
                            }
                        } else {
                            bool isInTheAir = !wheelsManager.anyHitsGround ();
                            isInTheAir = !isInTheAir ? IAS > 80 : isInTheAir;
                            destroyAircraft.updateSparkePosition (ctdPontos, cp.point, isInTheAir);
                        }
                    }
                    ctdPontos++;
                }
            }
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.RemoteControl)
        {
            // magnitudeColisao starts at 0, so the first contact at any speed breaks a part; after
            // that a relative speed above 1 m/s is needed.
            if (coll.relativeVelocity.magnitude > magnitudeColisao)
            {
                foreach (var item in coll.contacts)
                {
                    string tags = item.thisCollider.name + " " + item.otherCollider.name;
                    // Contacts where either collider name contains "Wheel" break nothing.
                    if (tags.IndexOf("Wheel") < 0)
                    {
                        rcDestroyManager.destruirPeca(item.thisCollider.name);
                        // The integer overload excludes the maximum, so this picks 0, 1 or 2.
                        switch (UnityEngine.Random.Range(0, 3))
                        {
                            case 0:
                                if (!planeSoundControl.rcCrash1.isPlaying)
                                    planeSoundControl.rcCrash1.Play();
                                break;
                                case 1:
                                if (!planeSoundControl.rcCrash2.isPlaying)
                                    planeSoundControl.rcCrash2.Play();
                                break;
                                case 2:
                                if (!planeSoundControl.rcCrash3.isPlaying)
                                    planeSoundControl.rcCrash3.Play();
                                break;
                        }
                        magnitudeColisao = 1;
                    }
                 }
            }
        }
    }
}
