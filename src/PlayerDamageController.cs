/*
 * Tracks the player's health and stamina and turns damage sources into health loss, ragdoll, fire
 * and death. Collisions with civilian-layer bodies and fire or water triggers feed ReceiveDamage,
 * Burn and Die. Most changes to Health or Stamina are mirrored to sliders held by the
 * ChangeCharacter found in Start, so Start must run before any damage path. Ragdoll is a timed
 * state: starting it saves the camera target and raises drag, and a coroutine later restores both
 * and re-arms CanEnableRagdoll. A static instance set in Awake lets other code call Respawn
 * without a reference.
 */
using System.Collections;
using UnityEngine;

public class PlayerDamageController : MonoBehaviour
{
    [Header("ZN2 Props")]

    public LayerMask groundLayers;
    public bool Invincible;
    public SphereCollider ZombiesVisibleRange;
    private Animator animator;
    public bool Stunned;
    public float Health;
    public float MaxHealth;


    [HideInInspector]
    public ChangeCharacter changeCharacter;
    [HideInInspector]
    public bool isDead;
    bool isBurning;
    [HideInInspector]
    public Transform FirePoint;
    const float TimeToLeaveFire = 20;
    float BurningCount;
    GameObject newFire;

    [Range(0f, 5f)]
    public float InvincibilityTime = 2f;
    Rigidbody thisBody;
    Transform myTransform;

    public float MaxStamina = 100;
    public float Stamina;

    [HideInInspector]
    public bool RagdollEnabled;
    bool DeadInWater;

    public float MelleeDamageMultipler;

    private Transform SavedCameraTarget;

    private ThirdPersonCharacter tpc;

    /// <summary>
    /// Set in Awake, so with several instances the last one awakened wins; the static Respawn goes
    /// through it.
    /// </summary>
    private static PlayerDamageController instance;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Runs after OnEnable, so the stamina coroutine is already running before changeCharacter is
    /// set; it yields before its first ReduceStamina, which needs changeCharacter for the slider.
    /// </summary>
    void Start() {
        tpc = gameObject.GetComponent<ThirdPersonCharacter>();
        myTransform = GetComponent<Transform>();
        changeCharacter = (ChangeCharacter)FindObjectOfType(typeof(ChangeCharacter));
        thisBody = GetComponent<Rigidbody>();
        ZombiesVisibleRange = myTransform.Find("ZombiesVisibleRange").GetComponent<SphereCollider>();
        // Health is filled only here, while stamina is refilled on every enable.
        Health = MaxHealth;
    }

    void OnEnable() {
        Stamina = MaxStamina;
        StartCoroutine(ConsumeStaminaCoroutine());
    }

    /// <summary>
    /// Ignored while already burning. The fire object is created once from
    /// changeCharacter.peopleFire at FirePoint and parented to the player, so it moves with them;
    /// later burns only reactivate it. Burning then ticks every 0.5 s, the first tick after 0.5 s.
    /// </summary>
    public void Burn() {
        if (!isBurning) {
            if (newFire == null) {
                newFire = Instantiate(changeCharacter.peopleFire, FirePoint.position, changeCharacter.peopleFire.transform.rotation);
                newFire.transform.parent = transform;
            } else {
                newFire.SetActive(true);
            }
            isBurning = true;
            InvokeRepeating("Burning", .5f, .5f);
        }
    }

    /// <summary>
    /// One fire tick. After 20 ticks (10 s) the fire is hidden and the repeat is cancelled, but
    /// that last tick still deals damage, so an unbroken burn costs 20 × 0.35 = 7 health unless
    /// Invincible.
    /// </summary>
    void Burning() {
        BurningCount++;
        if (BurningCount >= TimeToLeaveFire) {
            BurningCount = 0;
            isBurning = false;
            newFire.SetActive(false);
            CancelInvoke("Burning");
        }
        if (Health > 0 && !Invincible) {
            OnlyReduceHealth(.35f);
        }
        // OnlyReduceHealth may already have called Die; Die ignores repeat calls through isDead.
        if (Health <= 0) {
            Die();
        }
    }

    /// <summary>
    /// Adds a signed amount to Stamina and clamps it to 0..MaxStamina. With MaxStamina 100 and
    /// Stamina 95, a value of 10 gives 100 and a value of -120 gives 0.
    /// </summary>
    public void IncreaseDrecreaseArmor(float value) {
        Stamina += value;
        if (Stamina > MaxStamina) {
            Stamina = MaxStamina;
        }
        else if (Stamina < 0) {
            Stamina = 0;
        }
        changeCharacter.PlayerStaminaSlider.value = Stamina;
    }

    /// <summary>
    /// Subtracts without clamping or checking Invincible; callers do the Invincible check. The
    /// health slider takes a percentage: Health 50 of MaxHealth 200 shows 25.
    /// </summary>
    public void OnlyReduceHealth(float Value) {
        Health -= Value;
        changeCharacter.PlayerHealthSlider.value = ((Health / MaxHealth) * 100f);
        if (Health <= 0) {
            Die();
        }
    }

    /// <summary>
    /// Ends a ragdoll after the wait3 delay by restoring the camera target saved when it began and
    /// nudging the player up. If the player died meanwhile nothing is restored, and
    /// CanEnableRagdoll stays false until InstantDisableRagdoll runs from Respawn.
    /// </summary>
    IEnumerator DisableRagdoll() {
        yield return FixedWaitForSeconds.wait3;
        if (!isDead) {
            RagdollEnabled = false;
            thisBody.drag = 0;
            changeCharacter.vehicleCameraController.target = SavedCameraTarget;
            GetUp();
            yield return FixedWaitForSeconds.wait1;
            CanEnableRagdoll = true;
        }
    }

    /// <summary>
    /// Used on respawn: clears ragdoll at once, saves the current camera target and aims the camera
    /// at the player's CamtargetParent/CamTarget child. Ragdoll is re-armed after wait1.
    /// </summary>
    IEnumerator InstantDisableRagdoll() {
        if (!isDead) {
            RagdollEnabled = false;
            thisBody.drag = 0;
            SavedCameraTarget = changeCharacter.vehicleCameraController.target;
            changeCharacter.vehicleCameraController.target = myTransform.Find("CamtargetParent").Find("CamTarget");
            yield return FixedWaitForSeconds.wait1;
            CanEnableRagdoll = true;
        }
    }

    void GetUp() {
        if (!isDead) {
            transform.Translate(0, 0.1f, 0, Space.World);
        }
    }

    /// <summary>
    /// Unlike ReceiveDamage, starts the ragdoll regardless of CanEnableRagdoll, the vehicle state
    /// or health.
    /// </summary>
    public void EnableRagdollIgnoreEverything() {
        SavedCameraTarget = changeCharacter.vehicleCameraController.target;
        RagdollEnabled = true;
        thisBody.drag = 10;
        StartCoroutine(DisableRagdoll());
        CanEnableRagdoll = false;
    }

    /// <summary>
    /// A duration of 0 or less leaves the player invincible until RevokeInvincibility is called. A
    /// positive duration schedules that call; for example, 2 revokes invincibility after 2 s.
    /// </summary>
    public void AddInvincibility(float duration = 0f) {
        Invincible = true;
        if (duration > 0f) {
            Invoke("RevokeInvincibility", duration);
        }
    }

    public void RevokeInvincibility() {
        Invincible = false;
    }

    /// <summary>
    /// Chooses the hit reaction from the attack angle in degrees: 45–135 plays TakeHitLeft, 135–225
    /// TakeHit and 225–315 TakeHitRight. Anything else, including exactly 45, 135, 225 or 315 and
    /// values outside 0–360, plays TakeHitBack; for example, 180 plays TakeHit and 0 plays
    /// TakeHitBack.
    /// </summary>
    void TriggerHitAnimation(float angle) {
        if (angle > 45 && angle < 135) {
            animator.SetTrigger("TakeHitLeft");
        }
        else if (angle > 135 && angle < 225) {
            animator.SetTrigger("TakeHit");
        }
        else if (angle > 225 && angle < 315) {
            animator.SetTrigger("TakeHitRight");
        }
        else {
            animator.SetTrigger("TakeHitBack");
        }
    }
    public void ApplyStun() {
        Stunned = true;
    }

    /// <summary>
    /// A ragdoll starts only if it is armed, the caller requests it and the player is on foot. This
    /// check runs before the damage check, so it applies even when Invincible or at zero health.
    /// </summary>
    public void ReceiveDamage(float DamagePower, bool EnableRagdoll, float attackAngle = 0f) {
        if (CanEnableRagdoll && !changeCharacter.inVehicle && EnableRagdoll) {
            SavedCameraTarget = changeCharacter.vehicleCameraController.target;
            RagdollEnabled = true;
            thisBody.drag = 10;
            StartCoroutine(DisableRagdoll());
            CanEnableRagdoll = false;
        }
        if (Health > 0 && !Invincible) {
            OnlyReduceHealth(DamagePower);
            // Blood particles: up to 10 are instantiated and kept in changeCharacter's pool. After
            // that, BloodParticleIndex walks the pool 0..9 and wraps, reusing the oldest. Each
            // particle is disabled again after 2 s.
            if (changeCharacter.BloodParticlePool.Count < 10) {
                GameObject newParticle = Instantiate(changeCharacter.BloodParticle, FirePoint.position, Quaternion.identity);
                changeCharacter.BloodParticlePool.Add(newParticle);
                newParticle.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2f);
            }
            else {
                changeCharacter.BloodParticlePool[changeCharacter.BloodParticleIndex].transform.position = FirePoint.position;
                changeCharacter.BloodParticlePool[changeCharacter.BloodParticleIndex].transform.rotation = Quaternion.identity;
                changeCharacter.BloodParticlePool[changeCharacter.BloodParticleIndex].SetActive(true);
                changeCharacter.BloodParticlePool[changeCharacter.BloodParticleIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2f);
                changeCharacter.BloodParticleIndex++;
                if (changeCharacter.BloodParticleIndex > 9) {
                    changeCharacter.BloodParticleIndex = 0;
                }
            }
            // Only hits above 10 damage add a blood splash.
            if (DamagePower > 10) {
                CreateBloodSplash();
            }
        }
        // Runs even when no damage was applied, so a player already at zero health dies here; Die
        // ignores repeat calls.
        if (Health <= 0) {
            Die();
            return;
        }
    }

    /// <summary>
    /// Caps at MaxHealth; for example, 90 + 20 with MaxHealth 100 gives 100.
    /// </summary>
    public void RestoreHealth(float Value) {
        Health += Value;
        if (Health > MaxHealth) {
            Health = MaxHealth;
        }
        changeCharacter.PlayerHealthSlider.value = Health;
    }

    public void RestoreStamina(float Value) {
        Stamina += Value;
        if (Stamina > MaxStamina) {
            Stamina = MaxStamina;
        }
        changeCharacter.PlayerStaminaSlider.value = Stamina;
    }

    public void ReduceStamina(float Value) {
        Stamina -= Value;
        if (Stamina < 0) {
            Stamina = 0;
        }
        changeCharacter.PlayerStaminaSlider.value = Stamina;
    }



    /// <summary>
    /// Values are written as given, without clamping to MaxHealth or MaxStamina.
    /// </summary>
    public void SetHealthAndArmorValue(float health, float armor) {
        Health = health;
        changeCharacter.PlayerHealthSlider.value = Health;
        Stamina = armor;
        changeCharacter.PlayerStaminaSlider.value = Stamina;
    }

    public void CreateBloodSplash() {
    }

    /// <summary>
    /// Runs once per life: isDead blocks repeats until Respawn(Vector3) clears it. The body is made
    /// kinematic, a player in a vehicle is first taken out of it, DeadOutsideVehicle is scheduled
    /// 1.5 s later, and the triggerTg target list is emptied. A death flagged as in water skips the
    /// blood splash, and the flag is cleared for the next death.
    /// </summary>
    public void Die() {
        if (!isDead) {
            thisBody.isKinematic = true;
            if (changeCharacter.inVehicle) {
                DeadInVehicle();
            }
            Invoke("DeadOutsideVehicle", 1.5f);
            Health = 0;
            changeCharacter.triggerTg.targets.RemoveRange(0, changeCharacter.triggerTg.targets.Count);
            changeCharacter.PlayerHealthSlider.value = Health;
            isDead = true;
            if (!DeadInWater) {
                CreateBloodSplash();
            }
            DeadInWater = false;
        }
    }

    void DelayRespawn() {
    }

    void DeadOutsideVehicle() {
    }

    /// <summary>
    /// Static entry point that uses the instance set in Awake, so one must have awakened first.
    /// </summary>
    public static void Respawn() {
        instance.DelayRespawn();
    }

    public static void HideGameOverScreen() {
    }

    /// <summary>
    /// Detaches the player from the vehicle, restores the saved scale and an upright rotation, and
    /// clears inVehicle before calling GetOffVehicle.
    /// </summary>
    void DeadInVehicle() {
        transform.parent = null;
        changeCharacter.PlayerTransform.localScale = changeCharacter.savedPlayerScale;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        changeCharacter.inVehicle = false;
        changeCharacter.GetOffVehicle();
    }

    /// <summary>
    /// Resets velocities and stats while the body is kinematic, restarts the camera and ragdoll
    /// state, and frees the body after wait01 through RestoreMovements.
    /// </summary>
    void Respawn(Vector3 position) {
        thisBody.isKinematic = true;
        thisBody.angularVelocity = Vector3.zero;
        thisBody.velocity = Vector3.zero;
        Health = MaxHealth;
        Stamina = MaxStamina;
        changeCharacter.PlayerHealthSlider.value = Health;
        isDead = false;
        StartCoroutine(InstantDisableRagdoll());
        position.y += 0.1f;
        thisBody.angularVelocity = Vector3.zero;
        thisBody.velocity = Vector3.zero;
        StartCoroutine(RestoreMovements(FixedWaitForSeconds.wait01));
    }

    IEnumerator RestoreMovements(WaitForSeconds delay) {
        yield return delay;
        thisBody.isKinematic = false;
    }

    /// <summary>
    /// Compares squared distances, which keep the same order as real distances without square
    /// roots; for example, points at squared distances 25 and 9 pick the second. An empty array
    /// returns the player's own position.
    /// </summary>
    Vector3 GetClosestRespawn(Transform[] respawnPoints) {
        float maxDistance = float.MaxValue;
        float dist;
        int index = -1;
        for (int i = 0; i < respawnPoints.Length; i++) {
            dist = (respawnPoints[i].position - myTransform.position).sqrMagnitude;
            if (dist < maxDistance) {
                index = i;
                maxDistance = dist;
            }
        }
        if (index != -1) {
            return respawnPoints[index].position;
        }
        else {
            return myTransform.position;
        }
    }
    /// <summary>
    /// Cleared while a ragdoll runs so that ReceiveDamage cannot restart it; set again one wait1
    /// after the ragdoll ends.
    /// </summary>
    bool CanEnableRagdoll = true;


    /// <summary>
    /// Only AICivilian-layer bodies hurt the player, and only when the other body's squared speed
    /// plus the player's squared speed / 1000 exceeds 300. For example, the other body at speed 18
    /// (324) with the player still deals (324 + 0) / 50 = 6.48. A ragdoll is requested only if the
    /// other object has a VehicleFindScript.
    /// </summary>
    void OnCollisionEnter(Collision Other) {
        if (isDead) {
            return;
        }
        if (Other.gameObject.layer != LayerMask.NameToLayer("AICivilian")) {
            return;
        }
        if (Other.gameObject.GetComponent<Rigidbody>() != null) {
            Rigidbody otherBody = Other.gameObject.GetComponent<Rigidbody>();
            if (otherBody.velocity.sqrMagnitude + ((thisBody.velocity.sqrMagnitude) / 1000) > 300) {
                ReceiveDamage((otherBody.velocity.sqrMagnitude + thisBody.velocity.sqrMagnitude) / 50, Other.gameObject.GetComponent<VehicleFindScript>() != null, 0f);
            }
        }
    }


    /// <summary>
    /// Water sets DeadInWater before Die, so that death skips the blood splash.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Fire")) {
            Burn();
        }
        if (other.CompareTag("Water")) {
            DeadInWater = true;
            Die();
        }
    }

    public void TakeDamage(float damage) {

    }

    public void TakeDamage() {

    }

    /// <summary>
    /// After wait01, checks every frame for ground within 0.2 below a point 0.1 above the player's
    /// position, and enables tpc on the first hit. The loop also ends if tpc is enabled by anything
    /// else.
    /// </summary>
    IEnumerator RestorePlayerControls() {
        yield return FixedWaitForSeconds.wait01;
        while (!tpc.enabled) {
            if (Physics.Raycast(myTransform.position + Vector3.up * 0.1f, Vector3.down, 0.2f, groundLayers)) {
                tpc.enabled = true;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Drains stamina forever, once per wait1, by MaxStamina / 900 per step: with 100 that is about
    /// 0.111, so a full bar empties after 900 steps. A new coroutine starts on each OnEnable.
    /// </summary>
    IEnumerator ConsumeStaminaCoroutine() {
        while (true) {
            yield return FixedWaitForSeconds.wait1;
            ReduceStamina(MaxStamina / 900f);
        }
    }
}
