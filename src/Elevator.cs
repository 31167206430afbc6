/*
 * Moves an elevator between two stops when E is pressed: the base rises 21.9 units while the bar's
 * z scale grows to 64.9, and the next press reverses the trip.
 */
using UnityEngine;

public class Elevator : MonoBehaviour {
    public Transform ElevatorBar;
    private Vector3 StartScale;
    private Vector3 EndScale;

    public Transform ElevatorBase;
    private Vector3 StartPos;
    private Vector3 EndPos;

    private bool StartEngine;
    private bool Close;
    private bool Open = true;
    /// <summary>
    /// Value changes by 0.2 per second, so each trip takes five seconds.
    /// </summary>
    private float Speed = 0.2f;
    private float Value;

    // Start is called before the first frame update
    void Start() {
        StartPos = ElevatorBase.position;
        EndPos = ElevatorBase.position;
        EndPos.y += 21.9f;
        StartScale = ElevatorBar.localScale;
        EndScale = ElevatorBar.localScale;
        EndScale.z = 64.9f;
    }

    // Update is called once per frame
    void Update() {
        // A press during a trip changes nothing, since StartEngine is already true.
        if (Input.GetKeyDown(KeyCode.E)) {
            StartEngine = true;
        }
        if (StartEngine) {
            if (Open) {
                Value += Time.deltaTime * Speed;
                // Value is clamped to 1 before the lerp, so the trip ends exactly on the end pose;
                // the lower stop clamps the same way at 0.
                if (Value > 1) {
                    Open = false;
                    Close = true;
                    StartEngine = false;
                    Value = 1;
                }
                ElevatorBar.localScale = Vector3.Lerp(StartScale, EndScale, Value);
                ElevatorBase.position = Vector3.Lerp(StartPos, EndPos, Value);
            }
            else if (Close) {
                Value -= Time.deltaTime * Speed;
                if (Value < 0) {
                    Close = false;
                    Open = true;
                    StartEngine = false;
                    Value = 0;
                }
                ElevatorBar.localScale = Vector3.Lerp(StartScale, EndScale, Value);
                ElevatorBase.position = Vector3.Lerp(StartPos, EndPos, Value);
            }
        }
    }
}
