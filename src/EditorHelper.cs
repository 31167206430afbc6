/*
 * Development helper. It exposes a sniper audio clip through a static instance, toggles game speed
 * with a key, and offers context-menu actions for physics tests and animator hashes.
 */
using UnityEngine;

public class EditorHelper : MonoBehaviour
{
    public AudioClip sniperShot;

    public static AudioClip SniperShot
    {   get {  return instance.sniperShot; }
    }

    static EditorHelper instance;

    // Use this for initialization
    public EditorHelper()
    {
        // The constructor sets the shared instance, so SniperShot reads from the most recently
        // constructed EditorHelper.
        instance = this;
    }

    public void Update()
    {
        Inputs();


    }

    void Inputs()
    {
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            // Switches between 1 and 5: 5/1 = 5 and 5/5 = 1. Any other current scale gives a
            // different result, such as 0.5 giving 10.
            Time.timeScale = 5 / Time.timeScale;
        }
    }

    [ContextMenu("BouncyCars")]
    public void MakeCarsBouncy()
    {
        // Makes every traffic car light, gravity-driven and max-friction, and disables its traffic
        // script; the PhysicsTrigger radius is then widened to 200.
        var cars =FindObjectsOfType<TrafficSystemCar>();

        for (int i = 0; i < cars.Length; i++)
        {
            var rb = cars[i].transform.root.GetComponentInChildren<Rigidbody>();
            rb.mass = 0.1f;
            rb.useGravity = true;
            var colls = rb.GetComponents<Collider>();


            for (int j = 0; j < colls.Length; j++)
            {
                colls[j].material = GTA2GameManager.Physics.GetMaterial(
                    GTA2GameManager.GMPhysics.PhysicMaterialType.MaxFriction);
            }

            cars[i].enabled = false;

        }


        GameObject.Find("PhysicsTrigger").GetComponent<SphereCollider>().radius = 200;

    }


    public string animatorStringHash;
    public string animatorHash;
    [ContextMenu("GetAnimatorHash") ]
    public void GetHash()
    {
        // Stored as text so the hash of animatorStringHash can be read in the inspector.
        animatorHash =  Animator.StringToHash(animatorStringHash).ToString();
    }

}
