/*
 * On each collision with a GTA2Props object, asks the scene's AudioManager to play the clip
 * indexed by that prop's material type at the prop's position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CarAudioManager : MonoBehaviour
{
    AudioManager AudioManager;
    // Start is called before the first frame update
    void Start()
    {
        // Takes the first AudioManager found in the scene.
        AudioManager = FindObjectOfType<AudioManager>();
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<GTA2Props>() != null)
        {
            AudioManager.PlayAudio((int)collision.gameObject.GetComponent<GTA2Props>().MyMaterialType, collision.transform);
        }
    }
}
