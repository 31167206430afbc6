/*
 * Color components a picker can edit, in both RGBA and HSV terms.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.ColorPicker
{
	public enum ColorValues
		{
		R,
		G,
		B,
		A,
		Hue,
		Saturation,
		Value
		}
}
