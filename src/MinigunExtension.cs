/*
 * Drives a minigun's spin-up and spin-down sounds from the weapon's shooting flag, through four
 * states: Stoped, Starting, Shooting and Stoping. Update moves between the states by polling the
 * shared audio source's playback time. SetConfigByState then applies the clip, the looping and the
 * effects for each new state. OnEnable resets the state to Stoped and takes the audio source from
 * FPSWeaponsController.Audio.
 */
using UnityEngine;

public class MinigunExtension : MonoBehaviour {
    public AudioClip ShootingClip, endingClip, StartingClip;
    public AudioSource MyAudio;
    public FPSWeaponAnimationController MyWeapon;
    public ParticleSystem SteamParticle;

    enum MinigunState {
        Stoped, Starting, Shooting, Stoping
    }

    MinigunState MyState;

    // Use this for initialization
    void Start () {
    }

    void OnEnable () {
        MyState = MinigunState.Stoped;
        MyAudio = FPSWeaponsController.Audio;
    }

    private void SetConfigByState() {
        switch (MyState) {
            case MinigunState.Stoped:
                MyWeapon.SetShooting(false);
                MyAudio.Stop();
                MyAudio.loop = false;
                break;
            case MinigunState.Starting:
                MyAudio.clip = StartingClip;
                MyAudio.loop = false;
                MyAudio.Play();
                break;
            case MinigunState.Shooting:
                MyAudio.clip = ShootingClip;
                MyAudio.loop = true;
                MyAudio.Play();
                break;
            case MinigunState.Stoping:
                MyAudio.clip = endingClip;
                MyAudio.loop = false;
                MyAudio.Play();
                SteamParticle.Play();
                break;
        }
    }
    	
	// Update is called once per frame
	void Update () {
		if(MyWeapon.GetShooting()) {
            switch(MyState) {
                case MinigunState.Stoped:
                    MyState = MinigunState.Starting;
                    SetConfigByState();
                    break;
                case MinigunState.Starting:
                    // Starting hands over to the looping Shooting clip once the start clip has
                    // played past 0.84 seconds.
                    if(MyAudio.time > 0.84f) {
                        MyState = MinigunState.Shooting;
                        SetConfigByState();
                    }
                        break;
                case MinigunState.Shooting:
                    break;
                case MinigunState.Stoping:
                    // Holding the trigger does not cut a spin-down short. The state returns to
                    // Stoped only once the ending clip passes 1.95 seconds.
                    if(MyAudio.time > 1.95f) {
                        MyState = MinigunState.Stoped;
                        SetConfigByState();
                    }
                        break;
            }
        } else {
            // Releasing during Starting or Shooting goes straight to Stoping, so even a short tap
            // plays the full ending clip and the steam.
            if(MyState == MinigunState.Shooting || MyState == MinigunState.Starting) {
                MyState = MinigunState.Stoping;
                SetConfigByState();
            }
            if(MyState == MinigunState.Stoping && MyAudio.time > 1.95f) {
                MyState = MinigunState.Stoped;
                SetConfigByState();
            }
        }
	}
}
