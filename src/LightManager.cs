/*
 * Drives a flare. Start sizes it from aircraftSize, turns it every 0.2 s to face the main camera,
 * and, when isFarol is set, moves the child Light up to this object's parent. When blinkTime is
 * nonzero, it also shows all child mesh objects for 0.1 s every blinkTime seconds, starting at a
 * random phase so flares do not blink in unison.
 */
using UnityEngine;

public class LightManager : MonoBehaviour {

    public float blinkTime;
    public bool isBigFlare;
    MeshRenderer[] quads;
    public float aircraftSize;
    public bool isFarol = false;
    Transform cameraTransform;

    // Use this for initialization
    void Start () {
        setFlareBig(aircraftSize);

        InvokeRepeating("lookAt", 0.2f, 0.2f);

        if (isFarol)
        {
            Light l = gameObject.GetComponentInChildren<Light>();
            (l.gameObject).transform.parent = gameObject.transform.parent; // retira o efeito da inclinação da aeronave sobre o efeito do refletor
        }

        if (blinkTime != 0) {
            // Collected once; blink and apagar switch these same objects on and off.
            quads = gameObject.GetComponentsInChildren<MeshRenderer>();            
            InvokeRepeating("blink", Random.Range(0, blinkTime), blinkTime);
        }
    }

    private void blink() {
        for (int i = 0; i < quads.Length; i++)
        {
            quads[i].gameObject.SetActive(true);
        }

        Invoke("apagar", 0.1f);
    }

    private void apagar()
    {
        for (int i = 0; i < quads.Length; i++)
        {
            quads[i].gameObject.SetActive(false);
        }
    }

    void lookAt()
    {
        // The camera is looked up lazily, because GTA2GameManager may not have one yet; the tick
        // that finds it only stores it.
        if (cameraTransform == null) {
            Transform t = GTA2GameManager.instance.MainCameraTransform;
            if (t != null)
            {
                cameraTransform = t;
            }
        }
        else {
            // Points the flare's forward opposite the camera's view and its up along the camera's
            // down.
            transform.LookAt(transform.position + cameraTransform.rotation * Vector3.back, cameraTransform.rotation * -Vector3.up);
        }
    }

    public void setFlareBig(float size) {
        aircraftSize = size;
        // Sizes above 15 double the scale in every axis; for example, 20 gives 2 and 10 gives 1.
        isBigFlare = size > 15;
        float sc = 2;
        transform.localScale = new Vector3(((isBigFlare) ? sc : 1), ((isBigFlare) ? sc : 1), ((isBigFlare) ? sc : 1));
    }
}
