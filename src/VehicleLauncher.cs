/*
 * Launches a car from the player. The static Shoot forwards to the instance set in the latest
 * Awake. shoot places the launcher just above the player, aims it with the camera, and resets the
 * car at the muzzle with zero scale and velocity before pushing it forward. Update then grows the
 * car's scale from 0 to 1 over growTime.
 */
using UnityEngine;

public class VehicleLauncher : MonoBehaviour {
    public GameObject car;
    public float power;
    public ForceMode mode;
    public float growTime;
    private float growElapsed = 0;
    public Transform muzzle;

    
    static VehicleLauncher instance;

    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update () {
        growElapsed += Time.deltaTime;
        // Lerp clamps its input, so with growTime 0.5 the scale is 0.5 after 0.25 s and stays at 1
        // after 0.5 s.
        car.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, growElapsed / growTime);
    }

    public static void Shoot()
    {
        instance.shoot();
    }

    public void shoot()
    {

        transform.position = ThirdPersonPlayerController.PlayerTransform.position + Vector3.up *0.1f;
        transform.rotation = ViewModeManager.MainCameraTransform.rotation;

        growElapsed = 0;

        car.transform.position = muzzle.position;
        car.transform.rotation =  transform.rotation;
        car.transform.localScale = Vector3.zero;

        // Zeroing the velocity first keeps a previous launch's motion from adding to the new
        // force.
        car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        car.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        car.GetComponent<Rigidbody>().AddForce( ( car.transform.forward )* power, mode);


    }
}
