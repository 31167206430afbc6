/*
 * Destroys its GameObject time seconds after Start, two by default.
 */
using UnityEngine;

public class onlyDestroyAfterSeconds : MonoBehaviour
{

	public float time=2;
	
	
	void Start () {
		Destroy(gameObject,time);
	}
}
