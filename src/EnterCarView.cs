/*
 * Plays a chain of camera clips around a target. Each clip samples curves over its duration to
 * place the camera at a distance and angle relative to the target's facing when Play was called.
 * Setup supplies the target and camera. Play captures the starting rotation and restarts from the
 * first clip. Update walks the array once, then stops.
 */
using UnityEngine;

public class EnterCarView : MonoBehaviour, ViewModeManager.IViewMode
{
    public enum Side
    {
        Left,
        Right
    }

    [System.Serializable]
    public struct CameraTransformClip
    {
        /// <summary>
        /// Each rotation and the distance is a peak value, scaled by its curve at the normalized
        /// clip time.
        /// </summary>
        public float xRotation;
        public AnimationCurve xRotationCurve;

        public float yRotation;
        public AnimationCurve yRotationCurve;

        public float zRotation;
        public AnimationCurve zRotationCurve;

        [Space(20)]
        public float distance;
        public AnimationCurve distanceCurve;

        [Space(20)]
        public float duration;
    }

    private Transform camera;
    /// <summary>
    /// The target rotation captured in Play; the path stays anchored to it even if the target turns
    /// later.
    /// </summary>
    private Quaternion rot0;
    private Transform target;
    public CameraTransformClip[] animations;
    /// <summary>
    /// Static, so the side applies to every instance. Left negates the Y and Z rotation angles, which
    /// mirrors the path.
    /// </summary>
    public static Side side = Side.Left;

    private float elapsed = 0;
    private bool playing = false;
    private int currentAnimIndex = 0;
    private CameraTransformClip CurrentClip
    {
        get { return animations[currentAnimIndex]; }
    }

    public void Setup(Transform target, Transform camera)
    {
        this.target = target;
        this.camera = camera;
    }

    void Start()
    {
    }

    void Update()
    {
        if (playing)
        {
            elapsed += Time.deltaTime;

            // When a clip's duration passes, the index moves on and the new clip is evaluated from
            // time 0 in the same frame. Wrapping back to 0 means the last clip finished, so with
            // three clips the order is 0, 1, 2, then stop.
            if (elapsed >= CurrentClip.duration)
            {
                elapsed = 0;
                currentAnimIndex = (currentAnimIndex + 1) % animations.Length;

                if (currentAnimIndex == 0)
                {
                    playing = false;
                    return;
                }
            }

            float evalTime = elapsed / CurrentClip.duration;
            Vector3 pos = target.position;
            Vector3 rotations = new Vector3();

            rotations.x = CurrentClip.xRotation * CurrentClip.xRotationCurve.Evaluate(evalTime);
            rotations.y = (side == Side.Left ? -1 : 1) * CurrentClip.yRotation * CurrentClip.yRotationCurve.Evaluate(evalTime);
            rotations.z = (side == Side.Left ? -1 : 1) * CurrentClip.zRotation * CurrentClip.zRotationCurve.Evaluate(evalTime);

            // The offset starts behind the target along rot0, then the Euler angles turn it about
            // world axes. For a target facing +Z with yRotation 90, a flat curve, side Right and
            // distance 3, the camera sits 3 units toward -X; side Left puts it at +X.
            pos += Quaternion.Euler(rotations) * rot0 * - Vector3.forward * (CurrentClip.distance * CurrentClip.distanceCurve.Evaluate(evalTime));

            camera.position = pos;
            camera.LookAt(target.position + Vector3.up * 1.5f);
        }
    }

    /// <summary>
    /// Setup must run first, because rot0 reads target.rotation.
    /// </summary>
    public void Play()
    {
        elapsed = 0;
        playing = true;
        currentAnimIndex = 0;
        rot0 = target.rotation;
    }
}
