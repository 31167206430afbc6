/*
 * Snapshots the object's position and rotation every 5 seconds. When R is pressed, it zeroes the
 * Rigidbody's motion and puts the object back at the last snapshot.
 */
using UnityEngine;

public class CarReset : MonoBehaviour
{
    private Vector3 LastPos;
    private Vector3 LastRot;
    private float Timer;

    // Start is called before the first frame update
    void Start()
    {
        LastPos = transform.position;
        LastRot = transform.eulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        Timer += Time.deltaTime;
        // The snapshot is refreshed on every 5-second pass, so the restored pose is between 0 and
        // 5 seconds old.
        if (Timer > 5)
        {

            LastPos = transform.position;
            LastRot = transform.eulerAngles;
            Timer = 0;
        }
            if (Input.GetKeyDown(KeyCode.R))
        {
            // Without zeroing both velocities, the body would keep its momentum after the
            // teleport.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

            transform.position = LastPos;
            transform.eulerAngles = LastRot;
        }
    }
}
