/// <summary>
/// When the aircraft appears in the scene, doubles its maximum engine power and roll effect,
/// multiplies pitch effect by 6 and banked-turn effect by 3; each call compounds these factors.
/// </summary>
public class TGWarFighterChangeFlight : TGAircraftDependency
{
    public override void aircraftOnScene()
    {
        TGAircraft.aircraft.m_MaxEnginePower = TGAircraft.aircraft.m_MaxEnginePower * 2f;
        TGAircraft.aircraft.m_PitchEffect = TGAircraft.aircraft.m_PitchEffect * 6f;
        TGAircraft.aircraft.m_RollEffect = TGAircraft.aircraft.m_RollEffect * 2f;
        TGAircraft.aircraft.m_BankedTurnEffect = TGAircraft.aircraft.m_BankedTurnEffect * 3f;
    }
}
