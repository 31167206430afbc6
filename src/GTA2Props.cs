/*
 * Turns a prop from fixed scenery into a loose physics body when a vehicle hits it fast enough,
 * and switches a street light's glow object on and off. Initialize caches the rigidbody, sets the
 * impact threshold from its mass and collects the child colliders. The Initialized flag lets other
 * code call Initialize before Start without it running twice. Trigger zones and camera visibility
 * then switch the kinematic mode, the constraints and the colliders.
 */
using UnityEngine;

public class GTA2Props : MonoBehaviour {
    public enum InteractableType {
        None, Bench, Journal, Trash, Tree
    };

    public enum MaterialType {
        Wood, Glass, Metal, HeavyMetal, Concrete, Plastic, Explosion
    };

    private Rigidbody myBody;
    public MaterialType MyMaterialType;
    private float NeededSpeedToAction;
    public bool IsStreetLight;
    private GameObject LightBlob;
    public bool Broken;
    private bool IsLightEnabled;
    public InteractableType MyInteractableType;
    public bool Interactable;
    public bool SomeoneUsing;
    private bool Initialized;
    public Collider[] MyColliders;

    private void Start() {
        Initialize();
    }

    public void Initialize() {
        if (Initialized) {
            return;
        }

        myBody = GetComponent<Rigidbody>();
        // This threshold is compared against the vehicle's squared speed. For example, mass 1000
        // gives 2.5, so the hit must be faster than about 1.58 units per second.
        NeededSpeedToAction = myBody.mass * 0.0025f;

        FillColliders();
        if (IsStreetLight) {
            LightBlob = transform.Find("quadNaoRetardadoDaUnity").gameObject;
        }
        ResetPosition();
        Initialized = true;
    }

    private void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.CompareTag("Vehicle")) {
            if (collision.gameObject.GetComponent<VehicleFindScript>() != null) {
                if (collision.gameObject.GetComponent<Rigidbody>().velocity.sqrMagnitude > NeededSpeedToAction) {
                    // Dropping FreezeRotation lets the prop topple. OnTriggerExit later checks
                    // this constraint to tell a knocked prop from one that was not hit.
                    myBody.constraints = RigidbodyConstraints.None;
                    if (IsStreetLight) {
                        Broken = true;
                        TurnLightOnOff(false);
                    }
                }
            }
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("PhysicsTrigger")) {
            myBody.isKinematic = false;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("PropsTrigger")) {
            ResetPosition();
        } else if (other.CompareTag("PhysicsTrigger")) {
            // A prop still frozen in rotation has not been knocked loose, or has been reset, so it
            // turns kinematic again. A loose prop is deactivated only if no camera currently sees
            // it.
            if (myBody.constraints == RigidbodyConstraints.FreezeRotation) {
                myBody.isKinematic = true;
            } else {
                if (!visible) {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void ResetPosition() {
        myBody.constraints = RigidbodyConstraints.FreezeRotation;
        if (IsStreetLight) {
            TurnLightOnOff(IsLightEnabled);
        }
    }

    public void TurnLightOnOff(bool on) {
        if (Broken) {
            on = false;
        }
        IsLightEnabled = on;
        if (LightBlob != null) {
            LightBlob.SetActive(on);
        }
    }

    public void FillColliders() {
        MyColliders = GetComponentsInChildren<Collider>();
    }

    private bool visible = false;

    private void OnBecameInvisible() {
        visible = false;
        EnabledAndDisabled(false);
    }

    private void OnBecameVisible() {
        visible = true;
        EnabledAndDisabled(true);
    }

    private void EnabledAndDisabled(bool state) {
        for (int i = 0; i < MyColliders.Length; i++) {
            MyColliders[i].enabled = state;
        }
        // Only a dynamic body is changed here. Becoming invisible makes it kinematic, and becoming
        // visible then finds it kinematic and leaves it so; only entering a PhysicsTrigger clears
        // the flag.
        if (!myBody.isKinematic) {
            myBody.isKinematic = !state;
        }
    }
}
