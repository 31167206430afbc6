using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Disables the object half a second after it is enabled.
/// </summary>
public class GTA2ParticleKiller : MonoBehaviour
{
    private WaitForSeconds wait = new WaitForSeconds(0.5f);
    private void OnEnable()
    {
        StartCoroutine(DelayDisable());
    }

    private IEnumerator DelayDisable()
    {
        yield return wait;
        gameObject.SetActive(false);
    }
}
