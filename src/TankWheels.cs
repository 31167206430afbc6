/*
 * Drives the wheel animation's playback speed from the linked vehicle's speed each frame, and
 * stops updating it once that vehicle is flagged destroyed.
 */
using EVP;
using UnityEngine;

public class TankWheels : MonoBehaviour
{
    public VehicleController vehicleController;
		
    private Animation thisAnim;
    private AnimationState animState;

    // Use this for initialization
    void Awake ()
    {
        thisAnim =  GetComponent<Animation>();
        animState = thisAnim["tank02"];
        thisAnim.Play ();
        animState.speed = 1f;
    }
	
    // Update is called once per frame
    void Update ()
    {
        if ( !vehicleController.vehiclefindScript.isDestroyed )
        {
            // A speed of 10 plays the clip at 2x; a destroyed vehicle keeps whatever rate it last
            // had.
            animState.speed = vehicleController.speed / 5f;
        }
       
    }
}
