/*
 * Turns three spine bones so that a character's upper body faces targetTransform. Update measures
 * two signed angles from this transform to the target. One is a yaw on the ground plane against
 * the parent's facing, the other a pitch in the Y-Z plane, and smooth mode eases both with
 * Mathf.Lerp. LateUpdate passes them to ApplyRotation, which splits each angle across the three
 * bones and clamps every bone to the per-axis limits in constraints. rotationX and rotationY carry
 * the angles from Update to LateUpdate.
 */
using UnityEngine;

public class AimHandler : MonoBehaviour
{
    public Transform spine0;
    public Transform spine1;
    public Transform spine2;
    public Transform targetTransform;
    public Transform parent;
    /// <summary>
    /// Scales the lerp factor in smooth mode. With speed 10 and a 0.016 s frame, each frame closes
    /// 16% of the remaining gap. Mathf.Lerp clamps the factor, so frames of 0.1 s or longer jump
    /// straight to the goal.
    /// </summary>
    public float speed = 10f;
    public Constraints constraints;

    [Range(0f, 1f)]
    public float weight = 1f;
    public float rotationX;
    public float rotationY;

    public bool active;
    public bool smooth;
    public float offsetX;
    public float offsetY;

    private void Awake()
    {
        // Overwrites any inspector value; the yaw is measured against this parent's forward.
        parent = transform.parent;
    }

    void Update()
    {
        // While inactive the angles keep their last values, and LateUpdate still applies them
        // every frame.
        if (!active)
            return;

        if (smooth)
        {
            Vector3 forwardWorld = parent.forward;
            Vector3 targetWorld = targetTransform.position - transform.position;

            // Zeroing Y projects both vectors onto the ground, so the yaw ignores any height
            // difference.
            Vector3 forwardGround = new Vector3(forwardWorld.x, 0f, forwardWorld.z);
            Vector3 targetGround = new Vector3(targetWorld.x, 0f, targetWorld.z);

            // Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's Y picks the
            // side: a target 30 degrees to the right gives +30, one to the left gives -30.
            // Mathf.Sign returns 1 for zero.
            rotationY = Mathf.Lerp(rotationY, (Vector3.Angle(forwardGround, targetGround) * Mathf.Sign(Vector3.Cross(forwardGround, targetGround).y) + offsetY) * weight, speed * Time.deltaTime);

            Vector3 offsetForward = transform.forward;
            Vector3 forwardOffset = new Vector3(0f, offsetForward.y, offsetForward.z);

            // Zeroing X keeps only the vertical and depth parts, so the pitch is measured in the
            // Y-Z plane.
            Vector3 targetOffset = new Vector3(0f, targetWorld.y, targetWorld.z);
            // The second sign, from the dot product with world forward, flips the pitch when the
            // target lies toward world negative Z.
            rotationX = Mathf.Lerp(rotationX, (Vector3.Angle(forwardOffset, targetOffset) * Mathf.Sign(Vector3.Cross(forwardOffset, targetOffset).x) * Mathf.Sign(Vector3.Dot(targetWorld, Vector3.forward)) + offsetX) * weight, speed * Time.deltaTime);
        }
        else
        {
            Vector3 forwardWorld = parent.forward;
            Vector3 targetWorld = targetTransform.position - transform.position;

            Vector3 forwardGround = new Vector3(forwardWorld.x, 0f, forwardWorld.z);
            Vector3 targetGround = new Vector3(targetWorld.x, 0f, targetWorld.z);

            rotationY = (Vector3.Angle(forwardGround, targetGround) * Mathf.Sign(Vector3.Cross(forwardGround, targetGround).y) + offsetY) * weight;

            Vector3 offsetForward = transform.forward;
            Vector3 forwardOffset = new Vector3(0f, offsetForward.y, offsetForward.z);

            Vector3 targetOffset = new Vector3(0f, targetWorld.y, targetWorld.z);
            rotationX = (Vector3.Angle(forwardOffset, targetOffset) * Mathf.Sign(Vector3.Cross(forwardOffset, targetOffset).x) * Mathf.Sign(Vector3.Dot(targetWorld, Vector3.forward)) + offsetX) * weight;
        }
    }

    void LateUpdate()
    {
        // Runs after every Update of the frame, so the spine turns by this frame's angles.
        ApplyRotation(rotationX, rotationY);
    }

    void ApplyRotation(float rotationX, float rotationY)
    {
        // Caps each total at three times the axis max, the same on both sides of zero, because
        // three bones share it. With the default yRotation max of 20, a 90 degree yaw becomes 60,
        // which is 20 per bone.
        if (Mathf.Abs(rotationY) > constraints.yRotation.max * 3f)
        {
            rotationY = constraints.yRotation.max * 3f * Mathf.Sign(rotationY);
        }

        if (Mathf.Abs(rotationX) > constraints.xRotation.max * 3f)
        {
            rotationX = constraints.xRotation.max * 3f * Mathf.Sign(rotationX);
        }

        float rotationXDivided = rotationX / 3f;
        float rotationYDivided = rotationY / 3f;

        // Rotate works in local space and adds to the bone's current rotation. Each bone is
        // clamped right after its turn, so none passes min or max.
        spine0.Rotate(rotationXDivided, 0f, 0f);
        spine0.localRotation = ClampRotationAroundXAxis(spine0.localRotation, constraints.xRotation.min, constraints.xRotation.max);
        spine1.Rotate(rotationXDivided, 0f, 0f);
        spine1.localRotation = ClampRotationAroundXAxis(spine1.localRotation, constraints.xRotation.min, constraints.xRotation.max);
        spine2.Rotate(rotationXDivided, 0f, 0f);
        spine2.localRotation = ClampRotationAroundXAxis(spine2.localRotation, constraints.xRotation.min, constraints.xRotation.max);

        spine0.Rotate(0f, rotationYDivided, 0f);
        spine0.localRotation = ClampRotationAroundYAxis(spine0.localRotation, constraints.yRotation.min, constraints.yRotation.max);
        spine1.Rotate(0f, rotationYDivided, 0f);
        spine1.localRotation = ClampRotationAroundYAxis(spine1.localRotation, constraints.yRotation.min, constraints.yRotation.max);
        spine2.Rotate(0f, rotationYDivided, 0f);
        spine2.localRotation = ClampRotationAroundYAxis(spine2.localRotation, constraints.yRotation.min, constraints.yRotation.max);

        // Clamping to the range 0..0 zeroes the z component, which removes the roll the X and Y
        // turns can combine into.
        spine0.localRotation = ClampRotationAroundZAxis(spine0.localRotation, 0f, 0f);
        spine1.localRotation = ClampRotationAroundZAxis(spine1.localRotation, 0f, 0f);
        spine2.localRotation = ClampRotationAroundZAxis(spine2.localRotation, 0f, 0f);

    }

    /// <summary>
    /// Divides the quaternion by w so that w becomes 1; for a pure X turn, x is then the tangent of
    /// half the angle. For example, 30 degrees about X gives x = tan 15 ≈ 0.268, and 2·atan
    /// recovers 30. Clamping to a max of 20 stores tan 10 ≈ 0.176. A w of 0, which is a half-turn,
    /// cannot be divided and returns identity.
    /// </summary>
    Quaternion ClampRotationAroundXAxis(Quaternion q, float min, float max)
    {
        if (q.w != 0f)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1f;

            float angleInDegrees = 2f * Mathf.Rad2Deg * Mathf.Atan(q.x);
            angleInDegrees = Mathf.Clamp(angleInDegrees, min, max);
            q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleInDegrees);
            return q;
        }
        return Quaternion.identity;
    }
    /// <summary>
    /// Same steps as the X clamp, applied to the y component.
    /// </summary>
    Quaternion ClampRotationAroundYAxis(Quaternion q, float min, float max)
    {
        if (q.w != 0f)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1f;

            float angleInDegrees = 2f * Mathf.Rad2Deg * Mathf.Atan(q.y);
            angleInDegrees = Mathf.Clamp(angleInDegrees, min, max);
            q.y = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleInDegrees);
            return q;
        }
        return Quaternion.identity;
    }
    /// <summary>
    /// Same steps as the X clamp, applied to the z component.
    /// </summary>
    Quaternion ClampRotationAroundZAxis(Quaternion q, float min, float max)
    {
        if (q.w != 0f)
        {
            q.x /= q.w;
            q.y /= q.w;
            q.z /= q.w;
            q.w = 1f;

            float angleInDegrees = 2f * Mathf.Rad2Deg * Mathf.Atan(q.z);
            angleInDegrees = Mathf.Clamp(angleInDegrees, min, max);
            q.z = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleInDegrees);
            return q;
        }
        return Quaternion.identity;
    }

    [System.Serializable]
    public class Constraints
    {
        /// <summary>
        /// Defaults allow each bone a pitch of -10 to 20 degrees and a yaw of -20 to 20.
        /// </summary>
        public Limit xRotation = new Limit() { min = -10, max = 20 };
        public Limit yRotation = new Limit() { min = -20, max = 20 };
    }

    [System.Serializable]
    public class Limit
    {
        public float min;
        public float max;
    }
}
