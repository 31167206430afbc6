/*
 * Plays a three-shot car-crash cutscene from LateUpdate, where myState picks whether Anim1, Anim2
 * or Anim3 moves the camera each frame. SetTakeConfig places the camera and swaps the active
 * object groups whenever myState changes. The waypoint follower moves shot one to shot two, and
 * Anim2 moves shot two to shot three after five seconds. A startup coroutine spawns the playable
 * Mustang, puts it in the game manager's nearest-car list and then hides it; SkipCinematic brings
 * it back as the player's car. The per-shot arrays are all indexed by (int)myState, so each needs
 * an entry for every shot that reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using EVP;

public class CinematicCarCrash : MonoBehaviour, ISkipManager {
    [Header("----Controllers----")]
    public Transform[] StartPoint;
    public Transform[] EndPoint;
    public Transform CameraTR;
    public Cinematic myState;
    public AnimationCurve[] AnimCurves;
    /// <summary>
    /// Per-shot progress along AnimCurves. Start sizes it from TimerMultiplier, so TimerMultiplier
    /// needs an entry for every shot that reads a timer (indices 0 and 2).
    /// </summary>
    float[] timers;
    public float[] TimerMultiplier;
    public Transform[] Targets;
    public GameObject[] ToDisable;

    public CinematicActionsController[] cinematicAction;
    [Space(10)]
    [Header("----Visual Controller----")]
    public GameObject[] Anim1Objects;
    public GameObject[] Anim2Objects;
    public GameObject[] Anim3Objects;
    public TextMeshProUGUI FemaleText;
    public TextMeshProUGUI MaleText;
    public TextMeshProUGUI NpcText;
    public CinematicWayPointFollower FirstGirlWaypoint;
    public GameObject TrueMustang;
    public Transform TrueMustangSpawnPoint;
    public AudioSource carsAudio;
    /// <summary>
    /// A true entry freezes the camera move of that shot in Anim1 or Anim3 until something clears
    /// it.
    /// </summary>
    public bool[] LockAnim;
    public enum Cinematic {
        Start,
        Second,
        Third
    }

    [Header("----Audio----")]
    public AudioClip[] Audios;
    public AudioSource myAudio;

    /// <summary>
    /// Set by SkipCinematic. Every step of SecondAnim checks it, so lines and sounds due after a
    /// skip are not played.
    /// </summary>
    bool Skiped;
    public enum TextTypes {
        Male,
        Female,
        NPC
    }

    public LamboCinematic lamboCinematic;
    /// <summary>
    /// Seconds spent in shot two, counted by Anim2 to decide when shot three starts.
    /// </summary>
    float timeSecond;
    // Start is called before the first frame update
    void Start() {
        lamboCinematic.SetVehicleColors();
        StartCoroutine(DisableThings());
        timers = new float[TimerMultiplier.Length];
        SetTakeConfig();
        // Turns off the main game camera's audio listener; nothing in this class turns it back on.
        GTA2GameManager.instance.cameraMain.GetComponent<AudioListener>().enabled = false;
    }

    public void SetTakeConfig() {
        CameraTR.position = StartPoint[(int)myState].position;
        // Shots one and three aim at their target, while shot two copies the start point's
        // rotation instead.
        if(myState != Cinematic.Second) {
            CameraTR.LookAt(Targets[(int)myState].position);
        }else {
            CameraTR.rotation = StartPoint[(int)myState].rotation;
        }
        switch (myState) {
            case Cinematic.Start:
                // Shot one uses far clip 300 with fog between 150 and 300, and it enables the
                // waypoint follower, which later switches this component to shot two.
                CameraTR.GetComponent<Camera>().farClipPlane = 300;
                RenderSettings.fogStartDistance = 150;
                RenderSettings.fogEndDistance = 300;
                FirstGirlWaypoint.enabled = true;
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, .3f);
                // Each case activates only its own object group and deactivates the other two.
                for (int i = 0; i < Anim1Objects.Length; i++) {
                    Anim1Objects[i].SetActive(true);
                }
                for (int i = 0; i < Anim2Objects.Length; i++) {
                    Anim2Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim3Objects.Length; i++) {
                    Anim3Objects[i].SetActive(false);
                }
                break;
            case Cinematic.Second:
                cinematicAction[(int)myState].DoAction(CinematicActionsController.CinematicActions.Idle);
                StartCoroutine(SecondAnim());
                // Replaces the rotation copied from StartPoint above, so shot two opens facing its
                // end point before Anim2 starts turning the camera.
                CameraTR.LookAt(EndPoint[(int)myState].position);
                for (int i = 0; i < Anim1Objects.Length; i++) {
                    Anim1Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim2Objects.Length; i++) {
                    Anim2Objects[i].SetActive(true);
                }
                for (int i = 0; i < Anim3Objects.Length; i++) {
                    Anim3Objects[i].SetActive(false);
                }
                break;
            case Cinematic.Third:
                // Shot three hands the car to physics: its body becomes non-kinematic and the
                // lambo script is enabled.
                lamboCinematic.MustangAnim.Play();
                lamboCinematic.myBody.isKinematic = false;
                lamboCinematic.enabled = true;
                for (int i = 0; i < Anim1Objects.Length; i++) {
                    Anim1Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim2Objects.Length; i++) {
                    Anim2Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim3Objects.Length; i++) {
                    Anim3Objects[i].SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Writes only the chosen label; the other two keep whatever they already show.
    /// </summary>
    public void DisplayText(TextTypes textType, string SentText) {
        switch (textType) {
            case TextTypes.Male:
                MaleText.text = SentText;
                break;
            case TextTypes.Female:
                FemaleText.text = SentText;
                break;
            case TextTypes.NPC:
                NpcText.text = SentText;
                break;
        }
    }

    IEnumerator DisableThings() {
        // Real-time wait, so the delay passes even if Time.timeScale was 0 on entry; the next line
        // then restores normal time.
        yield return new WaitForSecondsRealtime(1);
        Time.timeScale = 1;
        for (int i = 0; i < ToDisable.Length; i++) {
            ToDisable[i].SetActive(false);
        }
        // Spawns the playable Mustang from Resources and gives its renderer material the color
        // used by the cutscene Mustang.
        TrueMustang = Instantiate(Resources.Load<GameObject>("PlayableVehicles/Mustang"), TrueMustangSpawnPoint.position, TrueMustangSpawnPoint.rotation);
        TrueMustang.GetComponent<VehicleDamage>().CarRenderers.material.SetColor("_Color", lamboCinematic.MustangColor);
        // Subtracting the negated right vector adds it, so the player is placed one unit to the
        // player's own right of the spawn point.
        GTA2GameManager.instance.PlayerCharacter.transform.position = TrueMustangSpawnPoint.position - -GTA2GameManager.instance.PlayerCharacter.transform.right;
        // Leaves the nearest-car list holding only the new Mustang before the player is
        // initialized and OnEnterVehicle is called.
        GTA2GameManager.instance.nearestCar.NearestCars.Clear();
        GTA2GameManager.instance.nearestCar.NearestCars.Add(TrueMustang.transform);
        GTA2GameManager.instance.PlayerCharacter.GetComponent<ThirdPersonCharacter>().Initialize();
        GTA2GameManager.instance.OnEnterVehicle();
        // Scaled-time wait: after seven more seconds the skip button appears, and the Mustang is
        // frozen and hidden until SkipCinematic reactivates it.
        yield return new WaitForSeconds(7);
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(true);
        TrueMustang.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
        TrueMustang.SetActive(false);
    }

    /// <summary>
    /// Dialog timeline for shot two, started from SetTakeConfig: first line at 1 s, car sound at
    /// 2.8 s, "..." at 3.2 s, "Dad?" at 13.2 s, cleared at 15.2 s. The car sound plays only if its
    /// object is active.
    /// </summary>
    IEnumerator SecondAnim() {
        yield return new WaitForSeconds(1);
        if (!Skiped) {
            DisplayText(TextTypes.Female, "Well.. where should I go now?");
            myAudio.PlayOneShot(Audios[0]);
        }
        yield return new WaitForSeconds(1.8f);
        if (!Skiped && carsAudio.gameObject.activeSelf) {
            carsAudio.Play();
        }
        yield return new WaitForSeconds(.4f);
        if (!Skiped) {
            DisplayText(TextTypes.Female, "...");
            // At 3.2 s Anim2 has not yet counted its five seconds, so myState is still Second and
            // this clears LockAnim[1].
            LockAnim[(int)myState] = false;
        }
        yield return new WaitForSeconds(10);
        if (!Skiped) {
            DisplayText(TextTypes.Female, "Dad?");
            myAudio.PlayOneShot(Audios[1]);
        }
        yield return new WaitForSeconds(2);
        if (!Skiped) {
            DisplayText(TextTypes.Female, "");
        }
    }

    /// <summary>
    /// The timer grows by deltaTime times TimerMultiplier, and the curve maps it to a blend from
    /// the start point to the end point; for example, multiplier 0.5 gives timer 1 after two
    /// seconds. Anim1 never changes the shot; the waypoint follower does that.
    /// </summary>
    void Anim1() {
        if (!LockAnim[(int)myState]) {
            timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
            CameraTR.LookAt(Targets[(int)myState].position);
        }
    }
    void Anim2() {
        // Rotates in local space by -6 degrees per second around Y and -2 around Z, so after the
        // five seconds the camera has turned 30 and 10 degrees.
        CameraTR.transform.Rotate(0, Time.deltaTime * -6, Time.deltaTime * -2);
        timeSecond += Time.deltaTime;
        // Past 5 s this switches to shot three. SetTakeConfig runs only once because LateUpdate
        // calls Anim3 from then on.
        if (timeSecond > 5) {
            myState = Cinematic.Third;
            SetTakeConfig();
        }
    }
    /// <summary>
    /// Same curve move as Anim1 for shot three. After a skip, Targets[2] is the player, so the
    /// camera looks at the player.
    /// </summary>
    void Anim3() {
        if (!LockAnim[(int)myState]) {
            timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
            CameraTR.LookAt(Targets[(int)myState].position);
        }
    }

    /// <summary>
    /// Runs in LateUpdate, so the camera moves after other scripts have updated their objects this
    /// frame.
    /// </summary>
    void LateUpdate() {
        switch (myState) {
            case Cinematic.Start:
                Anim1();
                break;
            case Cinematic.Second:
                Anim2();
                break;
            case Cinematic.Third:
                Anim3();
                break;
        }
    }

    public void SkipCinematic() {
        Skiped = true;
        StopCoroutine(SecondAnim());
        DisplayText(TextTypes.Female, "");
        lamboCinematic.ParticleLambo.SetActive(false);
        lamboCinematic.OldMustang.SetActive(false);
        GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, .5f);
        GTA2GameManager.instance.PlayerCharacter.SetActive(true);
        // Makes the Mustang hidden by DisableThings the player's car and shows it again.
        if(GTA2GameManager.instance.PlayerCar == null || GTA2GameManager.instance.PlayerCar != TrueMustang) { 
            GTA2GameManager.instance.PlayerCar = TrueMustang;
        }
        GTA2GameManager.instance.PlayerCar.SetActive(true);
        lamboCinematic.cinematicPunch.InstAsshole();
        // Points the shot-three target at the player character.
        Targets[2] = GTA2GameManager.instance.PlayerCharacter.transform;
        // The player may have got out of the car already.
        if (GTA2GameManager.instance.PlayerInsideVehicle) {
            GTA2GameManager.instance.ExitVehicle();
        }
        // Hides the cutscene camera and activates the next cutscene object.
        CameraTR.gameObject.SetActive(false);
        lamboCinematic.NextAnim.SetActive(true);
    }
}
