/*
 * Drives the detonator held by the player. Enabling it shows the canvas C4 button, and each fresh
 * press of the ActivateC4 input animates the remote's button and then calls DestroyC4 on every
 * charge in the shared list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RemoteControlC4 : MonoBehaviour
{

    public static List<C4> SpawnedC4List = new List<C4>();

    public Transform ButtonControl;
    public GameObject destroyButton;

    /// <summary>
    /// Remembers a held input so PressRemote runs once per press rather than every frame.
    /// </summary>
    private bool buttonPressed;

    private Vector3 BtnStartLocalpos = new Vector3(0f, -0.01793289f, 0.004592912f);

    private Vector3 BtnEndLocalpos = new Vector3(0f, -0.0086f, 0.0046f);

    void Start()
    {
        
    }

    private void OnEnable()
    {
        destroyButton = GTA2GameManager.instance.canvasController.ActivateC4;
        destroyButton.SetActive(true);
    }

    private void OnDisable()
    {
        destroyButton.SetActive(false);
    }

    void Update()
    {

        if (InputController.GetAxis(InputAxis.ActivateC4) != 0)
        {
            if (!buttonPressed)
            {
                buttonPressed = true;
                PressRemote();
            }
        }
        else
        {
            if (buttonPressed)
                buttonPressed = false;
        }
    }

    [ContextMenu("PressAction")]
    public void PressRemote()
    {
        StartCoroutine(BtnAnim());
    }

    IEnumerator BtnAnim()
    {
        ButtonControl.localPosition = BtnEndLocalpos;
        yield return new WaitForSeconds(0.5f);
        ButtonControl.localPosition = BtnStartLocalpos;
        // Charges go off 0.1 seconds apart, after the 0.5 second button travel; the list is
        // emptied once all have been triggered.
        for (int i = 0; i < SpawnedC4List.Count; i++)
        {
            SpawnedC4List[i].DestroyC4();
            yield return new WaitForSeconds(0.1f);
        }
        SpawnedC4List.Clear();
    }

}
