using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public float shakeDuration ; //Adjust in Inspector
    public float shakeAmount = 0.7f; //Adjust in Inspector
    public float decreaseFactor = 1.0f;
    [HideInInspector]
    public float ShakeForce;

    // Private
    Vector3 originalPos;
    float heightDamping = 0;
    float VelocityDamping = 0;

    void Awake()
    {
        originalPos = transform.localPosition;
    }

    public void ActivateCameraShake(float shakeforce , float Durantion = 0.6f)
    {
        // Captured only when no shake is running; restarting mid-shake keeps the existing rest
        // point.
        if (!this.enabled)
            originalPos = transform.localPosition;
        // The default 0.6 acts as a sentinel, so passing exactly 0.6 keeps a still positive
        // shakeDuration rather than setting it.
        if (Durantion != 0.6f || shakeDuration <= 0)
            shakeDuration = Durantion;
        ShakeForce = shakeforce;
        this.enabled = true;
    }

    // Does Update Locally, So that it's smoother
    void LateUpdate()
    {
        if (shakeDuration > 0)
        { transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            // decreaseFactor scales countdown speed: at 2, a 0.6 shake ends after about 0.3
            // seconds.
            shakeDuration -= Time.deltaTime * decreaseFactor;
            
             
        }
        else
        {
            shakeDuration = 0f;
            transform.localPosition = originalPos;

           
            // Disable the Update 
            this.enabled = false;
        }
    }
}
