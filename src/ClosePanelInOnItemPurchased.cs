/*
 * Hides this panel once any in-app purchase completes, through the billing event subscribed in
 * Start. While shown it adds id 10 to the game manager's open-object list and sets the cursor
 * state to false.
 */
using UnityEngine;

public class ClosePanelInOnItemPurchased : MonoBehaviour {
	// Use this for initialization

    private void Start()
    {
        TGTools.Billing.onPurchasedInApp += OnItempurchased;
     }


    private void OnEnable()
    {
        GTA2GameManager.instance.ChangeCusorState(false);
        GTA2GameManager.instance.OpenedObjects.Add(10);
    }

    private void OnDisable()
    {
        GTA2GameManager.instance.OpenedObjects.Remove(10);
        // Only the last open object to close sets the cursor state back to true; anything still
        // listed keeps it off.
        if (GTA2GameManager.instance.OpenedObjects.Count == 0)
        {
            GTA2GameManager.instance.ChangeCusorState(true);
        }
     }


    private void OnDestroy()
     {
        if (TGTools.Billing != null)
        {
            TGTools.Billing.onPurchasedInApp -= OnItempurchased;
        }
    }


    public void OnItempurchased(string bundle)
    {
        this.gameObject.SetActive(false);
    }
}
