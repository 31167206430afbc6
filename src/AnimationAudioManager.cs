using UnityEngine;

public class AnimationAudioManager : MonoBehaviour
{
   

    public AudioListener listenerGame, listenerAnimation;

    // Start is called before the first frame update
    void Start()
    {
        // Until the CinematicsDone flag is 1, audio is heard through the animation listener and
        // the game listener is disabled.
        if (PlayerPrefs.GetInt("CinematicsDone") != 1)
        {
            listenerGame.enabled = false;
            listenerAnimation.enabled = true;
        }
        
    }
}
