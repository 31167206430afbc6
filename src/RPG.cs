/*
 * Drives a rocket launcher held by the player. While the fire button is held on non-mobile
 * platforms or ChangeCharacter.Firing is set, it aims its first child at the potential target or
 * levels it, then fires a rocket, spends ammo and starts a cooldown. Rockets come from a five-slot
 * ring pool on ChangeCharacter, and new instances are made until the pool is full.
 */
using UnityEngine;

public class Rpg : MonoBehaviour
{
    private AudioSource thisAudio;
    public ParticleSystem particleWeapon;
	private ChangeCharacter changeChar;
	private Transform ChildZero;
	public int IndexOfGun = 2;
	private TriggerGetPotentialTarget triggerTg;
	public float GunPower;
	public float delay;
	float time;
	private bool AlreadyInitied;

	void Init()
    {
        thisAudio = gameObject.GetComponent<AudioSource>();
		changeChar = GameObject.FindObjectOfType<ChangeCharacter>();
		ChildZero = transform.GetChild (0);

		if (changeChar != null) {
			triggerTg = changeChar.triggerTg;
			changeChar.UpdateAmmoOnGunEnable(IndexOfGun);
		}

        AlreadyInitied = true;
    }
	
	void OnEnable ()
    {
        if(!AlreadyInitied) { Init(); }
	}

	public void SetPosition(Vector3 position, Vector3 rotation)
	{
		transform.SetParent(changeChar.PlayerRightHand);

		transform.localPosition = position;
		transform.localRotation = Quaternion.Euler(rotation);
	}

	// Update is called once per frame
	void Update ()
    {
		// Deactivating does not end this method, so the rest of Update still runs this frame.
		if (changeChar.inVehicle) {
			gameObject.SetActive (false);
		}

		// Firing is blocked only when both the reserve and the loaded count are empty.
		if (changeChar.BulletsBoxForEachGun [IndexOfGun] <= 0 && changeChar.BulletsForEachGun [IndexOfGun] <= 0)
			return;
		
		if ((!TGTools.isMobilePlatform() && Input.GetMouseButton (0)) || changeChar.Firing)
        {
            if (triggerTg.targets.Count > 0)
            {
                if (changeChar.PotentialTarget != null && !changeChar.Firing)
                    ChildZero.LookAt(changeChar.PotentialTarget.TargetPoint);
            }
			else {
				if (ChildZero.localEulerAngles != Vector3.zero)
					ChildZero.transform.localEulerAngles = Vector3.zero;
			}

			if (changeChar.PotentialTarget != null)
				ChildZero.LookAt (changeChar.PotentialTarget.TargetPoint);
			else {
				// With no target, the child aims one unit ahead at its own height, which flattens
				// its pitch.
				Vector3 Dir = ChildZero.position + ChildZero.rotation * new Vector3 (0, 0, 1);
				Dir.y = ChildZero.transform.position.y;
				ChildZero.LookAt (Dir);
			}

			// time is 0 only when no cooldown is running. AfterShot raises it every 0.1 s and
			// resets it once it passes delay, so a delay of 10 blocks further shots for about one
			// second.
			if (time == 0) {
				changeChar.ReduceAmmo (IndexOfGun);
				CreateRPGBullet (ChildZero.position, ChildZero.rotation, Vector3.zero);
				InvokeRepeating ("AfterShot", 0f, 0.1f);
				particleWeapon.Play ();
				thisAudio.Play ();
				changeChar.Firing = false;
			}
		}
	}

	void AfterShot()
	{
        time++;
		if (time > delay)
		{
			time = 0f;
			changeChar.Firing = false;
            CancelInvoke("AfterShot");
		}
	}

	void CreateRPGBullet(Vector3 Pos, Quaternion Rot, Vector3 TranslateOffset)
	{
		// Until five rockets exist, each shot creates one and adds an RpgBullet to it. After that,
		// the slot at RpgBulletIndex is reused with its velocity zeroed before the same 2500
		// forward force is applied, and the index wraps from 4 to 0.
		if (changeChar.RpgBulletPool.Count < 5) {
			GameObject BulletPrefab = Instantiate (changeChar.TankBullet, Pos + TranslateOffset, Rot);
			changeChar.RpgBulletPool.Add (BulletPrefab);
			BulletPrefab.GetComponent<OnlyDisableAfterSeconds> ().DelayDisable (5f);
			BulletPrefab.AddComponent<RpgBullet>().GunPower = GunPower;
            BulletPrefab.GetComponent<RpgBullet>().OnStartMethod(false);
			BulletPrefab.transform.localScale = new Vector3(1, 1, 1);
			Rigidbody BulletBody = BulletPrefab.GetComponent<Rigidbody> ();
			BulletBody.isKinematic = false;
			BulletBody.AddRelativeForce (Vector3.forward * 2500f);
		} else {
			changeChar.RpgBulletPool [changeChar.RpgBulletIndex].SetActive (true);
			Rigidbody BulletBody = changeChar.RpgBulletPool [changeChar.RpgBulletIndex].GetComponent<Rigidbody> ();
			BulletBody.velocity = Vector3.zero;
			changeChar.RpgBulletPool [changeChar.RpgBulletIndex].transform.position = Pos + TranslateOffset;
			changeChar.RpgBulletPool [changeChar.RpgBulletIndex].transform.rotation = Rot;
			changeChar.RpgBulletPool [changeChar.RpgBulletIndex].GetComponent<OnlyDisableAfterSeconds> ().DelayDisable (5f);
			changeChar.RpgBulletPool [changeChar.RpgBulletIndex].transform.localScale = new Vector3(1, 1, 1);
            var rpgBullet = changeChar.RpgBulletPool[changeChar.RpgBulletIndex].GetComponent<RpgBullet>();
            rpgBullet.GunPower = GunPower;
			rpgBullet.OnStartMethod (false);
			BulletBody.isKinematic = false;
			BulletBody.AddRelativeForce (Vector3.forward * 2500f);
			changeChar.RpgBulletIndex++;
			if (changeChar.RpgBulletIndex > 4) {
				changeChar.RpgBulletIndex = 0;
			}
		}
	}
}
