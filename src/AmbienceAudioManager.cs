using UnityEngine;

/// <summary>
/// Crossfades through Clips in order on two runtime AudioSources, swapping which one is the main
/// source after each fade.
/// </summary>
public class AmbienceAudioManager : MonoBehaviour
{
    public AudioClip[] Clips;
    private AudioSource MyAudio;
    private AudioSource MyAudio2;
    private int CurrentSong;
    private int CurrentSong2;
    private int CurrentMainAudioSource;

    /// <summary>
    /// Indexed like Clips and read as each clip's length in seconds; the fade starts FadeOffset
    /// seconds before that value.
    /// </summary>
    public float[] ClipDuration;

    const float FadeSpeed = 0.2f;
    private float FadeValue;
    /// <summary>
    /// Seconds a crossfade lasts: FadeValue grows by deltaTime / 5, so it passes 1 after about 5 s.
    /// </summary>
    const float FadeOffset = 5f;

    public AnimationCurve FadeCurve;

    private float currentMaxVolume = 0.5f;

    /// <summary>
    /// Setting this snaps both sources to the new volume at once, including one that is mid-fade or
    /// silent.
    /// </summary>
    public float CurrentMaxVolume
    {
        get
        {
            return currentMaxVolume;
        }
        set
        {
            currentMaxVolume = value;
            // Both sources are created in Start, so setting this before Start has run would touch
            // null sources.
            MyAudio.volume = currentMaxVolume;
            MyAudio2.volume = currentMaxVolume;

        }
    }


    void Start()
    {
        MyAudio = gameObject.AddComponent<AudioSource>();
        MyAudio.playOnAwake = false;
        MyAudio.dopplerLevel = 0;
        MyAudio2 = gameObject.AddComponent<AudioSource>();
        MyAudio2.dopplerLevel = 0;
        MyAudio2.playOnAwake = false;
        CurrentMainAudioSource = 0;
        // The first clip starts at 0.75 rather than CurrentMaxVolume; the first crossfade then
        // fades it out from CurrentMaxVolume.
        MyAudio.volume = 0.75f;
        // CurrentSong is still 0 here, so playback always begins with Clips[0]; Clips must not be
        // empty.
        MyAudio.clip = Clips[CurrentSong];
        MyAudio.Play();
    }

    void Update()
    {
        if (CurrentMainAudioSource == 0)
        {

            // ClipDuration must have at least as many entries as Clips, or the lookup throws once
            // a later clip plays.
            if (MyAudio.time > ClipDuration[CurrentSong] - FadeOffset)
            {
                FadeValue += Time.deltaTime / FadeOffset;

                // The incoming clip is started only once per fade; isPlaying stays true for the
                // rest of it.
                if (!MyAudio2.isPlaying)
                {


                    CurrentSong2 = CurrentSong + 1;
                    // Wraps to the first clip, so the playlist loops: with 3 clips the order is 0,
                    // 1, 2, 0, ...
                    if (CurrentSong2 >= Clips.Length)
                    {
                        CurrentSong2 = 0;
                    }
                    MyAudio2.clip = Clips[CurrentSong2];
                    MyAudio2.volume = 0;
                    MyAudio2.Play();

                }
                MyAudio.volume = Mathf.Lerp(CurrentMaxVolume, 0, FadeCurve.Evaluate(FadeValue));
                MyAudio2.volume = Mathf.Lerp(0, CurrentMaxVolume, FadeCurve.Evaluate(FadeValue));

                // FadeValue is reset for the next fade, which begins only when the new main source
                // nears its own end.
                if (FadeValue > 1)
                {
                    CurrentMainAudioSource = 1;
                    FadeValue = 0;
                    
                }
            }


        }
        else if (CurrentMainAudioSource == 1)
        {
            // Mirror of the branch above with the two sources' roles swapped.
            if (MyAudio2.time > ClipDuration[CurrentSong2] - FadeOffset)
            {
                FadeValue += Time.deltaTime / FadeOffset;

                if (!MyAudio.isPlaying)
                {
                    CurrentSong = CurrentSong2 + 1;
                    if (CurrentSong >= Clips.Length)
                    {
                        CurrentSong = 0;
                    }
                    MyAudio.clip = Clips[CurrentSong];
                    MyAudio.volume = 0;
                    MyAudio.Play();
                }
                MyAudio.volume = Mathf.Lerp(0, CurrentMaxVolume, FadeCurve.Evaluate(FadeValue));
                MyAudio2.volume = Mathf.Lerp(CurrentMaxVolume, 0, FadeCurve.Evaluate(FadeValue));

                if (FadeValue > 1)
                {
                    CurrentMainAudioSource = 0;
                    FadeValue = 0;

                }
            }
        }

    }
}
