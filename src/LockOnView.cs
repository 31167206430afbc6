using UnityEngine;

public class LockOnView : MonoBehaviour, ViewModeManager.IViewMode
{
    public float radius;
    public Transform target;     // o player
    public Vector3 offset;       // offset da câmera
    public static Transform AimTarget;   // inimigo sendo mirado
    private Transform cam;     // a câmera
    private Quaternion toRight;     // rotação em torno do eixo Y

    private static LockOnView instance;

    public static void RestoreDefaultOffsets()
    {
        if(instance != null)
            instance.offset = new Vector3(0.1f, 1f, 2.5f);
    }

    /// <summary>
    /// Set the offset of camera in relation to player
    /// </summary>
    /// <param name="offsets"></param>
    public static void SetOffsets(Vector3 offsets)
    {
        instance.offset = offsets;
    }

    private void Awake()
    {
        instance = this;
        toRight = Quaternion.AngleAxis(90, Vector3.up);
    }

    /// <summary>
    /// The camera sits radius units to the side of the player, on a line 90° around Y from the
    /// player-to-enemy direction. AimTarget must be set first.
    /// </summary>
    private void Update()
    {
        Vector3 pos = target.position;
        Vector3 vec = AimTarget.position - pos;
        vec.Normalize();
        Vector3 result = toRight * vec;
        cam.position = pos + result * radius + Vector3.up * offset.y;
        cam.LookAt(AimTarget.position);

        // The offsets are applied after LookAt, along the camera's own axes, so the enemy stays
        // roughly centred.
        cam.position += cam.forward * -offset.z;
        cam.position += cam.right * -offset.x;
    }

    void ViewModeManager.IViewMode.Setup(Transform target, Transform camera)
    {
        this.target = target;
        this.cam = camera;
    }
}
