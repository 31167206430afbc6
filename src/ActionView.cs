/*
 * Places a camera around a target using animation curves. RotateAround turns one amount into a
 * distance and three Euler angles, and Setup stores the target and camera and gives them an
 * initial side-on pose.
 */
using UnityEngine;

public class ActionView : MonoBehaviour, ViewModeManager.IViewMode {
    [System.Serializable]
    public class RotateAround
    {
        public AnimationCurve distance;
        public AnimationCurve directionX;
        public AnimationCurve directionY;
        public AnimationCurve directionZ;

        public void RotateAroundTarget(Transform target, Transform camera, float amount)
        {
            // Each curve output is a fraction of a full turn. For example, a directionY value of
            // 0.5 at the given amount gives a 180° yaw, which points the camera offset along world
            // -z.
            Vector3 _angle = new Vector3(
                directionX.Evaluate(amount) * 360,
                directionY.Evaluate(amount) * 360,
                directionZ.Evaluate(amount) * 360);
            camera.position = target.position + Vector3.up * 1.5f + Quaternion.Euler(_angle) * Vector3.forward * distance.Evaluate(amount) * 1;
            camera.LookAt(target.position + Vector3.up * 1.5f);
        }
    }
    public RotateAround actionCam;
    public Transform camera;
    public Transform target;
    public float amount;

    public void Setup(Transform target, Transform camera)
    {
        this.target = target;
        this.camera = camera;

        // The camera starts to the target's right at the distance curve's value for amount 0, half
        // a unit ahead. It aims at a point 1.5 up and 0.5 ahead.
        camera.position = target.position + Vector3.up * 1.5f + target.right * actionCam.distance.Evaluate(0) * 1 + target.forward * 0.5f;
        camera.LookAt(this.target.position + Vector3.up * 1.5f + target.forward * 0.5f);
    }

	void Start () {

    }
}
