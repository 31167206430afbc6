/*
 * Cross-fades a solid blade mesh with spin meshes as the turbine's axisRotating.z rises. It also
 * keeps the spin meshes rolled with the aircraft, plus a slowly swinging offset.
 */
using UnityEngine;

public class HeliceChangeFade : MonoBehaviour {
	
	public MeshRenderer renderHelice;
	public MeshRenderer[] renderSpin;
	
	private TGTurbineManager turbineManager;
	
	private Material matHelice;
	private Material[] matSpin;
	
	private Vector3 desloc;
	private float rotZPlus;
	private float rotSpeed = 0.05f;
	private bool rotSubindo = true;
	
	// Use this for initialization
	void Start () 
	{
		turbineManager = GetComponent<TGTurbineManager>();
		matHelice = renderHelice.material;
		matSpin = new Material[renderSpin.Length];
		for(int i=0; i<renderSpin.Length; i++)
		{
			matSpin[i] = renderSpin[i].material;
			// Moves each spin mesh up to this object's parent, so this object's own rotation no
			// longer applies to it.
			renderSpin[i].transform.parent = this.gameObject.transform.parent;
		}
		InvokeRepeating("changeFade",0.1f,0.1f);
	}
	
	void changeFade()
	{
		Color matHeliceColor = matHelice.color;
		// Needs at least one spin renderer, and every spin material gets this one colour.
		Color matSpinColor = matSpin[0].color;
		
		float turbineVal = 0.5f;
		float show =  turbineManager.axisRotating.z >= turbineVal ? 1.0f : 0.0f;
		// Below 0.5 nothing fades. At z 0.75, valor is 0.5, giving blade alpha 0.55 and spin alpha
		// 0.45.
		float valor = (turbineManager.axisRotating.z - turbineVal) / (1 - turbineVal);
		
		matHeliceColor.a = 1.0f - show * valor * 0.9f;
		matSpinColor.a = show * valor * 0.9f;
		
		matHelice.color = matHeliceColor;
		for(int i=0; i<renderSpin.Length; i++)
		{
			matSpin[i].color = matSpinColor;
		}
	}
	
	
	void LateUpdate () 
	{
		for(int i=0; i<renderSpin.Length; i++)
		{
			desloc = renderSpin[i].transform.localEulerAngles;
			desloc.z = TGAircraft.aircraftTransform.eulerAngles.z + rotZPlus;
			renderSpin[i].transform.localEulerAngles = desloc;
		}
		// The offset moves 0.05 degrees per frame, swinging between just past +30 and just past
		// -30.
		if(rotSubindo)
		{
			rotZPlus += rotSpeed;
			rotSubindo = rotZPlus > 30?false:rotSubindo;
		}
		else
		{
			rotZPlus -= rotSpeed;
			rotSubindo = rotZPlus < -30?true:rotSubindo;
		}
	}
}
