/*
 * Runs a police car's siren and flashing lights while enabled. Each enable plays the audio after a
 * 3 s delay, Update reshuffles which lights are on roughly every 0.15 s, and disabling turns every
 * light off and stops the audio.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PoliceEffects : MonoBehaviour
{
    AudioSource myAudio;

    public MeshRenderer[] GyroLights;

    bool Started;

    float ChangeTimer;
    const float maxChange = .15f;

    bool[] States = new bool[4];

    WaitForSeconds wait3 = new WaitForSeconds(3);

    IEnumerator PlayAudio() {
        yield return wait3;
        myAudio.Play();
    }

    void OnEnable() {
        if (!Started) {
            myAudio = GetComponent<AudioSource>();
            Started = true;
        }
        StartCoroutine(PlayAudio());
    }

    void OnDisable() {
        for (int i = 0; i < GyroLights.Length; i++) {
            GyroLights[i].enabled = false;
        }
        myAudio.Stop();
    }

    void Update() {
        ChangeTimer += Time.deltaTime;
        if (ChangeTimer > maxChange) {
            for (int i = 0; i < GyroLights.Length; i++) {
                // Random.Range with ints excludes 3, so each light is on with a 1 in 3 chance.
                States[i] = Random.Range(0, 3) == 1;
                GyroLights[i].enabled = States[i];
            }
            ChangeTimer = 0;
        }
    }
}
