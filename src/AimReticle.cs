/*
 * Exposes the screen position of the most recently constructed reticle through a static accessor.
 */
using UnityEngine;

public class AimReticle : MonoBehaviour
{

    private static AimReticle instance;


    public AimReticle()
    {
        instance = this;
    }

    public static Vector3 GetPosition()
    {
        return instance.GetComponent<RectTransform>().position;
    }
}
