/*
 * Runs a one-time tutorial. If PlayerPrefs TutorialDone is 1, the object is destroyed at once;
 * otherwise it listens for the map and the store being opened. Opening the map shows the first
 * text. Each TextPressed call then advances current from 0 to 3, swapping texts and pointing at
 * the store, and the last press saves TutorialDone and destroys the object. StoreClicked reacts
 * only after the map step, and only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

	public GameObject ArrowAndMessage;
	public GameObject TextMap1;
	public GameObject TextMap2;
	public GameObject textObjective;
	public GameObject Box;
	public GameObject StorePanel;
	private int current = 0;
	public GameObject ArrowStore;
	public GameObject StoreText;

	private bool MapOk = false, StoreOk = false;

	void Start () {
		if (PlayerPrefs.GetInt ("TutorialDone") == 1) {
			Destroy (this.gameObject);
		}else{
            MinimapManager.MapOpenedAction += MapClicked;
            CanvasController.StoreOpenedAction += StoreClicked;
		}

	}
		

	public void TextPressed(){
		if (current == 0) {
			textObjective.SetActive (true);
			TextMap1.SetActive (false);
			current = current + 1;
			return;
		}
		if (current == 1) {
			textObjective.SetActive (false);
			TextMap2.SetActive (true);
			current = current + 1;
			return;
		}
		if (current == 2) {
			Box.SetActive (false);
			TextMap2.SetActive (false);
		    // Refreshes the minimap only when the first opened object is the map; the Count check
		    // guards the index.
		    if (GTA2GameManager.instance.OpenedObjects.Count > 0 && GTA2GameManager.instance.OpenedObjects[0] == (int)GTA2GameManager.OpenableObjects.Map)
		    {
                GTA2GameManager.instance.minimapManager.updateMinimapState();
			}
			ArrowStore.SetActive (true);

			current = current + 1;
			return;
		}

		if (current == 3) {
			PlayerPrefs.SetInt ("TutorialDone", 1);
			Destroy (this.gameObject);
		}

	}

	public void MapClicked(){
	
		if (MapOk == false) {
			Box.SetActive (true);
			ArrowAndMessage.SetActive (false);
			TextMap1.SetActive (true);
			MapOk = true;
		}

	}

	public void StoreClicked(){
		if (StoreOk == false) {
			if (MapOk == true) {
				ArrowStore.SetActive (false);
				StorePanel.SetActive (true);
				StoreOk = true;
			}
		}

	}


}
