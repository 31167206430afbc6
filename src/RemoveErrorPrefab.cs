/*
 * Context-menu action: moves the second child up to this object's parent, then destroys this
 * object.
 */
using UnityEngine;


public class RemoveErrorPrefab : MonoBehaviour
{
    
    [ContextMenu("RemoveErrors")]
    public void RemoveErrorPrefabs()
    {
        transform.GetChild(1).SetParent(transform.parent);
        DestroyImmediate(gameObject);

    }

}
