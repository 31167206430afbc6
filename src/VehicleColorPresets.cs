/*
 * Inspector data only: a set of preset colours and the currently selected one.
 */
using UnityEngine;

public class VehicleColorPresets : MonoBehaviour {
    public Color[] PresetColors;
    public Color SelectedColor;
}
