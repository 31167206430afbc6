/*
 * Shows the store-opening prompt and frees the cursor when the player enters this trigger, and
 * hides the prompt again on exit, but only while the game manager's OpenedObjects list is empty.
 */
using UnityEngine;

public class GunStoreTrigger : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (GTA2GameManager.instance.OpenedObjects.Count == 0 && other.CompareTag("Player"))
        {
            GTA2GameManager.instance.canvasController.BoxOpenStore.SetActive(true);
            GTA2GameManager.instance.ChangeCusorState(false);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (GTA2GameManager.instance.OpenedObjects.Count == 0 && other.CompareTag("Player"))
        {
            GTA2GameManager.instance.canvasController.BoxOpenStore.SetActive(false);
            GTA2GameManager.instance.ChangeCusorState(true);
        }
    }
}
