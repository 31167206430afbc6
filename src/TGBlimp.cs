using UnityEngine;

// Marks a blimp; ChopperController flies it as one.
public class TGBlimp : MonoBehaviour
{
}
