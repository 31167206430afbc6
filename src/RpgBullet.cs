/*
 * Handles a pooled rocket's impact. OnStartMethod arms the trigger collider. OnTriggerEnter
 * ignores the player's own colliders and any vehicle the player is in, then plays a pooled fire
 * explosion. CheckNearObjects then damages people, the player and tagged destructibles within
 * ExplosionRange and deactivates the rocket. The explosion pool, the player references and the
 * damage tuning all live on the scene's ChangeCharacter, which is found on first use.
 */
using UnityEngine;

public class RpgBullet : MonoBehaviour
{
   
    private SphereCollider thisColider;
    private ChangeCharacter changeCharacter;
    public float GunPower;
    const float ExplosionRange = 10f;
    ParticleSystem smokeP;
    private bool initied;
    Transform potentialTG;
    PlayerDamageController playerDamage;
    Transform thisTransform;

    /// <summary>
    /// Scratch lists filled for each explosion and cleared at the end of CheckNearObjects, so a
    /// reused rocket starts with them empty.
    /// </summary>
    System.Collections.Generic.List<HealthHandler> ListOfHumanTargets = new System.Collections.Generic.List<HealthHandler>();
    System.Collections.Generic.List<VehicleFindScript> ListOfVehicleTargets = new System.Collections.Generic.List<VehicleFindScript>();
    
    /// <summary>
    /// Runs once, from the first OnStartMethod; the initied flag skips it on later calls.
    /// </summary>
    void Init() {
        changeCharacter = FindObjectOfType<ChangeCharacter>();
        thisColider = GetComponent<SphereCollider>();
        thisTransform = GetComponent<Transform>();
        initied = true;
    }

    public void OnStartMethod(bool Delay)
    {
        if (!initied) {
            Init();
        }
        // The collider is switched off first, so a delayed start leaves 0.15 s in which the rocket
        // cannot trigger.
        thisColider.enabled = false;

        if (Delay)
            Invoke("EnableCollider", 0.15f);
        else
            EnableCollider();
    }

    void EnableCollider()
    {
        thisColider.enabled = true;
    }

    //Spawn Fire Explosion
    void CreateFireExplosion(Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset)
    {
        // The shared pool grows by instantiating until it holds 10 effects, then recycles them in
        // turn through FireExplosionPoolIndex, wrapping from 9 to 0.
        if (changeCharacter.FireExplosionPool.Count < 10)
        {
            GameObject newObj = Instantiate(changeCharacter.fireExplosion, ExplosionPos + TranslateOffset, ExplosionRot);
            changeCharacter.FireExplosionPool.Add(newObj);
            newObj.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(5);
        }
        else
        {
            changeCharacter.FireExplosionPool[changeCharacter.FireExplosionPoolIndex].transform.position = ExplosionPos + TranslateOffset;
            changeCharacter.FireExplosionPool[changeCharacter.FireExplosionPoolIndex].transform.rotation = ExplosionRot;
            changeCharacter.FireExplosionPool[changeCharacter.FireExplosionPoolIndex].SetActive(true);
            changeCharacter.FireExplosionPool[changeCharacter.FireExplosionPoolIndex].GetComponent<OnlyDisableAfterSeconds>().DelayDisable(5);
            changeCharacter.FireExplosionPoolIndex++;
            if (changeCharacter.FireExplosionPoolIndex > 9)
            {
                changeCharacter.FireExplosionPoolIndex = 0;
            }
        }


        float Dist = Vector3.Distance(changeCharacter.PlayerTransform.position, ExplosionPos);
        if (Dist < 25)
        {
            // The first argument is Dist / 25: at 5 units it is 0.2, at 20 units it is 0.8.
            GTA2GameManager.instance.cameraShake.ActivateCameraShake(Dist / 25f, 0.6f);
            changeCharacter.ExplosionImage.SetActive(true);
        }
    }

    /// <summary>
    /// Impacts with the player, the player's visibility range, a gun, or a vehicle the player sits
    /// in return early, so the trigger stays armed.
    /// </summary>
    void OnTriggerEnter(Collider Other)
    {if (Other.CompareTag("Player")
                   || Other.CompareTag("PlayerVisibleRange")
                   || Other.CompareTag("Gun")) {
            return;
        }


        if (Other.GetComponent<VehicleFindScript>() != null)
        {
            if (Other.GetComponent<VehicleFindScript>().PlayerInsideThisVehicle) { return; }
        }

        if (ChangeCharacter.VibrateIsEnabled) Handheld.Vibrate();
        CreateFireExplosion(transform.position, Quaternion.identity, Vector3.zero);
        // Switching the collider off before the area damage means no second impact is processed.
        thisColider.enabled = false;
        CheckNearObjects();
    }
    //Deal damage to things within Explosion Range
    void CheckNearObjects() {
        // Sorts hits by tag: people go into ListOfHumanTargets, vehicles and the other listed
        // destructibles into ListOfVehicleTargets, and the player's damage controller into
        // playerDamage; anything else is skipped.
        Collider[] ColliderArray = Physics.OverlapSphere(thisTransform.position, ExplosionRange, changeCharacter.ExplosionPlusPlayerLayer);
        if (ColliderArray.Length > 0)
        {
            for (int i = 0; i < ColliderArray.Length; i++)
                if (ColliderArray[i].CompareTag("Person"))
                {
                    HealthHandler humanScript = ColliderArray[i].GetComponent<HealthHandler>();
                    ListOfHumanTargets.Add(humanScript);
                }
                else if (ColliderArray[i].CompareTag("Car") || ColliderArray[i].CompareTag("Helicopter") || ColliderArray[i].CompareTag("Airplane") || ColliderArray[i].CompareTag("Barrel") || ColliderArray[i].CompareTag("ATM") || ColliderArray[i].CompareTag("GasStation"))
                {
                    VehicleFindScript VehicleScript = ColliderArray[i].GetComponent<VehicleFindScript>();
                    ListOfVehicleTargets.Add(VehicleScript);
                }
                else if (ColliderArray[i].CompareTag("Player"))
                {
                    playerDamage = ColliderArray[i].GetComponent<PlayerDamageController>();
                }
                else
                {
                    continue;
                }
        }


        if (ListOfHumanTargets.Count > 0)
        {
            DamageSource ds = new DamageSource();
            // Every person in range receives the same fixed 10000 explosion damage, with a 5-unit
            // radius centred on the rocket.
            ds.power = 10000f;
            ds.HitPoint = transform.position;
            ds.radius = ExplosionRange * 0.5f;
            ds.type = DamageType.Explosion;
            for (int i = 0; i < ListOfHumanTargets.Count; i++)
            {
                ListOfHumanTargets[i].TakeDamage(ds);
            }
        }

        if (playerDamage && !changeCharacter.inVehicle)
        {
            // Damage scales with ExplosionRange over distance: 2 units away gives 5, 10 units
            // gives 1. Above 7, that is within about 1.43 units, the flag argument is set; at
            // distance 0 the float division gives infinity, which also sets it.
            float Multiplier = ExplosionRange / Vector3.Distance(transform.position, playerDamage.transform.position);
            bool wasriot = false;
            if (Multiplier > 7f)
            {
                wasriot = true;
            }

            playerDamage.ReceiveDamage(Multiplier * changeCharacter.NearExplosionMultiplier, wasriot, 0);
        }

        if (ListOfVehicleTargets.Count > 0)
        {
            for (int i = 0; i < ListOfVehicleTargets.Count; i++)
            {
                // Vehicles holding the player are skipped here too, matching the impact check.
                if (!ListOfVehicleTargets[i].PlayerInsideThisVehicle)
                    ListOfVehicleTargets[i].VehicleHit(GunPower, thisTransform.position, Quaternion.identity, true, false);
            }
        }

        // Reset before deactivating, so the pooled rocket carries no targets into its next shot.
        ListOfHumanTargets.Clear();
        ListOfVehicleTargets.Clear();
        playerDamage = null;
        gameObject.SetActive(false);
    }
}
