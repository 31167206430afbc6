/*
 * Tints the body and shirt renderers via _Color on their per-renderer material instances.
 */
using UnityEngine;

public class GenericDriver : MonoBehaviour {

	public MeshRenderer Body;
	public MeshRenderer Tshirt;

	public void SetDriverColors (Color bodyColor, Color ShirtColor) {
		Body.material.SetColor ("_Color", bodyColor);
		Tshirt.material.SetColor ("_Color", ShirtColor);
	}
}
