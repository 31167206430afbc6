/*
 * A static flag shared by every instance, false until something sets it.
 */
using UnityEngine;

public class TGHidePilot : MonoBehaviour
{
	public static bool isHidden = false;
}
