using UnityEngine;

/*
	ESTE SCRIPT MUDA O CENTRO DE MASSA DO AVIÃO COM BASE NA VELOCIDADE DELE
	PODE SER O ORIGINAL OU ESPECIFIFICO DA EDIÇÃO CUSTOMIZADA
	Vector3 firstSpeedCenter: NATIVO DO AVIÃO - Valor do centro de massa quando mais lento = capota menos
	Vector3 secondSpeedCenter: ESPECIFICO DO AVIÃO CUSTOMIZAVEL - Valor do centro de massa quando mais rápido = capota menos
	- ESTES VALORES DEVEM SER CERTOS, TEM QUE TESTAR -
	- ESTE SCRIPT TEM QUE ESTAR NO SCRIPT PRINCIPAL DO AVIÃO -
*/
public class TGCenterOfMass : MonoBehaviour {

	public Vector3 slowSpeedCenter;
	public Vector3 fastSpeedCenter;

	public Transform centerDummie;

	private Vector3 desloc;
	public float posZ;

	float spd = 0.1f;

	float time = 0;
	float f;
	float difZ;
	float targetPosZ;


	void Start () {
		posZ = slowSpeedCenter.z;
		centerDummie.transform.localPosition = slowSpeedCenter;
	}

	void Update()
	{
		time += Time.deltaTime;

		// Recomputed about every 0.15 s rather than every frame.
		if (time >= 0.15f)
		{
			time = 0;
			UpdateCOM();
		}
	}

	void UpdateCOM()
	{
		if (TGAircraft.aircraft == null)
		{
			return;
		}

		// Above 1.2 times maxIAS the centre of mass is left where it is.
		if (TGAircraft.aircraft.IAS < TGAircraft.aircraft.maxIAS * 1.2f)
		{
			//porcentagem da velocidade do airplane
			f = TGAircraft.aircraft.IAS / TGAircraft.aircraft.maxIAS;
			//diferença do valor de Z
			difZ = slowSpeedCenter.z - fastSpeedCenter.z;

			desloc.x = fastSpeedCenter.x;
			desloc.y = fastSpeedCenter.y;

			// Linear target, e.g. slow Z 1, fast Z -1 and half of maxIAS gives 0.
			targetPosZ = slowSpeedCenter.z - (f * difZ);
			// Moves 0.1 per update toward the target and snaps once within 0.2.
			posZ = (posZ < targetPosZ) ? posZ + spd : posZ - spd;
			posZ = (Mathf.Abs(posZ - targetPosZ) < spd * 2) ? targetPosZ : posZ;

			desloc.z = posZ;

			centerDummie.localPosition = desloc;
			TGAircraftFacade.aircraftRigidBody.centerOfMass = centerDummie.localPosition;
			// This object follows the dummy so the centre of mass can be seen in the scene.
			transform.localPosition = centerDummie.localPosition;
		}
	}
}
