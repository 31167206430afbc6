/*
 * Drives the camera through scripted shots in two ways. In the clip-based path, a static entry
 * point hands a CinematicClip to the single live instance, and LateUpdate advances it each frame.
 * In the parameter-based path, the camera is only placed and aimed. Both paths share Target,
 * MyTransform and the speed and axis fields that RotateAround and Zoom read. EvaluateParams
 * rescales the speeds from the clip's curves every frame before the motion steps run. The clip's
 * event fires once elapsed time passes its duration.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class CinematicCam : MonoBehaviour
{
    [Serializable]
    public class CinematicClip
    {
        public Transform target;
        public Vector3 offsets = Vector3.zero;
        /// <summary>
        /// Peak orbit rate in degrees per second, scaled by speedRotateCurve at each normalized
        /// point of the clip.
        /// </summary>
        public float speedRotate = 1f;
        /// <summary>
        /// The default curve is flat at 1 from time 0 to 1, so the rate stays at speedRotate for
        /// the whole clip.
        /// </summary>
        public AnimationCurve speedRotateCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        /// <summary>
        /// Forward travel in units per second along the camera's own Z axis, scaled by
        /// speedZoomCurve; a negative value moves the camera back.
        /// </summary>
        public float speedZoom = 1f;
        public AnimationCurve speedZoomCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        public Vector3 rotateSide = Vector3.right;
        public float yLookAt = 1.5f;
        /// <summary>
        /// In seconds; EvaluateParams normalizes elapsed time against it.
        /// </summary>
        public float duration = 1f;
        /// <summary>
        /// The camera copies this transform's position and rotation when the clip starts, so it
        /// must be assigned.
        /// </summary>
        public Transform startPoint;
        /// <summary>
        /// Chooses which motion steps LateUpdate runs for this clip, independently of the
        /// cinematicType field.
        /// </summary>
        public CinematicType type = CinematicType.RotateAroundAndZoom;

        public UnityEvent onClipEnded;
    }

    public enum CinematicType
    {
        RotateAroundTarget,
        ZoomToTarget,
        RotateAroundAndZoom,
    }

    public delegate void OnCinematicClipEnded();

    private Transform Target;
    private Transform MyTransform;

    /// <summary>
    /// Read only by the parameter-based InitializeCinematic, to decide which speeds and axis it
    /// stores.
    /// </summary>
    public CinematicType cinematicType;
    public RawImage CinematicTextureEffect;


    private Vector3 PositionToLookAt;
    /// <summary>
    /// While a clip runs, EvaluateParams overwrites both of these every frame.
    /// </summary>
    private float SpeedRotate = 1f, SpeedZoom = 1f;
    private Vector3 RotateSide = Vector3.zero;

    private float LerpSpeed = 0.1f;
    private float DesiredAlphavalue = 0.65f;
    private AnimationActionsController animationActionsController;
    public AnimationActionsController OtherAnim;

    private static CinematicCam instance;
    /// <summary>
    /// True from initializeCinematic until the frame where elapsed time passes the clip duration;
    /// LateUpdate does nothing otherwise.
    /// </summary>
    private bool runningManagedCinematic;
    private CinematicClip clip;
    private float clipElapsed;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        MyTransform = GetComponent<Transform>();
        animationActionsController = GTA2GameManager.instance.PlayerCharacter.GetComponent<AnimationActionsController>();
    }


    private IEnumerator FadeTexture()
    {
        float timeToStart = Time.time;
        while (CinematicTextureEffect.color.a != DesiredAlphavalue)
        {
            float alphaValue = Mathf.Lerp((CinematicTextureEffect.color.a), DesiredAlphavalue, (Time.time - timeToStart) * LerpSpeed);
            CinematicTextureEffect.color = new Color(1, 1, 1, alphaValue);
            yield return null;
        }
    }

    private void LateUpdate()
    {
        if (runningManagedCinematic)
        {
            // Time is added before evaluating, so the first frame already samples the curves
            // slightly past zero.
            clipElapsed += Time.deltaTime;
            EvaluateParams(clipElapsed);

            switch (clip.type)
            {
                case CinematicType.RotateAroundTarget:
                    RotateAround();
                    break;
                case CinematicType.ZoomToTarget:
                    Zoom();
                    break;
                // Orbits and moves forward, then re-aims at the target's pivot with no height
                // offset, replacing the orientation the two steps left.
                case CinematicType.RotateAroundAndZoom:
                    RotateAround();
                    Zoom();
                    ForceLookAt();
                    break;

                default:
                    break;
            }

            // Because the comparison is strict, the frame that crosses the duration still moves
            // the camera. The flag is cleared before the event, so a handler that starts another
            // clip leaves it running.
            if (clipElapsed > clip.duration)
            {
                runningManagedCinematic = false;
                if (clip.onClipEnded != null)
                    clip.onClipEnded.Invoke();
            }
        }
    }

    /// <summary>
    /// Places the camera at an offset in the target's local frame and aims it at a point YLookAt
    /// above the target's pivot. No per-frame motion starts, because runningManagedCinematic ends
    /// false.
    /// </summary>
    public void InitializeCinematic(Transform target, Vector3 Offsets, float speedRotate, float speedZoom, Vector3 rotateSide, float YLookAt,
        AnimationActionsController.Actions DesiredAnimation)
    {
        animationActionsController.StartAction(DesiredAnimation, 0.8f);

        Target = target;

        // Z runs along -forward, so Offsets (0, 2, 3) puts the camera 2 units above the target and
        // 3 behind it.
        Vector3 targetOffset = (target.right * Offsets.x) + (target.up * Offsets.y) + (-target.forward * Offsets.z);
        Vector3 tmp_Pos = target.position + targetOffset;
        MyTransform.position = tmp_Pos;

        PositionToLookAt = Target.position;
        PositionToLookAt.y += YLookAt;
        MyTransform.LookAt(PositionToLookAt);

        // Only the values that cinematicType uses are stored; the rest keep whatever an earlier
        // call or clip left.
        switch (cinematicType)
        {
            case CinematicType.RotateAroundTarget:
                RotateSide = rotateSide;
                SpeedRotate = speedRotate;
                break;
            case CinematicType.ZoomToTarget:
                SpeedZoom = speedZoom;
                break;
            case CinematicType.RotateAroundAndZoom:
                SpeedZoom = speedZoom;
                RotateSide = rotateSide;
                SpeedRotate = speedRotate;
                break;

            default:
                break;
        }

        runningManagedCinematic = false;
    }

    private void ForceLookAt()
    {
        MyTransform.LookAt(Target.position);
    }

    private void RotateAround()
    {
        // The angle per frame is SpeedRotate times deltaTime. For example, 30 over a 2-second clip
        // with a flat curve orbits 60 degrees.
        MyTransform.RotateAround(Target.position, RotateSide, SpeedRotate * Time.deltaTime);
    }

    private void Zoom()
    {
        // Translate defaults to local space, so this moves along the camera's current facing.
        MyTransform.Translate(0, 0, SpeedZoom * Time.deltaTime);
    }

    /// <summary>
    /// Switches the view mode manager to Inactive, then starts the clip on the instance that Awake
    /// registered.
    /// </summary>
    public static void InitializeCinematic(CinematicClip clip)
    {
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.Inactive);
        instance.initializeCinematic(clip);
    }

    /// <summary>
    /// Needs MyTransform cached by Start. Resetting clipElapsed lets a new clip replace one that is
    /// still running.
    /// </summary>
    private void initializeCinematic(CinematicClip clip)
    {
        runningManagedCinematic = true;
        this.clip = clip;

        Target = clip.target;
        MyTransform.position = clip.startPoint.position;
        MyTransform.rotation = clip.startPoint.rotation;

        RotateSide = clip.rotateSide;

        clipElapsed = 0f;
    }

    private void EvaluateParams(float elapsedTime)
    {
        // Duration 4 and elapsed 2 give 0.5; with a flat curve at 1 and speedRotate 30,
        // SpeedRotate becomes 30. Clamp01 makes every frame past the end sample the curves at 1.
        elapsedTime = Mathf.Clamp01(elapsedTime / clip.duration);
        SpeedRotate = clip.speedRotateCurve.Evaluate(elapsedTime) * clip.speedRotate;
        SpeedZoom = clip.speedZoomCurve.Evaluate(elapsedTime) * clip.speedZoom;
    }
}
