/*
 * Shows one popup with a mission text through static Show and Hide calls on the instance that last
 * ran Awake. The popup frees the cursor while it is active, restores the cursor on disable, and
 * records itself among the game manager's opened objects.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MissionAvailablePopup : MonoBehaviour
{
    public  TextMeshProUGUI     TextMission;

    private static      MissionAvailablePopup    instance;
    private             bool                     Started;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (GTA2GameManager.instance != null)
        {
            GTA2GameManager.instance.ChangeCusorState(false);
            Started = true;
        }
    }

    /// <summary>
    /// Started stays false during the first enable, which runs before Start, so that first case is
    /// left to Start.
    /// </summary>
    private void OnEnable()
    {
        if (Started)
        {
            if (GTA2GameManager.instance != null)
            {
                GTA2GameManager.instance.ChangeCusorState(false);
            }
        }
    }

    private void OnDisable()
    {
        if (GTA2GameManager.instance != null)
        {
            GTA2GameManager.instance.ChangeCusorState(true);
        }
    }

    /// <summary>
    /// Show needs Awake to have run and GTA2GameManager.instance to be non-null.
    /// </summary>
    public static  void Show(string Sendtext)
    {
        instance.TextMission.text = Sendtext;
        instance.gameObject.SetActive(true);
        GTA2GameManager.instance.OpenedObjects.Add((int)GTA2GameManager.OpenableObjects.AvailableMissionBox);
    }

    public static void Hide()
    {
        if (instance != null)
        {
            instance.gameObject.SetActive(false);
            GTA2GameManager.instance.OpenedObjects.Remove((int)GTA2GameManager.OpenableObjects.AvailableMissionBox);
        }
    }
}
