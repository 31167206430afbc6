/*
 * Builds rectBounds from this object's local x and z, plus the x gap from leste to oeste and the z
 * gap from sul to norte.
 */
using UnityEngine;

public class MinimapHelper : MonoBehaviour {

    public Transform leste;
    public Transform oeste;
    public Transform norte;
    public Transform sul;
    public Rect rectBounds;
    // Use this for initialization
    void Start () {
        float largura = oeste.localPosition.x - leste.localPosition.x;
        float altura = norte.localPosition.z - sul.localPosition.z;

        rectBounds = new Rect(this.transform.localPosition.x, this.transform.localPosition.z, largura, altura);
    }
}
