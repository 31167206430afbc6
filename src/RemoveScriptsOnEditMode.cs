/*
 * Context-menu action that destroys every MonoBehaviour on this object and its active children,
 * this component included.
 */
using UnityEngine;

public class RemoveScriptsOnEditMode : MonoBehaviour
{
    
    [ContextMenu("RemoveAll")]
    public void RemoveScripts() {
        MonoBehaviour[] scripts = GetComponentsInChildren<MonoBehaviour>();
        for (int i = 0; i < scripts.Length; i++) {
            DestroyImmediate(scripts[i]);
        }
    }
}
