// Stand-in for Unity Standard Assets (CrossPlatformInput): CrossPlatformInputManager hands on to Input (the on-screen Joystick of src writes InputController instead).
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}

		public static bool GetButtonDown(string name)
		{
			return Input.GetButtonDown(name);
		}
	}
}
