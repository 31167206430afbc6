/*
 * Holds a rotor's slow and fast blade renderers and writes mainColor and stripeColor into material
 * slots 0 and 1 of both. The fixed alphas of 0.65 and 0.55 are overwritten by RotorManager's
 * periodic crossfade. canPiscar(true) starts a loop that hides both renderers for 0.05 s at random
 * intervals of 0.5–3 s, and canPiscar(false) shows them and stops rescheduling.
 */
using UnityEngine;

public class RotorScript : MonoBehaviour
{
    public static string propertyName = "_Color";
    public MeshRenderer slow;
    public MeshRenderer fast;
    public Color mainColor;
    public Color stripeColor;
    public float factor = 1;
    private bool can;

    private void Start()
    {
        ChangeColor();
    }

    public void ChangeColor() {
        mainColor.a = 0.65f;
        stripeColor.a = 0.55f;

        slow.materials[0].SetColor(propertyName, mainColor);
        slow.materials[1].SetColor(propertyName, stripeColor);

        fast.materials[0].SetColor(propertyName, mainColor);
        fast.materials[1].SetColor(propertyName, stripeColor);
    }

    private void piscar() {
        slow.enabled = false;
        fast.enabled = false;
        Invoke("volta", 0.05f);
    }

    private void volta() {
        slow.enabled = true;
        fast.enabled = true;
        // The loop continues only while can is set, so turning it off ends the chain after the
        // pending step.
        if(can)
            Invoke("piscar", Random.Range(0.5f, 3f));
    }

    public void canPiscar(bool status) {
        if (status)
        {
            can = true;
            Invoke("piscar", Random.Range(0.5f, 3f));
        }
        else {
            slow.enabled = true;
            fast.enabled = true;
            can = false;
        }
    }
}
