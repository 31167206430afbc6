using UnityEngine;

/*
	ESTE SCRIPT ESTA DENTRO DA LUZ DE CABINE.
	ESTA LUZ DE CABINE DEVE ESTAR NOS PARTS DA AERONAVE NA CENA.
	AO ABRIR A CAMERA COCKPIT ESTA LUZ DA CABINE DEVE APARECER.
	EXECUÇÃO APENAS EM PLAY, PQ A LUZ DE CABINE INTERFERE NA ILUMINAÇÃO DA CENA.
*/
public class TGCockpitLight : MonoBehaviour {

	/// <summary>
	/// Cabin light shown with the cockpit camera.
	/// </summary>
	public Light cockpitLight;

}
