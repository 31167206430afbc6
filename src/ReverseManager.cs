using UnityEngine;

public class ReverseManager : MonoBehaviour
{
	public bool reverseOn;
	// The thrust reverser parts, shown while reverse is on.
	public GameObject[] reversers = new GameObject[0];

	public void setReverseStatus(bool on)
	{
		reverseOn = on;
		for (int i = 0; i < reversers.Length; i++)
		{
			reversers[i].SetActive(on);
		}
	}
}
