/*
 * Holds one dialog line's text, speaker and start time for CinematicController.
 */
using UnityEngine;

public class DialogosAnimacao : MonoBehaviour {
    public string texto;
    public CinematicController.TextTypes person;
    public float time;
}
