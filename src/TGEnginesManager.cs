using UnityEngine;

public class TGEnginesManager : MonoBehaviour
{
	// 0 means the engines are off. TGAircraft sets it every step from SavedEngineOnMultiplier,
	// tripled on the ground.
	public float engineOnMultiplier = 1f;
	public float SavedEngineOnMultiplier = 1f;

	void Awake()
	{
		SavedEngineOnMultiplier = engineOnMultiplier;
	}
}
