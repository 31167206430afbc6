/*
 * Smoke trail that stays attached to its parent for up to 2 seconds, or detaches early once it
 * rises more than 1 unit above its spawn height. It destroys itself 3 seconds after detaching.
 * Width, volume and pitch are set once from the current aircraft.
 */
using UnityEngine;


public class RoadSmokeManager : MonoBehaviour
{
    public AudioSource audioSource;
    private float timeToDestroy = 3.0f;
    private float timeToDescolar = 2.0f;
    private float myY;
    private TrailRenderer trailRender;

    private void Start()
    {
        Invoke("descolar", timeToDescolar);
        myY = transform.position.y;
        trailRender = GetComponent<TrailRenderer>();

        trailRender.startWidth = TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Jato ? 1 : 0.25f;

        float magn = TGAircraft.aircraft.magnitudeRigidbody;
        // Volume is the aircraft's rigidbody magnitude capped at 1. Pitch is 0.8 to 1.1 in steps
        // of 0.1, because the integer Random.Range(0, 4) gives 0–3.
        audioSource.volume = magn >= 1 ? 1 : magn;
        audioSource.pitch = 0.8f + (Random.Range(0, 4) / 10f);
    }

    private void Update()
    {
        if (transform.position.y > myY + 1.0f) {
            // Cancelling the timed call keeps the detach-and-destroy sequence from being scheduled
            // twice.
            CancelInvoke("descolar");
            descolar();
        }
    }

    private void descolar()
    {
        gameObject.transform.parent = null;
        Invoke("destruir", timeToDestroy);
    }

    private void destruir() {
        Destroy(gameObject);
    }
}
