/*
 * Turns touches on a background UI element into look and fire axes in InputController, on mobile
 * only. Drag and pointer-down events write the scaled pointer delta and the screen position into
 * the axes. Update zeroes the look axes on any frame with no drag event. A press fires immediately
 * when AutoAimHandler has a target. A tap shorter than 0.1 s while a view mode is active fires for
 * 0.1 s through RemoveTargetLock. PreventTargetLock is set on a targeted press and cleared on
 * release or when the coroutine ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class BackgroundTouch : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {
    float timeDown;

    int lastDragFrame = -1;

    /// <summary>
    /// Scales the pixel delta into axis units; a 50-pixel drag at 0.01 gives 0.5.
    /// </summary>
    public float sensitivity = 0.01f;

    /// <summary>
    /// One cached wait object is shared by every tap coroutine, so no new one is allocated per tap.
    /// </summary>
    WaitForSeconds delay = new WaitForSeconds(0.1f);

    private void OnEnable()
    {
        // On desktop the object turns itself off, so it never takes pointer events.
        if(!TGTools.isMobilePlatform())
                 gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start () {

        if (TGTools.isMobilePlatform())
        {
            // Starts the look and fire axes at zero so no earlier value carries into this scene.
            InputController.SetAxis(InputAxis.Mouse_X, 0, true);
            InputController.SetAxis(InputAxis.Mouse_Y, 0, true);
            InputController.SetAxis(InputAxis.Fire1, 0, true);
            InputController.SetAxis(InputAxis.Fire2, 0, true);
            InputController.SetAxis(InputAxis.Melee, 0, true);
        }
        

	}
   
    public  void OnDrag(PointerEventData data)
    {
            InputController.SetAxis(InputAxis.Mouse_X, data.delta.x * sensitivity, true);
            InputController.SetAxis(InputAxis.Mouse_Y, data.delta.y * sensitivity, true);
            // Records the frame so Update can tell whether a drag event arrived this frame.
            lastDragFrame = Time.frameCount;

            InputController.SetAxis(InputAxis.MousePosition_X, data.position.x, true);
            InputController.SetAxis(InputAxis.MousePosition_Y, data.position.y, true);


    }

    // Clears look input on frames without drag movement, so a still finger stops the camera.
    void Update()
    {
        if (lastDragFrame >= 0 && lastDragFrame != Time.frameCount)
        {
            InputController.SetAxis(InputAxis.Mouse_X, 0, true);
            InputController.SetAxis(InputAxis.Mouse_Y, 0, true);
            lastDragFrame = -1;
        }
    }


    public void OnPointerDown(PointerEventData data)
    {

        InputController.SetAxis(InputAxis.Mouse_X, data.delta.x * sensitivity, true);
        InputController.SetAxis(InputAxis.Mouse_Y, data.delta.y * sensitivity, true);
        lastDragFrame = Time.frameCount;

        InputController.SetAxis(InputAxis.MousePosition_X, data.position.x, true);
        InputController.SetAxis(InputAxis.MousePosition_Y, data.position.y, true);

        // The press time is stored so OnPointerUp can measure how long the tap lasted.
        timeDown = Time.timeSinceLevelLoad;

        if ( AutoAimHandler.TargetAquired)
        {
            InputController.SetAxis(InputAxis.Fire1, 1, true);

            ThirdPersonUserControl.PreventTargetLock = true;
        }
        

    }

    public void OnPointerUp(PointerEventData data)
    {

        InputController.SetAxis(InputAxis.Mouse_X, 0, true);
        InputController.SetAxis(InputAxis.Mouse_Y, 0, true);

        var timeUp = Time.timeSinceLevelLoad;

        // Example: pressed at 3.00 s and released at 3.05 s gives 0.05 < 0.1, so this counts as a
        // tap and fires briefly.
        if (ViewModeManager.ActiveMode != (int)ViewModeManager.ViewModeType.Inactive && !AutoAimHandler.TargetAquired && timeUp - timeDown < 0.1f)
        {
             InputController.SetAxis(InputAxis.Fire1, 1);
             StartCoroutine(RemoveTargetLock(delay));
        }
        else
        {
            // Any other release ends firing, in every view mode.
            InputController.SetAxis(InputAxis.Fire1, 0);
            ThirdPersonUserControl.PreventTargetLock = false;

        }
     
    }

    /// <summary>
    /// Runs after a tap: waits the shared 0.1 s, then clears PreventTargetLock and releases Fire1.
    /// </summary>
    IEnumerator RemoveTargetLock( WaitForSeconds delay)
    {
        yield return delay;

        ThirdPersonUserControl.PreventTargetLock = false;

        InputController.SetAxis(InputAxis.Fire1, 0);
    }
}
