/*
 * Swings barrier bars to -65 degrees about local x while the player is in the trigger, and back
 * after he leaves. Value runs between 0 and 1 at Speed per second, and each bar's angles are
 * slerped between its start angles and its open angles.
 */
using UnityEngine;

public class OpenAirport : MonoBehaviour {
    public Transform[] Bars;
    private float Value;
    private bool Open, Close;
    public float Speed = 1.0f;

    private Vector3[] MinValue;
    private Vector3[] MaxValue;

    void Start () {
        MinValue = new Vector3[Bars.Length];
        MaxValue = new Vector3[Bars.Length];
        // Bars needs at least two entries, and only the first two get their open and closed angles
        // set here.
        MaxValue[0] = Bars[0].localEulerAngles;
        MaxValue[0].x = -65.0f;
        MaxValue[1] = Bars[1].localEulerAngles;
        MaxValue[1].x = -65.0f;
        MinValue[0] = Bars[0].localEulerAngles;
        MinValue[1] = Bars[1].localEulerAngles;
    }
	
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("Player")) {
            // Re-entering cancels a pending close. A leave while opening sets Close too; Open is
            // checked first, so the gate finishes opening before it closes.
            Open = true;
            Close = false;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("Player")) {
            Close = true;
        }
    }

    // Update is called once per frame

	void Update () {
        if(Open) {
            // With Speed 1 a full swing takes one second. Value is clamped to 1 when it
            // overshoots, which ends the opening.
            Value += Time.deltaTime * Speed;
            if(Value > 1.0f) {
                Open = false;
                Value = 1.0f;
            }
            for (int i = 0; i < Bars.Length; i++) {
                Bars[i].localEulerAngles = Vector3.Slerp(MinValue[i], MaxValue[i], Value);
            }
        } else if(Close){
            Value -= Time.deltaTime * Speed;
            if (Value < 0.0f) {
                Close = false;
                Value = 0.0f;
            }
            for (int i = 0; i < Bars.Length; i++) {
                Bars[i].localEulerAngles = Vector3.Slerp(MinValue[i], MaxValue[i], Value);
            }
        }
	}
}
