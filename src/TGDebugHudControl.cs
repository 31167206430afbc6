/*
 * Holds show, areaSize and controlsSize settings, and has no methods.
 */
using UnityEngine;

public class TGDebugHudControl : MonoBehaviour {

	
	public bool show;
	public Vector2 areaSize;
	public int controlsSize;
	
	
	
}
