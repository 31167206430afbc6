/*
 * Plays an intro of five camera shots in order and then returns control to the player. Each shot
 * reads its settings from parallel inspector arrays at index (int)myState, so every array needs an
 * entry for each Cinematic value. LateUpdate runs the current shot's method, which advances that
 * shot's timer and moves or orbits the camera. When the timer nears the end of the shot's curve,
 * the method switches myState and calls SetTakeConfig to place the camera, player, props and fog.
 * The last shot fades the logo in and out, then EndCinematics restores play and destroys this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class GameIntroCinematic : MonoBehaviour
{
    /// <summary>
    /// Shot order; the values also serve as indices into the per-shot arrays.
    /// </summary>
    public enum Cinematic
    {
        Start,
        Second,
        Third,
        Fourth,
        Fifth
    }

    public RawImage Border;
    public Transform[] StartPoint;
    public Transform[] EndPoint;
    

    public Transform CameraTR;
    private Camera cameraScript;
    public Cinematic myState;
    public AnimationCurve[] AnimCurves;
    /// <summary>
    /// Elapsed time per shot, sized from TimerMultiplier in Start, so TimerMultiplier's length
    /// limits which shots can be indexed.
    /// </summary>
    private float[] timers;
    /// <summary>
    /// Per-shot scale on Time.deltaTime, which speeds up or slows down progress along that shot's
    /// curve.
    /// </summary>
    public float[] TimerMultiplier;

    public Transform[] Targets;

    public GameObject[] ToDisable;

    /// <summary>
    /// Per shot, whether the camera keeps facing its target. This is checked before NeedRotate, so
    /// when both are set the camera looks at the target and does not orbit.
    /// </summary>
    public bool[] LookAtEnabled;

    /// <summary>
    /// Per shot, orbit the target around world up at RotateSpeed degrees per second instead of
    /// lerping from the start point to the end point.
    /// </summary>
    public bool[] NeedRotate;
    public float[] RotateSpeed;

    public TextMeshProUGUI CinematicText;

    //Prefabs

    public GameObject Yatch;
    public GameObject F22;
    public GameObject PoliceChopper;
    public GameObject Airbus;
    public Transform[] PositionToPlaceplayer;

    public RawImage GameLogo;

    private const float FadeInDelay = .5f;
    private const float FadeOutDelay = 1f;

    public GameObject TextMusicRoyalty;

    /// <summary>
    /// FadeLogo is set while the logo fades in and FadeOutLogo once it fades out; ValueFade is the
    /// progress shared by both and is reset between them.
    /// </summary>
    bool FadeLogo;
    bool FadeOutLogo;
    float ValueFade;

    void Start()
    {
        Border.gameObject.SetActive(true);
        // DisableThings runs over later frames, so the SetTakeConfig call below still uses the
        // inspector-assigned CameraTR. One second later the camera is switched to the game
        // manager's main camera.
        StartCoroutine(DisableThings());
        timers = new float[TimerMultiplier.Length];
        cameraScript = CameraTR.GetComponent<Camera>();
        SetTakeConfig();
    }



    /// <summary>
    /// Prepares the shot in myState: moves the camera to its start point, aims it if LookAt is on,
    /// places the player character at the shot's point, and sets props, far clip and fog. It runs
    /// once from Start and once at each shot change.
    /// </summary>
    void SetTakeConfig()
    {
        CameraTR.position = StartPoint[(int)myState].position;
        if (LookAtEnabled[(int)myState])
        {
            CameraTR.LookAt(Targets[(int)myState].position);
        }
        TrafficPoolManager.instance.ForceCarsUsable();
        GTA2GameManager.instance.PlayerCharacter.transform.position = PositionToPlaceplayer[(int)myState].position;
        switch (myState)
        {
            case Cinematic.Start:
                // Only the first shot fades the screen and fades the border's alpha to zero over
                // 1.8 seconds.
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, .6f);
                Border.CrossFadeAlpha(0f, 1.8f, false);
                cameraScript.farClipPlane = 500;
                // In every shot the fog end equals the far clip plane (500, 700, 700, 500, 1000)
                // and the fog start is set below it, so distant geometry is fully fogged at the
                // clip distance.
                RenderSettings.fogStartDistance=350;
                RenderSettings.fogEndDistance = 500;
                break;
            case Cinematic.Second:
                // Props are switched so each shot shows its own. The chopper, the F22, the Yatch
                // and the Airbus come in turn, and each case except the last hides the prop before
                // it.
                PoliceChopper.SetActive(true);
                cameraScript.farClipPlane = 700;
                RenderSettings.fogStartDistance = 400;
                RenderSettings.fogEndDistance = 700;
                break;
            case Cinematic.Third:
                PoliceChopper.SetActive(false);
                F22.SetActive(true);
                cameraScript.farClipPlane = 700;
                RenderSettings.fogStartDistance = 400;
                RenderSettings.fogEndDistance = 700;
                break;
            case Cinematic.Fourth:
                F22.SetActive(false);
                cameraScript.farClipPlane = 500;
                RenderSettings.fogStartDistance = 350;
                RenderSettings.fogEndDistance = 500;
                Yatch.SetActive(true);
                break;
            case Cinematic.Fifth:
                Airbus.SetActive(true);
                cameraScript.farClipPlane = 1000;
                RenderSettings.fogStartDistance = 750;
                RenderSettings.fogEndDistance = 1000;
                Yatch.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Puts the player at the safe house, reverses the view mode and the Menu AI state set in
    /// DisableThings, reactivates the hidden objects, and removes the logo. It then changes the
    /// player, unlocks objective changes and records that the intro finished.
    /// </summary>
    void EndCinematics()
    {

        GTA2GameManager.instance.PlayerCharacter.transform.position = GTA2GameManager.instance.SafeHousePlayerPos.position;
        GTA2GameManager.instance.PlayerCharacter.transform.rotation = GTA2GameManager.instance.SafeHousePlayerPos.rotation;
        ViewModeManager.UndoMode();
        GTA2GameManager.instance.PlayerCharacter.GetComponent<AIStateMachine>().ChangeState((int)PlayerAIStates.UserControlled);

        for (int i = 0; i < ToDisable.Length; i++)
        {
            Border.gameObject.SetActive(false);
            ToDisable[i].SetActive(true);
        }
        Destroy(GameLogo.gameObject);
        GTA2GameManager.instance.ChangePlayerWhileInGame();
        GlobalMissionsManager.LockChangeObjective = false;
        // Stores 1 under "CinematicsDone" in PlayerPrefs.
        PlayerPrefs.SetInt("CinematicsDone", 1);
        // Hands far clip back to the game manager after the per-shot values set in SetTakeConfig.
        GTA2GameManager.instance.AdjustCameraFarByQuality(false);
        // Destroying this object also stops LateUpdate, so no shot method runs after the intro.
        Destroy(gameObject);
    }

    IEnumerator DisableThings()
    {
        yield return null;//hack to synchronize another scripts

        // Both changes are reversed in EndCinematics with UndoMode and the UserControlled state.
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.Inactive);
        GTA2GameManager.instance.PlayerCharacter.GetComponent<AIStateMachine>().ChangeState((int)PlayerAIStates.Menu);
        // After one second, the main camera takes over and the ToDisable objects stay hidden until
        // EndCinematics reactivates them.
        yield return new WaitForSeconds(1);
        CameraTR = GTA2GameManager.instance.MainCameraTransform;
        cameraScript = GTA2GameManager.instance.MainCameraTransform.GetComponent<Camera>();
        for (int i = 0; i < ToDisable.Length; i++)
        {
            ToDisable[i].SetActive(false);
        }
       
    }

    /// <summary>
    /// One frame of the first shot. The camera position is Lerp(start, end, curve(timer)), so a
    /// curve value of 0.5 puts it halfway; orbiting shots skip the lerp.
    /// </summary>
    void Anim1()
    {
        timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
        if (LookAtEnabled[(int)myState])
        {
            CameraTR.LookAt(Targets[(int)myState].position);
        }
        else if (NeedRotate[(int)myState])
        {
            CameraTR.RotateAround(Targets[(int)myState].position, Vector3.up, RotateSpeed[(int)myState] * Time.deltaTime);
        }

        if (!NeedRotate[(int)myState])
        {
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
        }
        // Moves to the next shot 0.3 before the curve's last key time, so the curve's final moment
        // is never shown. For example, with the last key at 5 the switch happens once the timer
        // exceeds 4.7.
        if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time - .3f)
        {
            myState = Cinematic.Second;
            SetTakeConfig();

        }

    }

    void Anim2()
    {
        timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
        if (LookAtEnabled[(int)myState])
        {
            CameraTR.LookAt(Targets[(int)myState].position);
        }
        else if (NeedRotate[(int)myState])
        {
            CameraTR.RotateAround(Targets[(int)myState].position, Vector3.up, RotateSpeed[(int)myState] * Time.deltaTime);
        }

        if (!NeedRotate[(int)myState])
        {
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
        }
        // Same pattern as Anim1, but the shot ends 0.62 before the last key.
        if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time - .62f)
        {
            myState = Cinematic.Third;
            SetTakeConfig();

        }

    }

    void Anim3()
    {
        timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
        if (LookAtEnabled[(int)myState])
        {
            CameraTR.LookAt(Targets[(int)myState].position);
        }
        else if (NeedRotate[(int)myState])
        {
            CameraTR.RotateAround(Targets[(int)myState].position, Vector3.up, RotateSpeed[(int)myState] * Time.deltaTime);
        }

        if (!NeedRotate[(int)myState])
        {
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
        }
        // Same pattern, with the shot ending 0.5 before the last key.
        if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time - .5f)
        {
            myState = Cinematic.Fourth;
            SetTakeConfig();

        }

    }

    void Anim4()
    {
        timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
        if (LookAtEnabled[(int)myState])
        {
            CameraTR.LookAt(Targets[(int)myState].position);
        }
        else if (NeedRotate[(int)myState])
        {
            CameraTR.RotateAround(Targets[(int)myState].position, Vector3.up, RotateSpeed[(int)myState] * Time.deltaTime);
        }

        if (!NeedRotate[(int)myState])
        {
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
        }
        // Same pattern, with the shot ending 0.5 before the last key and handing over to the last
        // shot.
        if (timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time - .5f)
        {
            myState = Cinematic.Fifth;
            SetTakeConfig();

        }
    }

    void Anim5()
    {
        timers[(int)myState] += Time.deltaTime * TimerMultiplier[(int)myState];
        if (LookAtEnabled[(int)myState])
        {
            CameraTR.LookAt(Targets[(int)myState].position);
        }
        else if (NeedRotate[(int)myState])
        {
            CameraTR.RotateAround(Targets[(int)myState].position, Vector3.up, RotateSpeed[(int)myState] * Time.deltaTime);
        }

        if (!NeedRotate[(int)myState])
        {
            CameraTR.position = Vector3.Lerp(StartPoint[(int)myState].position, EndPoint[(int)myState].position, AnimCurves[(int)myState].Evaluate(timers[(int)myState]));
        }
        // Once the timer passes 0.5 before the last key, the logo is shown and its fade-in starts
        // while the camera keeps moving.
        if (!FadeLogo && timers[(int)myState] > AnimCurves[(int)myState].keys[AnimCurves[(int)myState].keys.Length - 1].time - .5f)
        {
            GameLogo.gameObject.SetActive(true);
            FadeLogo = true;
        }
        if (FadeLogo && !FadeOutLogo)
        {
            if (GameLogo != null)
            {
                // ValueFade grows by half of deltaTime and Color.Lerp clamps it, so the logo is
                // fully opaque after 2 seconds. The fade-out starts once ValueFade passes 2, about
                // 4 seconds in, which holds the logo fully visible for the last 2.
                ValueFade += Time.deltaTime / 2f;
                GameLogo.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), ValueFade);
                if (ValueFade > 2)
                {
                    FadeOutLogo = true;
                    FadeLogo = false;
                    ValueFade = 0;
                }
            }
        }

        if (FadeOutLogo)
        {
            if (GameLogo != null)
            {
                // The fade-out runs at twice deltaTime, so the logo is transparent after half a
                // second (ValueFade 1). EndCinematics runs when ValueFade passes 2.5, about 1.25
                // seconds after the fade-out starts.
                ValueFade += (Time.deltaTime * 2f);
                GameLogo.color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), ValueFade);
                if (ValueFade > 2.5f)
                {
                    EndCinematics();
                }
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the camera moves made here come after other scripts'
    /// Update moves in the same frame.
    /// </summary>
    void LateUpdate()
    {
        switch (myState)
        {
            case Cinematic.Start:
                Anim1();
                break;
            case Cinematic.Second:
                Anim2();
                break;
            case Cinematic.Third:
                Anim3();
                break;
            case Cinematic.Fourth:
                Anim4();
                break;
            case Cinematic.Fifth:
                Anim5();
                break;
        }
    }
}
