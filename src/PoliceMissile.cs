/*
 * Launches a pooled missile that turns toward the player's position one frame after enabling and
 * then flies straight along its facing at speed. It becomes a pooled explosion on any collision,
 * or switches itself off after five seconds.
 */
using UnityEngine;
using System.Collections;

public class PoliceMissile : MonoBehaviour
{
    public PooledObjectType explosion;
    public float speed;

    AudioSource MyAudio;
    Transform transform;

    void Awake()
    {
        transform = GetComponent<Transform>();
        MyAudio = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        StartCoroutine(FirstFrame());
    }

    IEnumerator FirstFrame()
    {
        yield return null;
        MyAudio.Play();
        // The aim is taken only once, so the missile does not follow a player who moves
        // afterwards.
        transform.LookAt(ThirdPersonPlayerController.PlayerTransform.position);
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
        
        transform.Translate( transform.forward * speed * Time.deltaTime,Space.World);
    }

    void OnCollisionEnter()
    {

		// The pool may return null here, in which case no explosion is placed.
		var spawned = PoolingManager.Instantiate (PooledObjectType.Explosion);

		if (spawned != null) {
			explosionTform = spawned.transform;
			explosionTform.position = transform.position;
		}

		gameObject.SetActive (false);
    }
}
