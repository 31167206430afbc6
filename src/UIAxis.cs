/*
 * Drives one InputController axis from UI events. SetValue writes the value directly when
 * Sensitivity is above 900; otherwise it eases toward the value with a coroutine. The static
 * forceStop array holds one flag per axis and is shared by every UIAxis. A new SetValue raises the
 * flag, waits one frame so any running lerp on that axis sees it and exits, then lowers it and
 * starts a fresh lerp. OnDisable records the axis lock state and zeroes the axis.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof( EventTrigger))]
public class UIAxis : MonoBehaviour {

    public InputAxis axis;

    const bool lockAxis = true;

    float value;

    float LastValue;

    [Header("1000 for instant action")]
    [Range(0,1000)]
    public float Sensitivity = 1000;


    static bool[] forceStop = new bool[34];

    bool wasLocked;

    /// <summary>
    /// Adds empty PointerDown and PointerUp entries when the component is added or reset in the
    /// editor, ready to be filled in the inspector.
    /// </summary>
    void Reset()
    {
        var trigger = GetComponent<EventTrigger>();


        EventTrigger.Entry entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerDown;

        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();

        entry.eventID = EventTriggerType.PointerUp;

        trigger.triggers.Add(entry);

    }

    /// <summary>
    /// For easier editing
    /// </summary>
    /// <param name="value"></param>
    public void SetValue( float value)
    {
        this.value = value;

        // The eased change starts from the axis's current value, not from the last target.
        LastValue = InputController.GetAxis(axis);

         forceStop[ (int)axis] = true;

        //do instant action
        if (Sensitivity > 900)
        {
            forceStop[(int)axis] = false;
            InputController.SetAxis(axis, value, lockAxis);
        }
        else
        {
          StartCoroutine(  StartStartCoroutine(this.value)  );
        }
    }

    IEnumerator StartStartCoroutine(float value)
    {
        yield return null;
        forceStop[(int)axis] = false;
        StartCoroutine(LerpValue(this.value));
    }

    private void OnEnable()
    {
        if(wasLocked)
             InputController.SetAxis(axis, 0, lockAxis);
    }
    private void OnDisable()
    {
        // The lock state is kept so that a later enable can reset the axis to zero under the lock.
        wasLocked = InputController.GetAxisState(axis);

        InputController.SetAxis(axis, 0, false);
    }


    //with ui  - Time.deltaTime is usually unscaled
    IEnumerator LerpValue( float value)
    {

        // Easing back to zero runs three times faster. With Sensitivity 10 at 0.016 s per frame,
        // the lerp step is 0.16, or 0.48 when releasing.
        float modifier = (value == 0.0f) ? 3f : 1f;

        // The loop stops within 0.05 of the target, and the final call then snaps the axis to the
        // exact value.
        while (!forceStop[(int)axis] && Mathf.Abs(value - LastValue) > 0.05f)
        {
            LastValue = Mathf.Lerp(LastValue, value, Sensitivity * Time.unscaledDeltaTime *modifier);
            InputController.SetAxis(axis, LastValue, lockAxis);
            yield return null;
        }

        InputController.SetAxis(axis, value, lockAxis);


    }


}
