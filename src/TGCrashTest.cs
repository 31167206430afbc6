/*
 * Test tool: pressing K places the first TGAircraft found 20 units behind and 10 above this
 * object, points it at wall and clears its spin. From then on, every frame forces its velocity to
 * a third of m_MaxEnginePower along world z.
 */
using UnityEngine;

public class TGCrashTest : MonoBehaviour {

	public Transform wall;
	Rigidbody r;
	TGAircraft aviao;
	public bool acelerar;

	void Start () {
		
	}

	void Update (){

		if (Input.GetKeyUp(KeyCode.K))
		{

			aviao = FindObjectOfType<TGAircraft>();

			aviao.transform.position = transform.position + Vector3.forward * -20;

			aviao.transform.position = aviao.transform.position + Vector3.up * 10;

			aviao.transform.LookAt(wall);

			r = aviao.GetComponent<Rigidbody> ();

			r.isKinematic = true;
			r.isKinematic = false;

			r.velocity = new Vector3 (0, 0, aviao.m_MaxEnginePower / 3);
			r.angularVelocity = Vector3.zero;

			acelerar = true;
			TGAircraft.aircraft.ctd = 499;
		}

		if (acelerar) {
			// Nothing in this class sets acelerar back to false.
			r.velocity = new Vector3 (0, 0, aviao.m_MaxEnginePower / 3);
		}

	}


	void iniciarDestruicao(){
	}


}
