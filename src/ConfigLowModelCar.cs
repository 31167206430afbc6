/*
 * Editor context-menu action that strips every MeshFilter and MeshRenderer from this object and
 * its active children, destroying each immediately from last to first.
 */
using UnityEngine;

public class ConfigLowModelCar : MonoBehaviour
{
    [ContextMenu("ConfigCar")]
    public void ConfigCar()
    {
        MeshFilter[] childrenFilter = GetComponentsInChildren<MeshFilter>();

		MeshRenderer[] childrenRenderer = GetComponentsInChildren<MeshRenderer>();
        for (int i = childrenFilter.Length - 1; i >= 0 ; i--)
        {
            DestroyImmediate(childrenFilter[i]);
        }

        for (int i = childrenRenderer.Length - 1; i >= 0 ; i--)
        {
            DestroyImmediate(childrenRenderer[i]);
        }
    }
}
