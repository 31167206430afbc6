/*
 * Keeps a weapon-rendering camera aligned with the main camera during first-person view, and lets
 * other code toggle it through the static Show and Hide. The instance that awoke most recently is
 * the one controlled.
 */
using UnityEngine;

public class FPSWeaponCam : MonoBehaviour 
{
    Camera cam;
    static FPSWeaponCam instance;
    Transform transform;

    void Awake()
    {
        instance = this;
        cam = GetComponent<Camera>();
        transform = GetComponent<Transform>();

    }
    void Update()
    {
        if (ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.FirstPersonView)
        {
            transform.position = ViewModeManager.MainCameraTransform.position;
            transform.rotation = ViewModeManager.MainCameraTransform.rotation;
        }
    }

    /// <summary>
    /// Show does nothing outside first-person view, while Hide disables the camera in any mode.
    /// </summary>
    public static void Show()
    {
        if(instance != null) 
            if(ViewModeManager.ActiveMode == (int)ViewModeManager.ViewModeType.FirstPersonView)
            instance.cam.enabled = true;
    }

    public static void Hide()
    {
        if (instance != null)
            instance.cam.enabled = false;
    }
}
