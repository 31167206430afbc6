using UnityEngine;

/// <summary>
/// A lamp whose light can be switched, and which stays dark once marked broken.
/// </summary>
public class StreetLamps : MonoBehaviour {

	public bool Broken; //variavel publica que define se a lampada esta partida ou nao
	[SerializeField] private GameObject LightBlob;

	public void TurnLightOnOff(bool on){ //função de ligar e deligar a luz da lampada
		if (Broken) {
			on = false;   //se a lampada estiver partida ela nao liga
		}
		LightBlob.SetActive(on);    //esconde ou mostra as luzes na lampada e a luz na estrada 
	}

}
