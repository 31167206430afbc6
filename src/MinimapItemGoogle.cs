using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Toggles the linked legend item, then shows or hides the path calculator's object to match. The
/// object is looked up in the scene while it is unassigned.
/// </summary>
public class MinimapItemGoogle : MonoBehaviour {
    public MinimapManager minimapManager;
    public MinimapItem item;
    public GameObject lineRenderGPS;


    public void onClick()
    {
        item.onClick();
        if (lineRenderGPS == null) {
            MinimapPathCalculator calculator = GameObject.FindObjectOfType<MinimapPathCalculator>();
            if (calculator != null) {
                lineRenderGPS = calculator.gameObject;
            }
        }
        if (lineRenderGPS != null) {
            lineRenderGPS.gameObject.SetActive(item.iAmVisible);
        }

    }
}
