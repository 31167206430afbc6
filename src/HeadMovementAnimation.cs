/*
 * Sways an object's local z rotation back and forth around its starting angle, pausing 2.5 seconds
 * at each end.
 */
using UnityEngine;

public class HeadMovementAnimation : MonoBehaviour {
    Vector3 firstRotation;
    Vector3 desloc;
    float deslocZ;
    public float maxZ = 8;
    bool subindoZ = true;
    bool wait;
    // Use this for initialization
    void Start () {
        firstRotation = transform.localEulerAngles;
    }
    
    // Update is called once per frame
    void Update () {
        if (wait) {
            time += Time.deltaTime;
            if(time > 2.5f) {
                wait = false;
                time = 0.0f;
            }
        } else {
            // The step is 8 degrees per second (0.2 × 40), so with maxZ = 8 a full swing from -8
            // to +8 takes about two seconds.
            float v = 0.2f * Time.deltaTime * 40.0f;
            deslocZ += subindoZ ? v : -v;
            desloc = transform.localEulerAngles;
            desloc.z = firstRotation.z + deslocZ;
            transform.localEulerAngles = desloc;
            // The limit is checked after the move, so the angle can pass maxZ by up to one frame's
            // step.
            if (deslocZ > maxZ) {
                subindoZ = false;
                wait = true;
                time = 0.0f;
            }
            if (deslocZ < -maxZ) {
                subindoZ = true;
                wait = true;
                time = 0.0f;
            }
        }
    }

    float time;
}
