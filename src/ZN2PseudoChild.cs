using UnityEngine;

/// <summary>
/// Copies a parent's position and rotation each frame without being parented to it in the
/// hierarchy.
/// </summary>
public class ZN2PseudoChild : MonoBehaviour
{

    public Transform parent;
    private Transform transform;
    private GameObject parentGo;
    // Use this for initialization
    void Awake()
    {
        transform = GetComponent<Transform>();
        parentGo = parent.gameObject;
    }

    private void Start()
    {
        // Detached in Start, after Awake has cached the parent, so the follower no longer inherits
        // the parent's scale or gets destroyed along with it.
        transform.parent = null;
    }

    // Update is called once per frame
    void Update()
    {
        // Destroy takes effect at the end of the frame, so the rest of Update still runs; parentGo
        // is then also null and the object is hidden.
        if (parent == null)
        {
            Destroy(this.gameObject);
        }
        if (parentGo == null || !parentGo.activeSelf)
        {
            SetHidden(true);
        }
        else
        {
            SetHidden(false);
            transform.position = parent.position;
            transform.rotation = parent.rotation;
        }
    }

    private bool hidden;

    private void SetHidden(bool value)
    {
        if (hidden == value) return;
        hidden = value;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = !value;
        }
    }
}
