using UnityEngine;

/// <summary>
/// Turret controller for a tank: while the player drives it, the cannon follows the locked target
/// or the camera, and held Fire1 launches pooled missiles at most once per fireRate seconds.
/// </summary>
public class TankAim : MonoBehaviour
{
    public PooledObjectType missile; //missile prefab
    [Header( "Reference Components" )]
    public Transform cannonRoot; //the cannon object
    public Transform cannonMuzzle; //the point which the missile spawns
    public HealthHandler tankHealth; //this tank health handler reference

    public float fireRate = 2f; //the delay in seconds between shots

    //private fields
    private float shotElapsed; //used for fire rate to work
    /// <summary>
    /// Hides Component.transform; Awake caches it from GetComponent so later reads avoid the
    /// property lookup.
    /// </summary>
    private Transform transform; //this is the transform of the object which the script is on
    private GameObject bullet;

    //player status
    private bool playerInsideThis; //is the player inside this tank?
    private bool fire2Pressed; //notification if fire2 is pressed
    private bool fire1Pressed;

    //awake, grab all references
    private void Awake( )
    {
        transform = GetComponent<Transform>( );
    }

    //when it's enable, reseset timer and subscribe to events
    private void OnEnable( )
    {
        // Enter and exit arrive as global events for every vehicle, so each handler must check
        // whether this tank is the one involved.
        GTA2GameManager.OnVehicleEnter += CheckPlayerInsideVehicle;
        GTA2GameManager.OnVehicleExit += OnPlayerExitVehicle;

        //reset timer when enabled
        shotElapsed = this.fireRate;
    }

    //when its disabled unsubscribe to events
    private void OnDisable( )
    {
        GTA2GameManager.OnVehicleEnter -= CheckPlayerInsideVehicle;
        GTA2GameManager.OnVehicleExit -= OnPlayerExitVehicle;
    }

    //on update, manage the fire rate
    private void Update( )
    {
        // Input and aiming run only while the player is inside, but the fire-rate timer keeps
        // counting either way.
        if ( playerInsideThis )
        {
            handleFire2Input( );
            handleFire1Input( );
            RotateTankCannon( );
        }
        // Subtracting fireRate instead of resetting to zero keeps the leftover time. With fireRate
        // 2 and shotElapsed 2.03, the next shot is ready after 1.97 more seconds, not 2.
        if ( shotElapsed < this.fireRate )
        {
            shotElapsed += Time.deltaTime;
        }
        else
        {
            // Fire1 is held state, not a fresh press, so holding it fires every fireRate seconds.
            // Each shot either fires, drops a lost target or tries to acquire one.
            if ( fire1Pressed )
            {
                shotElapsed -= this.fireRate;
                Shoot( );
            }
        }
    }

    private void RotateTankCannon( )
    {
        Vector3 targetDir;
        //if has target, look at target
        if ( AutoAimHandler.TargetAquired )
        {
            targetDir = ( AutoAimHandler.Target.position - cannonRoot.position );
            // Zeroing y keeps the cannon level so it only yaws, whatever the height of the target
            // or the pitch of the camera.
            targetDir.y = 0;
        }
        else
        {
            //rotate the barrel of the cannon to match the forward of the camera
            targetDir = ViewModeManager.MainCameraTransform.forward;
            targetDir.y = 0;
        }
        // Projecting onto the hull's up plane keeps the cannon turning about the tank's own axis
        // when the tank sits on a slope.
        targetDir = Vector3.ProjectOnPlane( targetDir, transform.up );
        cannonRoot.rotation = Quaternion.LookRotation( targetDir );
    }

    //method to fire a missile at the target, or acquire a target if there is none
    private void Shoot( )
    {
        if ( AutoAimHandler.TargetAquired )
        {
            // A missile launches only while the lock is still under the pointer. Otherwise the
            // shot is spent releasing the lock.
            if ( AutoAimHandler.IsPointerOnTarget( true ) )
            {
                bullet = PoolingManager.Instantiate( missile );
                // The pool may return null when it has nothing to give, so that shot produces
                // nothing.
                if ( bullet != null )
                {
                    Vector3 muzzlePosition = cannonMuzzle.position;
                    bullet.transform.position = muzzlePosition;
                    Vector3 targetDir = AutoAimHandler.Target.position - muzzlePosition;
                    bullet.transform.rotation = Quaternion.LookRotation( targetDir );

                }
            }
            else
            {
                // if held target lost, release target
                AutoAimHandler.ReleaseTarget( false );
            }
        }
        else
        {
            // With no lock, a shot tries to acquire one, so the first Fire1 press locks and later
            // presses fire.
            AutoAimHandler.AcquireTarget( !ThirdPersonUserControl.PreventTargetLock, ValidateCollider );
        }
    }

    //method to handle fire2 input
    private void handleFire2Input( )
    {
        if ( InputController.GetAxis( InputAxis.Fire2 ) != 0f )
        {
            // Only the press edge toggles the lock. Holding Fire2 does not flip it every frame.
            if ( !fire2Pressed )
            {
                fire2Pressed = true;
                if ( AutoAimHandler.TargetAquired )
                {
                    AutoAimHandler.ReleaseTarget( false );
                }
                else
                {
                    AutoAimHandler.AcquireTarget(!ThirdPersonUserControl.PreventTargetLock, ValidateCollider );
                }
            }
        }
        else
        {
            if ( fire2Pressed )
            {
                fire2Pressed = false;
            }
        }
    }

    private void handleFire1Input( )
    {
        if ( InputController.GetAxis( InputAxis.Fire1 ) != 0f )
        {
            if ( !fire1Pressed )
            {
                fire1Pressed = true;
            }
        }
        else
        {
            if ( fire1Pressed )
            {
                fire1Pressed = false;
            }
        }
    }
    /// <summary>
    /// Filter for acquiring a target: any HealthHandler except this tank's own, so the tank never
    /// locks onto itself.
    /// </summary>
    public bool ValidateCollider( HealthHandler target )
    {
        if ( tankHealth != target ) return true;

        return false;
    }

    public void CheckPlayerInsideVehicle( )
    {
        // The player must be in a vehicle, and that vehicle must be the VehicleFindScript on this
        // same object.
        bool insideThis = GTA2GameManager.instance.PlayerInsideVehicle && GTA2GameManager.instance.PlayerCarVehicleFind == GetComponent<VehicleFindScript>( );

        // Camera offsets change only on a real state change, so repeated enter events do nothing.
        if ( insideThis != playerInsideThis )
        {
            if ( insideThis )
            {
                LockOnView.SetOffsets( new Vector3( -0.05f, 3.47f, 3.05f ) );
            }
            else
            {
                LockOnView.RestoreDefaultOffsets( );
            }
            playerInsideThis = insideThis;
        }
    }

    /// <summary>
    /// Call this method to notify this manager that player left vehicle
    /// This allows for clean up of leaking references to colliders
    /// </summary>
    public void OnPlayerExitVehicle( )
    {
        // Input flags and the lock are cleared only when it was this tank, so leaving another
        // vehicle keeps any lock that tank holds.
        if ( playerInsideThis == true )
        {
            fire1Pressed = false;
            fire2Pressed = false;
            if ( AutoAimHandler.TargetAquired ) AutoAimHandler.ReleaseTarget( false );
        }
        // Runs on every exit event, including exits from other vehicles, so the default lock-on
        // offsets are restored each time.
        OnPlayerLeftVehicle( );
    }

    private void OnPlayerLeftVehicle( )
    {
        playerInsideThis = false;
        LockOnView.RestoreDefaultOffsets( );
    }
}
