/*
 * Keeps the player's held weapon in the right hand. A table of slots names a Resources prefab and
 * an animator index for each weapon. Changing ActiveWeapon sets the animator's MeleeIndex at once,
 * then after half a second the coroutine destroys the old weapon object and loads and parents the
 * new one. Each Update copies the right-hand bone's world pose onto the active weapon's transform.
 * A static instance lets other code switch weapons and read the slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controla el arma del jugador que siempre esta en su mano, parte del sistema del third person control.
/// </summary>
public class ThirdPersonWeaponsController : MonoBehaviour
{
	[System.Serializable]
	public class ThirdPersonWeapon
    {
		public string label;

		public string ResourceName;

		public Transform transform;
		/// <summary>
		/// Written to MeleeIndex when this slot finishes becoming active.
		/// </summary>
		public int animationIndex;

		public Transform Muzzle;
		public ParticleSystem ShootParticle;
	}

	public ThirdPersonWeapon[] weapons;
	/// <summary>
	/// Static switch for all weapons; UpdateWeaponPosition compares it with the instance copy so a
	/// change calls SetActive only once.
	/// </summary>
	public static bool WeaponVisible = true;
	Transform rightHand;

	private int activeWeapon;

	private static ThirdPersonWeaponsController instance;

	public static Transform RightHand
    {
		set { instance.rightHand = value; }
    }

	public static ThirdPersonWeapon[] Weapons
    {
		get { return instance.weapons; }
    }


	public int ActiveWeapon
	{
		get { return activeWeapon; }
		set
		{
			// Only indexes below Length start a switch; MeleeIndex is set to 0 for slot 0 and -1
			// otherwise until WeaponSwitch replaces it half a second later.
			if (value < weapons.Length)
			{
				if(value != 0)
                {
					ThirdPersonPlayerController.ThirdPersonAnimator.SetInteger("MeleeIndex", -1);
				}
				else
                {
					ThirdPersonPlayerController.ThirdPersonAnimator.SetInteger("MeleeIndex", 0);
				}

				StartCoroutine(WeaponSwitch(new WaitForSeconds(.5f), value));
			}
		}
	}

	public static void SetActiveWeapon(int weaponIndex)
	{
		instance.ActiveWeapon = weaponIndex;
	}

	public IEnumerator WeaponSwitch(WaitForSeconds time, int next)
    {
		yield return time;
		// The outgoing slot's object is destroyed before the index moves, so only the active slot
		// keeps a live transform.
		if(weapons[activeWeapon].transform != null)
        {
			Destroy(weapons[activeWeapon].transform.gameObject);
        }

		activeWeapon = next;
		ThirdPersonPlayerController.ThirdPersonAnimator.SetInteger("MeleeIndex", weapons[activeWeapon].animationIndex);
		var newWeapon = Instantiate(Resources.Load(weapons[activeWeapon].ResourceName)) as GameObject;
		weapons[activeWeapon].transform = newWeapon.transform;

		// The muzzle is searched under the prefab's first child; the particle is only looked up
		// when a muzzle exists.
		weapons[activeWeapon].Muzzle = weapons[activeWeapon].transform.GetChild(0).Find("Muzzle");
		if(weapons[activeWeapon].Muzzle != null)
        {
			weapons[activeWeapon].ShootParticle = weapons[activeWeapon].Muzzle.Find("BulletShotParticle").GetComponent<ParticleSystem>();
        }
		// Parenting and zeroing set an initial pose, but Update overwrites the world pose from the
		// hand every frame.
		weapons[activeWeapon].transform.SetParent(transform);
		weapons[activeWeapon].transform.localPosition = Vector3.zero;
		weapons[activeWeapon].transform.localRotation = Quaternion.identity;
		weapons[activeWeapon].transform.gameObject.SetActive(WeaponVisible);
	}

	void Reset()
	{
		// Rebuilds one slot per child, labelled by child name; ResourceName and animationIndex
		// keep their defaults.
		weapons = new ThirdPersonWeapon[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			weapons[i] = new ThirdPersonWeapon();
			weapons[i].transform = transform.GetChild(i);
			weapons[i].label = weapons[i].transform.name;
		}
	}

	private void Awake()
    {
		instance = this;
    }

    void Start()
	{
		
	}

	void Update()
	{
		//Hay veces donde no existe el transform porque no use arma no melee.
        if (rightHand != null)
        {
			// The hand bone is fetched lazily from the animator, so the weapon follows it from the
			// frame after it is found.
			if (weapons[activeWeapon].transform != null)
			{

				UpdateWeaponPosition(weapons[activeWeapon].transform, rightHand);
			}
		}
		else
        {
			if (ThirdPersonPlayerController.ThirdPersonAnimator != null)
            {
				rightHand = ThirdPersonPlayerController.ThirdPersonAnimator.GetBoneTransform(HumanBodyBones.RightHand);
            }
        }
	}

	bool weaponVisible = true;
	private void UpdateWeaponPosition(Transform weapon, Transform rightHand)
    {
        if (WeaponVisible != weaponVisible)
        {
			weaponVisible = WeaponVisible;
			weapon.gameObject.SetActive(WeaponVisible);
        }
		weapon.position = rightHand.position;
		weapon.rotation = rightHand.rotation;
	}
}
