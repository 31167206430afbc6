using UnityEngine;

// Marks the main gear's wheel object, which GearManager shows while the gear is down.
public class TGMainWheels : MonoBehaviour
{
}
