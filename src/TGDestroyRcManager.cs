using UnityEngine;

// Breaks parts off a remote-control aircraft: TGAircraft passes the name of the collider that hit.
public class TGDestroyRcManager : MonoBehaviour
{
	public GameObject[] pecas;

	public void destruirPeca(string colliderName)
	{
		for (int i = 0; i < pecas.Length; i++)
		{
			if (pecas[i].name == colliderName)
			{
				pecas[i].SetActive(false);
			}
		}
	}
}
