// Stand-in for EVP (a vehicle physics asset): TireParticleEmitter, a tyre particle source; emits nothing.
using UnityEngine;

namespace EVP
{
	public class TireParticleEmitter : MonoBehaviour
	{
	}
}
