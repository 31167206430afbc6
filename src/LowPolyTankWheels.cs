/*
 * Plays the tank02 wheel animation at a speed tied to the traffic car's carSpeed, and freezes it
 * once the car is destroyed.
 */
using UnityEngine;

public class LowPolyTankWheels : MonoBehaviour 
{

    private Animation thisAnim;
    private AnimationState animState;

    public TrafficSystemCar trafficsystemCar;

    void Awake () 
	{
        thisAnim = GetComponent<Animation>();
        animState = thisAnim["tank02"];
        thisAnim.Play();
        animState.speed = 1;
	}

    void Update()
    {
        if(!trafficsystemCar.isDestroyed)
        {
            // A carSpeed of 10 plays the animation at double speed.
            animState.speed = trafficsystemCar.carSpeed / 5f;
        }
        else
        {
            animState.speed = 0;
        }
    }
}
