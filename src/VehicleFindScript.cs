/*
 * Tracks one vehicle's health, fire and destruction, and spawns its hit, fire, smoke and explosion
 * effects. Init, run from Awake or earlier by a caller, caches components, fills Health from
 * MaxHealth, hooks up visibility reporting and subscribes VehicleHit to the health handler's
 * damage event. Hits lower Health; below 10 the vehicle enters collision-fire mode, where the
 * half-second Burning tick drains it slowly until DestroyCar or DestroyAirplane runs, chosen by
 * vehicleCategory. Effects go through pools of ten held by the shared effects manager, which are
 * instantiated until full and then reused round-robin. A destroyed vehicle that goes invisible
 * starts a despawn timer that only UpdateTimers advances.
 */
using EVP;
using System.Collections;
using UnityEngine;

public class VehicleFindScript : MonoBehaviour
{
    /// <summary>
    /// Burning adds one to BurningCount every 0.5 s tick, so a fire outside collision-fire mode
    /// goes out after 30 ticks, about 15 seconds.
    /// </summary>
    private const float TimeToLeaveFire = 30f;
    private const float DespawnTimerMax = 5f;
    public float PitchMultiplier = 50f;
    public float RollMultiplier = 100f;
    /// <summary>
    /// Turns distanceRatio into explosion damage in TestIfPlayerWasDamaged; a player 5 units away
    /// gets a ratio of 2 and takes 40 damage.
    /// </summary>
    private const float NearExplosionMultiplier = 20f;
    [Header( "ZN2 Fields" )]
    public Transform missileLauncherRoot;
    public GameObject customAim;
    [Header( "Legacy Fields" )]
    public bool isMan; //two options here, vehicle or man as objective
    /// <summary>
    /// Must be assigned before Init, which subscribes VehicleHit to its OnDamageTaken; DestroyCar
    /// also deals 5000 damage to it while it is still alive.
    /// </summary>
    public HealthHandler healthHandler;
    /// <summary>
    /// Selects which components Init caches, which destroy path runs and what size the fire
    /// particle gets.
    /// </summary>
    public VehicleCategory vehicleCategory;
    /// <summary>
    /// Set to MaxHealth by Init and RestoreHealth and lowered by VehicleHit and Burning; any value
    /// under 10 is the trigger for collision-fire mode.
    /// </summary>
    public float Health;
    public float MaxHealth;
    public bool isDestroyed;
    /// <summary>
    /// Keeps StartBurn and FlameHit from setting up a second fire; Burning clears it when the fire
    /// times out.
    /// </summary>
    public bool IsBurning; // Track fire status
    private GameObject money;
    private EffectsManager effectsM; // Effects manager
    [HideInInspector]
    public Rigidbody ThisBody; // Rigidbody component
    /// <summary>
    /// Created on first use by CreateObjectFire; after that StartBurn and FlameHit only reactivate
    /// it, and RestoreHealth and Burning deactivate it.
    /// </summary>
    ParticleSystem FireParticle; // Particle of the vfx fire
    [HideInInspector]
    public VehicleDamage vehicleDamage;
    [HideInInspector]
    public bool CollisionFireDamage;
    /// <summary>
    /// DestroyCar reads this to kill the player along with the vehicle.
    /// </summary>
    public bool PlayerInsideThisVehicle; // Special script for the player

    public bool Istank; // If true, have special fire rate for the shooting logic

    public bool HasMissiles;
    public bool IsMotorcycle;
    [HideInInspector]
    public float BurningCount;
    [HideInInspector]
    public string Name; // Name from the lodtx colis files
    public string UIName; // Custom name ui to show in the vehicle
    /// <summary>
    /// If left unassigned, Init looks for a child named Pilot; fire and smoke spawn at this point.
    /// </summary>
    public Transform TargetPoint;
    public Transform pilot;
    public bool WarAirplane;
    public bool WarHelicopter;
    public Transform[] MissileSpawnPos;
    private float value;
    /// <summary>
    /// When set, DestroyCar disables the PoliceEffects component found among the children.
    /// </summary>
    public bool IsPolice;
    // status
    private bool startDespawnTimer = false;
    /// <summary>
    /// Holds the seconds passed to UpdateTimers after startDespawnTimer is set; Reset sets it back
    /// to zero.
    /// </summary>
    private float despawnTimer = 0f;



    #region DESPAWN_SYSTEM
    /// <summary>
    /// Clears only the despawn state; RestoreHealth restores health and fire separately. Unity also
    /// calls a method named Reset in the editor when the component is added or reset.
    /// </summary>
    public void Reset( )
    {
        startDespawnTimer = false;
        despawnTimer = 0;
    }

    /// <summary>
    /// This is the only place the despawn timer advances, using whatever delta the caller supplies.
    /// </summary>
    public void UpdateTimers( float deltaTime )
    {
        if ( startDespawnTimer )
            despawnTimer += deltaTime;
    }

    [HideInInspector]
    public Transform MyTransform;
    /// <summary>
    /// Makes Init idempotent, so a caller may run it before Awake without VehicleHit being
    /// subscribed twice.
    /// </summary>
    private bool initied;
    private void Awake( )
    {
        if ( !initied )
        {
            Init( );
        }
    }

    /// <summary>
    /// Requires GTA2GameManager.instance and healthHandler to exist already, because it reads the
    /// effects manager and subscribes to damage here.
    /// </summary>
    public void Init( )
    {
        if ( initied )
            return;

        MyTransform = GetComponent<Transform>( );
        ThisBody = GetComponent<Rigidbody>( );
        // Each initialisation starts at full health. With a MaxHealth of 0, the first hit finds
        // Health under 10, so it is raised to 10 and burning starts.
        Health = MaxHealth;
        effectsM = GTA2GameManager.instance.effectsM;
        if ( TargetPoint == null )
        {
            // Find without a path separator searches only the direct children for that name.
            TargetPoint = transform.Find( "Pilot" );
        }
        AddVisibilityHandlers( );

        // Only the ground and water categories cache VehicleDamage, which DestroyCar uses to stop
        // tire effects and audio and to break parts; airplanes and helicopters go through
        // DestroyAirplane instead.
        switch ( vehicleCategory )
        {
            case VehicleCategory.Car:
            case VehicleCategory.Boat:
            case VehicleCategory.BigCar:
                vehicleDamage = GetComponent<VehicleDamage>( );
                break;
            case VehicleCategory.Airplane:
            case VehicleCategory.Helicopter:
                break;
        }


        // The flag is set before subscribing, so from here on every damage report from the health
        // handler flows into VehicleHit(DamageSource).
        initied = true;
        healthHandler.OnDamageTaken += VehicleHit;
    }

    void AddVisibilityHandlers( )
    {
        // Looks for a MeshRenderer here, then a SkinnedMeshRenderer here, then each of those among
        // the children. A renderer on this object itself needs no callback, because Unity sends
        // OnBecameInvisible straight to scripts on the renderer's object.
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>( );

        if ( meshRenderer == null )
        {
            SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>( );
            

            if ( skinnedMeshRenderer == null )
            {
                meshRenderer = transform.GetComponentInChildren<MeshRenderer>( );
                if ( meshRenderer == null )
                {
                    skinnedMeshRenderer = transform.GetComponentInChildren<SkinnedMeshRenderer>( );
                    if ( skinnedMeshRenderer == null )
                    {
                        // With no renderer at all, only an error naming this object is logged, and
                        // nothing will ever start the despawn timer.
                        Debug.LogError( "Não foi possível encontrar renderer para " + gameObject );
                    }
                    else
                    {
                        // A child renderer gets a VisibilityCallback that reports back through its
                        // Invisible event, so the child's visibility reaches this script.
                        var visibilityCallback = skinnedMeshRenderer.gameObject.AddComponent<VisibilityCallback>( );
                        visibilityCallback.Initialize( this );
                        visibilityCallback.Invisible += VisCall_Invisible;
                    }
                }
                else
                {
                    var visibilityCallback = meshRenderer.gameObject.AddComponent<VisibilityCallback>( );
                    visibilityCallback.Initialize( this );
                    visibilityCallback.Invisible += VisCall_Invisible;
                }
            }
        }
    }

    /// <summary>
    /// Forwards to the script handed over by the callback, which is this one because Initialize
    /// received this.
    /// </summary>
    private void VisCall_Invisible( VehicleFindScript invisibleObject )
    {
        invisibleObject.OnBecameInvisible( );
    }

    public void OnBecameInvisible( )
    {
        // The timer starts only for a vehicle already marked destroyed; going invisible while
        // intact does nothing, and becoming visible again does not stop it.
        if ( isDestroyed && !startDespawnTimer )
            startDespawnTimer = true;
    }
    
    /// <summary>
    /// Puts the vehicle back to its intact state. BurningCount and the despawn timer are left
    /// alone; Reset covers the timer.
    /// </summary>
    public void RestoreHealth( )
    {

        if ( FireParticle != null )
        {
            FireParticle.gameObject.SetActive( false );
        }
        Health = MaxHealth;
        IsBurning = false; // Track fire status
        // Stops the repeating tick that StartBurn started, so health no longer drains.
        CancelInvoke( "Burning" );
        isDestroyed = false;
        CollisionFireDamage = false;
    }

    #endregion

    public void VehicleHit( DamageSource damage )
    {
        // Adapts the health handler's event: the rotation points from the vehicle's centre toward
        // the hit point, and the hit counts as neither from the player nor a crash.
        VehicleHit( damage.power, damage.HitPoint, Quaternion.LookRotation( damage.HitPoint - transform.position ), false, false );
    }

    // Hit method
    public void VehicleHit( float gunPower, Vector3 hitpoint, Quaternion Rot, bool IsPlayer, bool CarCrash )
    {
        // Crash hits spawn the burst sparkle with a rate capped at 50. Other hits spawn the
        // standard sparkle at the prefab's own rotation, so Rot is ignored for them.
        if ( CarCrash )
        {
            if ( gunPower > 50 )
            {
                CreateNewSparkle( hitpoint, Rot, 50 );
            }
            else
            {
                CreateNewSparkle( hitpoint, Rot, gunPower );
            }

        }
        else
        {
            CreateSparkle( hitpoint, effectsM.CarSparkle.transform.rotation, Vector3.zero );
        }
        

        // Health under 10 from a hit below 500 switches on collision fire. The first time, health
        // is raised to 10 so the wreck lingers while burning. Example: Health 4 hit for 30 becomes
        // 10, then loses 3 below and ends at 7. Hits of 500 or more skip this branch.
        if ( Health < 10 && gunPower < 500 )
        {
            if(!CollisionFireDamage) Health = 10f;
            CollisionFireDamage = true;
            StartBurn( IsPlayer );
        }

        // Normal hits subtract in full and collision-fire hits subtract a tenth. Health already at
        // or below zero is not lowered further.
        if ( Health > 0 && !CollisionFireDamage )
        {
            Health -= gunPower;
        }
        else if ( Health > 0 && CollisionFireDamage )
        {
            Health -= gunPower / 10;
        }

        // The only immediate-destruction path in this method; with collision fire active, zero
        // health is left for Burning to handle. It returns early if the vehicle is already marked
        // destroyed.
        if ( Health <= 0 && !CollisionFireDamage )
        {
            if ( isDestroyed ) return;
            switch ( vehicleCategory )
            {
                case VehicleCategory.Car:
                case VehicleCategory.Boat:
                case VehicleCategory.BigCar:
                    DestroyCar( );
                    break;
                case VehicleCategory.Airplane:
                case VehicleCategory.Helicopter:
                    DestroyAirplane( );
                    break;
            }
        }
    }

    /// <summary>
    /// Search for player inside the damage radius
    /// Apply damage based on how close the player is from the epicenter
    /// </summary>
    public void TestIfPlayerWasDamaged( )
    {
        //player layer
        var possibleVictims = Physics.OverlapSphere( transform.position, 10, 1 << 11 );

        // The sphere has radius 10 around the vehicle and checks layer 11 only. The first collider
        // tagged Player takes the damage and the loop then stops, so a player with several
        // colliders is hit once.
        if ( possibleVictims.Length > 0 )
        {

            for ( int i = 0; i < possibleVictims.Length; i++ )
            {
                if ( possibleVictims[i].CompareTag( "Player" ) )
                {
                    HealthHandler playerHealth = possibleVictims[i].GetComponent<HealthHandler>( );
                    //Get all the collisions on the player that are inside the radius with a ratio based on distance
                    float distanceRatio = 10 / Vector3.Distance( transform.position, playerHealth.transform.position );
                    // distanceRatio is 10 divided by the distance, so a ratio over 8.5 means
                    // closer than about 1.18 units and adds a stronger shake. At zero distance the
                    // float division gives infinity.
                    if ( distanceRatio > 8.5f ) GTA2GameManager.instance.cameraShake.ActivateCameraShake( 0.4f , 0.6f  );
                    // Damage is typed as an explosion and sourced from the vehicle's own position,
                    // not from the explosion point the caller used.
                    playerHealth.TakeDamage( new DamageSource( )
                    {
                        type = DamageType.Explosion,
                        power = distanceRatio * NearExplosionMultiplier,
                        source = transform,
                        HitPoint = transform.position
                    } );

                    break;
                }
            }
        }
    }

    // Coroutine to make it goes back to the ground
    IEnumerator GetUp()
    {
        // The lift and drag change are skipped if the vehicle was destroyed during the wait.
        yield return FixedWaitForSeconds.wait4;
        if (!isDestroyed)
        {
            transform.Translate(0, 0.1f, 0);
            ThisBody.drag = 0.1f;
        }
    }

    // Flame hit method
    public void FlameHit( Vector3 hitpoint, bool IsPlayer )
    {
        // Once FireParticle exists, StartBurn only reactivates it, so a fire started by flame
        // keeps the smaller 0.35 particle size.
        if (!IsBurning) // No extra particles if the vehicle is already on fire
        {
            if ( FireParticle == null )
            {
                CreateObjectFire( TargetPoint.position, true, new Vector3( 1, 1, 1 ), 0.35f, false );
            }
            else
            {
                FireParticle.gameObject.SetActive( true );
            }
            StartBurn( IsPlayer );
        }
    }

    #region Create Extra Objects

    /// <summary>
    /// CreateSparkle is for the small particles theat appears when the player hit any vehicle with small guns
    /// </summary>
    /// <param name="ExplosionPos">Location of the creation of the particles</param>
    /// <param name="ExplosionRot">Rotation of the particles, correlated to the ExplosionPos</param>

    public void CreateSparkle( Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset )
    {
        // Pool rule shared by the effect methods below: while fewer than ten instances exist, a
        // new one is created and added. After that the slot at the index is reused and the index
        // advances, wrapping from 9 to 0. A slot that is still playing is just moved. The pool
        // belongs to the effects manager, so all vehicles share it.
        if ( effectsM.SparklePool.Count < 10 )
        {
            // New instances disable themselves after 1 second through OnlyDisableAfterSeconds and
            // stay in the pool for reuse.
            GameObject Sparkle = Instantiate( effectsM.CarSparkle, ExplosionPos + TranslateOffset, ExplosionRot );
            effectsM.SparklePool.Add( Sparkle );
            Sparkle.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 1f );
        }
        else
        {
            effectsM.SparklePool[effectsM.SparklePoolIndex].transform.position = ExplosionPos + TranslateOffset;
            effectsM.SparklePool[effectsM.SparklePoolIndex].transform.rotation = ExplosionRot;
            effectsM.SparklePool[effectsM.SparklePoolIndex].SetActive( true );
            effectsM.SparklePool[effectsM.SparklePoolIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 1f );
            effectsM.SparklePoolIndex++;
            if ( effectsM.SparklePoolIndex > 9 )
            {
                effectsM.SparklePoolIndex = 0;
            }
        }
    }

    /// <summary>
    /// CreateExplosion is for spawn the Explosion VFX , test if player is near for camera shake and  test if player is in damage radius
    /// </summary>
    /// <param name="ExplosionPos">Location of the creation of the Explosion</param>
    /// <param name="ExplosionRot">Rotation of the Explosion, correlated to the ExplosionPos</param>

    public void CreateExplosion( Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset )
    {
        // Same ten-slot pool pattern as the sparkles, with a 5 second lifetime.
        if ( effectsM.ExplosionPool.Count < 10 )
        {
            GameObject Explosion = Instantiate( effectsM.CarExplosion, ExplosionPos + TranslateOffset, ExplosionRot );
            effectsM.ExplosionPool.Add( Explosion );
            Explosion.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 5f );
        }
        else
        {
            effectsM.ExplosionPool[effectsM.ExplosionPoolIndex].transform.position = ExplosionPos + TranslateOffset;
            effectsM.ExplosionPool[effectsM.ExplosionPoolIndex].transform.rotation = ExplosionRot;
            effectsM.ExplosionPool[effectsM.ExplosionPoolIndex].SetActive( true );
            effectsM.ExplosionPool[effectsM.ExplosionPoolIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 5f );
            effectsM.ExplosionPoolIndex++;
            if ( effectsM.ExplosionPoolIndex > 9 )
            {
                effectsM.ExplosionPoolIndex = 0;
            }
        }

        // Test if the player is near the explosion to rock camera
        float Distance = Vector3.Distance( GTA2GameManager.instance.PlayerCharacter.transform.position, ExplosionPos );
        // Within 25 units the shake amount is Distance/25, so 10 units gives 0.4. The damage check
        // then measures from the vehicle's position, not from ExplosionPos.
        if ( Distance < 25 )
        {
            GTA2GameManager.instance.cameraShake.ActivateCameraShake( Distance/25, 0.6f );
            TestIfPlayerWasDamaged( );
        }
    }

    /// <summary>
    /// CreateFireExplosion is for spawn the Explosion VFX with fire burning , test if player is near for camera shake and  test if player is in damage radius
    /// </summary>
    /// <param name="ExplosionPos">Location of the creation of the Explosion</param>
    /// <param name="ExplosionRot">Rotation of the Explosion, correlated to the ExplosionPos</param>
    /// <param name="setParent">Active parent status, for when creation of the explosion need to follow the car</param>
    ///
    public void CreateFireExplosion( Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset, bool setParent )
    {
        // Same ten-slot pool pattern. setParent attaches the effect to this vehicle so it moves
        // with it; a reused slot keeps its previous parent when setParent is false.
        if ( effectsM.FireExplosionPool.Count < 10 )
        {
            GameObject Explosion = Instantiate( effectsM.FireExplosion, ExplosionPos + TranslateOffset, ExplosionRot );
            effectsM.FireExplosionPool.Add( Explosion );
            if ( setParent )
            {
                Explosion.transform.SetParent( MyTransform );
            }
            Explosion.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 5f );
        }
        else
        {
            effectsM.FireExplosionPool[effectsM.FireExplosionPoolIndex].transform.position = ExplosionPos + TranslateOffset;
            effectsM.FireExplosionPool[effectsM.FireExplosionPoolIndex].transform.rotation = ExplosionRot;
            effectsM.FireExplosionPool[effectsM.FireExplosionPoolIndex].SetActive( true );
            if ( setParent )
            {
                effectsM.FireExplosionPool[effectsM.FireExplosionPoolIndex].transform.SetParent( MyTransform );
            }
            effectsM.FireExplosionPool[effectsM.FireExplosionPoolIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 5f );
            effectsM.FireExplosionPoolIndex++;
            if ( effectsM.FireExplosionPoolIndex > 9 )
            {
                effectsM.FireExplosionPoolIndex = 0;
            }
        }

        // Test if the player is near the explosion to rock camera
        float Distance = Vector3.Distance( GTA2GameManager.instance.PlayerCharacter.transform.position, ExplosionPos );
        // Same shake-and-damage check as CreateExplosion: the shake amount grows linearly from 0
        // to 1 across the 25-unit radius.
        if ( Distance < 25 )
        {
            GTA2GameManager.instance.cameraShake.ActivateCameraShake( Distance/25, 0.6f );
            TestIfPlayerWasDamaged( );
        }
    }

    #endregion


    // Method to Destroy Car
    public void DestroyCar()
    {
        // The steps run in order: police effects, killing the player, the explosion 3 units up,
        // stopping tires and audio, the physics launch, breaking parts, then smoke and lethal
        // damage. vehicleDamage is only cached for Car, Boat and BigCar.
        if (!isDestroyed)
        {
            if ( IsPolice ) GetComponentInChildren<PoliceEffects>( ).enabled = false;
            if (PlayerInsideThisVehicle)
            {
                GTA2GameManager.instance.KillPlayer( );
            }
                
            CreateExplosion(transform.position, Quaternion.identity, new Vector3(0, 3f, 0));
            vehicleDamage.vehicleTireEffects.StopAll = true;
            vehicleDamage.vehicleAudio.StopAudios( );
            // The body is made non-kinematic so the force acts: an upward push of 400 times its
            // mass plus 100 along world z, and a random tilt of up to 45 degrees on each axis.
            ThisBody.isKinematic = false;
            ThisBody.AddForce(0, ThisBody.mass * 400, 100f);
            transform.Rotate(Random.Range(-45f, 45f), Random.Range(-45f, 45f), Random.Range(-45f, 45f));
            vehicleDamage.DestroyParts( );
            CollisionFireDamage = false;
            // Unity cannot start a coroutine on an inactive object, so delayed smoke is only
            // scheduled while the vehicle is active.
            if (gameObject.activeSelf) StartCoroutine(CreateCarDestroyedSmoke());

            // Sends lethal damage to the health handler so its own state matches a destroyed
            // vehicle.
            if ( healthHandler.IsAlive )
            {
                healthHandler.TakeDamage( new DamageSource( )
                {
                    power = 5000
                } );
            }
        }
    }

    // Method to destroy Aircraft
    TGDestroyAircraft tgdestroy;
    public void DestroyAirplane()
    {
        if ( !isDestroyed )
        {
            // Marked destroyed before handing off, so repeated calls do nothing; the actual
            // destruction is left to the TGDestroyAircraft component found among the children.
            isDestroyed = true;
            tgdestroy = GetComponentInChildren<TGDestroyAircraft>( );
            tgdestroy.ctdDestroy = 500;
            tgdestroy.checkAircraftDestroyed( );
        }
    }

    // Coroutine "Logic" to spawn money randomly
    IEnumerator MoneyDrop(int min, int max, int chance, float ForceMultiplier)
    {
        // Money drops with a 1 in chance probability; the piece count has min inclusive and max
        // exclusive. The component turns itself off afterwards.
        if (Random.Range(0, chance) == 0)
        {
            money = effectsM.MoneyPrefab;
            int pieces = Random.Range(min, max);
            for (int i = 0; i < pieces; i++)
            {
                // Each piece starts within 1 unit horizontally of the vehicle and 2 to 3 units
                // above it, and is created after a short shared wait so the pieces appear one by
                // one.
                var posForce = new Vector3(transform.position.x + Random.Range(-1, 1f), transform.position.y + Random.Range(2f, 3f), transform.position.z + Random.Range(-1, 1f));
                yield return FixedWaitForSeconds.wait015;
                GameObject newmoney = Instantiate(money, posForce, Quaternion.Euler(-90f, Random.Range(-90f, 90f), 0));
                Rigidbody newmoneyRigid = newmoney.GetComponent<Rigidbody>();
                // Each piece is thrown outward from the vehicle's centre with radius 45 and an
                // upward modifier of 25.
                newmoneyRigid.AddExplosionForce(ForceMultiplier, transform.position, 45f, 25f);
            }
        }
        enabled = false;
    }

    // Method to Start burning Car's VFX of Particles
    public void StartBurn( bool IsPlayer )
    {
        // Test what categories, land vehicles have a different variant of the extra fire vfx
        if ( !IsBurning )
        {
            // Ground and water vehicles get a 0.5-size fire. Helicopters and airplanes get a
            // 0.75-size fire and ask for a 3x emission shape.
            switch ( vehicleCategory )
            {
                case VehicleCategory.Car:
                case VehicleCategory.Boat:
                case VehicleCategory.BigCar:
                    if ( FireParticle == null )
                    {
                        CreateObjectFire( TargetPoint.position, true, new Vector3( 1, 1, 1 ), 0.5f, false );
                    }
                    else
                    {
                        FireParticle.gameObject.SetActive( true );
                    }
                    break;
                case VehicleCategory.Helicopter:
                    if ( FireParticle == null )
                    {
                        CreateObjectFire( TargetPoint.position, true, new Vector3( 3, 3, 3 ), 0.75f, true );
                    }
                    else
                    {
                        FireParticle.gameObject.SetActive( true );
                    }
                    break;
                case VehicleCategory.Airplane:
                    if ( FireParticle == null )
                    {
                        CreateObjectFire( TargetPoint.position, true, new Vector3( 3, 3, 3 ), 0.75f, true );
                    }
                    else
                    {
                        FireParticle.gameObject.SetActive( true );
                    }
                    break;
            }
        }

        // IsBurning is set even when the vehicle was already burning. The first Burning tick runs
        // immediately, then one runs every 0.5 s.
        IsBurning = true; // Track fire status
        
        // Only one repeating Burning call runs at a time, so repeated calls do not stack ticks.
        if ( !IsInvoking( "Burning" ) )
            InvokeRepeating("Burning", 0.0f, 0.5f);
    }


    /// <summary>
    /// CreateObjectFire, create the ObjectFire, set parent, etc and play it
    /// </summary>
    /// <param name="Pos">Position to spawn it without parent, if set parent true, still serve as a starting point</param>
    /// <param name="NeedParent">If the vfx will have a parent "always follow the object"</param>
    /// <param name="ShapeSize">If the vfx need different shapesize to the emission area of the vfx</param>
    /// <param name="ParticleSize">Self explained, the size of the particles and smoke</param>
    /// <param name="NeedShapeChange">If the vfx will need probes to change the shapesize</param>
    public void CreateObjectFire( Vector3 Pos, bool NeedParent, Vector3 ShapeSize, float ParticleSize, bool NeedShapeChange )
    {
        // Always creates a new fire instance and replaces the FireParticle reference; callers
        // check for null first to avoid duplicates.
        GameObject particle = Instantiate( effectsM.PeopleFire, Pos, effectsM.PeopleFire.transform.rotation );
        FireParticle = particle.GetComponent<ParticleSystem>( );
        if ( NeedShapeChange )
        {
            FireParticle.shape.scale.Set( ShapeSize.x, ShapeSize.y, ShapeSize.z );
        }
        FireParticle.SetStartSize( ParticleSize );
        FireParticle.Play( );
        if ( NeedParent )
        {
            // Parented after Play so the fire follows the vehicle; assigning transform.parent
            // keeps the current world position.
            FireParticle.transform.parent = transform;
        }
    }


    // Create special sparkle
    void CreateNewSparkle( Vector3 pos, Quaternion rot, float rate )
    {
        // rate is cut to an int. One burst of 5×rate particles fires at once and a second of
        // 10×rate, but at least 5, fires 0.15 s later. Example: rate 30 gives 150 then 300; rate
        // 0.4 gives 0 then 5. With the cap of 50 from VehicleHit the largest burst is 500, which
        // fits in a short.
        if ( effectsM.NewSparklePool.Count < 10 )
        {
            GameObject newsparkle = Instantiate( effectsM.NewCarSparkle, pos, rot );
            effectsM.NewSparklePool.Add( newsparkle );
            ParticleSystem part = newsparkle.GetComponent<ParticleSystem>( );
            var emission = part.emission;
            int min = 10 * (int)rate;
            int max = 5 * (int)rate;
            if ( min < 5 )
            {
                min = 5;
            }

            emission.SetBursts
                (new ParticleSystem.Burst[]
                     {
                         new ParticleSystem.Burst( 0f, (short)max ),
                         new ParticleSystem.Burst( 0.15f, (short)min)
                     });
            newsparkle.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 1f );
        }
        else
        {
            int min = 10 * (int)rate;
            int max = 5 * (int)rate;
            if ( min < 5 )
            {
                min = 5;
            }

            // A reused slot gets its bursts replaced before it is moved and reactivated, so the
            // new rate applies.
            effectsM.NewSparklePool[effectsM.NewsparkleIndex].GetComponent<ParticleSystem>( ).emission.SetBursts
                (new ParticleSystem.Burst[]
                     {
                         new ParticleSystem.Burst( 0f, (short)max ), new ParticleSystem.Burst( 0.15f, (short)min )
                     });

            effectsM.NewSparklePool[effectsM.NewsparkleIndex].transform.position = pos;
            effectsM.NewSparklePool[effectsM.NewsparkleIndex].transform.rotation = rot;
            effectsM.NewSparklePool[effectsM.NewsparkleIndex].SetActive( true );
            effectsM.NewSparklePool[effectsM.NewsparkleIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 1f );
            effectsM.NewsparkleIndex++;
            if ( effectsM.NewsparkleIndex > 9 )
            {
                effectsM.NewsparkleIndex = 0;
            }
        }
    }

    // Create glass particles for Aircraft
    public void CreateGlassParticles(Vector3 SpawnPos, Quaternion SpawnRot, Vector3 TranslateOffset)
    {
        // Same ten-slot pool pattern for glass fragments, each disabled after 1 second.
        if (effectsM.GlassParticlePool.Count < 10)
        {
            GameObject p = Instantiate(effectsM.GlassParticle, SpawnPos + TranslateOffset, SpawnRot);
            effectsM.GlassParticlePool.Add(p);
            p.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 1f );
        }
        else
        {
            effectsM.GlassParticlePool[effectsM.GlassParticleIndex].transform.position = SpawnPos + TranslateOffset;
            effectsM.GlassParticlePool[effectsM.GlassParticleIndex].transform.rotation = SpawnRot;
            effectsM.GlassParticlePool[effectsM.GlassParticleIndex].SetActive( true );
            effectsM.GlassParticlePool[effectsM.GlassParticleIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 1f );
            effectsM.GlassParticleIndex++;
            if ( effectsM.GlassParticleIndex > 9 )
            {
                effectsM.GlassParticleIndex = 0;
            }
        }
    }
    
    // Coroutine to CreateCarDestroyedSmoke
    IEnumerator CreateCarDestroyedSmoke()
    {
        // After the shared wait, smoke rises from TargetPoint for 20 seconds. It shares SmokePool
        // and its index with the overload below.
        yield return FixedWaitForSeconds.wait3;
        if (effectsM.SmokePool.Count < 10)
        {
            GameObject particle = Instantiate(effectsM.ParticleSmoke, TargetPoint.position, effectsM.ParticleSmoke.transform.rotation);
            effectsM.SmokePool.Add(particle);
            particle.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 20f );
        }
        else
        {
            effectsM.SmokePool[effectsM.SmokePoolIndex].transform.position = TargetPoint.position;
            effectsM.SmokePool[effectsM.SmokePoolIndex].transform.rotation = effectsM.ParticleSmoke.transform.rotation;
            effectsM.SmokePool[effectsM.SmokePoolIndex].SetActive( true );
            effectsM.SmokePool[effectsM.SmokePoolIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 20f );
            effectsM.SmokePoolIndex++;
            if ( effectsM.SmokePoolIndex > 9 )
            {
                effectsM.SmokePoolIndex = 0;
            }
        }
    }

    ///<summary>
    ///Create a smoke to the entry parameters settings, mostly over the while vehicle on air or with a considerable high fire amount
    /// </summary>
    IEnumerator CreateCarDestroyedSmoke(Vector3 pos, float time, Vector3 Scale, bool setParent)
    {
        // This uses scaled game time for the delay. A new instance is parented only when setParent
        // is true, but a reused slot is always parented to this vehicle.
        yield return new WaitForSeconds(time);
        if (effectsM.SmokePool.Count < 10)
        {
            GameObject particle = Instantiate(effectsM.ParticleSmoke, pos, effectsM.ParticleSmoke.transform.rotation);
            effectsM.SmokePool.Add(particle);
            particle.GetComponent<ParticleSystem>().shape.scale.Set(Scale.x, Scale.y, Scale.z);
            if (setParent)
            {
                particle.transform.SetParent(MyTransform);
            }
            particle.GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 20f );
        }
        else
        {
            effectsM.SmokePool[effectsM.SmokePoolIndex].transform.position = pos;
            effectsM.SmokePool[effectsM.SmokePoolIndex].transform.rotation = effectsM.ParticleSmoke.transform.rotation;
            effectsM.SmokePool[effectsM.SmokePoolIndex].SetActive(true);
            effectsM.SmokePool[effectsM.SmokePoolIndex].GetComponent<ParticleSystem>().shape.scale.Set(Scale.x, Scale.y, Scale.z);
            effectsM.SmokePool[effectsM.SmokePoolIndex].transform.SetParent(MyTransform);
            effectsM.SmokePool[effectsM.SmokePoolIndex].GetComponent<OnlyDisableAfterSeconds>( ).DelayDisable( 20f );
            effectsM.SmokePoolIndex++;
            if (effectsM.SmokePoolIndex > 9)
            {
                effectsM.SmokePoolIndex = 0;
            }
        }
    }
    // Method to keep the vehicle burning, draining health over time

    void Burning()
    {
        // Outside collision-fire mode each tick counts toward the 15-second burnout; in collision
        // fire the count freezes, so the fire lasts until destruction.
        if (!CollisionFireDamage) BurningCount++;
        // After the burnout this tick still finishes below, so health drains one last time.
        if (BurningCount >= TimeToLeaveFire )
        {
            BurningCount = 0;
            IsBurning = false;
            FireParticle.gameObject.SetActive( false );
            CancelInvoke("Burning");
        }
        // Collision fire drains 0.08 per tick, 0.16 per second, so 10 health lasts about 62
        // seconds. An ordinary fire drains 0.5 per tick, 1 per second.
        if (Health > 0)
        {
            switch (vehicleCategory)
            {
                case VehicleCategory.Car:
                case VehicleCategory.Airplane:
                case VehicleCategory.Helicopter:
                case VehicleCategory.Boat:
                case VehicleCategory.BigCar:
                    if (CollisionFireDamage)
                    {
                        Health -= 0.08f;
                    }
                    else
                    {
                        Health -= 0.5f;
                    }
                    // The fire's grey level follows health: 10 health gives 200/255, about 0.78,
                    // and 0 health gives 100/255, about 0.39, so the flames darken as the vehicle
                    // weakens.
                    float value = ( Health + 10) * 10f/ 255;
                    FireParticle.SetEmissionColor( new Color( value, value, value, 0.75f ) );
                    break;
            }
        }
        else
        {
            // Destruction runs once at zero health through the category's path, then the repeating
            // tick is stopped.
            if ( !isDestroyed )
            {
                switch ( vehicleCategory )
                {
                    case VehicleCategory.Car:
                    case VehicleCategory.Boat:
                    case VehicleCategory.BigCar:
                        DestroyCar( );
                        break;
                    case VehicleCategory.Airplane:
                    case VehicleCategory.Helicopter:
                        DestroyAirplane( );
                        break;
                }
                CancelInvoke( "Burning" );
            }
        }
    }
} // Finish script
