// Stand-in for EVP (a vehicle physics asset): VehicleTireEffects makes no tyre marks or smoke; keeps StopAll.
using UnityEngine;

namespace EVP
{
	public class VehicleTireEffects : MonoBehaviour
	{
		public bool StopAll;
	}
}
