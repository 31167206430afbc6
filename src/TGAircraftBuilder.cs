/// <summary>
/// Holds only the AircraftPadrao enum, which has five values.
/// </summary>
public class TGAircraftBuilder
{
	public enum AircraftPadrao
	{
		WW2,
		Jato,
		Helicopter,
		RemoteControl,
		Fighter
	}
}
