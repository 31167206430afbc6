/*
 * Turns an object into a breakable prop driven by its HealthHandler. On death it moves itself and
 * its listed children to the destroyed layer, gives each a Rigidbody so physics takes over, and
 * swaps their collider materials. On renew it puts everything back from serialized snapshots. The
 * destroyed flag keeps the two handlers alternating, so a repeated death or renew does nothing.
 */
using UnityEngine;

public class DestroyableTarget : MonoBehaviour {

    public Layers destroyedLayer;
    public GTA2GameManager.GMPhysics.PhysicMaterialType destroyedMaterial;
    public Transform[] childs;

    [SerializeField] private Vector3 originalPosition;
    [SerializeField] private Quaternion originalRotation;
    [SerializeField] private Layers[] aliveLayers;
    [SerializeField] private Quaternion[] childRots;
    [SerializeField] private Vector3[] childPosts;
    [SerializeField] private Collider[] colliders;
    private bool destroyed;

    void Awake () {
        // Needs a HealthHandler on the same object; both handlers are subscribed once here and
        // never removed.
        GetComponent<HealthHandler>().OnDeath += OnDeath;
        GetComponent<HealthHandler>().OnRenew += Restore;
    }
    void Start () {
    }
    void Update () {
    
    }
    void OnDeath()
    {
        if (destroyed)
            return;

        gameObject.layer = (int)destroyedLayer;
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].gameObject.layer = (int)destroyedLayer;
            childs[i].gameObject.AddComponent<Rigidbody>();
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].material = GTA2GameManager.Physics.GetMaterial(destroyedMaterial);
        }
        gameObject.AddComponent<Rigidbody>();
        destroyed = true;
    }
    void Restore()
    {
        if (!destroyed)
            return;

        // aliveLayers holds the root's layer at index 0 and child i's layer at index i + 1, so it
        // needs one more entry than childs.
        if (aliveLayers.Length > 0)
            gameObject.layer = (int)aliveLayers[0];

        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].gameObject.layer = (int)aliveLayers[i + 1];
            childs[i].position = childPosts[i];
            childs[i].rotation = childRots[i];
            Destroy(childs[i].gameObject.GetComponent<Rigidbody>());
        }
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].material = null;
        }
        Destroy(gameObject.GetComponent<Rigidbody>());

        transform.position = originalPosition;
        transform.rotation = originalRotation;
        destroyed = false;
    }
}
