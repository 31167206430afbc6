/*
 * Tracks when the main camera is inside a water volume. On entry it sets IsOn, notifies the canvas
 * controller and attaches a GTA2WaterModule to the camera. On exit it destroys every object that
 * module spawned and then the module itself.
 */
using UnityEngine;

public class GTA2WaterCollision : MonoBehaviour {
    [HideInInspector]
    public BoxCollider MyCollider;
    public bool IsOn = false;
    // Use this for initialization
    void Start () {
        MyCollider = GetComponent<BoxCollider>();
    }
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("MainCamera")) {
            EnableAndDisableEffects(true);
            other.gameObject.AddComponent<GTA2WaterModule>();
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("MainCamera")) {
            EnableAndDisableEffects(false);
            var waterModule = other.gameObject.GetComponent<GTA2WaterModule>();
            // The spawned particles are destroyed before the module, so none of them outlive the
            // camera's stay in the water.
            for (int i = waterModule.SpanedObjs.Count - 1; i > -1; i--) {
                Destroy(waterModule.SpanedObjs[i]);
            }
            Destroy(other.gameObject.GetComponent<GTA2WaterModule>());
        }
    }
    private void EnableAndDisableEffects(bool Inside) {
        IsOn = Inside;
        if (Inside) {
            GTA2GameManager.instance.canvasController.EnterExitWater();
        } else {
            GTA2GameManager.instance.canvasController.EnterExitWater();
        }
    }
}
