/*
 * Reacts to this object's renderer becoming visible or invisible, checking once at Start, and
 * passes each new state to EnabledAndDisabled.
 */
using UnityEngine;

public class ElementVisibleHandler : MonoBehaviour {
    public Collider[] MyColliders;
    void Start() {
        if (!GetComponent<Renderer>().isVisible)
            EnabledAndDisabled(false);
    }

    void OnBecameInvisible() {
        EnabledAndDisabled(false);
    }

    private void OnBecameVisible() {
        EnabledAndDisabled(true);
    }
    void EnabledAndDisabled(bool state) {
        for (int i = 0; i < MyColliders.Length; i++) {
        }
    }
}
