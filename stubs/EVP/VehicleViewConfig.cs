// Stand-in for EVP (a vehicle physics asset): VehicleViewConfig keeps a vehicle's camera view values.
using UnityEngine;

namespace EVP
{
	public class VehicleViewConfig : MonoBehaviour
	{
		public Transform lookAtPoint;
		public bool driverView;
		public float viewDistance = 10f;
		public float viewHeight = 5f;
		public float viewMinDistance = 5f;
		public float viewDamping = 3f;
	}
}
