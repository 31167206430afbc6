/*
 * Steps a wing flap animation toward a target taken from the elevator input, one notch per
 * 0.1-second repeating call that starts one second after Start. Each step plays the named
 * animation forward or backward and schedules pararFlap, which stops it and records the normalized
 * time it reached. blocked stops a new step from starting until then.
 */
using UnityEngine;

public class WingManager : MonoBehaviour
{
    int flap = 0;
    [HideInInspector]
    public int flapToBe;
    int FLAP_UP = 1;
    int FLAP_DOWN = 2;
    int FLAP_EQUAL = 0;
    int ctd = 0;
    int qtde = 0;
    float time = 0;
    bool blocked = false;
    private float speed = 0.2f;
    float lenght;
    Animation animAirplane;
    public string animationName;
	// Use this for initialization
	void Start () {
        flapToBe = flap;
        animAirplane = gameObject.GetComponentInChildren<Animation>();
        qtde = 10;
        Invoke("initFlap", 1.0f);
    }

    void initFlap()
    {
        // lenght is the clip's full duration at 0.2 playback speed; e.g. a 1-second clip gives 5
        // seconds.
        lenght = animAirplane[animationName].length / speed;
        InvokeRepeating("animarFlaps", 0.1f, 0.1f);
    }

    void animarFlaps()
    {
        if (TGAircraft.aircraft == null) return;
        ctd++;
        int flapType = FLAP_EQUAL;

		// Below 60 IAS the target is zero; otherwise the elevator input times 10, truncated.
		// Nonzero values under 5 become 5, e.g. 0.37 gives 3 and then 5, and -0.37 gives -3 and
		// then also 5.
		flapToBe = TGAircraft.aircraft.IAS < 60 ? 0 : (int)(TGAircraft.aircraft.airplaneController.inputElevator * 10);
		flapToBe = (flapToBe != 0 && flapToBe < 5) ? 5 : flapToBe;

        if (flapToBe != flap && !blocked)
        {
            if (flapToBe > flap) flapType = FLAP_UP;
            else if (flapToBe < flap) flapType = FLAP_DOWN;

            if (flapType != FLAP_EQUAL)
            {
                blocked = true;
                int _flap = flap;

                // flap stays within 0 to qtde - 1, so 0 to 9.
                if (flapType == FLAP_UP) flap = (flap + 1) >= qtde ? flap : flap + 1;
                else flap = (flap - 1) <= 0 ? 0 : flap - 1;

                // Example: flap 5 maps to 5/9, about 0.556 of the clip.
                float flapTime = flap * (1f / (qtde - 1));

                CancelInvoke("pararFlap");
                // The stop delay is the distance from the last recorded time to the target times
                // lenght; e.g. 0.444 to 0.556 with lenght 5 gives about 0.56 seconds.
                Invoke("pararFlap", Mathf.Abs(time - flapTime) * lenght);

                // Playback starts at 0 or 1 when the previous notch was an end, otherwise at the
                // last recorded time.
                animAirplane[animationName].normalizedTime = _flap == 0 ? 0 : (_flap == qtde - 1 ? 1 : time);
                if (flapType == FLAP_UP) animAirplane[animationName].speed = speed;
                else animAirplane[animationName].speed = -speed;
                animAirplane.Play(animationName);
            }
        }
    }
    public void pararFlap()
    {
        time = animAirplane[animationName].normalizedTime;
        animAirplane.Stop(animationName);
        blocked = false;
    }
}
