/*
 * Marks a scene object so MinimapManager places an itemType icon at its position.
 */
using UnityEngine;

public class MinimapGameItem : MonoBehaviour {
	public MinimapItem.MinimapItemType itemType;
}
