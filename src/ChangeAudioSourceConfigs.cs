/*
 * Zeroes doppler on each AudioSource under this object, run from the component's context menu.
 */
using UnityEngine;

public class ChangeAudioSourceConfigs : MonoBehaviour {
    [ContextMenu("ChangeConfigs")]
	public void ChangeConfig()
    {
       
        // The default overload skips AudioSources on inactive children.
        foreach (AudioSource m in GetComponentsInChildren<AudioSource>())
        {
            m.dopplerLevel = 0;
        }


    }

}
