/*
 * Keeps a shadow mesh on the ground under its parent by raycasting down every frame. It hides the
 * shadow by scaling it to zero while the player is inside a vehicle.
 */
using UnityEngine;

public class ShadowMesh : MonoBehaviour
{
    Transform owner;
    Transform transform;
    bool Shadowenabled;

    void Awake()
    {
        transform = GetComponent<Transform>();
        owner = transform.parent;
    }

    void Update()
    {
        if (GTA2GameManager.instance.PlayerInsideVehicle) {
            // Shadowenabled tracks the current scale, so the scale is written only when the state
            // changes.
            if (Shadowenabled) {
                transform.localScale = Vector3.zero;
                Shadowenabled = false;
            }
            return;
        }

        if (!Shadowenabled) {
            Shadowenabled = true;
            transform.localScale = Vector3.one;
        }

        RaycastHit vehicleGround;

        // The ray starts half a unit above the owner and reaches 6 units down, so ground lower
        // than that leaves the shadow at its last height.
        if ((Physics.Raycast(new Ray (owner.position + Vector3.up * .5f, Vector3.down), out vehicleGround, 6f, 257))) {
            UpdatePosition(vehicleGround.point + Vector3.up * .1f, vehicleGround.normal);
        }
    }

    public void UpdatePosition(Vector3 position, Vector3 normal)
    {
        // Only y follows the hit; x and z stay where parenting puts them, and the rotation points
        // forward along the surface.
        Vector3 newPosition = this.transform.position;
        newPosition.y = position.y;
        transform.position = newPosition;
        transform.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(Vector3.forward, normal));
    }
}
