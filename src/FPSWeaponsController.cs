/*
 * Manages the player's first-person weapons: a table of per-weapon attributes, one spawned
 * view-model at a time, ammo, and the effect of each shot. Switching happens in two phases.
 * ChangeWeapon records the request and tells the current weapon's animator; when that weapon's
 * sheathed event arrives, SetWeapon destroys it and spawns the requested one from Resources.
 * Firing is also driven by animation: StartShooting sets the Shooting flag, and each shot event
 * runs OnShotFired, which applies damage by weapon type, spends ammo and periodically saves the
 * balance to the billing currency store. Static members reach the single instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class FPSWeaponsController : MonoBehaviour{
	
	public enum WeaponType
	{
		Melee, Firearm, Flamethrower, RocketLauncher, Deployable, Thrown, Sniper, Shotgun
	}

    public enum AmmoType
    {
        Zero, Weak, Medium, Strong
    }

    [System.Serializable]
	public class WeaponAttributes
	{
        public string editorLabel;
        public string resourceName;
		
		/// <summary>
		/// type picks the branch in OnShotFired and the trail count in InstatiateParticle.
		/// </summary>
		public WeaponType type;
		
		/// <summary>
		/// For rays and for the flamethrower's auto-aim check, range caps the hit distance. For
		/// melee it is how far ahead of the player the hit sphere is centred.
		/// </summary>
		public float range;
		public float power;
		/// <summary>
		/// Used only by melee, as the radius of the overlap sphere.
		/// </summary>
		public float radius;
        //The amount of noise this weapon makes when firing
        public float noiseRange;
		public DamageType damageType;
        /// <summary>
        /// Index into AmmoConsuption, which selects how much ammo one shot costs.
        /// </summary>
        public AmmoType ammoType;

        public AudioClip shotAudioClip;

        public float yRotationOffset;
		
		/// <summary>
		/// Local pose applied after the spawned view-model is parented under this controller.
		/// </summary>
		public Vector3 startLocalPosision;
		public Quaternion startLocalRotation;

	}

	public AudioSource audio;
	/// <summary>
	/// One slot per attribute entry. After Awake, only the selected slot holds a live instance and
	/// the others stay null.
	/// </summary>
	public FPSWeaponAnimationController[] weapons;
	public WeaponAttributes[] weaponAttributes;

	/// <summary>
	/// Fixed-size buffer for the non-allocating melee overlap. Overlaps beyond its length are not
	/// reported.
	/// </summary>
	private Collider[] sphereHits;
	private bool shooting;

	static FPSWeaponsController instance;
    /// <summary>
    /// Static accessors dereference instance, so this component's Awake must have run first.
    /// </summary>
    public static AudioSource Audio
    {
        get
        {
            return instance.audio;

        }
    }
	public static int CurrentAmmoTotal 
	{
		get { return instance.CurrentAmmo; }
        // Storing the new total as the last saved value stops the next shot from treating this
        // amount as spending that needs to be persisted.
        set
        {
            instance.CurrentAmmo = value;
            instance.m_LastAmmoSaved = instance.CurrentAmmo;
        }
	}
    public static int CurrentAmmoConsuption
    {
        get
        {
            return instance.CurrentAmmoCost;
        }
    }

    /// <summary>
    /// Four entries, one per AmmoType value in declaration order. Each is the ammo taken by one
    /// shot.
    /// </summary>
    public int[] AmmoConsuption = new int[4];
    public int CurrentAmmo = 500;
    /// <summary>
    /// The ammo value last written to the currency store, used as the baseline in OnShotFired.
    /// </summary>
    private int m_LastAmmoSaved = 500;

    /// <summary>
    /// Static, and loaded from PlayerPrefs in Start, so every instance shares it.
    /// </summary>
    public static bool UnlimitedAmmo = false;

	/// <summary>
	/// -1 means no weapon has been spawned yet. ChangeWeapon then takes its direct-spawn path.
	/// </summary>
	private int selectedWeapon=-1;
    public int SelectedWeapon
    {
        get { return selectedWeapon; }
        private set { }
    }
    /// <summary>
    /// The index the player asked for. It can differ from selectedWeapon while the current weapon's
    /// sheathe animation plays.
    /// </summary>
    private int requestedWeapon = -1;
	/// <summary>
	/// Must be a valid index into weaponAttributes; otherwise Start's ChangeWeapon returns and no
	/// weapon is spawned.
	/// </summary>
	public int startingWeapon=14;

    /// <summary>
    /// Looks up the cost for the selected weapon's ammo type. With no weapon selected, the index is
    /// -1 and the array access throws.
    /// </summary>
    public int CurrentAmmoCost
    {
        get
        {
            return AmmoConsuption[(int)weaponAttributes[SelectedWeapon].ammoType];
        }
    }

	public delegate void voidWeaponEvent();
    /// <summary>
    /// OnWeaponChanged fires after each SetWeapon swap. OnWeaponShot fires after each shot that
    /// passes the ammo check.
    /// </summary>
    public static voidWeaponEvent OnWeaponChanged;
    public static voidWeaponEvent OnWeaponShot;
	
	public static WeaponAttributes ActiveWeaponAttributes
	{
		get { return instance.weaponAttributes[instance.selectedWeapon]; }
	}
	
	/// <summary>
	/// Sizing weapons to the attribute count replaces any array Reset stored, so the same index
	/// names the same weapon in both arrays.
	/// </summary>
	void Awake(){
		instance = this;
		weapons = new FPSWeaponAnimationController[weaponAttributes.Length];
	}
    private GameObject _go;
	void Start(){

        // Any stored value other than 1, including a missing key, which reads as 0, means limited
        // ammo.
        UnlimitedAmmo = PlayerPrefs.GetInt("UnlimitedAmmo") == 1;

        sphereHits = new Collider[3];
		audio = GetComponent<AudioSource>();
        // Ammo is read from the AIR_SUPPORT currency balance, so the total persists through that
        // store between sessions.
        CurrentAmmo = (int)TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT);
        // selectedWeapon is still -1 here, so the starting weapon is spawned immediately instead
        // of waiting for a sheathe animation.
        ChangeWeapon(startingWeapon);
	}

	/// <summary>
	/// Editor-time helper that collects controllers on direct children only. Awake replaces this
	/// array at runtime.
	/// </summary>
	void Reset(){
		List<FPSWeaponAnimationController> list = new List<FPSWeaponAnimationController>();
		foreach(Transform tr in transform){
			if(tr.GetComponent<FPSWeaponAnimationController>()!=null){
				list.Add(tr.GetComponent<FPSWeaponAnimationController>());
			}
		}

		weapons = list.ToArray();
	}

	/// <summary>
	/// Performs the actual swap once the old weapon has finished sheathing. Invalid or
	/// already-selected indices are ignored.
	/// </summary>
	public void SetWeapon(int weapon){
		
		if(weapon<0 || weapon>=weapons.Length || weapon==selectedWeapon)
			return;
		
		if(selectedWeapon>=0)
		{
            // The old instance is destroyed rather than hidden, so each switch spawns a fresh one,
            // and the event subscriptions go away with the destroyed object.
            GameObject.Destroy(weapons[selectedWeapon].gameObject);
			weapons[selectedWeapon]=null;
        }
		
		selectedWeapon = weapon;
		
		// The prefab is loaded by name from a Resources folder. The loaded object must carry an
		// FPSWeaponAnimationController whose Events is set, or the following lines throw.
		GameObject go = (GameObject)Instantiate(Resources.Load(weaponAttributes[selectedWeapon].resourceName));
		
		weapons[selectedWeapon] = go.GetComponent<FPSWeaponAnimationController>();
		
		// These subscriptions route the new weapon's animation events back into this controller,
		// which is what completes the switch and shot cycles.
		weapons[selectedWeapon].Events.OnShotEvent += OnShotFired;
		weapons[selectedWeapon].Events.OnWeaponSheathedEvent += OnWeaponSheated;
		weapons[selectedWeapon].Events.OnWeaponDrawnEvent += OnWeaponDrawn;
		
		weapons[selectedWeapon].transform.SetParent(transform);
		weapons[selectedWeapon].transform.localPosition = weaponAttributes[selectedWeapon].startLocalPosision;
		weapons[selectedWeapon].transform.localRotation = weaponAttributes[selectedWeapon].startLocalRotation;
        if(OnWeaponChanged != null)
        {
            OnWeaponChanged();
        }
	}

	/// <summary>
	/// Requests a switch. A repeat of the pending request, or a request for the current weapon, is
	/// ignored.
	/// </summary>
	public void ChangeWeapon(int newWeapon){
		
		if(newWeapon<0 || newWeapon>=weapons.Length || newWeapon == requestedWeapon || newWeapon==selectedWeapon)
			return;

		if (selectedWeapon >= 0)
		{
			// Only the current weapon's animator receives the new index. The swap waits for that
			// weapon's sheathed event, which calls SetWeapon with requestedWeapon.
			weapons[selectedWeapon].SetSelectedWeapon(newWeapon);
		}
		else
		{
			selectedWeapon = newWeapon;
			GameObject go = (GameObject)Instantiate(Resources.Load(weaponAttributes[selectedWeapon].resourceName));

			weapons[selectedWeapon] = go.GetComponent<FPSWeaponAnimationController>();

			weapons[selectedWeapon].Events.OnShotEvent += OnShotFired;
			weapons[selectedWeapon].Events.OnWeaponSheathedEvent += OnWeaponSheated;
			weapons[selectedWeapon].Events.OnWeaponDrawnEvent += OnWeaponDrawn;

			weapons[selectedWeapon].transform.SetParent(transform);
            weapons[selectedWeapon].transform.localPosition = weaponAttributes[selectedWeapon].startLocalPosision;
			weapons[selectedWeapon].transform.localRotation = weaponAttributes[selectedWeapon].startLocalRotation;
            // On this first spawn, the reload button shows whether one shot is affordable.
            // Returning here skips recording requestedWeapon, so it keeps its previous value.
            if (CurrentAmmoCost > CurrentAmmo)
            {
                GTA2GameManager.instance.canvasController.ReloadBtn.SetActive(true);
                return;
            }
            else
            {
                GTA2GameManager.instance.canvasController.ReloadBtn.SetActive(false);
            }
		}

		requestedWeapon = newWeapon;
	}

	/// <summary>
	/// Steps from requestedWeapon rather than selectedWeapon, so repeated presses keep moving past
	/// a switch that is still in progress. Example with 8 weapons: up from 7 gives (7+1)%8 = 0,
	/// down from 0 gives 7, and down from -1 also gives 7.
	/// </summary>
	public void CycleWeapon(bool up)
    {
		if (weapons.Length <= 0)
			return;
		
		if(up){
			ChangeWeapon((requestedWeapon+1)%weapons.Length);
		}else{
			if(requestedWeapon>0){
				ChangeWeapon(requestedWeapon-1);
			}else{
				ChangeWeapon(weapons.Length-1);
			}
		}
	}

	/// <summary>
	/// The shooting flag makes repeated calls do nothing until StopShooting clears it.
	/// </summary>
	public void StartShooting(){
		
		if(shooting || selectedWeapon<0 || selectedWeapon>=weapons.Length)
			return;
        // If there is not enough ammo for one shot, the reload button is shown and the animator is
        // left untouched; otherwise the button is hidden.
        if (CurrentAmmoCost > CurrentAmmo)
        {
            GTA2GameManager.instance.canvasController.ReloadBtn.SetActive(true);
            return;
        }
        else
        {
            GTA2GameManager.instance.canvasController.ReloadBtn.SetActive(false);
        }
        // Shots come from the weapon's animation through its shot event, not from this method.
        weapons[selectedWeapon].SetShooting(true);
		
		shooting = true;
	}
	
	public void StopShooting(){
		
		if(!shooting || selectedWeapon<0 || selectedWeapon>=weapons.Length)
			return;

			weapons[selectedWeapon].SetShooting(false);
		
		shooting = false;
	}
	
	/// <summary>
	/// Only fires the animator's reload trigger; ammo is not changed here.
	/// </summary>
	public void Reload(){
		
		if(selectedWeapon<0 || selectedWeapon>=weapons.Length)
			return;
		
		weapons[selectedWeapon].TriggerReload();
	}

	public void LastReload(){
		if(selectedWeapon<0 || selectedWeapon>=weapons.Length)
			return;

		weapons[selectedWeapon].TriggerLastReload();
	}

	
	public void SetForward(float forward){
		
		if(selectedWeapon<0 || selectedWeapon>=weapons.Length)
			return;
		weapons[selectedWeapon].SetForward(forward);
	}

    /// <summary>
    /// Called by the outgoing weapon's sheathed event. It completes the pending switch, then
    /// notifies the third-person player controller.
    /// </summary>
    public void OnWeaponSheated()
    {
        SetWeapon(requestedWeapon);
        ThirdPersonPlayerController.InvokeWeaponChanged();
    }

    /// <summary>
    /// Once the new weapon is drawn, this keeps the third-person weapon model in step with the
    /// first-person selection.
    /// </summary>
    public void OnWeaponDrawn()
    {
         ThirdPersonWeaponsController.SetActiveWeapon(selectedWeapon);
    }
	/// <summary>
	/// Lets code trigger a shot without a weapon animation event, through the static instance.
	/// </summary>
	public static void InvokeOnShotFired()
	{
		instance.OnShotFired();
	}

    /// <summary>
    /// Scratch count of visual trails per shot. InstatiateParticle resets it on every call.
    /// </summary>
    private int TrailQuantity=0;
    public void OnShotFired()
    {
        // The cost is checked on every shot, so a burst stops producing effects once the balance
        // drops below the cost of one shot.
        if (CurrentAmmoCost > CurrentAmmo)
        {
            GTA2GameManager.instance.canvasController.ReloadBtn.SetActive(true);
            return;
        }
        else
        {
            GTA2GameManager.instance.canvasController.ReloadBtn.SetActive(false);
        }
        // The pooled noise object is scaled by noiseRange, placed at the player and disabled after
        // two seconds. Nothing happens if the pool returns null.
        if (weaponAttributes[SelectedWeapon].noiseRange > 0.0f)
        {
            GameObject noise = PoolingManager.Instantiate(PooledObjectType.PlayerNoise);
            if (noise != null)
            {
                noise.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2.0f);
                noise.transform.localScale = Vector3.one * weaponAttributes[SelectedWeapon].noiseRange;
                noise.transform.position = ThirdPersonPlayerController.PlayerTransform.position;
            }
        }
        switch (weaponAttributes[SelectedWeapon].type)
        {
            
            case WeaponType.Melee:
                // The sphere is centred range units ahead of the player. Example: a player at the
                // origin facing +z with range 1.5 gives a centre of (0, 0, 1.5), tested with
                // radius.
                Vector3 position = ThirdPersonPlayerController.PlayerTransform.position + ThirdPersonPlayerController.PlayerTransform.forward * weaponAttributes[selectedWeapon].range;
                // At most sphereHits.Length colliders are collected. Each one with an IDamageable
                // component takes the full power, and pedestrians are scared once per damaged hit.
                int hits = Physics.OverlapSphereNonAlloc(position, weaponAttributes[SelectedWeapon].radius, sphereHits, 33609472);
                for (int i = 0; i < hits; i++)
                {
                    IDamageable damageable = sphereHits[i].GetComponent(typeof(IDamageable)) as IDamageable;
                    if (damageable != null)
                    {
                        DamageSource _damage = new DamageSource()
                        {
                            collider = sphereHits[i],
                            power = weaponAttributes[SelectedWeapon].power,
                            source = ThirdPersonPlayerController.PlayerTransform,
                            HitPoint = sphereHits[i].transform.position
                        };
                        damageable.TakeDamage(_damage);
                        GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();

                    }
                }
                break;
            case WeaponType.Firearm:
            case WeaponType.Sniper:
            case WeaponType.Shotgun:
                // The three gun types share one branch. A shotgun still casts a single damage ray;
                // its spread shows only in the five trails.
                if (ActiveWeaponAttributes.shotAudioClip != null)
                {
                    audio.PlayOneShot(ActiveWeaponAttributes.shotAudioClip);
                }

                GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();
                // Shots fired while a started assassination mission is active raise MissionShot
                // instead of the ordinary Shot action.
                if (GlobalMissionsManager.IsMissionActive && GlobalMissionsManager.ActiveMissionType == GlobalMissionsManager.MissionType.Assassination && MissionsManager.IsMissionStarted)
                {
                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.MissionShot);
                }
                else
                {
                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.Shot);
                }
                // Without an auto-aim target, the hit is found by a ray through the reticle's
                // screen position.
                if (!AutoAimHandler.TargetAquired)
                {
                    Ray ray = ViewModeManager.MainCamera.ScreenPointToRay(AimReticle.GetPosition());
                    InstatiateParticle();
                    RaycastHit hit;
                    // Only the first collider on the PlayerShot layers within range is considered,
                    // and it takes damage only if it has an IDamageable component.
                    if (Physics.Raycast(ray, out hit, weaponAttributes[SelectedWeapon].range, (int)LayerMasks.PlayerShot))
                    {
                        IDamageable damageable = hit.collider.GetComponent(typeof(IDamageable)) as IDamageable;
                        {
                            if (damageable != null)
                            {
                                DamageSource _damage = new DamageSource()
                                {
                                    collider = hit.collider,
                                    type = DamageType.Normal,
                                    power = weaponAttributes[SelectedWeapon].power,
                                    source = ThirdPersonPlayerController.PlayerTransform,
                                    HitPoint = hit.point
                                };
                             
                                damageable.TakeDamage(_damage);
                                
                            }
                        }
                    }
                }
                else
                {
                    // With an auto-aim target, damage goes straight to its body collider with no
                    // range or line-of-sight test.
                    DamageSource _damage = new DamageSource()
                    {
                        type = DamageType.Normal,
                        collider = AutoAimHandler.TargetHealth.BodyCollider,
                        power = weaponAttributes[SelectedWeapon].power,
                        source = ThirdPersonPlayerController.PlayerTransform,
                        HitPoint = AutoAimHandler.TargetHealth.BodyCollider.transform.position
                    };
                    AutoAimHandler.TargetHealth.TakeDamage(_damage);

                    InstatiateParticle();
                }
                break;
            case WeaponType.Flamethrower:
                GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();
                if (GlobalMissionsManager.IsMissionActive && GlobalMissionsManager.ActiveMissionType == GlobalMissionsManager.MissionType.Assassination && MissionsManager.IsMissionStarted)
                {
                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.MissionShot);
                }
                else
                {
                    NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.Shot);
                }
                if (ActiveWeaponAttributes.shotAudioClip != null)
                {
                    audio.PlayOneShot(ActiveWeaponAttributes.shotAudioClip);
                }
                if (!AutoAimHandler.TargetAquired)
                {
                    Ray ray = ViewModeManager.MainCamera.ScreenPointToRay(AimReticle.GetPosition());
                    InstatiateParticle();
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, weaponAttributes[SelectedWeapon].range, (int)LayerMasks.PlayerShot))
                    {
                        IDamageable damageable = hit.collider.GetComponent(typeof(IDamageable)) as IDamageable;
                        {
                            if (damageable != null)
                            {
                                DamageSource _damage = new DamageSource()
                                {
                                    collider = hit.collider,
                                    type = DamageType.Fire,
                                    power = weaponAttributes[SelectedWeapon].power,
                                    source = ThirdPersonPlayerController.PlayerTransform,
                                    HitPoint = hit.point
                                };
                                damageable.TakeDamage(_damage);
                            }

                        }
                    }
                }
                else
                {
                    // Unlike guns, an auto-aimed flame deals damage only when
                    // MathfUtils.ManhattanDistance between player and target is within range. The
                    // particle plays either way.
                    if (MathfUtils.ManhattanDistance(ThirdPersonPlayerController.PlayerTransform.position,AutoAimHandler.Target.position)<= weaponAttributes[SelectedWeapon].range)
                    {
                        DamageSource _damage = new DamageSource()
                        {
                            type = DamageType.Fire,
                            collider = AutoAimHandler.TargetHealth.BodyCollider,
                            power = weaponAttributes[SelectedWeapon].power,
                            source = ThirdPersonPlayerController.PlayerTransform,
                            HitPoint = AutoAimHandler.TargetHealth.BodyCollider.transform.position
                        };
                        AutoAimHandler.TargetHealth.TakeDamage(_damage);
                    }
                    InstatiateParticle();
                }
                break;
            // This branch applies no damage itself; it only places a pooled missile.
            case WeaponType.RocketLauncher:
                GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians();
                NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.MissileLaunch);
                if (!AutoAimHandler.TargetAquired)
                {
                    _go = PoolingManager.Instantiate(PooledObjectType.Missile);
                    if (_go != null)
                    {
                        // Without a target, the missile starts at the first-person muzzle and
                        // faces along the main camera.
                        _go.transform.position = weapons[selectedWeapon].Muzzle.position;
                        _go.transform.rotation = ViewModeManager.MainCameraTransform.rotation;
                    }

                }
                else
                {
                    _go = PoolingManager.Instantiate(PooledObjectType.Missile);
                    if (_go != null)
                    {
                        // With a target, the missile starts at the third-person weapon's muzzle
                        // and faces the target's position.
                        _go.transform.position = ThirdPersonWeaponsController.Weapons[selectedWeapon].Muzzle.position;
                        _go.transform.rotation = Quaternion.LookRotation(AutoAimHandler.Target.position - _go.transform.position);
                    }
                }

                // Every rocket shot starts the reload animation.
                weapons[selectedWeapon].TriggerReload();
                break;

            // Deployable and Thrown produce no effect here but still spend ammo below.
            default:
                break;
        }
        if (UnlimitedAmmo)
        {
            // Unlimited mode pins the balance at 9900 instead of subtracting.
            CurrentAmmo = 9900;
        }
        else
        {
            CurrentAmmo -= CurrentAmmoCost;
        }
        if (OnWeaponShot != null)
        {
            OnWeaponShot();
        }
        // The balance is written to the currency store only after more than 10 has been spent
        // since the last save. Example: saved 500, cost 3, and four shots leave 488; 500 - 488 =
        // 12 > 10, so 488 is saved and becomes the new baseline. A higher balance, as in unlimited
        // mode, only moves the baseline.
        if (m_LastAmmoSaved - CurrentAmmo > 10)
        {
            TGTools.Billing.SetCurrentyAmount(TGInAppsCurrencyName.AIR_SUPPORT, CurrentAmmo);
            m_LastAmmoSaved = CurrentAmmo;
        }
        else if (CurrentAmmo > m_LastAmmoSaved)
        {
            m_LastAmmoSaved = CurrentAmmo;
        }
        
    }

    /// <summary>
    /// Spawns only visuals (muzzle particle and trails), never damage. The first-person and
    /// third-person paths use different muzzles, layers and aim directions.
    /// </summary>
    private void InstatiateParticle()
    {
        if (ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.FirstPersonView)
        {
            // Gunshot
            if (weaponAttributes[selectedWeapon].type == WeaponType.Shotgun)
                TrailQuantity = 5;
            else
                TrailQuantity = 1;
            // The muzzle particle plays for every weapon type, flamethrower included; only the
            // trails are skipped for it.
            weapons[SelectedWeapon].ShootParticle.Play();
            if (ActiveWeaponAttributes.type != WeaponType.Flamethrower)
            {
                for (int i = 0; i < TrailQuantity; i++)
                {
                    _go = PoolingManager.Instantiate(PooledObjectType.ShootTrail);
                    // If the pool runs out, the remaining trails for this shot are skipped.
                    if (_go == null) return;
                    // Trails take the view-model's layer, so they render on the same layer as the
                    // first-person weapon.
                    _go.layer = weapons[SelectedWeapon].gameObject.layer;
                    _go.transform.position = weapons[SelectedWeapon].Muzzle.position;
                    _go.transform.rotation = Quaternion.LookRotation(ViewModeManager.MainCameraTransform.forward);

                    // Extra shotgun trails form a cross: i 1 and 2 turn -2 and +2 degrees about
                    // local x, and i 3 and 4 turn +2 and -2 degrees about local y.
                    if (i > 0)
                    {
                        if (i == 1)
                            _go.transform.Rotate(-2.0f, 0.0f, 0.0f, Space.Self);
                        else if (i == 2)
                            _go.transform.Rotate(2.0f, 0.0f, 0.0f, Space.Self);
                        else if (i == 3)
                            _go.transform.Rotate(0.0f, 2.0f, 0.0f, Space.Self);
                        else if (i == 4)
                            _go.transform.Rotate(0.0f, -2.0f, 0.0f, Space.Self);
                    }
                }
            }
        }
        else
        {
            // In third-person view, visuals appear only when auto-aim has a target, because the
            // trails aim at its centre of mass.
            if (!AutoAimHandler.TargetAquired)
            {
                return;
            }
            if (weaponAttributes[selectedWeapon].type == WeaponType.Shotgun)
                TrailQuantity = 5;
            else if (weaponAttributes[selectedWeapon].type == WeaponType.Flamethrower)
                TrailQuantity = 0;
            else
                TrailQuantity = 1;
            ThirdPersonWeaponsController.Weapons[selectedWeapon].ShootParticle.Play();
            for (int i = 0; i < TrailQuantity; i++)
            {
                _go = PoolingManager.Instantiate(PooledObjectType.ShootTrail);
                if (_go == null) return;
                // Here trails use the Bullets layer and point from the third-person muzzle at the
                // target's centre of mass.
                _go.layer = (int)Layers.Bullets;
                _go.transform.position = ThirdPersonWeaponsController.Weapons[selectedWeapon].Muzzle.position;
                _go.transform.rotation = Quaternion.LookRotation(AutoAimHandler.TargetHealth.centerOfMass.position - (ThirdPersonWeaponsController.Weapons[selectedWeapon].Muzzle.position));

                if (i > 0)
                {
                    if (i == 1)
                        _go.transform.Rotate(-2.0f, 0.0f, 0.0f, Space.Self);
                    else if (i == 2)
                        _go.transform.Rotate(2.0f, 0.0f, 0.0f, Space.Self);
                    else if (i == 3)
                        _go.transform.Rotate(0.0f, 2.0f,0.0f, Space.Self);
                    else if (i == 4)
                        _go.transform.Rotate(0.0f, -2.0f, 0.0f, Space.Self);
                }
            }
        }
    }
}
