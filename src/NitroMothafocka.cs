/*
 * Each frame that N, H or B is held, or that the matching flag is set through PN, PH or PB, pushes
 * the rigidbody. N adds forward force, H adds upward force, and B adds torque about the body's up
 * axis.
 */
using UnityEngine;

public class NitroMothafocka : MonoBehaviour {
    public Rigidbody mybody;
	
    private bool Npressed, Hpressed, Bpressed;
    public void PN(bool value) {
        Npressed = value;
    }
    public void PH(bool value) {
        Hpressed = value;
    }
    public void PB(bool value) {
        Bpressed = value;
    }
    // Update is called once per frame
    void Update () {
        if(Input.GetKey(KeyCode.N) || Npressed) {
            mybody.AddForce(mybody.transform.forward * 5000);
        }
        if (Input.GetKey(KeyCode.H) || Hpressed) {
            mybody.AddForce(mybody.transform.up * 50000);
        }
        if (Input.GetKey(KeyCode.B) || Bpressed) {
            mybody.AddTorque(mybody.transform.up * 5000 * 1000);
        }
    }
}
