/*
 * Moves the main camera onto a vehicle-follow rig. ConfigureCarCamera places the rig at the
 * player's car, parents the camera under the pivot with a zero local pose, and copies the car's
 * follow settings into the AutoCam. Update then keeps the camera pinned to the pivot.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;

public class ChangeToVehicleCamera : MonoBehaviour
{
    public Transform PivotToSetCameraParent;
    public AutoCam autocam;
    public void ConfigureCarCamera()
    {
        if (GTA2GameManager.instance.PlayerCar != null)
        {
            PivotToSetCameraParent.parent.position = GTA2GameManager.instance.PlayerCar.transform.position;
            PivotToSetCameraParent.parent.rotation = GTA2GameManager.instance.PlayerCar.transform.rotation;
            GTA2GameManager.instance.MainCameraTransform.parent = PivotToSetCameraParent;
            GTA2GameManager.instance.MainCameraTransform.localPosition = Vector3.zero;
            GTA2GameManager.instance.MainCameraTransform.localRotation = Quaternion.Euler(Vector3.zero);

            autocam.SetTarget(GTA2GameManager.instance.PlayerCar.transform);
            // The player's car must carry a VehicleCameraConfig, since its fields are read without
            // a check.
            VehicleCameraConfig CameraConfig = GTA2GameManager.instance.PlayerCar.GetComponent<VehicleCameraConfig>();
            autocam.Height = CameraConfig.CamHeight;
            autocam.Distance = CameraConfig.CamDistance;
            autocam.m_UpdateType = CameraConfig.UpdateType;
            autocam.m_FollowVelocity = CameraConfig.FollowVelocity;
        }
    }
    private void Update()
    {
        // Rotation is reset only when the position has drifted from the pivot.
        if (ViewModeManager.MainCameraTransform.localPosition != Vector3.zero)
        {
            ViewModeManager.MainCameraTransform.localPosition = Vector3.zero;
            ViewModeManager.MainCameraTransform.localRotation = Quaternion.identity;
        }
    }
}
