/*
 * When a vehicle hits the hydrant, spawns a water particle and a looping positional water sound,
 * then removes both after 30 seconds. While that runs, LockCollision makes further hits do
 * nothing.
 */
using System.Collections;
using UnityEngine;

public class Hydrant : MonoBehaviour {
    private AudioSource MyAudio;
    private GameObject Particle;
    private bool LockCollision;

    private void OnCollisionEnter(Collision collision) {
        if (LockCollision) {
            return;
        }
        if (collision.gameObject.CompareTag("Vehicle")) {
            EnableParticles();
        }
    }

    private void EnableParticles() {
        Particle = Resources.Load<GameObject>("HydrantParticle");
        Particle = Instantiate(Particle, transform.position, Quaternion.Euler(-90,0,0));
        MyAudio = gameObject.AddComponent<AudioSource>();
        MyAudio.clip = Resources.Load<AudioClip>("water");
        MyAudio.loop = true;
        // A spatialBlend of 1 makes the clip fully positional, attenuated out to the maxDistance
        // of 50.
        MyAudio.spatialBlend = 1;
        MyAudio.maxDistance = 50;
        MyAudio.Play();
        StartCoroutine(DestroyEffects());
        LockCollision = true;
    }

    IEnumerator DestroyEffects() {
        yield return new WaitForSeconds(30);
        Destroy(Particle);
        Destroy(this.gameObject.GetComponent<AudioSource>());
        LockCollision = false;
    }
}
