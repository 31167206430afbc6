/*
 * Keeps an on-screen marker over a world target by projecting the target through the main camera
 * each frame and clamping the result inside the parent rectangle. SetTargetPosition shows the
 * marker and, when asked, moves the GPS point and requests a new minimap route at most once every
 * two seconds.
 */
using UnityEngine;

public class ObjectiveMarker : MonoBehaviour
{
    [HideInInspector]
    public  Vector3             targetPosition;

    public  RectTransform       screen;
    private RectTransform       rectTransform;

    private static  ObjectiveMarker    instance;

    /// <summary>
    /// lastPathUpdate is measured in seconds since level load.
    /// </summary>
    private float               lastPathUpdate;
    private bool                firstPathUpdate = true;

    public ObjectiveMarker()
    {
        instance = this;
    }

    void Start()
    {
        rectTransform   = GetComponent<RectTransform>();
        screen          = rectTransform.parent.GetComponent<RectTransform>();
    }

    private void Update()
    {
        Vector3 pos     = ViewModeManager.MainCamera.WorldToScreenPoint(targetPosition);
        // Points behind the camera (negative z) are mirrored about the screen centre, so the marker
        // does not appear in front of the player for a target that is behind.
        if (pos.z < 0)
        {
            pos.x = Screen.width - pos.x;
            pos.y = Screen.height - pos.y;
            pos.z = -pos.z;
        }
        rectTransform.position = pos;

        pos = rectTransform.localPosition;

        // Relative to the parent's pivot, the marker keeps 50 units from the side edges, 100 from
        // the top and none from the bottom. On a centred 1920 by 1080 parent, x stays within -910
        // to 910 and y within -540 to 440.
        pos.x = Mathf.Clamp(pos.x, -(screen.rect.width / 2) + 50, screen.rect.width / 2 - 50);
        pos.y = Mathf.Clamp(pos.y, -(screen.rect.height / 2), screen.rect.height / 2 - 100);

        rectTransform.localPosition = pos;
    }

    public static void SetTargetPosition(Vector3 position, bool UpdateMinimap, bool pathDriving)
    {
        instance.setTargetPosition(position);

        if (UpdateMinimap)
        {
            if (GTA2GameManager.instance.GPSMinimapPoint != null)
            {
                if (instance.firstPathUpdate || Time.timeSinceLevelLoad - instance.lastPathUpdate > 2)
                {
                    instance.firstPathUpdate = false;
                    instance.lastPathUpdate = Time.timeSinceLevelLoad;
                    GTA2GameManager.instance.GPSMinimapPoint.position = position;
                    GTA2GameManager.instance.minimapManager.newRouteObjective(position, pathDriving);
                }
            }
        }
        else
        {
            // A call without a minimap update resets the throttle, so the next call that updates
            // the minimap routes at once.
            instance.firstPathUpdate = true;
        }
    }

    public void setTargetPosition(Vector3 position)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        targetPosition = position;
    }

    public static void Hide()
    {
        instance.hide();
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
