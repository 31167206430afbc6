/*
 * On disable, detaches the first child transform, if any, to the scene root.
 */
using UnityEngine;

public class RemoveFirstChildren : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnDisable()
    {
        // Guard needed because GetChild(0) throws when there are no children.
        if(transform.childCount > 0)
            transform.GetChild(0).SetParent(null);
    }
}
