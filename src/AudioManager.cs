/*
 * Plays impact clips from Audios at a hit object's position through two 3D AudioSources that Start
 * adds to this object, one audible to 50 units and the other to 25. PlayAudio moves this whole
 * object to the hit point, then hands the clip to whichever source's turn it is. PlayingIndex
 * starts at 0, so the first clip goes to the second source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] Audios;
    Transform ObjToPlayAudio;
    AudioSource AudioSource1;
    AudioSource AudioSource2;
    int PlayingIndex;
    // Start is called before the first frame update
    void Start()
    {
        ObjToPlayAudio = GetComponent<Transform>();
        AudioSource1 = ObjToPlayAudio.gameObject.AddComponent<AudioSource>();
        AudioSource1.spatialBlend = 1;
        AudioSource1.maxDistance = 50f;
        AudioSource2 = ObjToPlayAudio.gameObject.AddComponent<AudioSource>();
        AudioSource2.spatialBlend = 1;
        AudioSource2.maxDistance = 25f;
    }

    public void PlayAudio(int SentType, Transform HitedObj)
    {
        // Moving this transform also moves a source that is still playing an earlier clip.
        ObjToPlayAudio.position = HitedObj.position;

        // When the source whose turn it is is still playing, the call is dropped; the other source
        // is not tried. SentType indexes Audios directly.
        if (PlayingIndex == 1 && !AudioSource1.isPlaying)
        {
            AudioSource1.clip = Audios[SentType];
            AudioSource1.Play();
            PlayingIndex = 0;
        }

        // Only one branch runs per call, so the clip plays on a single source.
        else if (PlayingIndex == 0 && !AudioSource2.isPlaying)
        {
            AudioSource2.clip = Audios[SentType];
            AudioSource2.Play();
            PlayingIndex = 1;
        }
    }
}
