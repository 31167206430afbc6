/*
 * Editor context-menu action that moves this object and its active descendants from the Default
 * layer to Terrain, leaving objects on other layers unchanged.
 */
using UnityEngine;

public class ChangeLayerEditor : MonoBehaviour
{
    [ContextMenu("Changer")]
    public void ChangeLayers()
    {
        Transform[] childrens = this.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childrens.Length; i++)
        {
            if (childrens[i].gameObject.layer == (int)Layers.Default)
            {
                childrens[i].gameObject.layer = (int)Layers.Terrain;
            }
        }
    }
}
