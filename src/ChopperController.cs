/*
 * Simulates a helicopter rigidbody. Update smooths the throttle read from TGAircraftFacade into
 * motorInput and eases PropellerRPM toward the target PropellerRPMNext. FixedUpdate then runs
 * grounding, lift, attitude rotation and a pitch-based downward force, in that order. Stick inputs
 * are read every physics step, summed with the hurricane, trim and fuel-balance offsets, clamped
 * to [-1, 1] and applied directly as a rotation through MoveRotation rather than as torque. Engine
 * start has two stages: StartEngine holds the rotor at a fraction of idle, and after
 * engineBootTime plus half a second engineStatus(true) lets the throttle drive the RPM. While the
 * engine runs, a repeating timer places and tunes a ground smoke particle under the aircraft.
 */
using UnityEngine;
using System.Collections;

public class ChopperController : MonoBehaviour
{
    [HideInInspector]
    public float motorInput;
    [HideInInspector]
    public float rollInput;
    [HideInInspector]
    public float yawInput;
    [HideInInspector]
    public float pitchInput;
    [HideInInspector]
    public float pitchRate;
    public float HelicopterSpeed;
    public float altitudeSpeed;
    private float fallG;
    public bool engineRunning;
    private Transform COM;
    public float altitude;
    public float airSpeed;
    public float gyro;
    [HideInInspector]
    public float PropellerRPM;
    [HideInInspector]
    public float PropellerRPMNext;
    [HideInInspector]
    public float PropellerRPMIdle;
    /// <summary>
    /// Downward force per degree of pitch in OtherPhysics; for example, 10 degrees of pitch gives
    /// 5000.
    /// </summary>
    float StallMultiplier = 500;
    /// <summary>
    /// Local vertical speed at or above which Engine stops adding lift.
    /// </summary>
    float MaxRaisingSpeed = 20;
    public float MaxYawSpeed = 1;
    public float deaccelerationYawSpeed = 500000;
    public float engineBootTime = 2;
    public float maxRPM;
    public GameObject GroundSmoke;
    public float motorInputNext;
    public float rotationZ;
    [HideInInspector]    
    public float yawHurricane;
    [HideInInspector]
    public float yawRudderTrim;
    [HideInInspector]
    public float yawFuelBalance;
    /// <summary>
    /// Combines layers 12, 8 and 0 for the ground raycast in SmokeInstantiating.
    /// </summary>
    LayerMask GroundLayer = 1 << 12 | 1 << 8 | 1;
    /// <summary>
    /// Per-axis Euler contributions from roll, pitch and yaw; they are rebuilt every physics step
    /// and summed into one rotation.
    /// </summary>
    private Vector3 f;
    private Vector3 r;
    private Vector3 u;

    [HideInInspector]
    public Rigidbody myBody;
    [HideInInspector]
    private bool propellerIdle;
    private bool TurningOff;
    private ParticleSystem groundSmokeParticle;
    private bool isBlimp = false;
    private bool IsGrounded = false;

    float minSound = 0.05f;
    private RaycastHit hit;
    private Vector3 positionToRaycast;
    /// <summary>
    /// Upper bound for Random.Range in SmokeInstantiating, so smoke is refreshed on about one tick
    /// in this many.
    /// </summary>
    private int frequency;
    public float altimeterValue;
    private Quaternion rot = Quaternion.identity;

    private void Start()
    {
        myBody = GetComponent<Rigidbody>();
        COM = GetComponentInChildren<TGCenterOfMass>().transform;
        // Quality levels 2 and 3 give 4 and all others give 2, so at those levels smoke is
        // refreshed on about a quarter of ticks instead of half.
        frequency = QualitySettings.GetQualityLevel() == 3 || QualitySettings.GetQualityLevel() == 2 ? 4 : 2;
        PropellerRPM = 0;
        PropellerRPMIdle = 60;
        PropellerRPMNext = PropellerRPMIdle * 0.05f;
        isBlimp = GetComponent<TGBlimp>() != null;
        // The center-of-mass marker's local position is scaled axis by axis by this transform's
        // local scale; for example, a marker at (0, 1, 0) with scale 2 gives (0, 2, 0).
        myBody.centerOfMass = new Vector3(COM.localPosition.x * transform.localScale.x, COM.localPosition.y * transform.localScale.y, COM.localPosition.z * transform.localScale.z);
        StartEngine();
        InvokeRepeating("SmokeInstantiating", 0.05f, 0.05f);
    }

    /// <summary>
    /// Puts the rotor in a pre-start spin at 20% of idle (12 with the idle of 60). It schedules
    /// engineStatus(true) after engineBootTime + 0.5 s, and until then Update keeps forcing this
    /// target because propellerIdle is set.
    /// </summary>
    public void StartEngine() {
        propellerIdle = true;
        PropellerRPMNext = PropellerRPMIdle * 0.2f;
        Invoke("setEngineStatusToOn", engineBootTime + 0.5f);
    }
    private void setEngineStatusToOn() {
        engineStatus(true);
    }

    /// <summary>
    /// Switching on targets idle RPM and switching off targets -1; in both cases propellerIdle is
    /// cleared, which ends the pre-start hold.
    /// </summary>
    public void engineStatus(bool running)
    {
        engineRunning = running;        
        PropellerRPMNext = running ? PropellerRPMIdle : -1;
        propellerIdle = false;
    }

    public void Update()
    {
        motorInputNext = Mathf.Clamp(TGAircraftFacade.getThrottle(), 0, 1);
        // Squared speed divided by 9; for example, 30 units/s gives 100.
        HelicopterSpeed = myBody.velocity.sqrMagnitude / 9.0f;

        // The step size is 0.005 when the throttle rises and 0.1 when it falls, so spooling up is
        // twenty times slower than cutting back.
        float th = motorInputNext > motorInput ? 0.005f : 0.1f;

        // motorInput follows the command only once the rotor has reached idle RPM; below that it
        // is held at 0, so no lift is produced.
        if (PropellerRPM >= PropellerRPMIdle)
        {
            // Gaps larger than twice the step move by th*deltaTime*10 per frame (rising at 60 fps,
            // about 0.00083 per frame); smaller gaps snap straight to the command.
            if (Mathf.Abs(motorInput - motorInputNext) > th * 2)
            {
                float f = th * Time.deltaTime * 10;
                motorInput = Mathf.Clamp(motorInput < motorInputNext ? motorInput + f : motorInput - f, 0, 1);
            }
            else {
                motorInput = motorInputNext;
            }
        } else {
            motorInput = 0; 
        }

        if (engineRunning) {
            // The target is throttle × 100, floored at idle; for example, a throttle of 0.3 gives
            // 30, which is raised to 60.
            PropellerRPMNext = motorInput * 100;
            PropellerRPMNext = PropellerRPMNext < PropellerRPMIdle ? PropellerRPMIdle : PropellerRPMNext;
        }

        // A running engine uses a fixed rate of 0.1. A stopped engine spins down at a rate
        // proportional to its current RPM, floored at 0.01.
        float a = engineRunning ? 0.1f : (PropellerRPM / 100);

        a = a <= 0.01f ? 0.01f : a;
        // The floor is reached only with the engine off and RPM at or below 1. The target then
        // becomes -0.1, so the RPM settles just below zero.
        if (a == 0.01f) {
            PropellerRPMNext = -0.1f;
        }

        // The pre-start hold overrides every target chosen above.
        if (propellerIdle) {
            PropellerRPMNext = PropellerRPMIdle * 0.2f;
        }

        // The rate is scaled by 200*deltaTime. Rising adds the full amount and falling subtracts a
        // tenth of it; at 60 fps with the engine running, a is about 0.33, so climbing from 60 to
        // 100 takes about 120 frames.
        a = a * Time.deltaTime * 200;
        PropellerRPM = PropellerRPM < PropellerRPMNext ? PropellerRPM + a : PropellerRPM - (a / 10);
        // Within 2a of the target the RPM snaps to it, which stops it from stepping back and forth
        // across the target.
        PropellerRPM = Mathf.Abs(PropellerRPM - PropellerRPMNext) < a*2 ? PropellerRPMNext : PropellerRPM;
    }

    /// <summary>
    /// CheckGrounded runs first so that Engine sees this step's IsGrounded when it zeroes inputs on
    /// the ground.
    /// </summary>
    public void FixedUpdate()
    {
        CheckGrounded();
        Engine();
        Propellers();
        OtherPhysics();
    }

    private void CheckGrounded() {
        // IsGrounded keeps its previous value when there is no aircraft or wheels manager.
        if (TGAircraft.aircraft != null)
        {
            if (TGAircraft.aircraft.wheelsManager != null)
            {
                if (TGAircraft.aircraft.wheelsManager.isGroundedTwoWheelsOrMore())
                {
                    IsGrounded = true;
                    // With two or more wheels down, horizontal world velocity is halved every
                    // physics step, so ground sliding dies out within a few steps.
                    TGAircraftFacade.aircraftRigidBody.velocity = new Vector3(TGAircraftFacade.aircraftRigidBody.velocity.x / 2, TGAircraftFacade.aircraftRigidBody.velocity.y, TGAircraftFacade.aircraftRigidBody.velocity.z / 2);
                }
                else
                {
                    IsGrounded = false;
                }
            }
        }
    }

    private void Engine()
    {
        // Climb speed is measured along the body's own up axis, not the world up axis.
        altitudeSpeed = transform.InverseTransformDirection(myBody.velocity).y;
        
        rollInput = -TGAircraftFacade.getAileronInput();
        pitchInput = -TGAircraftFacade.getElevatorInput();        
        yawInput = TGAircraftFacade.getRudderInput();
        
        if (engineRunning)
        {
            if (motorInput != 0 && altitudeSpeed < MaxRaisingSpeed)
            {
                // Lift acts along local up, scaled by MaxEnginePower and motorInput, and
                // multiplied by 8 when the commanded throttle is 0.7 or more.
                myBody.AddRelativeForce(Vector3.up * (TGAircraft.aircraft.MaxEnginePower * motorInput * (motorInputNext >= 0.7f ? 8 : 1)));
            }
        } else {
            // With the engine off, only pilot input is cleared; the offsets added below still
            // rotate the body.
            rollInput = 0;
            pitchInput = 0;
            yawInput = 0;
        }

        float localY = transform.localEulerAngles.z;
        // Bank is the local Z angle, read as its distance from zero either way. Beyond 2.5
        // degrees, pilot yaw is halved and a counter-yaw is added: 30 degrees gives 30/180 × -1 ×
        // 3 = -0.5, and 330 degrees gives +0.5.
        if (Mathf.Abs(localY >= 180 ? 360-localY : localY) > 2.5f) {
            float signal = localY >= 0 && localY < 180 ? -1 : 1;
            localY = localY >= 0 && localY < 180 ? localY / 180 : (360-localY) / 180;
            yawInput = yawInput / 2;
            float amount = 1 * localY * signal * 3;
            yawInput += amount;
        }

        // Each offset is added equally to roll and yaw.
        rollInput += yawHurricane;
        yawInput += yawHurricane;

        rollInput += yawRudderTrim;
        yawInput += yawRudderTrim;

        rollInput += yawFuelBalance;
        yawInput += yawFuelBalance;

        // On the ground, every input, including the offsets, is cleared.
        if (IsGrounded) {
            rollInput = 0;
            pitchInput = 0;
            yawInput = 0;
        }


        if (TurningOff)
            return;        

        // All three inputs are clamped to [-1, 1] before they become degrees.
        yawInput = yawInput > 1 ? 1 : yawInput < -1 ? -1 : yawInput;
        rollInput = rollInput > 1 ? 1 : rollInput < -1 ? -1 : rollInput;
        pitchInput = pitchInput > 1 ? 1 : pitchInput < -1 ? -1 : pitchInput;
        if(isBlimp)
            pitchInput = pitchInput / 10;

        float x = transform.forward.z >= 0 ? 1 : -1;
        float y = transform.forward.z >= 0 ? 1 : 1;
        x = y;
        // f reduces to (0, 0, roll), r to (pitch, 0, 0) and u to (0, yaw × transform.up.y, 0), so
        // each physics step rotates by at most 1 degree per axis, and yaw weakens as the body
        // tilts.
        f = new Vector3(Vector3.forward.x * (transform.forward * -rollInput).x, Vector3.forward.y * (transform.forward * -rollInput).y, y * rollInput* y);
        r = new Vector3(x * pitchInput * x, Vector3.right.y * (transform.right * (pitchInput)).y, Vector3.right.z * (transform.right * (pitchInput)).z);
        u = new Vector3(Vector3.up.x * (transform.up * (yawInput)).x, Vector3.up.y * (transform.up * (yawInput)).y, Vector3.up.z * (transform.up * (yawInput)).z);

        // Post-multiplying applies the Euler step about the body's local axes.
        myBody.MoveRotation(myBody.rotation * Quaternion.Euler(f + r + u));
    }

    public void engineStarterPressed(bool pressed)
    {
        // Held down, minSound rises by 0.001 per call up to 0.12; released, it drops by 0.001 per
        // call while above 0.05 and otherwise stays at 0.05.
        if (!pressed)
        {
            minSound = minSound > 0.05f ? minSound -= 0.001f : 0.05f;
        }
        else {
            minSound += 0.001f;
            minSound = minSound > 0.12f ? 0.12f : minSound;
        }
    }

    private void Propellers()
    {
    }

    private void OtherPhysics()
    {
        // Maps the local X angle from 0–360 to a signed range; for example, 350 becomes -10.
        if (transform.localEulerAngles.x < 180)
        {
            pitchRate = transform.localEulerAngles.x;
        }
        else
        {
            pitchRate = transform.localEulerAngles.x - 360;
        }

        // Any pitch, nose up or down, adds world-down force; 10 degrees gives 5000.
        fallG = Mathf.Abs(pitchRate) * StallMultiplier;
        myBody.AddForce(-Vector3.up * fallG);  // simulates stall.
    }

    void SmokeInstantiating()
    {
        if (!engineRunning) {
            return;
        }
        rot.eulerAngles = new Vector3(0,Random.Range(0, 355.5f),0);
        positionToRaycast = transform.position;
        // The ray starts 0.1 above the pivot, runs along the body's down axis and reaches at most
        // 10 units.
        positionToRaycast.y += 0.1f;
        if (Physics.Raycast(positionToRaycast, transform.TransformDirection(-Vector3.up), out hit, 10, GroundLayer))
        {
            if (GroundSmoke != null)
            {
                if (Random.Range(0, frequency) == 0)
                {
                    // Throttle is floored at 0.1. At a throttle of 0.5, emission is 10–20 and
                    // start size is 1.5 or 2, because the integer Random.Range(3, 5) returns 3 or
                    // 4.
                    float factor = motorInput <= 0.1f ? 0.1f : motorInput;
                    float minEmission = 20 * factor;
                    float maxEmission = 40 * factor;
                    // Only one smoke object is created; it is reused and moved to each new hit
                    // point.
                    if (groundSmokeParticle == null) {
                        GameObject clone = Instantiate(GroundSmoke, hit.point, GroundSmoke.transform.rotation);
                        groundSmokeParticle = clone.GetComponent<ParticleSystem>();                        
                    }
                    if (!groundSmokeParticle.isPlaying) {
                        groundSmokeParticle.Play();                        
                    }                    
                    // Start speed is (20 - height)/2, so smoke 4 units below gives 8 and smoke is
                    // faster closer to the ground.
                    float j = 20 - Vector3.Distance(positionToRaycast, hit.point);
                    var smokeMain = groundSmokeParticle.main;
                    smokeMain.startSize = factor * Random.Range(3, 5);
                    smokeMain.startSpeed = j / 2;
                    groundSmokeParticle.SetEmissionRate(Random.Range(minEmission, maxEmission));
                    groundSmokeParticle.gameObject.transform.position = hit.point;
                }
            }
        }
        else {
            // With no ground within 10 units, the smoke is stopped but kept for reuse.
            if (groundSmokeParticle != null && groundSmokeParticle.isPlaying) {                
                groundSmokeParticle.Stop();
            }
        }
    }

    /// <summary>
    /// Stops all linear and angular motion once.
    /// </summary>
    public void breakAircraft() {
        myBody.velocity = Vector3.zero;
        myBody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// The coroutine zeroes velocities every 0.05 s and restarts itself, so the body is held still
    /// while the object stays active.
    /// </summary>
    public void stopafterland()
    {
        StartCoroutine(stopupdate());
    }

    private void OnDestroy()
    {
        // The smoke object is instantiated unparented, so it is destroyed explicitly along with
        // this component.
        if (groundSmokeParticle != null) {
            Destroy(groundSmokeParticle.gameObject);
        }
    }

    private IEnumerator stopupdate() {
        myBody.velocity = Vector3.zero;
        myBody.angularVelocity = Vector3.zero;
        yield return new WaitForSeconds(0.05f);
        StartCoroutine(stopupdate());
    }
}
