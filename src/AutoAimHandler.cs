/*
 * Manages the player's lock-on target. A HealthHandler is picked from under the mouse pointer or
 * from the shared CollidersQuery list. A reticle and a separate reticle camera are then animated
 * toward it, and its health and armor bars are kept current. The lock is dropped when the target
 * dies, passes 70 units, or the pointer leaves it. The static wrappers forward to the instance set
 * in Awake. Lock-in ends by setting camLocked, and Update tracks the target only after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoAimHandler : MonoBehaviour
{
    public static bool TargetAquired { get { return instance.targetAquired; } }
    public static Transform Target { get { return instance.target; } }
    public static HealthHandler TargetHealth { get { return instance.targetHealth; } }

    private static AutoAimHandler instance;
    /// <summary>
    /// Filled and emptied by AimTargetUpdater as colliders enter and leave its trigger.
    /// </summary>
    public static List<HealthHandler> CollidersQuery = new List<HealthHandler>();
    /// <summary>
    /// Extra filter on candidates; returning false skips that candidate.
    /// </summary>
    public delegate bool TargetValidationMethod(HealthHandler target);

    public float baseLockonTime = 1f;
    public float minCamFOV;
    public float maxCamFOV;
    public float minCamDistance;
    public float maxCamDistance;

    private Transform lockonReticle;
    private Camera lockonCamera;

    private Vector3 minCamPos;

    /// <summary>
    /// Squared once in Awake so distance checks need no square roots. Later edits to minCamDistance
    /// or maxCamDistance therefore have no effect.
    /// </summary>
    private float sqrMinCamDistance;
    private float sqrMaxCamDistance;

    private bool targetAquired = false;
    /// <summary>
    /// Set only when a lock-in coroutine finishes; until then Update does nothing.
    /// </summary>
    private bool camLocked = false;

    private Transform target;
    private HealthHandler tempHealth;
    private HealthHandler nextHealth;
    private HealthHandler targetHealth;
    public Image Lifebar;
    public Image ArmorBar;
    /// <summary>
    /// Marks that the pointer has already been moved onto the current target; releaseTarget clears
    /// it.
    /// </summary>
    private bool cheat = false;
    private float LastDamageBarStatus;
    private float NewDamageBarStatus;
    private float LastArmorBarStatus;
    private float NewArmorBarStatus;
    private float LerpValue;
    private bool DoLerp;
    /// <summary>
    /// Stored by releaseTarget so CheckUndoMode can read it after the lock-out has finished.
    /// </summary>
    private bool preventCameraChange = false;
    /// <summary>
    /// Kept so that a new lock can stop a running release lock-out before its callback changes the
    /// view mode.
    /// </summary>
    private Coroutine lockOutRoutine;

    private void Awake()
    {
        instance = this;
        lockonReticle = transform.Find("LockOn");
        // Requires the main camera to have a child named LockOnReticleCam that carries a Camera.
        lockonCamera = Camera.main.transform.Find("LockOnReticleCam").GetComponent<Camera>();
        sqrMinCamDistance = minCamDistance * minCamDistance;
        sqrMaxCamDistance = maxCamDistance * maxCamDistance;

    }
    private void Start()
    {
    }

    void Update()
    {
        if (targetAquired && camLocked)
        {
            if (targetHealth.IsAlive)
            {
                // Runs once per lock: on the first tracked frame, the pointer is placed at the
                // target's screen position.
                if (cheat == false)
                {
                    cheat = true;
                    Vector3 targetPointScreen = ViewModeManager.MainCamera.WorldToScreenPoint(targetHealth.transform.position);
                    InputController.SetAxis(InputAxis.MousePosition_X, targetPointScreen.x, true);
                    InputController.SetAxis(InputAxis.MousePosition_Y, targetPointScreen.y, true);
                }

                float sqrDist = (ThirdPersonPlayerController.PlayerTransform.position - target.position).sqrMagnitude;
                // 70 squared; past 70 units the lock drops, the same range used when acquiring.
                if (sqrDist > 70f * 70f)
                {
                    releaseTarget(false);
                    return;
                }

                // A ratio of squared distances, so it lies between sqrMin/sqrMax and 1. With
                // minCamDistance 5 and maxCamDistance 20, a target 10 units away gives 100/400 =
                // 0.25, and the FOV sits a quarter of the way from maxCamFOV to minCamFOV. Targets
                // 5 units or closer give 0.0625.
                float distanceFactor = Mathf.Clamp(sqrDist, sqrMinCamDistance, sqrMaxCamDistance) / sqrMaxCamDistance;
                float targetFOV = Mathf.LerpUnclamped(maxCamFOV, minCamFOV, distanceFactor);

                lockonReticle.position = targetHealth.CenterOfMass.position;
                // Keeps the reticle turned toward the main camera.
                lockonReticle.LookAt(GTA2GameManager.instance.MainCameraTransform.position);

                lockonCamera.fieldOfView = targetFOV;

                if (DoLerp)
                {
                    LerpBars();
                }
            }
            else
            {
                releaseTarget(false);
            }
        }
    }

    public void OnTargetDamaged(DamageSource damage)
    {
        // Starts a bar animation from the current fill to the new ratios. LerpValue is not reset,
        // so a hit during a running animation continues from its current progress.
        LastDamageBarStatus = Lifebar.fillAmount;
        NewDamageBarStatus = (targetHealth.currentHealth / targetHealth.maxHealth);

        LastArmorBarStatus = ArmorBar.fillAmount;
        NewArmorBarStatus = (targetHealth.currentArmor / targetHealth.maxArmor);
        DoLerp = true;
    }

    private void LerpBars()
    {
        // Grows by 2 per second, so a full animation takes about half a second.
        LerpValue += Time.deltaTime * 2f;
        Lifebar.fillAmount = Mathf.Lerp(LastDamageBarStatus, NewDamageBarStatus, LerpValue);

        // With no armor capacity the bar is forced empty, and NewArmorBarStatus, which divides by
        // maxArmor, is ignored.
        if (targetHealth.maxArmor == 0)
        {
            ArmorBar.fillAmount = 0;
        }
        else
        {
            ArmorBar.fillAmount = Mathf.Lerp(LastArmorBarStatus, NewArmorBarStatus, LerpValue);
        }

        // Resets only after passing 1, so the last frame's Lerp is clamped to the new value.
        if (LerpValue > 1f)
        {
            LerpValue = 0;
            DoLerp = false;
        }
    }
    /// <summary>
    /// Chooses from CollidersQuery the living, accepted target within 70 units whose direction is
    /// at the smallest angle to direction and that a ray can reach. Returns whether a target was
    /// locked.
    /// </summary>
    public static bool AcquireClosestTargetInFront(Vector3 position, Vector3 direction, TargetValidationMethod validationMethod = null)
    {
        return instance.acquireClosestTargetInFront(position, direction, validationMethod);
    }

    private bool acquireClosestTargetInFront(Vector3 position, Vector3 direction, TargetValidationMethod validationMethod)
    {
        int collidersCount = CollidersQuery.Count;
        if (collidersCount == 0)
            return false;

        float minAngle = float.MaxValue;
        int index = -1;
        for (int i = 0; i < collidersCount; i++)
        {
            tempHealth = CollidersQuery[i];
            if (tempHealth != null)
            {
                if (tempHealth.IsAlive)
                {
                    if (validationMethod == null || validationMethod(tempHealth))
                    {
                        Vector3 targetPosition = CollidersQuery[i].transform.position;
                        Vector3 targetDirection = targetPosition - position;
                        if (targetDirection.sqrMagnitude < 70f * 70f)
                        {
                            float angle = Vector3.Angle(direction, targetDirection);

                            // The raycast runs only for a candidate that beats the best angle so
                            // far, so each line-of-sight test can only improve the pick.
                            if (angle < minAngle)
                            {
                                Ray ray = new Ray();
                                ray.origin = position + Vector3.up * .5f;
                                ray.direction = targetDirection;
                                // Shows the test ray in the Scene view for 10 seconds.
                                Debug.DrawLine(ray.origin, ray.origin + ray.direction * 70f, Color.red, 10f);
                                RaycastHit hit;
                                // Only colliders in the PlayerShot mask can stop this ray.
                                if (Physics.Raycast(ray, out hit, 70f, (int)LayerMasks.PlayerShot))
                                {
                                    // The candidate counts as seen only when the hit object's
                                    // position is within about 1.22 units of it (1.5 squared). A
                                    // hit on anything farther away rejects it.
                                    if ((hit.transform.position - targetPosition).sqrMagnitude < 1.5f)
                                    {
                                        minAngle = angle;
                                        index = i;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // When no candidate is visible, any current lock is dropped too.
        if (index < 0)
        {
            if (targetAquired)
            {
                releaseTarget();
            }
            return false;
        }

        aquireTarget(CollidersQuery[index]);
        return true;
    }

    public static bool IsPointerOnTarget(bool autoAcquireOther)
    {
        return instance.isPointerOnTarget(autoAcquireOther);
    }

    /// <summary>
    /// Checks whether the pointer still covers the locked target. It tests the target's
    /// BodyCollider first, then a wide sphere when the target is far, then whatever the pointer ray
    /// hits first. With autoAcquireOther set, a different non-player HealthHandler under the
    /// pointer becomes the new target; anything else releases the lock.
    /// </summary>
    private bool isPointerOnTarget(bool autoAcquireOther)
    {
        if (!targetAquired)
            return false;

        Vector3 pointer = new Vector3();
        pointer.x = InputController.GetAxis(InputAxis.MousePosition_X);
        pointer.y = InputController.GetAxis(InputAxis.MousePosition_Y);
        Ray lockonRay = ViewModeManager.MainCamera.ScreenPointToRay(pointer);
        RaycastHit lockonHit;
        if (targetHealth.BodyCollider.Raycast(lockonRay, out lockonHit, 70f))
        {
            return true;
        }

        // When the distance exceeds 10, a sphere cast with a radius of 5 gives the target a larger
        // hit area. The target is moved to TempLayer for the cast, which uses the TempOnly mask,
        // and its previous layer is restored right after.
        if (MathfUtils.ChebyshevDistance(lockonRay.origin, targetHealth.transform.position) > 10f)
        {
            int previousLayer = targetHealth.gameObject.layer;
            targetHealth.gameObject.layer = (int)Layers.TempLayer;
            bool doesHit = false;

            //Raycast forward
            Ray safetyRay = lockonRay;
            safetyRay.origin = Vector3.Lerp(ThirdPersonPlayerController.PlayerTransform.position, lockonRay.origin, 0.5f);
            doesHit = Physics.SphereCast(lockonRay, 5f, 70f, (int)LayerMasks.TempOnly);

            targetHealth.gameObject.layer = previousLayer;

            if (doesHit)
                return true;
        }

        // No mask here, so whichever collider the ray reaches first decides the result.
        if (Physics.Raycast(lockonRay, out lockonHit, 70f))
        {
            tempHealth = lockonHit.collider.GetComponent<HealthHandler>();
            if (tempHealth == targetHealth)
            {
                return true;
            }
            else
            {
                if (autoAcquireOther)
                {
                    // The player's own HealthHandler is never taken as a target.
                    if (tempHealth != null && tempHealth != ThirdPersonPlayerController.UserControl.healthHandler)
                    {
                        aquireTarget(tempHealth);
                    }
                    else
                    {
                        releaseTarget();
                    }
                }
                return false;
            }
        }
        else
        {
            if (autoAcquireOther)
            {
                releaseTarget();
            }
            return false;
        }
    }

    public static void AcquireTarget(bool aquireAny)
    {
        instance.aquireTarget(aquireAny);
    }

    public static void AcquireTarget(bool aquireAny, TargetValidationMethod validationMethod)
    {
        instance.aquireTarget(aquireAny, validationMethod);
    }

    /// <summary>
    /// Aims from the pointer with a sphere cast of radius 0.2 out to 70 units. A non-player
    /// HealthHandler that is hit gets locked; any other hit, or a miss, releases the current lock.
    /// If nothing is locked and aquireAny is set, it falls back to the closest target in front
    /// along the camera ray.
    /// </summary>
    private void aquireTarget(bool aquireAny)
    {
        Vector3 pointer = new Vector3();
        pointer.x = InputController.GetAxis(InputAxis.MousePosition_X);
        pointer.y = InputController.GetAxis(InputAxis.MousePosition_Y);
        Ray lockonRay = ViewModeManager.MainCamera.ScreenPointToRay(pointer);
        RaycastHit lockonHit;
        if (Physics.SphereCast(lockonRay, 0.2f, out lockonHit, 70f))
        {
            tempHealth = lockonHit.collider.GetComponent<HealthHandler>();
            if (tempHealth != null && tempHealth != ThirdPersonPlayerController.UserControl.healthHandler)
            {
                aquireTarget(tempHealth);
            }
            else if (targetAquired)
            {
                releaseTarget();
            }
            else if (aquireAny)
            {
                acquireClosestTargetInFront(lockonRay.origin, lockonRay.direction, null);
            }
        }
        else if (targetAquired)
        {
            releaseTarget();
        }
        else if (aquireAny)
        {
            acquireClosestTargetInFront(lockonRay.origin, lockonRay.direction, null);
        }
    }

    /// <summary>
    /// Same flow, but the hit must also be alive and pass validationMethod, which the fallback also
    /// receives. validationMethod must not be null here, because it is called directly.
    /// </summary>
    private void aquireTarget(bool aquireAny, TargetValidationMethod validationMethod)
    {
        Vector3 pointer = new Vector3();
        pointer.x = InputController.GetAxis(InputAxis.MousePosition_X);
        pointer.y = InputController.GetAxis(InputAxis.MousePosition_Y);
        Ray lockonRay = ViewModeManager.MainCamera.ScreenPointToRay(pointer);
        RaycastHit lockonHit;
        if (Physics.SphereCast(lockonRay, 0.2f, out lockonHit, 70f))
        {
            tempHealth = lockonHit.collider.GetComponent<HealthHandler>();
            if (tempHealth != null && tempHealth.IsAlive && validationMethod(tempHealth))
            {
                aquireTarget(tempHealth);
            }
            else if (targetAquired)
            {
                releaseTarget();
            }
            else if (aquireAny)
            {
                acquireClosestTargetInFront(lockonRay.origin, lockonRay.direction, validationMethod);
            }
        }
        else if (targetAquired)
        {
            releaseTarget();
        }
        else if (aquireAny)
        {
            acquireClosestTargetInFront(lockonRay.origin, lockonRay.direction, validationMethod);
        }
    }

    /// <summary>
    /// Ignores dead targets. If a lock is already held, the new target goes into nextHealth and a
    /// lock-out plays at speed 6 (about 0.17 s when baseLockonTime is 1); its callback binds the
    /// new target and locks in. Otherwise the lock-in starts at once, and the view switches to
    /// LockAim unless the player is in cover.
    /// </summary>
    private void aquireTarget(HealthHandler targetHealth)
    {
        if (!targetHealth.IsAlive)
            return;

        if (targetAquired)
        {
            nextHealth = targetHealth;
            StartLockOut(6f, StartLockIn);
        }
        else
        {
            SetParams(targetHealth);
            if (!ThirdPersonPlayerController.UserControl.InCover)
            {
                ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.LockAim);
            }
            // Stops a release lock-out that is still running, so its CheckUndoMode callback cannot
            // move the view away from LockAim.
            if (lockOutRoutine != null)
                StopCoroutine(lockOutRoutine);
            StartLockIn(1f);
            targetAquired = true;
        }

        // When switching, this.targetHealth still refers to the previous target here, because
        // SetParams for nextHealth runs only after the lock-out ends.
        Vector3 targetPointScreen = ViewModeManager.MainCamera.WorldToScreenPoint(this.targetHealth.transform.position);
        InputController.SetAxis(InputAxis.MousePosition_X, targetPointScreen.x, true);
        InputController.SetAxis(InputAxis.MousePosition_Y, targetPointScreen.y, true);
    }

    /// <summary>
    /// Binds a new target: subscribes to its damage event and fills the bars at once. The lerp gets
    /// equal start and end values, so it only holds the bars where they are.
    /// </summary>
    private void SetParams(HealthHandler targetHealth)
    {
        this.targetHealth = targetHealth;
        // Matched by the unsubscribe in releaseTarget.
        this.targetHealth.OnDamageTaken += OnTargetDamaged;
        Lifebar.fillAmount = (this.targetHealth.currentHealth / this.targetHealth.maxHealth);
        if (this.targetHealth.maxArmor == 0)
        {
            ArmorBar.fillAmount = 0;
        }
        else
        {
            ArmorBar.fillAmount = (this.targetHealth.currentArmor / this.targetHealth.maxArmor);
        }
        LerpValue = 0;
        DoLerp = true;
        LastDamageBarStatus = Lifebar.fillAmount;
        NewDamageBarStatus = LastDamageBarStatus;
        LastArmorBarStatus = ArmorBar.fillAmount;
        NewArmorBarStatus = LastArmorBarStatus;
        target = this.targetHealth.transform;

        lockonReticle.position = target.position;

        LockOnView.AimTarget = this.targetHealth.centerOfMass;
    }

    delegate void onLockInEnded();
    /// <summary>
    /// Callback for a target switch: binds the stored nextHealth and locks in at normal speed.
    /// </summary>
    private void StartLockIn()
    {
        SetParams(nextHealth);
        StartLockIn(1f);
    }



    private void StartLockIn(float speed, onLockInEnded onEnded = null)
    {
        lockonReticle.gameObject.SetActive(true);
        // Clearing camLocked pauses Update's tracking until the coroutine ends.
        camLocked = false;
        StartCoroutine(LockInCoroutine(speed, onEnded));
    }

    IEnumerator LockInCoroutine(float speed, onLockInEnded onEnded)
    {
        // Duration in seconds: baseLockonTime 1 at speed 1 lasts 1 s.
        float time = baseLockonTime / speed;
        float elapsed = 0f;
        float distanceFactor = Mathf.Clamp((ThirdPersonPlayerController.PlayerTransform.position - target.position).sqrMagnitude, sqrMinCamDistance, sqrMaxCamDistance) / sqrMaxCamDistance;
        float targetFOV = Mathf.LerpUnclamped(maxCamFOV, minCamFOV, distanceFactor);
        float startFOV = lockonCamera.fieldOfView;
        while (elapsed < time)
        {
            float factor = elapsed / time;
            lockonCamera.fieldOfView = Mathf.LerpUnclamped(startFOV, targetFOV, factor);
            // Moves the reticle from the main camera to the target's center of mass.
            lockonReticle.position = Vector3.LerpUnclamped(ViewModeManager.MainCameraTransform.position, targetHealth.CenterOfMass.position, factor);

            yield return null;
            // Time is added after the yield, so the first frame draws with factor 0.
            elapsed += Time.deltaTime;
            distanceFactor = Mathf.Clamp((ThirdPersonPlayerController.PlayerTransform.position - target.position).sqrMagnitude, sqrMinCamDistance, sqrMaxCamDistance) / sqrMaxCamDistance;
            targetFOV = Mathf.LerpUnclamped(maxCamFOV, minCamFOV, distanceFactor);
        }

        // After the loop the FOV is set exactly to the goal, because the last factor inside the
        // loop is below 1.
        distanceFactor = Mathf.Clamp((ThirdPersonPlayerController.PlayerTransform.position - target.position).sqrMagnitude, sqrMinCamDistance, sqrMaxCamDistance) / sqrMaxCamDistance;
        targetFOV = Mathf.LerpUnclamped(maxCamFOV, minCamFOV, distanceFactor);
        lockonCamera.fieldOfView = targetFOV;

        camLocked = true;

        if (onEnded != null)
            onEnded();
    }

    delegate void onLockOutEnded();
    private void StartLockOut(float speed, onLockOutEnded onEnded = null)
    {
        lockOutRoutine = StartCoroutine(LockOutCoroutine(speed, onEnded));
    }

    /// <summary>
    /// Reverses the lock-in. It narrows the reticle camera's FOV toward 1 degree and brings the
    /// reticle back to the camera, then hides the reticle and runs the callback. The starting FOV
    /// is measured only once.
    /// </summary>
    IEnumerator LockOutCoroutine(float speed, onLockOutEnded onEnded)
    {
        float time = baseLockonTime / speed;
        float elapsed = 0f;

        float distanceFactor = Mathf.Clamp((ThirdPersonPlayerController.PlayerTransform.position - target.position).sqrMagnitude, sqrMinCamDistance, sqrMaxCamDistance) / sqrMaxCamDistance;
        float targetFOV = Mathf.LerpUnclamped(maxCamFOV, minCamFOV, distanceFactor);

        while (elapsed < time)
        {
            float factor = elapsed / time;
            lockonCamera.fieldOfView = Mathf.LerpUnclamped(targetFOV, 1f, factor);
            // Reads targetHealth every frame, so a target must still be bound while the lock-out
            // runs.
            lockonReticle.position = Vector3.LerpUnclamped(targetHealth.CenterOfMass.position, ViewModeManager.MainCameraTransform.position, factor);

            yield return null;
            elapsed += Time.deltaTime;
        }

        lockonCamera.fieldOfView = Mathf.LerpUnclamped(targetFOV, 1f, 1f);
        lockonReticle.position = ViewModeManager.MainCameraTransform.position;
        lockonReticle.gameObject.SetActive(false);

        if (onEnded != null)
            onEnded();
    }

    /// <summary>
    /// Guards the private release, whose unsubscribe needs a bound target; the callers inside this
    /// class also check targetAquired first.
    /// </summary>
    public static void ReleaseTarget(bool preventCameraChange = false)
    {
        if (instance.targetAquired)
        {
            instance.releaseTarget(preventCameraChange);
        }
    }

    private void releaseTarget(bool preventCameraChange = false)
    {
        this.preventCameraChange = preventCameraChange;
        targetAquired = false;
        targetHealth.OnDamageTaken -= OnTargetDamaged;
        // Stops the player's firing whenever the lock is lost.
        ThirdPersonPlayerController.WeaponsController.StopShooting();
        StartLockOut(1f, CheckUndoMode);
        cheat = false;
    }

    /// <summary>
    /// Picks the view after a release. Inside a vehicle it switches to vehicle view. Otherwise it
    /// switches to third person, unless the player is in cover or in first-person view. Nothing
    /// changes when the release asked to keep the camera.
    /// </summary>
    private void CheckUndoMode()
    {
        if (preventCameraChange)
            return;

        if (GTA2GameManager.instance.PlayerInsideVehicle)
        {
            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.VehicleView);
        }
        else if (!ThirdPersonPlayerController.UserControl.InCover && ViewModeManager.ActiveMode != (int)ViewModeManager.ViewModeType.FirstPersonView)
        {
            ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
        }
    }
}
