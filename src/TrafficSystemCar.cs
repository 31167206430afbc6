/*
 * Drives a pooled AI traffic car along the waypoint graph in PathFinder.path. Each frame Update
 * runs CarBehavior, which raycasts for ground, steers and moves the car toward a target point,
 * and, once the car is close, asks SetTarget for the next waypoint or bezier point; ChangeLane
 * turns a signed lane number into a sideways offset. A once-a-second counter, a short sensor probe
 * and LaneChangeHandler drive random lane changes. Collision reports, red lights and a stuck
 * detector adjust speed. Inicializar readies the car for use and Desativar sends it to the pool,
 * while OnDeath breaks the wheels off as physics bodies and OnRenew puts them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrafficSystemCar : MonoBehaviour
{
    #region Variables

    //General Vars
    public Rigidbody myBody;
    /// <summary>
    /// Waypoint currently driven toward; its lanes, bezier flag, next/left/right indices, speed and
    /// redLight steer most decisions below.
    /// </summary>
    public WaypointListItem targetWaypoint;
    /// <summary>
    /// Waypoint just left; its NumberOfCars is decremented on leaving, and ChangeLane reads it to
    /// build lastTarget during a lane change.
    /// </summary>
    WaypointListItem lastWaypoint;
    /// <summary>
    /// Path-space point the car heads for; MoveCar subtracts PathFinder.Gameoffset each frame to
    /// get correctedTarget in scene space.
    /// </summary>
    Vector3 target;
    Vector3 correctedTarget;
    public bool alive;
    public bool collided;
    bool nextCalculated;
    /// <summary>
    /// Squared distance to correctedTarget, refreshed in CheckDistance, so thresholds are squares:
    /// 25 is 5 units, 225 is 15, 400 is 20.
    /// </summary>
    float distance;
    /// <summary>
    /// Angle in degrees (0 to 180) between the car's forward and its heading target; used for speed
    /// scaling and wheel steering.
    /// </summary>
    float angleToTarget;
    public float carSpeed;
    public float carSpeedMax;
    
    Transform[] wheelMeshes;
    Transform[] wheelMeshesChildsZero;
    bool grounded;
    /// <summary>
    /// Base turn rate; MoveCar adds a speed term clamped to 1..3, so the slerp factor is 5 to 7
    /// times deltaTime.
    /// </summary>
    float rotationSpeed = 4;
    float speedLerpTime = 1;
    bool stopCar;

    // Lane change vars
    int lane;
    /// <summary>
    /// Signed sideways offset along the waypoint's right vector, computed in ChangeLane from lane
    /// and laneDistance.
    /// </summary>
    float lanePosition;
    /// <summary>
    /// When true, ChangeLane keeps the current lane and lanePosition instead of choosing and
    /// recomputing them for the new waypoint.
    /// </summary>
    bool sameConfig;
    public bool inicializado;
    /// <summary>
    /// Index of the next bezier point to use on a bezier waypoint; reset to 0 whenever SetTarget
    /// moves to a new waypoint.
    /// </summary>
    public int bezierIndex;
    Vector3 lastTarget;
    Vector3 correctedLastTarget;
    /// <summary>
    /// Length between the new-lane points at the last and target waypoints; divisor of the
    /// look-ahead fraction in LaneChangeHandler.
    /// </summary>
    float totalDistance;
    float maneuverAngle;
    /// <summary>
    /// Grows by carSpeed/3.6 per IncreaseChangeCounter call; once past 150 a lane change may be
    /// tried and it resets to 0.
    /// </summary>
    float changeCounter;
    bool changingLane;
    [HideInInspector]
    public bool pathIsFree;
    int newLane;
    /// <summary>
    /// Look-ahead point on the new lane line that the car steers toward while changingLane is true.
    /// </summary>
    Vector3 tempTarget;
    GameObject laneChangeSensor;
    /// <summary>
    /// Absolute x-rotation difference between the target waypoint and its next one, clamped 0..20;
    /// at 20 the speed target drops by 40% (1 - 20/50 = 0.6).
    /// </summary>
    float angleeDif;

    //Random Color
    public VehicleColorPresets colorPresets;
    public SkinnedMeshRenderer carMeshRenderer;
    public SkinnedMeshRenderer opacityMeshRenderer;
    public Material renderMaterial;
    public Material destroyedMaterial;

    //Set Visibility
    public bool IsUsable;
    
    // Enter/exit
    public Transform PositionToPlaceHuman;
    public PedestrianController HumanInside;

    // Shadow
    public Transform Shadow;
    /// <summary>
    /// Shadow scale captured in Awake; CheckGround restores it when grounded and shrinks the shadow
    /// to zero otherwise.
    /// </summary>
    Vector3 ShadowScale;
    public bool Stealable { get => stealable; set => stealable = value; }

    //Parked
    public bool Parked;
    public Transform CenterOfMass;

    //Damage
    Rigidbody[] wheelRigidbodies;
    public bool isDestroyed;
    SphereCollider[] wheelColliders;
    Vector3[] wheelPositions;
    Quaternion[] wheelRotations;
    Transform wheelsParent;
    public bool stealable = true;
    public BoxCollider bodyCollider;
    AudioSource myAudio;

    public GameObject DrivingChar;
    /// <summary>
    /// Index into the driver color table and pedestrian prefab list; Inicializar sets 13 for
    /// police, 0 to 12 otherwise.
    /// </summary>
    public GTA2GameManager.DriverTypes myDriver;

    //Police
    public PoliceEffects policeEffects;
    public bool IsPolice;

    HealthHandler MyHealhHandler;

    /// <summary>
    /// Random body color given to the driver, reused on the pedestrian spawned in OnCarStealed.
    /// </summary>
    Color DriverRandomizedColor;

    #endregion Variables

    /// <summary>
    /// Contacts reported by child triggers; CheckStop stops the car if any entry is responsible,
    /// and RemoveFromCollisionList drops entries by name hash.
    /// </summary>
    public List<CarCollision> carCollisions = new List<CarCollision>();
    /// <summary>
    /// Per-car multiplier on forward travel, drawn in 0.8..1.2 for non-parked cars in Inicializar.
    /// </summary>
    float SpeedTier = 1;
    public string CarName = "DefaultCar";
    public float CarSizeZ = 4.4f;
    // call this method to change car color.
    LayerMask collisionLayers;
    public void RandomizeColor()
    {
        // Random.Range with int bounds excludes the upper bound, so any preset index can be drawn;
        // PresetColors needs at least one entry.
        colorPresets.SelectedColor = colorPresets.PresetColors[Random.Range(0, colorPresets.PresetColors.Length)];
        // Reading .material gives this renderer its own material instance, so the color change
        // affects only this car.
        carMeshRenderer.material.SetColor("_Color", colorPresets.SelectedColor);
    }

    /// <summary>
    /// Called each frame only while the target waypoint is straight (not bezier) and has more than
    /// one lane; idle mode may start a change, active mode ends it.
    /// </summary>
    void LaneChangeHandler()
    {
        if (!changingLane)
        {
            // Chance to change lanes                        
            if (changeCounter > 150)
            {
                // Only tries a change while more than 20 units (squared 400) from the target,
                // leaving room to complete the maneuver.
                if (distance > 400)
                {
                    // 50% chance per eligible check.
                    if (Random.Range(0, 100) < 50)
                    {
                        //Check if reached first line from center
                        if (Mathf.Abs(lane) == Mathf.CeilToInt(targetWaypoint.lanes / 2))
                        {
                            //Select lane
                            newLane = lane + (int)Mathf.Sign(lane) * -1;
                            // Even lane counts have no lane 0, so the step continues across: with
                            // 2 lanes, lane 1 gives 0 and then -1.
                            if ((targetWaypoint.lanes % 2 == 0) && (newLane == 0))
                            {
                                newLane = newLane + (-(int)Mathf.Sign(lane));
                            }
                        }
                        else
                        {
                            // Random.Range(-1, 2) yields -1, 0 or 1; the loop discards 0 so the
                            // car always moves one lane left or right.
                            int dir = 0;
                            while (dir == 0)
                            {
                                dir = Random.Range(-1, 2);
                            }
                            // Set next lane
                            newLane = lane + dir;
                        }

                        // The probe runs asynchronously; changingLane is only set if CheckSides
                        // finds the side free.
                        StartCoroutine(CheckSides());
                    }
                }
                // Reset whether or not a change was attempted, so another 150 must accumulate
                // before the next chance.
                changeCounter = 0;
            }
        }
        // if changing lane actually move to next lane
        else
        { 
            // Fraction (d - 5)/totalDistance, where d is the real distance, places tempTarget
            // about 5 units ahead on the new lane line; e.g. totalDistance 40, d 25 gives 0.5, the
            // midpoint, 20 units from the target. Lerp clamps the fraction to 0..1.
            tempTarget = Vector3.Lerp(correctedTarget, correctedLastTarget, (Mathf.Sqrt(distance) - 5)/totalDistance);
            // Once the heading to tempTarget is within 5 degrees of the new lane direction, the
            // car counts as settled and leaves lane-change mode.
            maneuverAngle = Vector3.Angle(tempTarget - myTransform.position, correctedTarget - correctedLastTarget);
            if(maneuverAngle < 5)
                changingLane = false;
        }
    }
    /// <summary>
    /// Places the lane-change sensor 0.7 forward and 1.3 to the side of the intended lane, leaves
    /// it on for 0.2 s, then commits the change if pathIsFree survived.
    /// </summary>
    IEnumerator CheckSides()
    {
        // sensors active
        pathIsFree = true;
        laneChangeSensor.transform.localPosition = new Vector3(0,0,0.7f);
        Vector3 triggerPosition = laneChangeSensor.transform.localPosition;
        // Mathf.Sign returns 1 for 0 or positive, so a higher newLane puts the sensor at +x, a
        // lower one at -x.
        triggerPosition.x = Mathf.Sign(newLane - lane)*1.3f;
        laneChangeSensor.transform.localPosition = triggerPosition;
        laneChangeSensor.SetActive(true);

        yield return new WaitForSeconds(0.2f);
        laneChangeSensor.SetActive(false);
        if (pathIsFree)
        {
            changingLane = true;
            // Clearing sameConfig makes ChangeLane recompute lanePosition; forceLane true makes it
            // adopt newLane instead of drawing a random lane.
            sameConfig=false;
            ChangeLane(true);
        }
    }
    /// <summary>
    /// Expects every child of Model/Car to be a wheel whose first child is the spinning mesh;
    /// arrays hold 6 for "truck" and 4 otherwise, so the child count must not exceed that. Also
    /// caches myTransform, which later methods rely on.
    /// </summary>
    void FindWheels()
    {
        myTransform = transform;
        if(CarName == "truck")
        {
            wheelMeshes = new Transform[6];
            wheelMeshesChildsZero = new Transform[6];
        }
        else
        {
            wheelMeshes = new Transform[4];
            wheelMeshesChildsZero = new Transform[4];
        }
        
        int wheelIndex = 0;
        foreach (Transform wheel in transform.Find("Model").Find("Car"))
        {
            wheelMeshes[wheelIndex] = wheel;
            wheelMeshesChildsZero[wheelIndex] = wheelMeshes[wheelIndex].GetChild(0);
            wheelIndex++;
        }
        // Kept so OnRenew can reparent wheels that OnDeath detached.
        wheelsParent = wheelMeshes[0].parent;
        wheelRigidbodies = new Rigidbody[wheelMeshes.Length];
        wheelColliders = new SphereCollider[wheelMeshes.Length];
        wheelPositions = new Vector3[wheelMeshes.Length];
        wheelRotations = new Quaternion[wheelMeshes.Length];

        // Snapshot of each wheel's local pose, restored by OnRenew after destruction.
        for (int i = 0; i < wheelMeshes.Length; i++)
        {
            wheelPositions[i] = wheelMeshes[i].localPosition;
            wheelRotations[i] = wheelMeshes[i].localRotation;
        }
    }

    // Send to pool
    public void GoToPool()
    {
        // Marks the car free for reuse, stops lane changes, cancels the InvokeRepeating started in
        // Inicializar and parks the car 500 units below the origin.
        IsUsable = true;
        changingLane = false;
        CancelInvoke();
        transform.position = new Vector3(0, -500, 0);
    } 

    // Update change lane counter
    void IncreaseChangeCounter()
    {
        // Runs once a second via InvokeRepeating from Inicializar.
        if (isDestroyed) return;

        // Counter only grows on straight multi-lane waypoints when not already changing; e.g.
        // carSpeed 18 adds 5 per call, so the count passes 150 after 31 calls.
        if (!targetWaypoint.bezier && targetWaypoint.lanes > 1 && !changingLane && inicializado)
            changeCounter += (carSpeed / 3.6f);
        

        // Chebyshev distance is the largest per-axis difference; wheel visuals update only within
        // 50 units, and the opacity renderer turns off beyond 22500.
        distanceFromCamera = MathfUtils.ChebyshevDistance(myTransform.position, GTA2GameManager.instance.MainCameraTransform.position);
        if (distanceFromCamera > 50)
        {
            updateWheelsVisual = false;
        }
        else
        { 
            updateWheelsVisual = true;
        }

        if(distanceFromCamera > 22500)
        {
            opacityMeshRenderer.enabled = false;
        }
        else
        {
            opacityMeshRenderer.enabled = true;
        }
    }   
    /// <summary>
    /// Once within 5 units (squared 25) of the target, advances to the next target; nextCalculated
    /// blocks a second advance while SetTarget is running.
    /// </summary>
    void CheckDistance()
    {
        // Calculate next bezier position over 25 units of distance ahead
        distance = (myTransform.position - correctedTarget).sqrMagnitude;
        if (distance < 25 && !nextCalculated)
        {
            nextCalculated = true;
            SetTarget();
            nextCalculated = false;
        }
    }

    /// <summary>
    /// Two stages: when the waypoint is straight or its bezier points are used up, pick and enter
    /// the next waypoint; then, on a bezier waypoint, emit its next bezier point as target.
    /// </summary>
    void SetTarget()
    {
        int PathId = -1;
        // Dead end with no exits: the car goes back to the pool unless parked.
        if((targetWaypoint.next == -1 && targetWaypoint.right == -1 && targetWaypoint.left == -1))
        {
            if (!Parked)
                Desativar();
            return;
        }

        if (!targetWaypoint.bezier || (targetWaypoint.bezier && bezierIndex >=  (targetWaypoint.positionsBezier.Length - 1)))
        {
            bezierIndex = 0;
            // This loop draws next, left or right until it gets an exit that exists. Left and
            // right are only allowed from the outermost lane on that side, on a single-lane road,
            // or when there is no straight exit. The early return above means at least one exit
            // exists.
            do
            {
                switch (Random.Range(0, 3))
                {
                    // next
                    case 0:
                        PathId = targetWaypoint.next;
                        break;
                    // left
                    case 1:
                        // Left is taken from the outermost negative lane (e.g. 3 lanes: lane -1),
                        // on single-lane roads, or when there is no straight exit; it sets lane to
                        // 1, so a lane draw in ChangeLane picks from the positive side.
                        if (lane == (-Mathf.CeilToInt(targetWaypoint.lanes / 2))
                        || targetWaypoint.lanes == 1
                        || ( (targetWaypoint.next == -1 && targetWaypoint.left != -1) ) )
                        {
                            PathId = targetWaypoint.left;
                            if (PathId != -1)
                            {
                                lane = 1;
                            }
                        }
                        break;
                    //right
                    case 2:
                        // Right mirrors left: outermost positive lane, single lane, or no straight
                        // exit; it sets lane to -1, so a lane draw picks from the negative side.
                        if (lane == Mathf.CeilToInt(targetWaypoint.lanes / 2)
                        || targetWaypoint.lanes == 1
                        || ( (targetWaypoint.next == -1 && targetWaypoint.right != -1) ) )
                        {
                            PathId = targetWaypoint.right;
                            if (PathId != -1)
                            {
                                lane = -1;
                            }
                        }
                        break;
                    default:
                        break;
                }
            } while (PathId == -1);

            // Check if the two lanes are identical
            if (targetWaypoint.lanes == PathFinder.path[PathId].lanes)
            {
                sameConfig = true;
            }
            // if only one way is free or they are entirely different
            if (targetWaypoint.lanes != PathFinder.path[PathId].lanes ||
                (targetWaypoint.next == -1 && targetWaypoint.right != -1 && targetWaypoint.left == -1) ||
                (targetWaypoint.next == -1 && targetWaypoint.right == -1 && targetWaypoint.left != -1) )
            {
                sameConfig = false;
            }

            // Register last waypoint
            lastWaypoint = targetWaypoint;
            // The car stops counting toward the waypoint it just left.
            lastWaypoint.NumberOfCars--;
            // set new waypoint
            targetWaypoint = PathFinder.path[PathId];
            
            
            // With no next waypoint, angleeDif keeps its previous value before the abs and clamp.
            if (targetWaypoint.next != -1)
            { 
                angleeDif = targetWaypoint.rotation.x - PathFinder.path[targetWaypoint.next].rotation.x;
            }
            angleeDif = Mathf.Abs(angleeDif);
            angleeDif = Mathf.Clamp(angleeDif, 0, 20);
            // Check if entering crossing, keep straight
            if (targetWaypoint.crossing)
            {
                // Crossing waypoints are passed through at once by advancing again, so ChangeLane
                // is not run for them.
                SetTarget();
                return;
            }

            ChangeLane(false);
        }

        // Bezier targets are offset sideways by lanePosition, perpendicular to the segment to the
        // following point; the last point is never used as a target because the index must stay
        // below Length - 1.
        if (targetWaypoint.bezier && bezierIndex < (targetWaypoint.positionsBezier.Length - 1))
        {
            Vector3 dir = -Vector3.Cross((targetWaypoint.positionsBezier[bezierIndex + 1] - targetWaypoint.positionsBezier[bezierIndex]).normalized, Vector3.up);
            target = targetWaypoint.positionsBezier[bezierIndex] + dir * lanePosition;
            bezierIndex++;
            nextCalculated = false;
        }
    }

    // This method calculates the lane position
    void ChangeLane(bool forceLane)
    {
        // calculate target lane position
        if (targetWaypoint.lanes == 1)
        {
            lane = 0;
            lanePosition = 0;
            target = targetWaypoint.position;
            return;
        }

        // if changing lanes force lane
        if (forceLane)
        {
            lane = newLane;
        }

        // Even num of lanes
        if (targetWaypoint.lanes % 2 == 0)
        {
            if (!sameConfig)
            {
                if (!forceLane) { 
                    // right side
                    if (lane > 0)
                    {
                        lane = 0;
                        while (lane == 0)
                        {
                            lane = Random.Range(0, (targetWaypoint.lanes / 2) + 1);
                        }
                    }
                    // left side
                    else if (lane < 0)
                    {
                        lane = 0;
                        while (lane == 0)
                        {
                            lane = Random.Range(-targetWaypoint.lanes / 2, 0);
                        }
                    }
                    // center
                    else
                    {
                        // From the center (lane 0) any nonzero lane in -lanes/2..lanes/2 may be
                        // drawn.
                        while (lane == 0)
                        {
                            lane = Random.Range(-targetWaypoint.lanes/2, (targetWaypoint.lanes / 2)+1);
                        }
                    }
                }
                // lanePosition = sign(signedLaneNumber) * (laneWidth*laneNumber - laneWidth/2)
                // lane = .... -2 -1 0 1 2... laneNumber = .. abs(-2) abs(-1) 0 abs(1) abs(2) ...
                // laneWidth = targetWaypoint.laneDistance
                lanePosition = Mathf.Sign(lane) * ((targetWaypoint.laneDistance * Mathf.Abs(lane)) - (targetWaypoint.laneDistance / 2f));
            }
        }
        // Odd num lanes
        else
        {
            if (!sameConfig)
            {
                if (!forceLane)
                {
                    //right side
                    if (lane > 0)
                    {
                        // Odd lane counts include lane 0; e.g. 3 lanes gives lanes/2 = 1, so the
                        // right side draws 0 or 1 and the left side -1.
                        lane = Random.Range(0, Mathf.CeilToInt(targetWaypoint.lanes / 2) + 1);
                    }
                    // left side
                    else if (lane < 0)
                    {
                        lane = Random.Range(-Mathf.CeilToInt(targetWaypoint.lanes / 2), 0);
                    }
                    // center
                    else
                    {
                        lane = Random.Range(-Mathf.CeilToInt(targetWaypoint.lanes / 2), Mathf.CeilToInt(targetWaypoint.lanes / 2) + 1);
                    }
                }
                // lanePosition = sign(signedLaneNumber) * laneWidth*laneNumber
                // lane = .... -2 -1 0 1 2... laneNumber = .. abs(-2) abs(-1) 0 abs(1) abs(2) ...
                // laneWidth = targetWaypoint.laneDistance
                lanePosition = Mathf.Sign(lane) * (targetWaypoint.laneDistance * Mathf.Abs(lane));
            }
        }

        // Without a next waypoint the road is taken to point along +z, whose right vector is +x.
        Vector3 v2 = targetWaypoint.position + Vector3.forward;
        Vector3 v1 = targetWaypoint.position;
        if (targetWaypoint.next != -1)
        {
            v2 = PathFinder.path[targetWaypoint.next].position;
        }
        target = targetWaypoint.position + GetRightVector(v1, v2) * lanePosition;


        // Calculate lane change target
        if (changingLane)
        {
            v2 = lastWaypoint.position + Vector3.forward;
            v1 = lastWaypoint.position;
            if (lastWaypoint.next != -1)
            {
                v2 = PathFinder.path[lastWaypoint.next].position;
            }
            lastTarget = lastWaypoint.position + GetRightVector(v1, v2) * lanePosition;
            totalDistance = Vector3.Distance(target, lastTarget);
        }

        nextCalculated = false;
    }
    // Given 2 points, calculates the right side vector
    Vector3 GetRightVector(Vector3 v1, Vector3 v2)
    {
        return -Vector3.Cross((v2 - v1).normalized, Vector3.up);
    }

    /// <summary>
    /// Per-frame drive step: convert targets to scene space, maybe advance the target, compute
    /// heading angle and speed, turn, then translate.
    /// </summary>
    void MoveCar()
    {
        correctedTarget = target - PathFinder.Gameoffset;
        correctedLastTarget = lastTarget - PathFinder.Gameoffset;
        Vector3 Forward = myTransform.rotation * Vector3.forward;
        CheckDistance();

        //Calculates the angle of the car
        if (!changingLane)
        {
            angleToTarget = Vector3.Angle(Forward, Vector3.Normalize(correctedTarget - myTransform.position)); // Arco cosseno
        }
        else
        {
            angleToTarget = Vector3.Angle(Forward, Vector3.Normalize(correctedTarget - correctedLastTarget)); // Arco cosseno
        }

        //Regulate speed based on the car angle and the column factor
        float angleFactor = Mathf.Clamp( Mathf.Abs(angleToTarget / 90f - 1), 0, 1 ); 
        // Stop
        if (stopCar || (targetWaypoint.redLight && distance > 4 && distance < 225) )
        {
            carSpeed = Mathf.Lerp(carSpeed, 0, Time.deltaTime * speedLerpTime * 3);
        }
        // Move
        else
        {
            // Example: waypoint speed 50, angleeDif 10, heading straight gives a speed target of
            // 10 x 0.8 x 1 = 8, approached gradually by Lerp.
            carSpeed = Mathf.Lerp(carSpeed, ((targetWaypoint.speed/5) * (1 - angleeDif/50)) * angleFactor, Time.deltaTime * speedLerpTime);
            if (!changingLane)
            {
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(correctedTarget - myTransform.position), Time.deltaTime * (rotationSpeed + Mathf.Clamp(carSpeed/2,1,3)));
            }              
            else
            {
                myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(tempTarget - myTransform.position), Time.deltaTime * (rotationSpeed + Mathf.Clamp(carSpeed / 2, 1, 3)));
            }
        }

        // Moves only when not in the rear maneuver, not just collided and grounded; the y term
        // closes the gap to RayHitHeight along the car's local up.
        if((!RearActive)&&(!collided) && grounded)
        myTransform.Translate(0, (RayHitHeight-myTransform.position.y), carSpeed * SpeedTier * Time.deltaTime, Space.Self);
    }

    // Checks the colliding vehicles, and if there is a car on the side that is the most central to the lane
    // The current car stop if applicable
    public void CheckStop()
    {
        bool testStopCar = false;
        foreach (CarCollision collision in carCollisions)
        {
            if (collision.responsible)
            {
                testStopCar = true;
            }
        }
        stopCar = testStopCar;
    }

    /// <summary>
    /// Clears collided 0.1 s after a hit, so a collision pauses translation only briefly.
    /// </summary>
    IEnumerator ResetCollisionState()
    {
        yield return new WaitForSeconds(0.1f);
        collided = false;
    }

    /// <summary>
    /// While IgnoreTriggers is set (stuck recovery), contacts are wiped and ignored. Otherwise
    /// vehicle, person or player hits free the rigidbody's constraints, and a squared relative
    /// speed above 2000 (about 44.7 units/s) clears alive, which stops driving.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (IgnoreTriggers)
        {
            carCollisions.Clear();
            collided = false;
            return;
        }

        if (inicializado)
        {
            if (collision.gameObject.CompareTag("Vehicle") || collision.gameObject.CompareTag("Person") || collision.gameObject.CompareTag("Player"))
            {
                collided = true;
                float collisionIntensity = collision.relativeVelocity.sqrMagnitude;
                //Physics Car
                myBody.constraints = RigidbodyConstraints.None;
                if (collisionIntensity > 2000)
                {
                    alive = false;
                }
                StartCoroutine(ResetCollisionState());
            }
        }
    }
    private void OnCollisionExit(Collision collision)
    {
        if (inicializado)
        {
            if (collision.gameObject.CompareTag("Vehicle") || collision.gameObject.CompareTag("Person") || collision.gameObject.CompareTag("Player"))
            {
                collided = false;
            }
        }
    }
    
    // Called via a message from the Triger's script in children's objects
    public void RemoveFromCollisionList(string carName)
    {
        int carHash = Animator.StringToHash(carName);
        for (int i = 0; i < carCollisions.Count; i = i + 1)
        {
            if (carCollisions[i].otherName == carHash)
            {
                carCollisions.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Steering angle is 270 plus or minus three times angleToTarget, with the sign from which side
    /// the target lies on, clamped to 250..290, so it saturates past about 6.7 degrees. Wheels 0 to
    /// 3 spin by carSpeed x 3 degrees per call; only wheels 0 and 1 steer.
    /// </summary>
    void RotateWheels()
    {
        float wheelsMeshAngle = 0;
        float angularSignDetector = Vector3.Dot(myTransform.right, correctedTarget - myTransform.position);

        if(angularSignDetector > 0)
        {
            wheelsMeshAngle = 270  + (angleToTarget*3);
        }
        else
        {
            wheelsMeshAngle = 270 - (angleToTarget * 3);
        }
        wheelsMeshAngle = Mathf.Clamp(wheelsMeshAngle, 250, 290);
        r = carSpeed* 3;
        for ( int wheelindex =0; wheelindex<2;wheelindex++)
        {
            wheelMeshesChildsZero[wheelindex].Rotate(r, 0, 0);
            wheelMeshesChildsZero[2 + wheelindex].Rotate(r, 0, 0);
            wheelMeshes[wheelindex].localEulerAngles = new Vector3(0, 0, wheelsMeshAngle);
        }
    }

    /// <summary>
    /// Same wheel animation for externally driven police movement, using the given speed and target
    /// side; the steer magnitude still comes from angleToTarget.
    /// </summary>
    public void RotatePoliceWheels(float PoliceSpeed, Vector3 target)
    {
        float wheelsMeshAngle = 0;
        float angularSignDetector = Vector3.Dot(myTransform.right, target - myTransform.position);

        if (angularSignDetector > 0)
        {
            wheelsMeshAngle = 270 + (angleToTarget * 3);
        }
        else
        {
            wheelsMeshAngle = 270 - (angleToTarget * 3);
        }
        wheelsMeshAngle = Mathf.Clamp(wheelsMeshAngle, 250, 290);
        r = PoliceSpeed * 3;
        for (int wheelindex = 0; wheelindex < 2; wheelindex++)
        {
            wheelMeshesChildsZero[wheelindex].Rotate(r, 0, 0);
            wheelMeshesChildsZero[2 + wheelindex].Rotate(r, 0, 0);
            wheelMeshes[wheelindex].localEulerAngles = new Vector3(0, 0, wheelsMeshAngle);
        }
    }
    
    /// <summary>
    /// Raycasts only on every fifth call; Awake randomizes the starting count so cars spread their
    /// raycasts across frames. The ray starts 2 units up and reaches 5 units down the car's up
    /// axis.
    /// </summary>
    void CheckGround()
    {
        checkgroundframeskip++;
        if(checkgroundframeskip % 5 == 0)
        {
            checkgroundframeskip = 0;

            ray.origin = transform.position + RayOriginHeight;
            ray.direction = -myTransform.up;

            if (Physics.Raycast(ray, out hit, MaxAltitudeRaycast, collisionLayers))
            {
                // Ground height plus 0.05 becomes the height MoveCar settles the car to.
                RayHitHeight = hit.point.y + SuspensionDistance;
                grounded = true;
            }
            else
            {
                grounded = false;
            }
            Shadow.localScale = grounded ? ShadowScale : Vector3.zero;
        }
    }

    /// <summary>
    /// Spin step in degrees shared by both wheel-rotation methods.
    /// </summary>
    float r;
    Transform myTransform;   
    RaycastHit hit; // ray hit variable (saves memory)
    private const float MaxAltitudeRaycast = 5f; //max to ray cast
    private const float BrakeForce = 3f;
    /// <summary>
    /// Target height from the last ground hit; MoveCar moves toward it.
    /// </summary>
    private float RayHitHeight;
    private const float SuspensionDistance = 0.05f;
    private Ray ray = new Ray();
    private Vector3 RayOriginHeight = new Vector3(0, 2f, 0);
    /// <summary>
    /// Cached yield instructions reused by CheckBug and DelayPlayCry.
    /// </summary>
    private WaitForSeconds wait01 = new WaitForSeconds(0.1f);
    private WaitForSeconds wait1 = new WaitForSeconds(1);
    private float distanceFromCamera;
    /// <summary>
    /// Set in IncreaseChangeCounter; wheels animate only while the camera is within 50 units.
    /// </summary>
    private bool updateWheelsVisual = false;
    private int checkgroundframeskip;
    public int SpawnedWayPointIndex;
    /// <summary>
    /// Spawn position; Inicializar and CheckBug snap the car back here if its height is more than 3
    /// units off.
    /// </summary>
    public Vector3 SpawnedPos;

    // call this method to deactivate the car and send it to the pool
    public void Desativar()
    {
        alive = false;
        inicializado = false;
        GoToPool();
    }
    // call this method to initialize the car
    public void Inicializar()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        if(MyHealhHandler == null) {
            MyHealhHandler = GetComponentInChildren<HealthHandler>();
        }
        MyHealhHandler.Renew();
        IsUsable = false;

        //Reset CarCollision
        carCollisions.Clear();
        // Releases the count held on the previous waypoint when a reused car restarts.
        if (lastWaypoint != null) lastWaypoint.NumberOfCars--;
        lastWaypoint = null;

        //Reset change lane vars
        changingLane = false;
        pathIsFree = false;
        sameConfig = false;

        // LM vars
        lane = 0;
        // Random start of 0 to 59 staggers the first lane-change chance between cars.
        changeCounter = Random.Range(0, 60);
        alive = true;
        collided = false;
        nextCalculated = false;
        TimeToBeUsable = 0;
        // carSpeedMax takes twice the speed held at this point; carSpeed itself is zeroed further
        // down.
        carSpeedMax = carSpeed = carSpeed*2;

        if (Mathf.Abs(transform.position.y - SpawnedPos.y) > 3)
        {
            transform.position = SpawnedPos;
        }

        // Calculate new bezier/straight curve
        ChangeLane(false);
        SetTarget();


        // Get other assets and adjust
        if (myAudio == null)
        {
            myAudio = GetComponent<AudioSource>();
            // Layers are assigned only on the first initialization, when the audio source is not
            // yet cached.
            collisionLayers = (int)LayerMasks.Ground;
        }

        if (!Parked)
        {
            SpeedTier = Random.Range(0.8f, 1.2f);
            stopCar = false;
            myAudio.enabled = true;
            if (DrivingChar == null)
            {
                DrivingChar = Instantiate(GTA2GameManager.instance.GenericDriver, PositionToPlaceHuman.position, PositionToPlaceHuman.rotation, transform);
                int driver;
                // Police always get driver type 13; others draw 0 to 12, since the int upper bound
                // is excluded.
                if (IsPolice)
                {
                    driver = 13;
                }
                else
                {
                    driver = Random.Range(0, 13);
                }
                myDriver = (GTA2GameManager.DriverTypes)driver;
                DriverRandomizedColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
                DrivingChar.GetComponent<GenericDriver>().SetDriverColors(GTA2GameManager.instance.DriverMainColor[driver], DriverRandomizedColor);
            }
            else
            {
                DrivingChar.SetActive(true);
                DrivingChar.transform.position = PositionToPlaceHuman.position;
                DrivingChar.transform.rotation = PositionToPlaceHuman.rotation;
            }
        }
        else
        {
            // Parked cars hold still, go silent and hide any existing driver.
            stopCar = true;
            myAudio.enabled = false;
            if(DrivingChar != null)
            {
                DrivingChar.SetActive(false);
            }
        }
        carSpeed = 0;


        // Resets the stuck detector so it measures from this position.
        NotMovePos = myTransform.position;
        Overturned = 0;


        if (!Parked)
        {
            // Change lane counter
            InvokeRepeating("IncreaseChangeCounter", 1, 1);
        }

        if (IsPolice)
        {
            policeEffects.enabled = false;
        }

        if (!Parked)
        {
            StartCoroutine(CheckBug());
        }

        OnRenew();
        inicializado = true;
        
    }

    /// <summary>
    /// 0.1 s after start, a car that still has no ground hit and has drifted more than 3 units in
    /// height returns to its spawn point.
    /// </summary>
    IEnumerator CheckBug()
    {
        yield return wait01;
        if (!grounded)
        {
            if (Mathf.Abs(transform.position.y - SpawnedPos.y) > 3)
            {
                transform.position = SpawnedPos;
            }
        }
    }

    /// <summary>
    /// Wires both trigger sensors to this car, caches the car material instance for OnRenew, finds
    /// wheels (setting myTransform), routes body damage to sparkles and records the shadow scale.
    /// </summary>
    private void Awake()
    {
        checkgroundframeskip = Random.Range(0, 5);
        transform.Find("Triggers").Find("FrontSensor").GetComponent<TFCFrontSensor>().parent = this;
        laneChangeSensor = transform.Find("Triggers").Find("LaneChangeSensor").gameObject;
        laneChangeSensor.GetComponent<TFCLaneChangeSensor>().parent = this;
        laneChangeSensor.SetActive(false);
        renderMaterial = carMeshRenderer.material;

        FindWheels();
        bodyCollider = transform.Find("Colliders/BodyCollider").GetComponent<BoxCollider>();
        bodyCollider.GetComponent<HealthHandler>().OnDamageTaken += CreateNewSparkle;

        ShadowScale = this.Shadow.localScale;
    }

    /// <summary>
    /// Steering, lane changes and movement run only while alive, initialized and grounded; wheel
    /// visuals update whenever close to the camera, even when not alive.
    /// </summary>
    void CarBehavior()
    {
        if (isDestroyed) return;

        if (alive)
        {
            CheckGround();
            if (inicializado && grounded)
            {
                MoveCar();
                if (!targetWaypoint.bezier)
                {
                    if (targetWaypoint.lanes > 1)
                    {
                        LaneChangeHandler();
                    }
                }
            }
        }

        // Rotate wheels visual
        if (updateWheelsVisual)
        {
            RotateWheels();
        }             
    }
    public TrafficSystemCar()
    {
    }

    /// <summary>
    /// True only within 10 units by Chebyshev distance of the player and listed among the manager's
    /// nearest cars.
    /// </summary>
    bool IsReallyCloserToPlayer()
    {
        if (MathfUtils.ChebyshevDistance(ThirdPersonPlayerController.PlayerTransform.position, myTransform.position) < MinNotMovePos && GTA2GameManager.instance.nearestCar.NearestCars.Contains(this.transform))
        {
            return true;
        }
        return false;
    }
    Vector3 NotMovePos;
    /// <summary>
    /// Time accumulated toward the next one-second stuck check.
    /// </summary>
    float timerNotMove = 0;
    private const float MaxDelayNotMove = 1f;
    private const float MinNotMovePos = 10f;


    /// <summary>
    /// Count of consecutive stuck checks; recovery fires when it exceeds 5.
    /// </summary>
    int Overturned = 0;
    private const int MaxOverturnedChance = 5;
    /// <summary>
    /// Set for 10 s during stuck recovery; OnCollisionEnter then clears contacts instead of
    /// reacting.
    /// </summary>
    public bool IgnoreTriggers;


    /// <summary>
    /// Each second, a car that moved less than about 3.16 units (squared 10) counts as stuck unless
    /// a touching car waits at a red light. On the sixth stuck check it starts the rear maneuver,
    /// ignores triggers for 10 s and, if airborne, is placed on its target waypoint. Moving resets
    /// the count.
    /// </summary>
    void CheckIfCarIsTraped()
    {
        timerNotMove += Time.deltaTime;
        if (timerNotMove > MaxDelayNotMove)
        {
            bool CanRealocate = true;
            if ((myTransform.position - NotMovePos).sqrMagnitude < MinNotMovePos)
            { 
                for (int i =0; i <carCollisions.Count; i++)
                {
                    if (carCollisions[i].otherCar != null && carCollisions[i].otherCar.targetWaypoint.redLight)
                    {
                        CanRealocate = false;
                        break;
                    }
                }

                if (CanRealocate)
                {
                    Overturned++;
                    if (Overturned > MaxOverturnedChance)
                    {
                        stopCar = false;
                        RearActive = true;
                        IgnoreTriggers = true;
                        if (!grounded)
                        {
                            myTransform.position = targetWaypoint.position;
                            myTransform.eulerAngles = targetWaypoint.rotation;
                        }
                        Overturned = 0;
                        StartCoroutine(StopFreaking());
                    }
                }
            }
            else
            {
                Overturned = 0;
            }
            NotMovePos = myTransform.position;
            timerNotMove = 0;
        }
        // Runs every frame so the rear maneuver times out even between stuck checks.
        DoRear();
    }

    IEnumerator StopFreaking()
    {
        yield return new WaitForSeconds(10);
        IgnoreTriggers = false;
    }

    bool RearActive;
    float rearTimer;
    private const float RearMaxTime = 2f;

    /// <summary>
    /// While active, carSpeed is pinned to MinNotMovePos (10) until more than 2 s of frame time
    /// pass, then stopCar is cleared.
    /// </summary>
    void DoRear()
    {
        if (RearActive)
        {
            rearTimer += Time.deltaTime;
            carSpeed = MinNotMovePos;
            if (rearTimer > RearMaxTime)
            {
                rearTimer = 0;
                RearActive = false;
                stopCar = false;
            }
        }
    }

    #region Own CarCollision

    /// <summary>
    /// Inside a PhysicsTrigger volume the body simulates physics; leaving makes it kinematic again
    /// with rotation frozen.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PhysicsTrigger"))
        {
            myBody.isKinematic = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PhysicsTrigger"))
        {
            myBody.isKinematic = true;
            myBody.constraints = RigidbodyConstraints.FreezeRotation;
        }
    }

    #endregion

    private float TimeToBeUsable = 0;
    private const float MaxtimeToBeUsable = 1f;
    /// <summary>
    /// After Inicializar clears IsUsable, the car becomes usable again once just over 1 s of frames
    /// has passed.
    /// </summary>
    void CheckVisibility()
    {
        if (!IsUsable)
        {
            TimeToBeUsable += Time.deltaTime;
            if (TimeToBeUsable > MaxtimeToBeUsable)
            {
                TimeToBeUsable = 0;
                IsUsable = true;
            }
        }
    }

    /// <summary>
    /// Parked cars skip driving and the stuck check but still run the usability timer.
    /// </summary>
    private void Update()
    {
        if (!Parked)
        {
            CarBehavior();
            CheckIfCarIsTraped();
        }
        CheckVisibility();
    }

    GameObject explosion;
    /// <summary>
    /// Also callable from the component's inspector context menu.
    /// </summary>
    [ContextMenu("Test Death")]
    public void OnDeath()
    {
        // Damage Models
        if (!isDestroyed)
        {
            //Destroy other components
            if (IsPolice)
            {
                policeEffects.enabled = false;
            }

            //Make parts fall and add force
            for (int i = 0; i < wheelMeshes.Length; i++)
            {
                // Each wheel is lifted 1 unit, given a 0.3 radius collider and a rigidbody,
                // detached, and launched at 15 units/s away from the car center.
                wheelMeshes[i].gameObject.layer = (int)Layers.CityOnly;                
                wheelMeshes[i].position += Vector3.up;
                wheelColliders[i] = wheelMeshes[i].gameObject.AddComponent<SphereCollider>();
                wheelColliders[i].radius = 0.3f;
                wheelColliders[i].material = GTA2GameManager.Physics.GetMaterial(GTA2GameManager.GMPhysics.PhysicMaterialType.SemiBouncy);
                wheelRigidbodies[i] = wheelMeshes[i].gameObject.AddComponent<Rigidbody>();

                myBody.isKinematic = false;
                bodyCollider.material = GTA2GameManager.Physics.GetMaterial(GTA2GameManager.GMPhysics.PhysicMaterialType.MaxFriction);

                Vector3 forceDir = (wheelMeshes[i].position - myTransform.position).normalized;
                forceDir *= 15;
                wheelMeshes[i].SetParent(null);
                wheelRigidbodies[i].AddForce(forceDir, ForceMode.VelocityChange);
            }
            // Explosion
            explosion = PoolingManager.Instantiate(PooledObjectType.Explosion);
            if (explosion != null)
            {
                explosion.transform.position = transform.position;
            }
            // An upward 10 units/s kick applied up to 1 unit off center on x and z makes the wreck
            // tumble.
            Vector3 forcePoint = myTransform.position + Vector3.right * Random.Range(-1f, 1f) + Vector3.forward * Random.Range(-1f, 1f);
            myBody.AddForceAtPosition(Vector3.up * 10, forcePoint, ForceMode.VelocityChange);
            carMeshRenderer.material = GTA2GameManager.Rendering.GetMaterial(GTA2GameManager.GMRendering.MaterialType.VehicleDestroyed);
            opacityMeshRenderer.enabled = false;
            
            // isDestroyed guards the breakup from repeating and stops CarBehavior and
            // IncreaseChangeCounter; the driver tilt below runs on every call.
            isDestroyed = true;
        }
        if(DrivingChar != null)
        {
            DrivingChar.transform.localEulerAngles = new Vector3(45, PositionToPlaceHuman.localEulerAngles.y, PositionToPlaceHuman.localEulerAngles.z);
        }
    }

    /// <summary>
    /// Reverses OnDeath when the car is destroyed: wheels lose their physics parts, return to the
    /// cached parent and pose, and materials and renderer come back; it also resets the driver's
    /// rotation.
    /// </summary>
    [ContextMenu("Test Renew")]
    public void OnRenew()
    {
        if(DrivingChar != null)
        {
            //Use occasionally to reset bones rotations
            DrivingChar.transform.localRotation = PositionToPlaceHuman.localRotation;
        }
        if (isDestroyed)
        {
            //Store gameObjects
            for (int i = 0; i < wheelMeshes.Length; i++)
            {
                wheelMeshes[i].gameObject.layer = (int)Layers.Vehicles;
                wheelRigidbodies[i].isKinematic = true;
                if (wheelRigidbodies[i] != null)
                {
                    Destroy(wheelRigidbodies[i]);
                }
                if (wheelColliders[i] != null)
                {
                    Destroy(wheelColliders[i]);
                }
                wheelMeshes[i].SetParent(wheelsParent);
                wheelMeshes[i].localPosition = wheelPositions[i];
                wheelMeshes[i].localRotation = wheelRotations[i];
            }
            carMeshRenderer.material = renderMaterial;
            bodyCollider.material = GTA2GameManager.Physics.GetMaterial(GTA2GameManager.GMPhysics.PhysicMaterialType.VehiclePMaterial);
            opacityMeshRenderer.enabled = true;
            isDestroyed = false;
        }
    }


    #region Work with CarSparkles

    public void CreateNewSparkle(DamageSource damage)
    {
        CreateNewSparkle(damage.HitPoint, GTA2GameManager.instance.effectsM.CarSparkle.transform.rotation, Vector3.zero);
    }
    /// <summary>
    /// The sparkle pool is shared by all cars: up to 10 new instances are created, after which the
    /// oldest are reused round-robin with the index wrapping from 9 to 0.
    /// </summary>
    private void CreateNewSparkle(Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset)
    {
        if (GTA2GameManager.instance.effectsM.SparklePool.Count < 10)
        {
            GameObject newSparkle = Instantiate(GTA2GameManager.instance.effectsM.CarSparkle, ExplosionPos + TranslateOffset, ExplosionRot);
            GTA2GameManager.instance.effectsM.SparklePool.Add(newSparkle);

            newSparkle.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(1);
        }
        else
        {
            GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].transform.position = ExplosionPos + TranslateOffset;
            GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].transform.rotation = ExplosionRot;
            GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].SetActive(true);
            GTA2GameManager.instance.effectsM.SparklePool[GTA2GameManager.instance.effectsM.SparklePoolIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(1);
            GTA2GameManager.instance.effectsM.SparklePoolIndex++;
            if (GTA2GameManager.instance.effectsM.SparklePoolIndex > 9)
            {
                GTA2GameManager.instance.effectsM.SparklePoolIndex = 0;
            }
        }
    }

    #endregion Work with CarSparkles


    public Transform LeftDoorPos;
    public Transform RightDoorPos;
    GameObject RobbedGuy;
    PedestrianActionsController StealedpedestrianAction;

    /// <summary>
    /// Spawns a pedestrian matching this car's driver type and color at a door, makes it scared,
    /// destroys it after 15 s, and starts its cry a second later.
    /// </summary>
    public void OnCarStealed(bool LeftDoor)
    {        
        Vector3 SpawnPos;
        if (!LeftDoor)
        {
            SpawnPos = LeftDoorPos.position;
        }
        else
        {
            SpawnPos = RightDoorPos.position;
        }
        RobbedGuy = Instantiate(GTA2GameManager.instance.pedestrianManager.prefabInstances[(int)myDriver], SpawnPos, Quaternion.identity);
        StealedpedestrianAction = RobbedGuy.GetComponent<PedestrianActionsController>();
        StealedpedestrianAction.ChangeColor(DriverRandomizedColor);
        StealedpedestrianAction.aiStateMachine.ChangeState((int)PedestrianAIStates.Scared);
        StealedpedestrianAction.StartAction(PedestrianActionsController.PedestrianActions.Scared, Random.Range(0,0.5f), 0.1f);
        RobbedGuy.AddComponent<onlyDestroyAfterSeconds>().time = 15;
        StartCoroutine(DelayPlayCry());
    }

    /// <summary>
    /// Plays the cry clip looped from 6 s in on the last stolen pedestrian; a second steal within
    /// the wait replaces which pedestrian cries.
    /// </summary>
    IEnumerator DelayPlayCry()
    {
        yield return wait1;
        StealedpedestrianAction.myAudio.clip = GTA2GameManager.instance.effectsM.Cry;
        StealedpedestrianAction.myAudio.loop = true;
        StealedpedestrianAction.myAudio.time = 6;
        StealedpedestrianAction.myAudio.Play();
    }
}
