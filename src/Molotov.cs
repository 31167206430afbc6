/*
 * Throws a pooled bottle forward and up when it is enabled and spins it in flight. On its first
 * collision it hides the mesh, plays a sound, places a pooled ground flame, scares pedestrians and
 * schedules its own disable after one second. Collision with the player character is ignored so
 * the throw cannot hit the thrower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Molotov : MonoBehaviour {

	AudioSource myAudio;
	bool Destroyed;
	OnlyDisableAfterSeconds OnlyDisable;
	Rigidbody myBody;
	bool Initialized;
	MeshRenderer MyMesh;

	public bool AutoThrowOnEnable = true;
	bool Throwed;
	Vector3 RotForce;
	public float Multiplier = 400;
	
	/// <summary>
	/// Runs from OnEnable only the first time, so a pooled object that is enabled many times looks
	/// up its components once.
	/// </summary>
	void Initialize () {
		myAudio = GetComponent<AudioSource> ();
		OnlyDisable = GetComponent<OnlyDisableAfterSeconds>();
		myBody = GetComponent<Rigidbody> ();
		MyMesh = GetComponent<MeshRenderer> ();
		Initialized = true;
	}

	void OnEnable(){
		if (!Initialized) {
			Initialize ();
		}
		Destroyed = false;
		// Held kinematic until the throw a frame later, so physics does not move it before the
		// force is applied.
		myBody.isKinematic = true;
		MyMesh.enabled = true;
		if (AutoThrowOnEnable) {
			StartCoroutine (FirstFrame ());
		}
		Physics.IgnoreCollision (gameObject.GetComponent<Collider> (), GTA2GameManager.instance.PlayerCharacter.GetComponent<Collider> (), true);
	}

	IEnumerator FirstFrame(){
		// The throw waits one frame, so a position or rotation set right after activation is in
		// place before the force is applied.
		yield return null;
		ThrowMolotov ();

	}

	[ContextMenu("coco")]
	public void ThrowMolotov(){
		myBody.isKinematic = false;
		// Example: with Multiplier 400, the force points halfway between forward and up with a
		// magnitude of about 566.
		myBody.AddForce((transform.forward + transform.up) * Multiplier);
		RotForce = new Vector3 (Random.Range (30f,100f),Random.Range (30f,100f),Random.Range (30f,100f));
		Throwed = true;
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Destroyed ignores later contacts until the next OnEnable resets it.
		if (!Destroyed) {
			MyMesh.enabled = false;
			myAudio.Play ();

			GameObject obj = PoolingManager.Instantiate (PooledObjectType.MolotovGroundFlame);

			if (obj != null) {
				obj.transform.position = transform.position + Vector3.up/2.5f;
				obj.transform.eulerAngles = collision.contacts [0].normal;
			}

			GTA2GameManager.instance.pedestrianManager.ScareActivePedestrians ();
			OnlyDisable.DelayDisable(1f);
			Destroyed = true;
			Throwed = false;
		}
	}

	void Update(){
		if (Throwed) {
			transform.Rotate (RotForce * Time.deltaTime,Space.Self);
		}
	}
	
}
