using UnityEngine;

public static class TGStaticsAndTools
{
	// Inclusive bounds: a value equal to min or max returns that bound.
	public static float clamp(float value, float min, float max)
	{
		return (value <= min) ? min : (value >= max) ? max : value;
	}

	// Returns target once value is closer to it than threshold.
	public static float snap(float value, float target, float threshold)
	{
		return Mathf.Abs(value - target) < threshold ? target : value;
	}

	// Instantiates prefab as a child of parent, at the parent's local origin.
	public static GameObject InstantiateAtZero(GameObject prefab, Transform parent)
	{
		GameObject obj = Object.Instantiate(prefab, parent);
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}
}
