/*
 * Forwards the renderer's OnBecameVisible and OnBecameInvisible callbacks as Visible and Invisible
 * events, each carrying the VehicleFindScript given to Initialize. Nothing is raised when an event
 * has no handlers, and before Initialize the events pass null.
 */
using UnityEngine;

public class VisibilityCallback : MonoBehaviour
{
    VehicleFindScript vehicleFindScript;
    public delegate void OnVisibleHandler(VehicleFindScript visibleObject);
    public delegate void OnInvisibleHandler(VehicleFindScript invisibleObject);

    public event OnVisibleHandler Visible;
    public event OnInvisibleHandler Invisible;

    public void Initialize(VehicleFindScript vehicleFindScript)
    {
        this.vehicleFindScript = vehicleFindScript;
    }

    public void OnBecameInvisible()
    {
        if (Invisible != null)
        {
            Invisible(vehicleFindScript);
        }
    }

    public void OnBecameVisible()
    {
        if (Visible != null)
        {
            Visible(vehicleFindScript);
        }
    }
}
