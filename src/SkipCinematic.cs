using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Skips whichever listed cutscenes are active, from the button or Escape.
/// </summary>
public class SkipCinematic : MonoBehaviour
{

    public GameObject[] Cinematics;
    public ISkipManager[] cinematicInterface;
    void Awake()
    {
        cinematicInterface = new ISkipManager[Cinematics.Length];
        for (int i = 0; i < Cinematics.Length; i++)
        {
            // Each entry in Cinematics must have an ISkipManager component, or Skip will fail on a
            // null entry.
            cinematicInterface[i] = (ISkipManager)Cinematics[i].GetComponent(typeof(ISkipManager));
        }
    }

    public void Skip()
    {
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(false);
        for (int i = 0; i < Cinematics.Length; i++)
        {
            // Only active scenes are skipped, so finished or not-yet-started ones are left alone.
            if (Cinematics[i].activeInHierarchy)
            {
                cinematicInterface[i].SkipCinematic();
            }

        }
    }
    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.activeSelf)
        {
            Skip();
        }

    }
}
