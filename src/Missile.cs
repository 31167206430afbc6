/*
 * Flies a pooled missile in a straight line along the direction it faces one frame after enabling.
 * On its first counted collision it is replaced by a pooled explosion; otherwise it switches
 * itself off after five seconds.
 */
using UnityEngine;
using System.Collections;

public class Missile : MonoBehaviour
{
    public PooledObjectType explosion;
    public float speed;

    Transform transform;
    Vector3 forward;


    AudioSource myAudio;
	/// <summary>
	/// Collisions are ignored until the first frame has passed, so contacts made in the spawn frame
	/// do not detonate the missile. OnDisable resets this flag, so every reuse starts ignoring
	/// collisions again.
	/// </summary>
	bool IgnoreCollision = true;
    
    void Awake()
    {
        transform = GetComponent<Transform>();
        myAudio = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        StartCoroutine(FirstFrame());
    }

    void OnDisable()
    {
        forward = Vector3.zero;
		IgnoreCollision = true;
    }

    IEnumerator FirstFrame()
    {
        yield return null;

		IgnoreCollision = false;
		myAudio.Play();
        forward = transform.forward * speed;
        StartCoroutine(TurnOff(new WaitForSeconds(5)));
    }

    IEnumerator TurnOff(WaitForSeconds time)
    {
        yield return time;

        gameObject.SetActive(false);
    }

    Transform explosionTform;

    void Update()
    {
        transform.Translate(forward * Time.deltaTime, Space.World);
    }

    void OnCollisionEnter(Collision collision)
    {
		if (!IgnoreCollision) {
			var spawned = PoolingManager.Instantiate (PooledObjectType.Explosion);

			if (spawned != null) {
				explosionTform = spawned.transform;
				explosionTform.position = transform.position;
			}

			gameObject.SetActive (false);
		}
    }
}
