/*
 * Steers a physics police car toward the player and avoids obstacles with raycasts. When the car
 * is close and side-on to the player, or has stalled, it parks and pulls two pooled cops out
 * through door coroutines that give them cover positions. Update runs ChasePlayer while onChase is
 * set; ChasePlayer first refreshes the ground data and the stall check, and SpawnCops ends the
 * chase by parking the car or marking it dead. Static lists let other code switch the state of
 * every registered car and track cars spawned on demand, and OnEnable and OnDisable keep
 * NotorietyManager.ActivePoliceCars in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AIPoliceCar : MonoBehaviour
{
    //Steering
    [Header("Steering")]
    public float steeringPower = 1f;
    public float maxSpeed = 20f;
    public float acceleration = 5f;
    public float currentSpeed;

    //Collision Handling
    [Header("Collision Detection")]
    public float minDelta;
    public float checkInterval;
    private float lifeElapsed;
    private float minLife = 5f;
    private float velCheckInterval = 0.3f;
    private float velCheckElapsed;
    private Vector3 lastPosition;
    private AIStateMachine aiStates;

    //Cached components
    private Transform transform;
    private Rigidbody rigidbody;

    //Ground detection
    private Vector3 groundNormal;
    private bool isGrounded;
    private LayerMask GroundLayer = (int)LayerMasks.Ground;
    private bool onChase;

    [Header("Reference Transforms")]
    public Transform LeftDoor;
    public Transform RightDoor;
    public Animation LeftDoorAnimation;
    public Animation RightDoorAnimation;
    private CoverSurface coverSurface;

    public PoliceEffects policeEffects;
    public TrafficSystemCar trCar;
    private bool isForcedSpawned;
    private WaitForSeconds wait = new WaitForSeconds(0.7f);
    /// <summary>
    /// Filled in Awake with each car's AIStateMachine and read by NotifyPoliceCars and
    /// PacifyPoliceCars.
    /// </summary>
    public static List<AIStateMachine> PoliceCarStMachines = new List<AIStateMachine>();

    //Avoid glitches with multiple collisions
    private Vector3 velocityCache;
    /// <summary>
    /// Shared timer: counts seconds spent within 30 of the player while grounded, and seconds spent
    /// upside down while not grounded.
    /// </summary>
    private float nearElapsed;
    private int cacheIndex;
    /// <summary>
    /// Ring of the last five velocity-change samples, written at cacheIndex by CheckCollisionState.
    /// </summary>
    private float[] deltaCache = { 10f, 10f, 10f, 10f, 10f };

    //Avoid multiple Cops in the same Cover Position
    private int coverP1 = -1;
    private float turnCache = 1f;

    public static void NotifyPoliceCars()
    {
        for (int i = 0; i < PoliceCarStMachines.Count; i++)
        {
            // Only active cars that are not parked switch state.
            if (PoliceCarStMachines[i].isActiveAndEnabled && PoliceCarStMachines[i].GetComponent<TrafficSystemCar>().Parked == false)
                PoliceCarStMachines[i].ChangeState((int)PoliceCarStates.Aggressive);
        }
    }

    public static void PacifyPoliceCars()
    {
        for (int i = 0; i < PoliceCarStMachines.Count; i++)
        {
            if (PoliceCarStMachines[i].isActiveAndEnabled && PoliceCarStMachines[i].GetComponent<TrafficSystemCar>().Parked == false)
                PoliceCarStMachines[i].ChangeState(2);
        }
    }

    IEnumerator ExitPoliceCarByLeftDoor()
    {
        LeftDoorAnimation.Play();
        // Waits 0.7 s for the door animation before placing the cop.
        yield return wait;

        // Refreshes which cover positions see the target; the right-door coroutine reads these
        // results without refreshing them.
        coverSurface.EvaluateMovablePositions();
        Cop1.GetComponent<PoliceBehaviour>().IsForcedSpawned = true;
        Cop1.transform.position = LeftDoor.position;
        coverP1 = -1;
        // Takes the first position with a visible target; if none qualifies, the cop keeps its
        // current state and coverP1 stays -1.
        if (coverSurface.AvailableShootingSpots > 0)
            for (int i = 0; i < coverSurface.positions.Length; i++)
            {
                if (coverSurface.positions[i].isTargetVisible)
                {
                    Cop1.GetComponent<AIStateMachine>().ChangeState((int)PoliceBehaviourStates.VehicleCop);
                    Cop1.GetComponent<VehicleCop>().coverSurf = coverSurface;
                    Cop1.GetComponent<VehicleCop>().posIndex = i;
                    coverP1 = i;
                    break;
                }
            }
    }

    IEnumerator ExitPoliceCarByRightDoor()
    {
        RightDoorAnimation.Play();
        yield return wait;
        Cop2.GetComponent<PoliceBehaviour>().IsForcedSpawned = true;
        Cop2.transform.position = RightDoor.position;
        if (coverSurface.AvailableShootingSpots > 0)
            for (int i = 0; i < coverSurface.positions.Length; i++)
            {
                // Skips coverP1, so the two cops do not take the same index once the left door has
                // chosen one.
                if (coverSurface.positions[i].isTargetVisible && i != coverP1)
                {
                    Cop2.GetComponent<AIStateMachine>().ChangeState((int)PoliceBehaviourStates.VehicleCop);
                    Cop2.GetComponent<VehicleCop>().coverSurf = coverSurface;
                    Cop2.GetComponent<VehicleCop>().posIndex = i;
                    break;
                }
            }
    }

    public bool IsForcedSpawned
    {
        get
        {
            return isForcedSpawned;
        }
        set
        {
            isForcedSpawned = value;
            // List.Add does not check for duplicates, so each true assignment adds an entry and
            // each false assignment removes only one.
            if (value)
            {
                trCar.RandomizeColor();
                ForcedSpawnedCopCars.Add(this);
            }
            else
            {
                ForcedSpawnedCopCars.Remove(this);
            }
        }
    }

    public static List<AIPoliceCar> ForcedSpawnedCopCars = new List<AIPoliceCar>();

    public void Despawn()
    {
        trCar.OnRenew();
        IsForcedSpawned = false;
        gameObject.SetActive(false);
    }


    private void Awake()
    {
        // Registered once per Awake and not removed in this class, so pooled cars stay in the list
        // while inactive; the static loops skip them through isActiveAndEnabled.
        PoliceCarStMachines.Add(GetComponent<AIStateMachine>());
        coverSurface = GetComponentInChildren<CoverSurface>();
        aiStates = GetComponent<AIStateMachine>();
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        onChase = true;
        NotorietyManager.ActivePoliceCars++;
        rigidbody.isKinematic = false;
        rigidbody.constraints = RigidbodyConstraints.None;
        lifeElapsed = 0f;
        velCheckElapsed = 0f;
        cacheIndex = 0;
        // The ring is zeroed here, but the averaged check only starts after minLife, by which time
        // about 16 samples at 0.3 s have overwritten it several times.
        deltaCache[0] = 0;
        deltaCache[1] = 0;
        deltaCache[2] = 0;
        deltaCache[3] = 0;
        deltaCache[4] = 0;
        // Random.Range(-1, 1) on ints yields -1 or 0, and Mathf.Sign(0) is 1, so turnSide is -1 or
        // 1.
        turnSide = Mathf.Sign(Random.Range(-1, 1));
        policeEffects.enabled = true;
        Cop1 = null;
        Cop2 = null;
        coverP1 = -1;
    }

    private void OnDisable()
    {
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        NotorietyManager.ActivePoliceCars--;
        rigidbody.isKinematic = true;
    }

    private void Update()
    {
        if (!trCar.isDestroyed)
        {
            if (onChase)
                ChasePlayer();
            else
                StopVehicle();
        }
    }

    void StopVehicle()
    {
        Vector3 currentPos = transform.position;
        Vector3 targetPos = ThirdPersonPlayerController.PlayerTransform.position;
        Vector3 direction = targetPos - currentPos;

        // Projecting onto the ground plane keeps the look rotation level with the surface, for
        // example on a slope.
        direction = Vector3.ProjectOnPlane(direction, groundNormal);
        direction.Normalize();


        Quaternion desiredRot = Quaternion.LookRotation(direction);
        Quaternion currentRot = transform.rotation;

        Vector3 forwardDir = currentRot * Vector3.forward;
        float dot = Vector3.Dot(direction, forwardDir);

        // dot is 1 with the player straight ahead, 0 to the side and -1 behind, so the target
        // speed runs from maxSpeed forward to maxSpeed in reverse.
        currentSpeed = Mathf.Lerp(currentSpeed, maxSpeed * dot, acceleration * Time.deltaTime);
        dot = Mathf.Abs(dot);
        // When side-on within |dot| <= 0.1 the car tries to deploy cops; it returns here even if
        // SpawnCops fails, so no steering is applied on that frame.
        if (dot <= 0.1f)
        {

            //Hora de parar e se por de frente pro player
            if (SpawnCops())
            {
                rigidbody.velocity = Vector3.zero;
                rigidbody.drag = 10;
                coverSurface.isMoving = false;
                aiStates.ChangeState((int)PoliceCarStates.Parked);
            }
            return;
        }
        else if (dot > 0.7f)
        {
            onChase = true;
        }
        transform.rotation = Quaternion.Lerp(currentRot, desiredRot, steeringPower * Time.deltaTime);
        rigidbody.velocity = transform.forward * currentSpeed;
    }

    private void ChasePlayer()
    {

        // Both run before steering, so groundNormal and isGrounded are current and the stall check
        // counts the time of every frame.
        CheckGroundStatus();
        CheckCollisionState();

        if (isGrounded)
        {

            Vector3 currentPos = transform.position;
            Vector3 targetPos = ThirdPersonPlayerController.PlayerTransform.position;
            Vector3 direction = targetPos - currentPos;

            direction = Vector3.ProjectOnPlane(direction, groundNormal);
            direction.Normalize();


            Quaternion desiredRot = Quaternion.LookRotation(direction);
            Quaternion currentRot = transform.rotation;

            Vector3 forwardDir = currentRot * Vector3.forward;
            float dot = Vector3.Dot(direction, forwardDir);

            // With maxSpeed 20 and dot -0.5, currentSpeed is pulled toward -10, so the car backs
            // up while the player is behind it.
            currentSpeed = Mathf.Lerp(currentSpeed, maxSpeed * dot, acceleration * Time.deltaTime);


            trCar.RotatePoliceWheels(currentSpeed, targetPos);

            float distToPlayer = MathfUtils.ChebyshevDistance(currentPos, targetPos);
            if (distToPlayer < 30f)
            {
                nearElapsed += Time.deltaTime;
            }
            else
            {
                nearElapsed = 0f;
            }
            // Parking requires more than one unbroken second within 30 and the player almost
            // exactly to the side.
            if (nearElapsed > 1f && Mathf.Abs(dot) < 0.1f)
            {
                //Hora de parar e se por de frente pro player
                if (SpawnCops())
                {
                    rigidbody.velocity = Vector3.zero;
                    rigidbody.drag = 10;
                    coverSurface.isMoving = false;
                    aiStates.ChangeState((int)PoliceCarStates.Parked);
                }

            }
            else
            {


                Ray ray = new Ray();
                ray.origin = transform.position + transform.up * 0.5f;
                ray.direction = transform.forward;
                RaycastHit hit;
                // Probes 5 units ahead from half a unit above the pivot; on a hit it tries a
                // 45-degree turn about the ground normal and checks 8 units along it.
                if (Physics.Raycast(ray, out hit, 5f, 0b1100000000))
                {
                    ray.direction = Quaternion.AngleAxis(turnCache * turnSide * 45, groundNormal) * ray.direction;
                    if (!Physics.Raycast(ray, 8f, 0b1100000000))
                    {
                        desiredRot *= Quaternion.AngleAxis(turnCache * turnSide * 45, groundNormal);
                    }
                    else
                    {
                        // The ray is turned 90 degrees back from the first probe, to the mirrored
                        // side; if that side is blocked too, the method returns and sets neither
                        // rotation nor velocity on this frame.
                        ray.direction = Quaternion.AngleAxis(turnCache * -turnSide * 90f, groundNormal) * ray.direction;
                        if (!Physics.Raycast(ray, 8f, 0b1100000000))
                        {
                            turnCache *= -1f;
                            desiredRot *= Quaternion.AngleAxis(turnCache * -turnSide * 45, groundNormal);
                        }
                        else
                        {

                            return;
                        }
                    }
                }


                // With the player nearly dead ahead or behind and within 30, the aim is offset by
                // 45 degrees so the car heads beside the player rather than straight at them.
                if (Mathf.Abs(dot) > 0.9f && distToPlayer < 30f)
                {
                    //Mira Desviando do Player
                    desiredRot *= Quaternion.AngleAxis(turnSide * 45 * Mathf.Sign(dot), groundNormal);
                }


                transform.rotation = Quaternion.Lerp(currentRot, desiredRot, steeringPower * Time.deltaTime);
                rigidbody.velocity = transform.forward * currentSpeed;
            }

        }
        else
        {
            // A negative dot means the car's up axis points below the horizon, that is, the car is
            // upside down.
            float dot2 = Vector3.Dot(transform.up, Vector3.up);
            if (dot2 < 0f)
            {
                nearElapsed += Time.deltaTime;

                if (nearElapsed > 5f) //Auto Destruicao (caso acima de 5 segundos de capotagem)
                {
                    StartCoroutine(SelfDestruct(new WaitForSeconds(1f)));
                }
            }
            else
            {
                nearElapsed = 0f;
            }
        }

    }

    void CheckCollisionState()
    {

        velCheckElapsed += Time.deltaTime;
        if (velCheckElapsed >= velCheckInterval)
        {
            // Each sample is the MathfUtils.ChebyshevDistance between the velocity 0.3 s ago and
            // the current velocity.
            deltaCache[cacheIndex] = MathfUtils.ChebyshevDistance(velocityCache, rigidbody.velocity);
            velocityCache = rigidbody.velocity;
            cacheIndex = (cacheIndex + 1) % 5;
            if (lifeElapsed >= minLife)
            {
                // Mean change over the five samples, about 1.5 s of history; below 1 the car is
                // treated as stalled.
                float delta = deltaCache[0] + deltaCache[1] + deltaCache[2] + deltaCache[3] + deltaCache[4];
                delta /= 5f;
                if (delta < 1f)
                {

                    //Ok, trava, procurar cobertura e se esconder ali
                    if (MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) < 30f)
                    {
                        if (SpawnCops())
                        {
                            rigidbody.velocity = Vector3.zero;
                            rigidbody.drag = 10;
                            coverSurface.isMoving = false;
                            aiStates.ChangeState((int)PoliceCarStates.Parked);
                        }
                        else
                        {
                            //Self Destroy
                            StartCoroutine(SelfDestruct(new WaitForSeconds(1f)));
                        }
                    }
                    else
                    {
                        //Self Destroy
                        StartCoroutine(SelfDestruct(new WaitForSeconds(1f)));
                    }

                }
            }
            else
            {
                // lifeElapsed only grows until it reaches minLife, so the averaged check is
                // skipped for the first 5 s after enabling.
                lifeElapsed += velCheckElapsed;
            }
            // Subtracting instead of zeroing keeps the overshoot, so sampling stays on a 0.3 s
            // grid.
            velCheckElapsed -= velCheckInterval;
        }
    }


    bool SpawnCops()
    {
        // A destroyed car cannot deploy cops: it is marked dead and this component is disabled,
        // which also stops Update.
        if (trCar.isDestroyed)
        {
            onChase = false;
            rigidbody.drag = 10f;
            aiStates.ChangeState((int)PoliceCarStates.Dead);
            enabled = false;

            return false;
        }
        // Parked is set and the driver hidden before the pool call, so both stay that way even
        // when the method returns false.
        trCar.Parked = true;
        if (trCar.DrivingChar != null)
        {
            trCar.DrivingChar.SetActive(false);

        }
        // Both cops come from the pool through ForceSpawnMethod; the right door opens only if a
        // second cop is available, and the return value depends on the first cop alone.
        Cop1 = PoolingManager.Instantiate(PooledObjectType.Cop, ForceSpawnMethod);
        if (Cop1 != null)
        {
            StartCoroutine(ExitPoliceCarByLeftDoor());
            Cop2 = PoolingManager.Instantiate(PooledObjectType.Cop, ForceSpawnMethod);
            if (Cop2 != null)
            {
                StartCoroutine(ExitPoliceCarByRightDoor());
            }

            return true;
        }
        return false;
    }


    /// <summary>
    /// Check passed to PoolingManager.Instantiate: it returns true only for an object whose
    /// HealthHandler reports not alive, and false when there is no HealthHandler.
    /// </summary>
    public bool ForceSpawnMethod(GameObject g)
    {
        HealthHandler health = g.GetComponent<HealthHandler>();
        if (health != null) return !health.IsAlive;
        return false;
    }
    private void CheckGroundStatus()
    {
        // Casts from one unit above the pivot along the car's own down axis for 1.1 units, so
        // ground counts only within 0.1 below the pivot; the hit normal feeds the slope projection
        // used for steering.
        if (Physics.Raycast(transform.position + transform.up, -transform.up, out hit, 1.1f, GroundLayer))
        {
            isGrounded = true;
            groundNormal = hit.normal;
        }
        else
            isGrounded = false;
    }
    RaycastHit hit;
    GameObject Cop1;
    GameObject Cop2;

    float turnSide = 1f;
    private IEnumerator SelfDestruct(WaitForSeconds delay)
    {
        yield return delay;
        aiStates.ChangeState((int)PoliceCarStates.Dead);

    }
}
