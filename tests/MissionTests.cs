using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
    // An earlier run got this far in the story.
    static void Story(int mainMission) { PlayerPrefs.SetInt("CurrentMainMission", mainMission); }

    // Walks to the phone south-west of the spawn point.
    static string ToThePhone() { return Game.Do("wait 2", "axis Vertical -1", "wait 1.8", "axis Horizontal -1", "wait 0.5", "axis Vertical 0", "axis Horizontal 0", "wait 1", "screen"); }

    [Fact]
    public void J16_TheNextMainMissionStartsAndThePhoneOffersASideMission()
    {
        Game.Start(() => Story(0));
        Game.Do("wait 2");
        Assert.True(GlobalMissionsManager.IsMissionActive && GlobalMissionsManager.MainMissionActive);
        Assert.Equal(GlobalMissionsManager.MissionType.Raid, GlobalMissionsManager.ActiveMissionType);
        Assert.True(Game.Find("Warehouse/StartPoint").activeSelf);

        string offer = ToThePhone();
        Assert.Contains("MissionAvailable", offer);
        Assert.Contains("TasksText: \"- ", offer);
        Game.Do("click DeclineButton", "wait 1");
        Assert.DoesNotContain("MissionAvailable", Game.Do("screen"));
        Assert.Equal(GlobalMissionsManager.MissionType.Raid, GlobalMissionsManager.ActiveMissionType);

        Assert.Contains("TasksText", Game.Do("axis Vertical 1", "wait 1.5", "axis Vertical 0", "axis Vertical -1", "wait 1.8", "axis Vertical 0", "wait 1", "screen"));
        Game.Do("click AcceptButton", "wait 1");
        Assert.True(GlobalMissionsManager.IsMissionActive);
        Assert.False(GlobalMissionsManager.CurrentActiveMission().isMainMission);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void J17_TheRaidIsOfferedAtItsStartAndWonByKillingTheGang()
    {
        Game.Start(() => Story(0));
        string arrived = Game.Do("wait 2", "axis Vertical 1", "wait 10", "axis Vertical 0", "axis Horizontal -1", "wait 2.3", "axis Horizontal 0", "wait 1", "screen");
        Assert.Contains("Start Raid ?", arrived);
        Game.Do("press Start_Mission", "wait 1");
        Assert.Equal(3, MissionsManager.instance.enemyInstances.Count);
        Assert.Equal((int)ViewModeManager.ViewModeType.Inactive, ViewModeManager.ActiveMode);
        Game.Do("wait 4");
        Assert.Equal((int)ViewModeManager.ViewModeType.ThirdPersonView, ViewModeManager.ActiveMode);
        // The near one has walked its patrol route west.
        Assert.True(MissionsManager.instance.enemyInstances[0].transform.position.x < -8f);

        // The gang stands on the street north of the raid's car: the rocket launcher (seven notches up the weapons)
        // takes the two far ones, the car runs over the near one.
        string[] rocket = { "press Fire2", "wait 1.5", "axis Fire1 1", "wait 0.5", "axis Fire1 0", "wait 3" };
        Game.Do(Enumerable.Repeat(new[] { "axis Mouse_ScrollWheel 1", "wait 0.1", "axis Mouse_ScrollWheel 0", "wait 0.1" }, 7).SelectMany(c => c).ToArray());
        Game.Do(new[] { "wait 1", "axis MousePosition_X 640", "axis MousePosition_Y 360" }.Concat(rocket).Concat(rocket).ToArray());
        Game.Do("press Enter_Vehicle", "wait 5", "axis Vertical 1", "axis Horizontal -0.175", "wait 2", "axis Horizontal 0", "axis Vertical -1", "wait 1.2", "axis Vertical 0", "wait 3");
        string done = Game.Do("screen");
        Assert.Contains("CompletedText: \"Mission Completed\"", done);
        Assert.Contains("Star3: fill 1", done);
        Assert.Contains("ContinueButton: [button]", done);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentMainMission"));
        Assert.Equal(GlobalMissionsManager.MissionType.Assassination, GlobalMissionsManager.ActiveMissionType);
        // The third rank's 2000, give or take a tenth, and the money (10 to 50) that a dead gangster drops under the car.
        Assert.InRange(TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC), 1800f, 2350f);
        Assert.Equal(6, GTA2GameManager.instance.canvasController.PlayerGrenadeCount);
        Game.Do("click ContinueButton", "wait 1");
        Assert.DoesNotContain("MissionCompleted", Game.Do("screen"));
    }

    [Fact]
    public void J18_TheWitnessIsKilledAndTheGarageEndsTheMission()
    {
        Game.Start(() => Story(1));
        Game.Do("wait 2");
        GameObject witness = Game.Find("Witness(Clone)(0)");
        Assert.True(witness.activeSelf);
        Assert.Equal(new Vector3(40f, GameScene.Ground, 40f), witness.transform.position);
        Game.Do("wait 1", "axis Horizontal 1", "wait 7", "axis Horizontal 0", "wait 0.5", "press Enter_Vehicle", "wait 5", "axis Vertical 1", "wait 4", "axis Vertical 0", "wait 1");
        Assert.False(witness.GetComponent<HealthHandler>().IsAlive);
        Assert.True(AssassinationMission.TargetEliminated);
        Assert.Contains("NpcText: \"Get to a garage\"", Game.Do("screen"));
        // The player drives off at once, before the police car that the wanted level calls closes in.
        string done = Game.Do("wait 0.5", "axis Vertical 1", "wait 5", "axis Vertical 0", "wait 2", "screen");
        Assert.Contains("CompletedText: \"Mission Completed\"", done);
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentMainMission"));
    }

    [Fact]
    public void J19_TheBankPaysForItsAtmsAndSafeAndTheGarageEndsTheHeist()
    {
        Game.Start(() => Story(2));
        Game.Do("wait 2", "axis Horizontal 1", "wait 3.2", "axis Horizontal 0", "wait 0.5", "press Enter_Vehicle", "wait 5");
        // The player drives on at once, before the police cars that the alarm calls close in.
        string robbed = Game.Do("axis Vertical 1", "wait 5", "axis Vertical 0", "wait 0.5", "screen");
        // 1000 an ATM, 5000 the safe, and the money that the broken machines drop on the way.
        float money = TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC);
        Assert.InRange(money, 8000f, 8200f);
        Assert.Contains("NpcText: \"Get to a garage\"", robbed);
        Assert.True(Garage.FinishMissionOnClear);
        string done = Game.Do("axis Vertical 1", "wait 5", "axis Vertical 0", "wait 1", "screen");
        Assert.Contains("CompletedText: \"Mission Completed\"", done);
        Assert.Contains("Star3: fill 1", done);
        // The third rank's 2000, give or take a tenth.
        Assert.InRange(TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC) - money, 1800f, 2200f);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentMainMission"));
    }

    // J16: a death drops the heist before its first objective; when it starts again, its marker shows again.
    [Fact]
    public void TheHeistStartedAgainAfterADeathShowsItsMarker()
    {
        Game.Start(() => Story(2));
        Game.Do("wait 1", "axis Vertical -1", "wait 12", "axis Vertical 0", "wait 10");
        Assert.Contains("ObjectiveMarker", Game.Do("wait 4", "screen"));
        Assert.True(GlobalMissionsManager.IsMissionActive);
    }

    [Fact]
    public void J22_TheRaceStartsInACarAndIsWonWithItsTime()
    {
        Game.Start(() => Story(3));
        Game.Do("wait 2", "axis Horizontal -1", "wait 3.2", "axis Horizontal 0", "wait 0.5", "press Enter_Vehicle", "wait 5", "axis Vertical 1", "wait 3", "axis Vertical 0", "wait 1");
        Assert.Contains("LargadaText: \"3\"", Game.Do("screen"));
        string done = Game.Do("wait 4", "axis Vertical 1", "wait 6", "axis Vertical 0", "wait 2", "screen");
        Assert.Contains("CompletedText: \"Mission Completed\"", done);
        Assert.Contains("Rank3", done);
        Assert.Contains("Time: \"00:20\"", done);
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentMainMission"));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void TheRaceFailsWhenThePlayerLeavesTheCar()
    {
        Game.Start(() => Story(3));
        Game.Do("wait 2", "axis Horizontal -1", "wait 3.2", "axis Horizontal 0", "wait 0.5", "press Enter_Vehicle", "wait 5", "axis Vertical 1", "wait 3", "axis Vertical 0", "wait 5");
        string failed = Game.Do("press Enter_Vehicle", "wait 4", "screen");
        Assert.Contains("Mission Failed!", failed);
        Assert.DoesNotContain("RaceText", failed);
    }

    // The military heist running, the player set down beside its tank: its jobs start at getting in.
    static MilitaryHeistMission BesideTheHeistsTank()
    {
        Game.Start(() => Story(4));
        Game.Do("wait 2");
        MilitaryHeistMission heist = Object.FindObjectOfType<MilitaryHeistMission>();
        GameScene.Player.transform.position = heist.missionVehicle.transform.position + new Vector3(0f, 0f, 4f);
        return heist;
    }

    // J20: the military heist hands out its tank (VehicleID 1000) at the army depot; getting in reveals the fuel tanks and
    // destroying them all wins.
    [Fact]
    public void J20_TheHeistsTankRevealsTheTargetsAndDestroyingThemWins()
    {
        MilitaryHeistMission heist = BesideTheHeistsTank();
        Assert.Equal(1000, heist.missionVehicle.GetComponent<VehicleID>().ID);
        Assert.All(heist.targetHealths, t => Assert.False(t.enabled));
        Assert.Contains("NpcText: \"Destroy the fuel tanks\"", Game.Do("wait 0.5", "press Enter_Vehicle", "wait 1.5", "screen"));
        Assert.Contains(heist.targetHealths, t => t.enabled && t.gameObject.layer == (int)Layers.Enemies);
        string done = Game.Do("axis Vertical 1", "wait 4", "axis Vertical 0", "wait 1", "press Fire2", "wait 1.5", "axis Fire1 1", "wait 1", "axis Fire1 0", "wait 3", "screen");
        Assert.Contains("CompletedText: \"Mission Completed\"", done);
        Assert.Equal(5, PlayerPrefs.GetInt("CurrentMainMission"));
        Assert.Empty(Game.Exceptions);
    }

    // Getting out of the heist's tank hides the fuel tanks and points the objective back at the tank; getting back in
    // shows them again.
    [Fact]
    public void LeavingTheHeistsTankHidesTheTargetsUntilThePlayerIsBack()
    {
        MilitaryHeistMission heist = BesideTheHeistsTank();
        GameObject tank = heist.missionVehicle;
        Game.Do("wait 0.5", "press Enter_Vehicle", "wait 1.5");
        Assert.Contains(heist.targetHealths, t => t.enabled);

        Assert.DoesNotContain("in MilitaryTank", Game.Do("press Enter_Vehicle", "wait 3", "screen"));
        Assert.All(heist.targetHealths, t => Assert.False(t.enabled || t.gameObject.layer == (int)Layers.Enemies));
        Assert.True(Vector3.Distance(tank.transform.position, Game.Find("Missions/ObjectivePoint").transform.position) < 0.5f);

        Assert.Contains("in MilitaryTank", Game.Do("press Enter_Vehicle", "wait 1.5", "screen"));
        Assert.Contains(heist.targetHealths, t => t.enabled && t.gameObject.layer == (int)Layers.Enemies);
        Assert.Empty(Game.Exceptions);
        // Out again: the scene's teardown would take the player out of the tank of the running heist.
        Game.Do("press Enter_Vehicle", "wait 3");
    }

    [Fact]
    public void TheMilitaryHeistFailsWhenItsTankIsDestroyed()
    {
        Game.Start(() => Story(4));
        Game.Do("wait 2");
        GameObject tank = Object.FindObjectOfType<MilitaryHeistMission>().missionVehicle;
        tank.GetComponent<HealthHandler>().TakeDamage(new DamageSource { power = 5000f, HitPoint = tank.transform.position });
        Assert.Contains("Mission Failed!", Game.Do("wait 0.5", "screen"));
        Assert.False(GlobalMissionsManager.IsMissionActive);
    }

    // J21: the car heist puts its target, a sports car with the mission's VehicleID, on a random car waypoint of the roads
    // (the game's code sets it back on its waypoint when it finds it off the ground); the marker follows it. The player
    // is set down in its way, where it stops: the job starts at getting in.
    static VehicleHeistMission HeistOnTheRoad()
    {
        Game.Start(() => Story(5));
        Game.Do("wait 8");
        VehicleHeistMission heist = Object.FindObjectOfType<VehicleHeistMission>();
        TrafficSystemCar target = heist.vehicle.GetComponent<TrafficSystemCar>();
        Assert.Equal(heist.vehicleID, heist.vehicle.GetComponent<VehicleID>().ID);
        Assert.InRange(target.targetWaypoint.index, 0, 365);
        Assert.True(target.targetWaypoint.wayPointType == WaypointListItem.WayPointType.Car && !target.targetWaypoint.ParkWaypoint);
        GameScene.Player.transform.position = heist.vehicle.transform.position + heist.vehicle.transform.forward * 8f;
        Game.Do("wait 3");
        Assert.True(target.carSpeed < 0.1f);
        Assert.True(Vector3.Distance(heist.vehicle.transform.position, Game.Find("Missions/ObjectivePoint").transform.position) < 0.5f);
        return heist;
    }

    [Fact]
    public void J21_TheStolenTargetCarBroughtToAGarageWins()
    {
        VehicleHeistMission heist = HeistOnTheRoad();
        Assert.Contains("ObjectiveMarker", Game.Do("screen"));
        string inside = Game.Do("press Enter_Vehicle", "wait 4", "screen");
        GameObject car = GTA2GameManager.instance.PlayerCar;
        Assert.Equal("SportsCar(Clone)", car.name);
        Assert.Equal(heist.vehicleID, car.GetComponent<VehicleID>().ID);
        Assert.Contains("NpcText: \"Bring it to a garage\"", inside);
        Transform garage = Game.Find("Missions/ObjectivePoint").transform;
        Assert.Equal(Garage.GetClosestTo(car.transform.position).transform.position, garage.position);

        // The player drives after the marker: the wheel towards it, the throttle on.
        for (int i = 0; i < 300 && GlobalMissionsManager.IsMissionActive; i++)
        {
            Vector3 to = garage.position - car.transform.position;
            float turn = Vector3.SignedAngle(car.transform.forward, new Vector3(to.x, 0f, to.z), Vector3.up);
            Game.Do("axis Horizontal " + Mathf.Clamp(Mathf.Round(turn / 10f), -1f, 1f), "axis Vertical 1", "wait 0.1");
        }
        string done = Game.Do("axis Horizontal 0", "axis Vertical 0", "wait 2", "screen");
        Assert.Contains("CompletedText: \"Mission Completed\"", done);
        // The won heist's target no longer draws the marker: it points at the telephone of the next mission.
        Assert.Contains("GooglePoint: icon GooglePoint at (-4.0, -12.0)", done);
        Assert.Equal(6, PlayerPrefs.GetInt("CurrentMainMission"));
        Assert.True(GlobalMissionsManager.AllMissionsCompleted);
        Assert.Equal(0, car.GetComponent<VehicleID>().ID);
        Assert.Empty(Game.Exceptions);
    }

    // Losing the target fails the heist, on the road or once stolen.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheCarHeistFailsWhenTheTargetIsDestroyed(bool stolen)
    {
        VehicleHeistMission heist = HeistOnTheRoad();
        if (stolen) Game.Do("press Enter_Vehicle", "wait 4");
        GameObject target = stolen ? GTA2GameManager.instance.PlayerCar : heist.vehicle;
        target.GetComponentInChildren<HealthHandler>().TakeDamage(new DamageSource { power = 5000f, HitPoint = target.transform.position });
        Assert.Contains("Mission Failed!", Game.Do("wait 0.5", "screen"));
        Assert.False(GlobalMissionsManager.IsMissionActive);
        Assert.False(heist.vehicle.activeSelf);
    }

    // The ammo reward goes to the weapons' ammo (the AIR_SUPPORT currency) and is kept, not reset to a full refill.
    [Theory]
    [InlineData(120f, 2, 600)]
    [InlineData(300f, 1, 500)]
    public void TheRankFollowsTheTimeAndPaysItsRewards(float time, int rank, int ammo)
    {
        Game.Start(() => Story(3));
        Game.Do("wait 2");
        GlobalMissionsManager.GlobalMission m = GlobalMissionsManager.CurrentActiveMission();
        Assert.Equal(GlobalMissionsManager.MissionType.Race, m.type);
        m.rank3Time = 60f; m.rank2Time = 200f; m.rank1Time = 400f;
        Game.Find("Missions").GetComponent<GlobalMissionsManager>().missions[17] = m;
        GlobalMissionsManager.WinMission(time);
        string done = Game.Do("wait 3", "screen");
        Assert.Contains("Star" + rank + ": fill 1", done);
        Assert.DoesNotContain("Star" + (rank + 1) + ": fill 1", done);
        Assert.Equal(ammo, FPSWeaponsController.CurrentAmmoTotal);
        Assert.Equal(ammo, (int)TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT));
    }
}
