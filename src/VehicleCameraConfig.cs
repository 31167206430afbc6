/*
 * Per-vehicle camera settings: height and distance for the gameplay and menu views, the follower's
 * update loop, and whether it follows velocity.
 */
using UnityEngine;
using UnityStandardAssets.Cameras;

public class VehicleCameraConfig : MonoBehaviour
{
    [Header( "InGameCamera" )]
    public float CamHeight;
    public float CamDistance;

    [Header( "MenuCamera" )]
    public float MenuCamHeight;
    public float MenuCamDistance;

    public AbstractTargetFollower.UpdateType UpdateType = AbstractTargetFollower.UpdateType.LateUpdate;
    public bool FollowVelocity = true;  

}
