/*
 * Drives an armed police pedestrian. Each frame, unless paused, it refreshes the direction to the
 * player, steers toward or away from the player, and fires on a timer using a chance roll and a
 * raycast hit test. Static members are shared by every cop: CopStates gathers each instance's
 * state machine in Awake, the Alerted flag angers or calms all of them, and ForcedSpawnedCops
 * tracks instances flagged as force-spawned. OnEnableScript relies on references cached in Awake,
 * so Awake must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoliceBehaviour : MonoBehaviour {

    public enum Mode { Dumb, Navmesh }

    public Mode mode;
    /// <summary>
    /// Looked up on the first on-foot hit and then shared by every cop.
    /// </summary>
    static IDamageable PlayerHealth;

    public float ShotInterval, ShotPower;
    public int WeaponIndex;
    static bool alerted = false;
    /// <summary>
    /// Assigning the current value does nothing; only a change notifies or pacifies the cops.
    /// </summary>
    public static bool Alerted {
        get { return alerted; }
        set {
            if (alerted != value) {
                alerted = value;
                if (alerted) {
                    NotifyCops();
                }
                else {
                    PacifyCops();
                }
            }
        }
    }
    public static List<AIStateMachine> CopStates = new List<AIStateMachine>();
    public static List<PoliceBehaviour> ForcedSpawnedCops = new List<PoliceBehaviour>();
    bool isForcedSpawned;
    /// <summary>
    /// Keeps ForcedSpawnedCops in step with the flag: true adds this instance and false removes it.
    /// </summary>
    public bool IsForcedSpawned {
        get { return isForcedSpawned; }
        set {
            isForcedSpawned = value;
            if (value) {
                ForcedSpawnedCops.Add(this);
            }
            else {
                ForcedSpawnedCops.Remove(this);
            }
        }
    }

    public void Despawn() {
        // Clearing the flag first takes the cop out of ForcedSpawnedCops before deactivation,
        // which also runs OnDisable.
        IsForcedSpawned = false;
        this.gameObject.SetActive(false);
    }

    private Transform transform;
    private Animator animator;

    const int selectedWeaponHash = 988155343;
    const int obstacleMask = 768;
    const int shotMask = (int)LayerMasks.EnemyShot;

    private Vector3 dir;
    private float shotElapsed;
    public AudioClip shotNoise;

    ThirdPersonCharacter tpc;
    Transform heldWeapons;
    AudioSource audioSource;

    void Awake() {
        tpc = GetComponent<ThirdPersonCharacter>();
        // Keeps the shared list free of duplicate entries for the same state machine.
        if (!CopStates.Contains(GetComponent<AIStateMachine>())) {
            CopStates.Add(GetComponent<AIStateMachine>());
        }
        transform = GetComponent<Transform>();
        animator = GetComponent<Animator>();
        // The weapon holder is found by name under the right-hand bone; OnEnableScript and
        // OnDisable toggle its child at WeaponIndex.
        heldWeapons = animator.GetBoneTransform(HumanBodyBones.RightHand).Find("PedestrianWeapons(Clone)");
        audioSource = GetComponent<AudioSource>();
    }

    public void OnEnableScript() {
        animator.SetInteger(selectedWeaponHash, 2);
        tpc.NeedApplyExtraTurnRotation = true;
        paused = false;
        heldWeapons.GetChild(WeaponIndex).gameObject.SetActive(true);
        // OnDisable removes this handler, so repeated enable and disable cycles do not stack
        // subscriptions.
        GetComponent<AnimationActionsController>().OnPause += OnPause;
        InitDirections();
    }
    private void OnDisable(){
        heldWeapons.GetChild(WeaponIndex).gameObject.SetActive(false);
        GetComponent<AnimationActionsController>().OnPause -= OnPause;
    }

    void InitDirections() {
        dirUpdElapsed = 0;
        // Without a player transform, the direction vectors keep their previous values.
        if (ThirdPersonPlayerController.PlayerTransform == null) {
            return;
        }
        playerDir = (ThirdPersonPlayerController.PlayerTransform.position - transform.position).normalized;
        desiredMoveDir = playerDir;
        moveDir = desiredMoveDir;
    }

    const float dirUpdInterval = 1f;
    float dirUpdElapsed;
    public Vector3 playerDir, desiredMoveDir, moveDir;
    /// <summary>
    /// playerDir is normalized every frame for facing, but desiredMoveDir is recomputed only once
    /// per dirUpdInterval. Below 8 units the cop backs away, from 8 to under 10 it stands still,
    /// and from 10 up it advances. For example, at 12 units it calls CorrectDirection(playerDir),
    /// at 9 it gets zero, and at 5 it calls CorrectDirection(-playerDir).
    /// </summary>
    public void UpdateDirections() {
        playerDir = ThirdPersonPlayerController.PlayerTransform.position - transform.position;
        dirUpdElapsed += Time.deltaTime;
        if (dirUpdElapsed < dirUpdInterval) {
            playerDir.Normalize();
            return;
        }
        Vector3 _desiredMoveDir;
        float dist = playerDir.magnitude;
        playerDir /= dist;
        if (dist < 10) {
            if (dist < 8.0f) {
                _desiredMoveDir = CorrectDirection(-playerDir);                
            }
            else {
                _desiredMoveDir = Vector3.zero;
            }
        }
        else {
            _desiredMoveDir = CorrectDirection(playerDir);
        }
        desiredMoveDir = _desiredMoveDir;
        dirUpdElapsed = 0;
    }

    public void UpdateMove() {
        // A factor of 10 times deltaTime is about 0.17 at 60 fps, so moveDir settles on a new
        // target within a fraction of a second.
        moveDir = Vector3.Lerp(moveDir, desiredMoveDir, 10 * Time.deltaTime);
        tpc.Move(moveDir, playerDir, false, false, true);
    }

    /// <summary>
    /// Casts 1 unit ahead from half a unit above the feet. On a hit, it turns the surface normal 90
    /// degrees about up, with the sign taken from the cross product, so the cop slides along the
    /// obstacle. If that way is blocked too, it returns zero.
    /// </summary>
    Vector3 CorrectDirection(Vector3 dir) {
        Ray ray = new Ray();
        ray.origin = transform.position + Vector3.up * .5f;
        ray.direction = dir;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1, obstacleMask)) {
            var normal = hit.normal;
            float flip = Vector3.Cross(normal, dir).y > 0 ? 1 : -1;
            normal = Quaternion.AngleAxis(90f * flip, Vector3.up) * normal;
            ray.direction = normal;
            if (Physics.Raycast(ray, out hit, 1, obstacleMask)) {
                return Vector3.zero;
            }
            return normal;
        }
        return dir;
    }

    void Update() {
        if (paused) {
            return;
        }
        UpdateDirections();
        UpdateMove();
        HandleShooting();
    }

    bool paused;
    public void OnPause(bool stopping) {
        paused = stopping;
    }

    void UnPause() {
        paused = false;
    }

    void Pause() {
        paused = true;
    }

    void HandleShooting() {
        shotElapsed += Time.deltaTime;
        // The timer resets only when a shot fires, so the sound plays once per ShotInterval
        // whether or not the shot hits.
        if (shotElapsed >= ShotInterval) {
            if (shotNoise != null && audioSource != null) {
                audioSource.PlayOneShot(shotNoise);
            }
            if (CheckPlayerHit()) {
                DamagePlayer();                
            }            
            shotElapsed = 0;
        }
    }

    /// <summary>
    /// Stored as a field so DamagePlayer can read the point hit by CheckPlayerHit.
    /// </summary>
    RaycastHit hit;
    bool CheckPlayerHit() {
        // A shot needs an 80% roll, a Chebyshev distance under 50, and a 40-unit ray whose first
        // hit is tagged Player. A player 45 units away on one axis passes the distance check, but
        // the ray cannot reach them.
        if (Random.Range(0.0f, 1.0f) < 0.8f) {
            if (MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) < 50.0f) {
                Ray ray = new Ray();
                ray.origin = transform.position + Vector3.up * 1f;
                ray.direction = ThirdPersonPlayerController.PlayerTransform.position - transform.position;
                if (Physics.Raycast(ray, out hit, 40.0f , shotMask)) {
                    return hit.collider.CompareTag("Player");
                }
            }
        }
        return false;
    }

    void DamagePlayer() {
        DamageSource damage = new DamageSource();
        damage.power = ShotPower;
        damage.source = transform;
        damage.HitPoint = hit.point;
        // On foot, damage goes to the cached IDamageable; in a vehicle it is multiplied by ten and
        // sent to the car, so ShotPower 5 deals 50.
        if (!GTA2GameManager.instance.PlayerInsideVehicle) {
            if (PlayerHealth == null) {
                PlayerHealth = GTA2GameManager.instance.PlayerCharacter.GetComponent(typeof(IDamageable)) as IDamageable;
                if (PlayerHealth != null) {
                    PlayerHealth.TakeDamage(damage);
                }
            }
            else {
                PlayerHealth.TakeDamage(damage);
            }
        }
        else {
            damage.power = ShotPower * 10;
            GTA2GameManager.instance.PlayerCar.GetComponentInChildren<HealthHandler>().TakeDamage(damage);
        }
    }

    public void OnDeath() {
        NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.PoliceKill);
    }

    public void ForceAgressiveState() {
        GetComponent<AIStateMachine>().ChangeState((int)PoliceBehaviourStates.Angered);
    }

    /// <summary>
    /// Police cars are told first. Cops in PoliceSearch keep their state, and FlagrantCrime is
    /// raised once if any angered cop is within Manhattan distance 30 of the player.
    /// </summary>
    static void NotifyCops() {
        bool notoriety = false;
        AIPoliceCar.NotifyPoliceCars();
        Vector3 playerPos = ThirdPersonPlayerController.PlayerTransform.position;
        for (int i = 0; i < CopStates.Count; i++) {
            if (CopStates[i].isActiveAndEnabled) {
                if (CopStates[i].currentState == AIState.PoliceSearch) {
                    continue;
                }
                CopStates[i].ChangeState((int)PoliceBehaviourStates.Angered);
                if (MathfUtils.ManhattanDistance(CopStates[i].transform.position, playerPos) < 30.0f) {
                    notoriety = true;
                }
            }
        }
        if (notoriety) {
            NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.FlagrantCrime);
        }
    }

    static void PacifyCops() {
        // Only active and enabled state machines return to Walking.
        for (int i = 0; i < CopStates.Count; i++) {
            if (CopStates[i].isActiveAndEnabled) {
                CopStates[i].ChangeState((int)PoliceBehaviourStates.Walking);
            }
        }
    }
}
