/*
 * Deactivates its GameObject the given number of seconds after DelayDisable; each call starts its
 * own timer.
 */
using UnityEngine;
using System.Collections;

public class OnlyDisableAfterSeconds : MonoBehaviour
{

    public void DelayDisable(float timer)
    {
        StartCoroutine(DisableObject(timer));
    }

    IEnumerator DisableObject(float timer)
    {
        yield return new WaitForSeconds(timer);
        gameObject.SetActive(false);
    }

}
