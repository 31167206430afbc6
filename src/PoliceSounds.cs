/*
 * Wraps an AudioSource with play and stop calls that track isplaying; Initialize must run before
 * either.
 */
using UnityEngine;

public class PoliceSounds : MonoBehaviour 
{

	AudioSource thisAudio;
	public bool isplaying = false;

	public void Initialize()
	{
		thisAudio = GetComponent<AudioSource>();
	}

	public void PlaySound()
	{
		thisAudio.Play ();
		isplaying = true;

	}

	public void StopSound()
	{
		thisAudio.Stop ();
		isplaying = false;
	}
}
