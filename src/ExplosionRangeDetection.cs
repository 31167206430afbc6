/*
 * Drives a timed bomb. Enabling it shows the mesh and a trigger sphere that turns solid after 0.25
 * s. Three seconds after enabling, it hides the mesh, spawns a fire effect from a ten-slot ring
 * pool kept on ChangeCharacter, shakes the camera if the player is near and starts
 * CheckNearObjects. That coroutine gathers people, vehicle-like objects and the player within ten
 * units and damages them in turn. It then deactivates the object, clearing its lists for the next
 * use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExplosionRangeDetection : MonoBehaviour
{
	private ChangeCharacter changeCharacter;
	private List<HealthHandler> ListOfHumanTargets = new List<HealthHandler> ();
	private List<VehicleFindScript> ListOfVehicleTargets = new List<VehicleFindScript> ();
	private Transform potentialTG;
	private const float ExplosionRange = 10f;

	private MeshRenderer thisMesh;
	private SphereCollider thisSphere;
	private Transform thisTransform;
	private PlayerDamageController playerDamage;
    private bool Initied;

	void OnEnable ()
    {
        // Component lookups run only on the first enable and are reused after every later
        // reactivation.
        if(!Initied) { Init(); }

		thisMesh.enabled = true;
		thisSphere.enabled = true;
		thisSphere.isTrigger = true;
		Invoke ("ChangeTrigger", 0.25f);
		Invoke ("Explosion", 3f);

    }

	void Init()
    {
        thisSphere = GetComponent<SphereCollider>();
        thisTransform = GetComponent<Transform>();
        thisMesh = thisTransform.GetChild(0).GetComponent<MeshRenderer>();
        changeCharacter = FindObjectOfType<ChangeCharacter>();
        Initied = true;
    }

	void Explosion ()
    {
		thisMesh.enabled = false;

		if (ChangeCharacter.VibrateIsEnabled)
			Handheld.Vibrate ();

		CreateFireExplosion (transform.position, Quaternion.identity, new Vector3 (0, 0, 1));
	
	}

	void CreateFireExplosion (Vector3 ExplosionPos, Quaternion ExplosionRot, Vector3 TranslateOffset)
	{
		// The first ten explosions each create a new instance. After that, the slot at
		// FireExplosionPoolIndex is moved and replayed, and the index wraps from 9 back to 0.
		if (changeCharacter.FireExplosionPool.Count < 10) {
			GameObject fireExplosionPrefab = Instantiate (changeCharacter.fireExplosion, ExplosionPos + TranslateOffset, ExplosionRot);
			changeCharacter.FireExplosionPool.Add (fireExplosionPrefab);
			fireExplosionPrefab.GetComponent<OnlyDisableAfterSeconds> ().DelayDisable (5f);
			fireExplosionPrefab.GetComponent<AudioSource> ().Play ();

		} else {
			changeCharacter.FireExplosionPool [changeCharacter.FireExplosionPoolIndex].transform.position = ExplosionPos + TranslateOffset;
			changeCharacter.FireExplosionPool [changeCharacter.FireExplosionPoolIndex].transform.rotation = ExplosionRot;
			changeCharacter.FireExplosionPool [changeCharacter.FireExplosionPoolIndex].SetActive (true);
			changeCharacter.FireExplosionPool [changeCharacter.FireExplosionPoolIndex].GetComponent<OnlyDisableAfterSeconds> ().DelayDisable (5f);
			changeCharacter.FireExplosionPool [changeCharacter.FireExplosionPoolIndex].GetComponent<AudioSource> ().Play ();
			changeCharacter.FireExplosionPoolIndex++;
			if (changeCharacter.FireExplosionPoolIndex > 9) {
				changeCharacter.FireExplosionPoolIndex = 0;
			}
		}

		//Make camera shake according to distance
		float DistanceFromPlayer = Vector3.Distance (changeCharacter.PlayerTransform.position, ExplosionPos);
		if (DistanceFromPlayer < 25f) {
			// Shake strength is distance / 25, so a blast 10 units away gives 0.4. At 25 units or
			// more, no shake or explosion image is shown.
			GTA2GameManager.instance.cameraShake.ActivateCameraShake (DistanceFromPlayer / 25f, 0.6f);
			changeCharacter.ExplosionImage.SetActive (true);
		}

		StartCoroutine (CheckNearObjects ());
	}

	void ChangeTrigger ()
    {
		thisSphere.isTrigger = false;
	}

	IEnumerator CheckNearObjects()
    {
		// Hits are sorted by tag: Person yields a HealthHandler, the six object tags yield a
		// VehicleFindScript, and Player is kept as the single player target.
		Collider[] hitColliders = Physics.OverlapSphere (thisTransform.position, ExplosionRange, changeCharacter.ExplosionPlusPlayerLayer);
		if (hitColliders.Length > 0)
        {
			for (int i = 0; i < hitColliders.Length; i++)
            {
				if (hitColliders [i].CompareTag ("Person"))
                {
					HealthHandler health = hitColliders [i].GetComponent<HealthHandler>();
					ListOfHumanTargets.Add (health);
				}
				else
                if (hitColliders [i].CompareTag ("Car") || hitColliders [i].CompareTag("Helicopter") || hitColliders[i].CompareTag("Airplane") || hitColliders [i].CompareTag ("Barrel") || hitColliders [i].CompareTag ("ATM") || hitColliders [i].CompareTag ("GasStation"))
                {
					VehicleFindScript vehfind = hitColliders [i].GetComponent<VehicleFindScript> ();
					ListOfVehicleTargets.Add (vehfind);
				} else
                if (hitColliders [i].CompareTag ("Player"))
                {
					playerDamage = hitColliders [i].GetComponent<PlayerDamageController> ();
				}
			}
		} 

		yield return FixedWaitForSeconds.wait025;

		if (ListOfHumanTargets.Count > 0)
        {
            DamageSource damage = new DamageSource();
            damage.power = 10000;
            damage.HitPoint = transform.position;
            damage.radius = 5;
            damage.type = DamageType.Explosion;
            
			for (int i = 0; i < ListOfHumanTargets.Count; i++)
            {
				ListOfHumanTargets[i].TakeDamage(damage);
			}

		}
        
		if (playerDamage)
        {
			// Damage falls with distance: 2 units gives 10 / 2 = 5 and 1 unit gives 10. Values
			// above 7, reached closer than about 1.43 units, are flagged fatal before the
			// multiplier is applied.
			float Damage = ExplosionRange / Vector3.Distance (transform.position, playerDamage.transform.position);
			bool isDead = false;
			if (Damage > 7f)
				isDead = true;
			playerDamage.ReceiveDamage (Damage * changeCharacter.NearExplosionMultiplier, isDead);
		}

		if (ListOfVehicleTargets.Count > 0)
        {
			// Vehicles are hit one at a time, with a random 0.35–0.5 s pause before each, so the
			// blasts play out in sequence rather than all at once.
			for (int i = 0; i < ListOfVehicleTargets.Count;) {
				
				yield return new WaitForSeconds (Random.Range (0.35f, 0.5f));

				ListOfVehicleTargets [i].VehicleHit (10000, thisTransform.position, Quaternion.identity, true, false); 

				i++;

			}
		}

        yield return FixedWaitForSeconds.wait1;


		// Clearing the lists and the player reference before deactivation makes the next
		// activation start with no leftover targets.
		ListOfHumanTargets.Clear ();
		ListOfVehicleTargets.Clear ();
		playerDamage = null;

		gameObject.SetActive (false);
	}
}
