// Stand-in for EVP (a vehicle physics asset): VehicleAudio plays no engine sound; StopAudios switches it off.
using UnityEngine;

namespace EVP
{
	public class VehicleAudio : MonoBehaviour
	{
		public void StopAudios()
		{
			enabled = false;
		}
	}
}
