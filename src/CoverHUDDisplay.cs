/*
 * Shows a world-space marker at a cover spot that scales in and out along an animation curve.
 * Awake registers the live instance, and the static Show and Hide forward to it, doing nothing
 * when none is registered. show places and turns the marker and starts it growing, and hide starts
 * it shrinking. Update then moves factor each frame while it lies strictly between 0 and 1, and
 * maps it through showCurve to a uniform scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoverHUDDisplay : MonoBehaviour
{
    private static CoverHUDDisplay instance;

    private Image image;
    new private Transform transform;

    public AnimationCurve showCurve;

    private float factor;
    private float direction = 1;

    public float transitionDuration = 0.5f;

    private bool isShowing;

    private Vector3 currentPos;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        transform = GetComponent<Transform>();
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        // The animation runs only strictly inside (0,1), so once factor is clamped to exactly 0 or
        // 1 it stops until show or hide nudges it off the end. With transitionDuration 0.5 and a
        // 0.02 s frame, each step is 0.04, so a full transition takes about 25 frames.
        if (factor > 0 && factor < 1)
        {
            factor += direction * Time.deltaTime / transitionDuration;

            if (factor < 0) factor = 0;
            else if (factor > 1) factor = 1;

            transform.localScale = Vector3.one * showCurve.Evaluate(factor);
        }
    }

    public static void Show(CoverPosition position, CoverSurface.Mode surfaceMode)
    {
        if (instance != null) instance.show(position, surfaceMode);
    }

    public void show(CoverPosition position, CoverSurface.Mode surfaceMode)
    {
        switch (surfaceMode)
        {
            case CoverSurface.Mode.Static:
                Vector3 newPos = position.position - position.forward * 0.1f + Vector3.up * 0.25f;

                // Repeat calls for the same spot while shown return here, so the grow-in does not
                // restart every frame. A new spot restarts growth from almost zero.
                if (isShowing && newPos == currentPos) return;

                currentPos = newPos;

                transform.position = newPos;
                transform.rotation = Quaternion.LookRotation(position.forward) * Quaternion.AngleAxis(position.side > 0 ? 0 : 180, Vector3.up);
                break;
            case CoverSurface.Mode.Movable:
                newPos = position.referenceTransform.position - position.referenceTransform.forward * 0.1f + Vector3.up * 0.5f;

                if (isShowing && newPos == currentPos) return;

                currentPos = newPos;

                transform.position = newPos;
                transform.rotation = Quaternion.LookRotation(position.referenceTransform.forward) * Quaternion.AngleAxis(position.side > 0 ? 0 : 180, Vector3.up);
                break;
            default:
                break;
        }

        // 0.001 puts factor just inside (0,1) so Update starts growing. A mode matching neither
        // case also reaches this and restarts growth where the marker already is.
        factor = 0.001f;
        direction = 1;

        isShowing = true;
    }

    public static void Hide()
    {
        if (instance != null) instance.hide();
    }

    public void hide()
    {
        // Nothing happens when factor is already 0. Subtracting 0.01 moves a fully shown factor of
        // 1 to 0.99 so Update resumes, now shrinking.
        if (factor > 0)
        {
            factor -= 0.01f;
            direction = -1;

            isShowing = false;
        }
    }
}
