/*
 * Spins the rotor from the parent ChopperController's PropellerRPM. Each frame it rotates this
 * transform about Y and mainRotorCenter about Z by RPM × deltaTime × 20 degrees. Every 0.1 s it
 * crossfades each child RotorScript's fast and slow blade materials through their alpha.
 */
using UnityEngine;

public class RotorManager : MonoBehaviour
{
    private RotorScript[] lst;
    private ChopperController chopper;
    public GameObject mainRotorCenter;


    // Use this for initialization
    void Start()
    {
        lst = GetComponentsInChildren<RotorScript>();
        chopper = transform.parent.GetComponent<ChopperController>();
        InvokeRepeating("updatePas", 0.1f, 0.1f);
    }
    private float rpm;

    // Update is called once per frame
    void Update()
    {
        // Without a ChopperController on the parent, rpm stays 0, so updatePas keeps the slow
        // blades fully opaque.
        if (chopper == null)
        {
            return;
        }
        rpm = chopper.PropellerRPM * 1;
        float rot = rpm * Time.deltaTime * 20;
        this.transform.Rotate(0, rot, 0);
        mainRotorCenter.transform.Rotate(0, 0, rot);
    }

    void updatePas()
    {
        string propName = RotorScript.propertyName;
        for (int i = 0; i < lst.Length; i++)
        {
            Color c1 = lst[i].fast.materials[0].GetColor(propName);
            Color c2 = lst[i].fast.materials[1].GetColor(propName);
            // j is rpm/200. At idle (60), the fast blades get alpha 0.3 and the slow blades
            // Lerp(1, 0, 0.6) = 0.4; at 100 or more, the slow blades vanish.
            float j = ((rpm * 2.55f) / 255) / 2;
            c1.a = j;
            c2.a = c1.a;
            lst[i].fast.materials[0].SetColor(propName, c1);
            lst[i].fast.materials[1].SetColor(propName, c2);

            c1 = lst[i].slow.materials[0].GetColor(propName);
            c2 = lst[i].slow.materials[1].GetColor(propName);
            c1.a = Mathf.Lerp(1, 0, j*2);
            c2.a = c1.a;
            lst[i].slow.materials[0].SetColor(propName, c1);
            lst[i].slow.materials[1].SetColor(propName, c2);
        }
    }
}
