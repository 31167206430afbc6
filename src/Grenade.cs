/*
 * A grenade that, when autoThrowOnEnable is set, is thrown one frame after being enabled and spins
 * randomly. On its third collision it hides its mesh, places a pooled fire explosion and disables
 * itself after a second. OnEnable resets its state so the object can be reused.
 */
using UnityEngine;
using System.Collections;

public class Grenade : MonoBehaviour
{
    bool Destroyed;
    OnlyDisableAfterSeconds OnlyDisable;
    Rigidbody myBody;
    bool Initialized;
    MeshRenderer MyMesh;
    bool Throwed;
    int KickCount;
    Vector3 RotForce;

    public bool autoThrowOnEnable = true;

    public  float Multiplier=400;

    void Initialize()
    {
        OnlyDisable = GetComponent<OnlyDisableAfterSeconds>();
        myBody = GetComponent<Rigidbody>();
        MyMesh = GetComponent<MeshRenderer>();
        Initialized = true;
    }

    void OnEnable()
    {
        if (!Initialized)
        {
            Initialize();
        }
        Destroyed = false;
        // The body stays kinematic, and so motionless, until ThrowGrenade runs.
        myBody.isKinematic = true;
        MyMesh.enabled = true;
        KickCount = 0;

        if (autoThrowOnEnable)
        {
            StartCoroutine(FirstFrame());
        }
    }

    IEnumerator FirstFrame()
    {
        yield return null;//wait for other script to not override the Throw Method
        ThrowGrenade();
    }

    public void ThrowGrenade()
    {
        myBody.isKinematic = false;
        // The force is along forward plus up, which launches about 45 degrees above the grenade's
        // facing, scaled by Multiplier.
        myBody.AddForce((transform.forward + transform.up) * Multiplier);
        // Each throw picks a new spin of 30 to 100 degrees per second on each axis, applied in
        // Update while Throwed is set.
        RotForce = new Vector3(Random.Range(30f, 100f), Random.Range(30f, 100f), Random.Range(30f, 100f));
        Throwed = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!Destroyed)
        {
            KickCount++;
            // Explodes on the third contact; the first two count as bounces.
            if (KickCount > 2)
            {
                MyMesh.enabled = false;

                GameObject explosion = PoolingManager.Instantiate(PooledObjectType.FireExplosion);

                // When the pool returns null, no explosion appears, but the grenade still hides
                // and disables.
                if (explosion != null)
                {
                    explosion.transform.position = transform.position + Vector3.up / 2.5f;
                    explosion.transform.rotation = Quaternion.identity;
                    explosion.GetComponent<AudioSource>().Play();
                    explosion.GetComponent<OnlyDisableAfterSeconds>().DelayDisable(2);
                }
                OnlyDisable.DelayDisable(1);
                Destroyed = true;
                Throwed = false;
            }
        }
    }

    void Update()
    {
        if (Throwed)
        {
            transform.Rotate(RotForce * Time.deltaTime, Space.Self);
        }
    }
}
