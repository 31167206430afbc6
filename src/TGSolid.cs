/*
 * Tags a part with a surface kind and an area, both public fields.
 */
using UnityEngine;

public class TGSolid : MonoBehaviour
{
	public enum Surface
	{
		NonLift,
		Wing,
		Elevator,
		Rudder
	}

	public Surface surface;
	public float area;
}
