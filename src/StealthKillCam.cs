/*
 * Slides the camera over duration seconds from a point ahead of and right of the target to one
 * further ahead, re-aiming every frame. Setup computes both points and must run first.
 */
using UnityEngine;

public class StealthKillCam : MonoBehaviour, ViewModeManager.IViewMode
{
    public float duration;
    public float elapsed;
    public float part2Start;
    Transform target;
    Transform camera;
    Vector3 cameraEndPoint;
    Vector3 cameraStartPoint;

    public void Setup(Transform target, Transform camera)
    {
        elapsed = 0;
        this.target = target;
        this.camera = camera;

        cameraStartPoint = this.target.position + this.target.forward * 1 + this.target.right * 1 + Vector3.up * 2;
        this.camera.position = cameraStartPoint;
        this.camera.LookAt(this.target.position + Vector3.up + this.target.forward * 1);
        
        // This works out to 4 forward, 0 right and 2 up from the target as it stood at Setup. Lerp
        // clamps, so the camera rests there after duration.
        cameraEndPoint = cameraStartPoint + this.target.forward * 3 - this.target.right * 1;
    }

    void Update()
    {
        elapsed += Time.deltaTime;

        camera.position = Vector3.Lerp(cameraStartPoint, cameraEndPoint, elapsed / duration);
        camera.LookAt(target.position + Vector3.up + target.forward * 0.5f);
    }
}
