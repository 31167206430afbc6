using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the player-change board while the player stands in this trigger and closes it on exit;
/// entry 8 in OpenedObjects marks the board as open.
/// </summary>
public class ChangePlayerTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			GTA2GameManager.instance.canvasController.ChangePlayerBoard.SetActive(true);
			GTA2GameManager.instance.ChangeCusorState(false);
			GTA2GameManager.instance.OpenedObjects.Add((int)GTA2GameManager.OpenableObjects.ChangePlayerPopUp);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			CloseBoard();
		}
	}

	// Hides the board, gives the cursor back and takes the board's entry out of OpenedObjects.
	void CloseBoard()
	{
		GTA2GameManager.instance.canvasController.ChangePlayerBoard.SetActive(false);
		GTA2GameManager.instance.ChangeCusorState(true);
		// Remove only if present, so a stray exit without a matching enter leaves the list
		// untouched.
		if (GTA2GameManager.instance.OpenedObjects.Contains((int)GTA2GameManager.OpenableObjects.ChangePlayerPopUp))
		{
			GTA2GameManager.instance.OpenedObjects.Remove((int)GTA2GameManager.OpenableObjects.ChangePlayerPopUp);
		}
	}

	/// <summary>
	/// Disable screen to the player not move the camera over ui by pressing keys
	/// </summary>
	/// <returns></returns>
	IEnumerator DelayUnlock()
	{
		// Waits one frame after the player change before hiding the board and restoring the cursor
		// state.
		yield return null;
		CloseBoard();
	}

	public void ButtonYesPressed()
	{
		GTA2GameManager.instance.ChangePlayerWhileInGame();
		StartCoroutine(DelayUnlock());
	}
}
