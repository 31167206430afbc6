// Stand-in for EVP (a vehicle physics asset): Wheel, the element of VehicleController.wheels; keeps its links only.
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class Wheel
	{
		public Transform wheelTransform;
		public WheelCollider wheelCollider;
		public bool FakeWheel;
	}
}
