/*
 * While a Road-tagged collider stays in this trigger, flags the parent TrafficSystem as
 * insideRoad.
 */
using UnityEngine;

public class CarDummy : MonoBehaviour
{   
	TrafficSystem tf;
	
    void Start()
	{
		tf = transform.parent.GetComponent<TrafficSystem>();
	}
    
	void OnTriggerStay(Collider other)
	{
		if (other.tag == "Road" && tf) {            
			tf.insideRoad = true;
		}        
	}
}
