/*
 * Plays the intro cutscene in three shots from Update, each moving the camera along a curve
 * between a start point and an end point. A shot ends when its timer passes its curve's last key
 * time; myState then advances, and SetTakeConfig places the camera, resets dialog progress and
 * swaps object groups. dialogManager shows each shot's timed lines, and DisplayText plays their
 * audio once. When shot three ends, or on skip, the objects hidden at startup return,
 * NextCinematic activates and this object turns off. When the PlayerPrefs flag CinematicsDone is
 * 1, Awake destroys the intro objects and Start skips setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
public class CinematicController : MonoBehaviour, ISkipManager {
    [Header("----Controllers----")]
    public Transform[] StartPoint;
    public Transform[] EndPoint;
    public Transform CameraTR;
    private Camera cameraScript;
    bool StartAnim;
    public Cinematic myState;
    public AnimationCurve[] AnimCurves;
    float[] timers;
    public float[] TimerMultiplier;
    public Transform[] Targets;
    public GameObject[] ToDisable;

    public Transform Boat;

    public CinematicActionsController[] cinematicAction;
    [Space(10)]
    [Header("----Visual Controller----")]
    public GameObject[] Anim1Objects;
    public GameObject[] Anim2Objects;
    public GameObject[] Anim3Objects;
    public TextMeshProUGUI FemaleText;
    public TextMeshProUGUI MaleText;
    public TextMeshProUGUI NpcText;
    public GameObject NextCinematic;

    public enum Cinematic {
        Start,
        Second,
        Third
    }

    [Header("----Audio----")]
    public AudioClip[] Audios;
    public AudioSource myAudio;

    public enum TextTypes {
        Male,
        Female,
        NPC,
        None
    }

    bool LockEnable;
    public GameObject[] ToDestroyIfCinematicIsDone;
    public GameObject CinematicIntroCity;
    /// <summary>
    /// Per-shot lock: Anim2 and Anim3 move the camera only while their entry is false. girlRunning
    /// clears entry 2, and this class never changes entry 1.
    /// </summary>
    public bool[] LockAnim;
    public Transform GoTo;
    public SmoothTranslation smooth;
    public SmoothRotation smoothR;
    /// <summary>
    /// Offset into Audios for the current shot: 0, 2 or 5, set in Update and forced to 5 by
    /// SkipCinematic.
    /// </summary>
    int CustomValueForAudios;
    //Dialog
    float updateTimeDialog;
    /// <summary>
    /// Seconds since the current shot began, compared with each dialog's time.
    /// </summary>
    float timeDialog;
    /// <summary>
    /// Count of lines shown in the current shot, and also where dialogManager starts its scan.
    /// </summary>
    int indiceDialog;
    /// <summary>
    /// Seconds left before the line on screen is cleared.
    /// </summary>
    float timeText;
    /// <summary>
    /// One flag per Audios clip, so each clip plays at most once.
    /// </summary>
    bool[] AudioPlayed;
    public DialogosAnimacao[] dialogsFirst;
    public DialogosAnimacao[] dialogsSecond;
    public DialogosAnimacao[] dialogsThird;
    /// <summary>
    /// Phase of the boat sway, running from 0 to just over 1.
    /// </summary>
    float timerBoat;
    public AnimationCurve BouancyCurve;
    Vector3 RandomRot = new Vector3(-90, -5, -115);
    Vector3 StartRot = new Vector3(-93, 0, -118);
    void Awake() {
        // Runs in Awake, so LockEnable is set before Start reads it.
        if(PlayerPrefs.GetInt("CinematicsDone") == 1) {
            Destroy(CinematicIntroCity);
            for (int i = 0; i < ToDestroyIfCinematicIsDone.Length; i++) {
                Destroy(ToDestroyIfCinematicIsDone[i]);
            }
            LockEnable = true;
        }
    }
    // Start is called before the first frame update
    void Start() {
        if (LockEnable)
            return;
        StartCoroutine(DisableThings());
        // timers needs one entry per shot, so TimerMultiplier needs three entries.
        timers = new float[TimerMultiplier.Length];
        RenderSettings.fogStartDistance = 500;
        RenderSettings.fogEndDistance = 750;
        cameraScript = CameraTR.GetComponent<Camera>();
        SetTakeConfig();
        AudioPlayed = new bool[Audios.Length];
        GTA2GameManager.instance.ambienceAudio.CurrentMaxVolume = 0;
    }

    void SetTakeConfig() {
        CameraTR.position = StartPoint[(int)myState].position;
        CameraTR.LookAt(Targets[(int)myState].position);
        // Resetting these means each shot's dialog array is scanned from its first entry, with
        // time counted from zero.
        indiceDialog = 0;
        timeDialog = 0;
        switch (myState) {
            case Cinematic.Start:
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, .3f);
                for (int i = 0; i < Anim1Objects.Length; i++) {
                    Anim1Objects[i].SetActive(true);
                }
                for (int i = 0; i < Anim2Objects.Length; i++) {
                    Anim2Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim3Objects.Length; i++) {
                    Anim3Objects[i].SetActive(false);
                }
                cameraScript.farClipPlane = 100;
                break;
            case Cinematic.Second:
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, .7f);
                for (int i = 0; i < Anim1Objects.Length; i++) {
                    Anim1Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim2Objects.Length; i++) {
                    Anim2Objects[i].SetActive(true);
                }
                for (int i = 0; i < Anim3Objects.Length; i++) {
                    Anim3Objects[i].SetActive(false);
                }
                cameraScript.farClipPlane = 100;
                break;
            case Cinematic.Third:
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, .7f);
                // Shot three's camera move is unlocked through girlRunning.
                StartCoroutine(girlRunning());
                for (int i = 0; i < Anim1Objects.Length; i++) {
                    Anim1Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim2Objects.Length; i++) {
                    Anim2Objects[i].SetActive(false);
                }
                for (int i = 0; i < Anim3Objects.Length; i++) {
                    Anim3Objects[i].SetActive(true);
                }
                cameraScript.farClipPlane = 200;
                break;
        }
    }

    /// <summary>
    /// Clears LockAnim[2] at once so Anim3 starts moving. After 6 s the shot-three actor plays
    /// DynamicEntry and is moved toward GoTo, and 1.7 s later it is turned toward GoTo's rotation.
    /// </summary>
    IEnumerator girlRunning() {
        LockAnim[(int)myState] = false;
        yield return new WaitForSeconds(6);
        cinematicAction[(int)myState].DoAction(CinematicActionsController.CinematicActions.DynamicEntry); ;
        smooth.MoveTo(GoTo.position, .35f, 1.7f);
        yield return new WaitForSeconds(1.7f);
        smoothR.RotateTowards(GoTo.rotation, 0.35f);
    }

    public void DisplayText(TextTypes textType, string SentText) {
        // All three labels are cleared first, so only one line shows at a time and TextTypes.None
        // only clears.
        MaleText.text = string.Empty;
        FemaleText.text = string.Empty;
        NpcText.text = string.Empty;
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
        // Plays the clip at indiceDialog-1+CustomValueForAudios once. For example, the first line
        // of shot two gives indiceDialog 1 and offset 2, which plays Audios[2]. Calls with None go
        // through the same check, so that index must be in range then too.
        if (!AudioPlayed[indiceDialog-1+CustomValueForAudios]) {
            myAudio.PlayOneShot(Audios[indiceDialog-1 + CustomValueForAudios]);
            AudioPlayed[indiceDialog-1 + CustomValueForAudios] = true;
        }
    }

    IEnumerator DisableThings() {
        yield return new WaitForSeconds(1);
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(true);
        // Slot 0 is overwritten with the player character, so the player is hidden here and
        // re-shown with the rest at the end or on skip.
        ToDisable[0] = GTA2GameManager.instance.PlayerCharacter;
        for (int i = 0; i < ToDisable.Length; i++) {
            ToDisable[i].SetActive(false);
        }
    }

    void Anim1() {
        // The timer grows by deltaTime times the shot's multiplier; with multiplier 1 and a last
        // key at 3, the shot changes just after three seconds.
        timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
        CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
        CameraTR.LookAt(Targets[(int)myState].position);
        if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time) {
            myState = Cinematic.Second;
            SetTakeConfig();
        }
    }
    void Anim2() {
        if (!LockAnim[(int)myState]) {
            timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
            CameraTR.LookAt(Targets[(int)myState].position);
            if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time) {
                myState = Cinematic.Third;
                SetTakeConfig();
            }
        }
    }
    void Anim3() {
        if (!LockAnim[(int)myState]) {
            timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
            CameraTR.LookAt(Targets[(int)myState].position);
            // Shot three runs an extra half timer unit past its last key; with multiplier 0.25 and
            // the last key at 1, the ending comes 6 s in.
            if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time + .5f) {
                // Ending: fade, re-show the hidden objects, clear the labels, start the next
                // cutscene and deactivate this one.
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, false, 1000, 0);
                for (int i = 0; i < ToDisable.Length; i++) {
                    ToDisable[i].SetActive(true);
                }
                DisplayText(TextTypes.None, "");
                NextCinematic.SetActive(true);
                this.gameObject.SetActive(false);
            }
        }
    }

    void dialogManager(DialogosAnimacao[] dialogos) {
        // timeDialog counts per shot. updateTimeDialog limits checks to one every half second and
        // is not reset between shots.
        timeDialog += Time.deltaTime;
        updateTimeDialog += Time.deltaTime;
        if (updateTimeDialog > .5f) {
            updateTimeDialog = 0;
            // Entries are expected in ascending time. The scan shows the first due entry at or
            // after indiceDialog, bumps indiceDialog by one and stops, so at most one line appears
            // per check and two lines due together show half a second apart.
            for (int i = indiceDialog; i < dialogos.Length; i++) {
                if (timeDialog > dialogos[i].time) {
                    indiceDialog++;
                    DisplayText(dialogos[i].person, dialogos[i].texto);
                    // Each line stays for five seconds unless a newer one replaces it.
                    timeText = 5;
                    break;
                }
            }
        }
    }
    void Update() {
        // Clears the labels when the countdown crosses zero; the strict < 0 test fires on that
        // frame only.
        if (timeText > 0) {
            timeText -= Time.deltaTime;
            if (timeText < 0) {
                DisplayText(TextTypes.None, "");
            }
        }
        switch (myState) {
            case Cinematic.Start:
                Anim1();
                dialogManager(dialogsFirst);
                // These offsets mean shot one's first line uses Audios[0], shot two's uses
                // Audios[2] and shot three's uses Audios[5].
                CustomValueForAudios = 0;
                break;
            case Cinematic.Second:
                Anim2();
                dialogManager(dialogsSecond);
                CustomValueForAudios = 2;
                break;
            case Cinematic.Third:
                Anim3();
                dialogManager(dialogsThird);
                BouancyBoat();
                CustomValueForAudios = 5;
                break;
        }
    }

    void BouancyBoat() {
        // One sway cycle takes seven seconds. The curve maps the phase to a blend between the two
        // fixed Euler angles, and the phase wraps to 0 after passing 1.
        timerBoat += Time.deltaTime / 7;
        Boat.localEulerAngles = Vector3.Lerp(StartRot, RandomRot, BouancyCurve.Evaluate(timerBoat));
        if (timerBoat > 1) {
            timerBoat = 0;
        }
    }

    /// <summary>
    /// Same ending as Anim3, but it also stops any playing clip. The labels are cleared directly,
    /// so no clip is triggered through DisplayText.
    /// </summary>
    public void SkipCinematic() {
        myAudio.Stop();
        MaleText.text = string.Empty;
        FemaleText.text = string.Empty;
        NpcText.text = string.Empty;
        CustomValueForAudios = 5;
        GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, false, 1000, 0);
        for (int i = 0; i < ToDisable.Length; i++) {
            ToDisable[i].SetActive(true);
        }
        NextCinematic.SetActive(true);
        this.gameObject.SetActive(false);
    }
}
