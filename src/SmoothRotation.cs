/*
 * Rotates the transform from its current rotation to a target over a fixed time, driven by Update,
 * and can run a callback when done.
 */
using UnityEngine;

public class SmoothRotation : MonoBehaviour {

    public delegate void OnMoveEnded();

    /// <summary>
    /// Set by each RotateTowards call, so a new call replaces a rotation already in progress.
    /// </summary>
    private bool running;
    private Quaternion startRot;
    private Quaternion targetRot;
    private float elapsedTime;
    private float duration;
    private OnMoveEnded onRotationEnded;

    private void Update() {
        if (running) {
            elapsedTime += Time.deltaTime;
            // Once the time has passed, the rotation snaps exactly to the target before the
            // callback fires. A duration of zero finishes on the first Update.
            if (elapsedTime > duration) {
                transform.rotation = targetRot;
                running = false;
                if (onRotationEnded != null) {
                    onRotationEnded();
                }
            } else {
                transform.rotation = Quaternion.SlerpUnclamped(startRot, targetRot, elapsedTime / duration);
            }
        }
    }

    public void RotateTowards(Vector3 position, float time) {
        startRot = transform.rotation;
        // Looks from the current position toward the given point, including any height difference.
        targetRot = Quaternion.LookRotation(position - transform.position);
        running = true;
        duration = time;
        elapsedTime = 0;
        // Clears any callback left from an earlier call, so it cannot fire for this rotation.
        onRotationEnded = null;
    }
    public void RotateTowards(Quaternion rotation, float time) {
        startRot = transform.rotation;
        targetRot = rotation;
        running = true;
        duration = time;
        elapsedTime = 0;
        onRotationEnded = null;
    }
    public void RotateTowards(Vector3 position, float time, OnMoveEnded onMoveEnded) {
        startRot = transform.rotation;
        targetRot = Quaternion.LookRotation(position - transform.position);
        running = true;
        duration = time;
        elapsedTime = 0;
        onRotationEnded = onMoveEnded;
    }
}
