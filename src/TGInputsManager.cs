/// <summary>
/// Holds one static joystick sensitivity factor, 1 by default.
/// </summary>
public class TGInputsManager
{
	public static float sensivityJoystick = 1f;
}
