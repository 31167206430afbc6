using UnityEngine;

// The parts of the aircraft model that the other flight scripts reach through TGAircraft.aircraftCreator.
public class TGAircraftCreator : MonoBehaviour
{
	public GameObject airplane;
	public Transform aircraftBack;
	public GameObject opacity;
	public GameObject particleShuriken;
	public GameObject[] lstTurbinesVetor;
	public GameObject[] lstLightsVetor;
	public GameObject soundExplosion;
	public GameObject soundRoll;
}
