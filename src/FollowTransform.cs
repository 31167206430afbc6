/*
 * Copies a target's position and heading onto this object every frame.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
    public Transform target;
    private Transform transform;

    private void Awake()
    {
        transform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (target != null)
        {
            transform.position = target.position;
            // LookRotation with the default world up keeps the target's forward but drops its
            // roll.
            transform.rotation = Quaternion.LookRotation(target.forward);
        }
    }
}
