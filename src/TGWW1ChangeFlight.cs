/// <summary>
/// When the aircraft appears in the scene, multiplies its pitch effect by 2.5 and its roll effect
/// by 2.
/// </summary>
public class TGWW1ChangeFlight : TGAircraftDependency
{
    public override void aircraftOnScene()
    {
        TGAircraft.aircraft.m_PitchEffect = TGAircraft.aircraft.m_PitchEffect * 2.5f;
        TGAircraft.aircraft.m_RollEffect = TGAircraft.aircraft.m_RollEffect * 2f;
    }
}
