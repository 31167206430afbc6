/*
 * Animates a safe house around a trigger volume for the player-tagged object. While the player is
 * inside, a fan spins, the front door swings open and the two windows keep swinging open and shut;
 * when the player leaves, the door swings back and the windows stop where they are. The trigger
 * callbacks only set Triggered, and Update drives all motion from it each frame.
 */
using UnityEngine;

public class PlayerSafeHouse : MonoBehaviour
{
    public Transform Ventilador;
    public Transform FronDoorTR;
    private Vector3 DoorStartRot;
    private Vector3 DoorEndRot;

    public Transform Windows0;
    public Transform Windows1;
    private Vector3 window1StRot;
    private Vector3 window2StRot;
    private Vector3 window1EnRot;
    private Vector3 window2EnRot;

    /// <summary>
    /// Shared lerp progress for both windows, from 0 to 1 per swing.
    /// </summary>
    private float WindowsValue;

    bool Triggered;

    /// <summary>
    /// Door lerp progress from 0 to 1; DoorOpened marks that the door has reached its fully open
    /// pose.
    /// </summary>
    private float DoorValue;
    private bool DoorOpened;
    private bool Opened;
    /// <summary>
    /// Only x differs between the closed and open poses: the door opens to 80 degrees and the
    /// windows to 30 and 100, while other axes keep their start values.
    /// </summary>
    void Start() {
        DoorStartRot = FronDoorTR.localEulerAngles;
        DoorEndRot = FronDoorTR.localEulerAngles;
        DoorEndRot.x = 80;


        window1StRot = Windows0.localEulerAngles;
        window2StRot = Windows1.localEulerAngles;
        window1EnRot = window1StRot;
        window1EnRot.x = 30;
        window2EnRot = window2StRot;
        window2EnRot.x = 100;
    }

    void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            Triggered = true;
        }
    }
    void OnTriggerExit(Collider other) {
        if (other.CompareTag("Player")) {
            Triggered = false;
        }
    }
    void Update() {
        if (Triggered) {
            // 700 degrees per second about the fan's local z axis.
            Ventilador.Rotate(0, 0, 700 * Time.deltaTime, Space.Self);
        }
        OpenCloseWindow();
        OpenCloseDoor();
    }

    /// <summary>
    /// Each swing lasts about one second, because DoorValue grows by deltaTime until it passes 1.
    /// If the player leaves or re-enters mid-swing, progress resets and the opposite swing starts
    /// from its full pose; for example, leaving when half open jumps to fully open and closes from
    /// there.
    /// </summary>
    void OpenCloseDoor() {
        if (Triggered) {
            if (DoorOpened && DoorValue > 0) {
                DoorValue = 0;
                DoorOpened = false;
            }
            if (!DoorOpened) {
                DoorValue += Time.deltaTime;
                FronDoorTR.localEulerAngles = Vector3.Lerp(DoorStartRot, DoorEndRot, DoorValue);

                if (DoorValue > 1) {
                    DoorValue = 0;
                    DoorOpened = true;
                }
            }
        }
        else {
            if (!DoorOpened && DoorValue > 0) {
                DoorValue = 0;
                DoorOpened = true;
            }
            if (DoorOpened) {
                DoorValue += Time.deltaTime;
                FronDoorTR.localEulerAngles = Vector3.Lerp(DoorEndRot, DoorStartRot, DoorValue);

                if (DoorValue > 1) {
                    DoorValue = 0;
                    DoorOpened = false;
                }
            }
        }
    }

    /// <summary>
    /// Each swing takes 3 s. While the player stays inside, the windows alternate open and closed
    /// without stopping, and the frame that finishes one swing also starts the next. Outside, they
    /// hold their current angles.
    /// </summary>
    void OpenCloseWindow() {
        if (Triggered) {
            if (!Opened) {
                WindowsValue += Time.deltaTime / 3;
                Windows0.localEulerAngles = Vector3.Lerp(window1StRot, window1EnRot, WindowsValue);
                Windows1.localEulerAngles = Vector3.Lerp(window2StRot, window2EnRot, WindowsValue);

                if (WindowsValue > 1) {
                    WindowsValue = 0;
                    Opened = true;
                }
            }

            if (Opened) {
                WindowsValue += Time.deltaTime / 3;
                Windows0.localEulerAngles = Vector3.Lerp(window1EnRot, window1StRot, WindowsValue);
                Windows1.localEulerAngles = Vector3.Lerp(window2EnRot, window2StRot, WindowsValue);

                if (WindowsValue > 1) {
                    WindowsValue = 0;
                    Opened = false;
                }
            }
        }
    }
}
