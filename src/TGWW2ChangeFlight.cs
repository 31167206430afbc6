/// <summary>
/// When the aircraft appears in the scene, raises its maximum engine power by half, multiplies
/// pitch effect by 2.5 and doubles roll effect; each call compounds.
/// </summary>
public class TGWW2ChangeFlight : TGAircraftDependency
{
    public override void aircraftOnScene()
    {
        TGAircraft.aircraft.m_MaxEnginePower = TGAircraft.aircraft.m_MaxEnginePower * 1.5f;
        TGAircraft.aircraft.m_PitchEffect = TGAircraft.aircraft.m_PitchEffect * 2.5f;
        TGAircraft.aircraft.m_RollEffect = TGAircraft.aircraft.m_RollEffect * 2f; 
    }
}
