using UnityEngine;

/// <summary>
/// Class that frees up the parked car waypoint when it is far away from his waypoint for some time.
/// </summary>
public class CheckCarParked : MonoBehaviour
{
    public Vector3 SpawnedPos;
    //Mostra o TransformPos do Objeto que possui esse Script
    private Transform MyTransformPos;
	public int MyWaypointIndex = -1;
	private float Timer;                                        // Timer that will be used for check if the player still need the car
    private const float DelayToCheck = 5f;                      // Delay between two checks of the car position

    public void Initialize(Vector3 spawnedPos, int wayIndex)
	{
		this.MyTransformPos = gameObject.GetComponent<Transform>();
		this.SpawnedPos = spawnedPos;
		this.MyWaypointIndex = wayIndex;
	}
	
    void Update()
    {
        Timer += Time.deltaTime;

        // If the timer pass the delay
		if (Timer > DelayToCheck)
        {
            //If the car is far enough from his parking place
			if (MathfUtils.ChebyshevDistance( MyTransformPos.position,SpawnedPos ) > 15)
            {
                //free the parking waypoint of that car and destroy this Class.
                PathFinder.path[MyWaypointIndex].IsFilled = false;
                Destroy(this);
            }
            Timer = 0;
        }
    }
}
