/*
 * Scripts vehicle scenarios end to end: each test boots the scene with Game.Start, feeds Game.Do a
 * sequence of input and timing commands, and checks the resulting state through
 * GTA2GameManager.instance and the text that the "screen" and "vehicles" commands return.
 * WalkNorthTo brings the player beside a place by polling his position between short waits.
 * ParkedCar, Flat and CarInGarage locate scene objects by spawn position or horizontal distance.
 * State between runs travels through PlayerPrefs, which some tests seed in the callback that
 * Game.Start takes, and the tilt test sets an environment variable around Game.Start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VehicleTests
{
    // Gets in, then drives the south car into the wall at full speed.
    static readonly string[] CrashSouthCar = { "press Enter_Vehicle", "wait 4", "axis Vertical 1", "wait 6", "axis Vertical 0" };

    // The player walks north from the spawn until abreast of the place (a parked car, a garage), then sideways to
    // within 3 of it, and stops.
    static string WalkNorthTo(Vector3 place)
    {
        // The axis stays held across the following Do calls until it is set back to 0, so the loop
        // below only has to wait and watch.
        Game.Do("wait 1", "axis Vertical 1");
        // Polls every 0.1 s for at most 300 steps (30 s) and stops 1.2 short of the place, e.g. at
        // z 38.8 for a place at z 40. The cap ends the loop without failing if the player is
        // blocked; the caller's later asserts catch that.
        for (int i = 0; i < 300 && Gm.PlayerCharacter.transform.position.z < place.z - 1.2f; i++) Game.Do("wait 0.1");
        // Mathf.Sign returns 1 or -1 (1 for zero), so the player turns toward the side the place
        // lies on and walks east when its x is 0.
        Game.Do("axis Vertical 0", "axis Horizontal " + Mathf.Sign(place.x));
        // Same 30 s cap; it stops once the player is within 3 on x, which is close enough for
        // Enter_Vehicle to find the car.
        for (int i = 0; i < 300 && Mathf.Abs(Gm.PlayerCharacter.transform.position.x - place.x) > 3f; i++) Game.Do("wait 0.1");
        // Releases the axis and lets the player settle for 1 s; callers may prepend the returned
        // text to later output.
        return Game.Do("axis Horizontal 0", "wait 1");
    }

    static GTA2GameManager Gm { get { return GTA2GameManager.instance; } }

    static TrafficSystemCar ParkedCar(Vector3 place)
    {
        // First throws if no traffic car spawned exactly there, so a moved parking spot fails the
        // test here. Unity's Vector3 == compares approximately, not bit for bit.
        return Object.FindObjectsOfType<TrafficSystemCar>().First(c => c.SpawnedPos == place);
    }

    /// <summary>
    /// a and b are struct copies, so zeroing y leaves the callers' vectors intact and height is
    /// ignored, e.g. (3,5,4) to (0,0,0) gives 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0f; return Vector3.Distance(a, b); }

    static VehicleFindScript CarInGarage()
    {
        // FirstOrDefault returns null when no car stands within 5 of the garage; the garage test
        // asserts on that null.
        return Object.FindObjectsOfType<VehicleFindScript>().FirstOrDefault(c => Flat(c.transform.position, GameScene.PlayerGaragePos) < 5f);
    }

    // J3: the police car that parks beside the wanted player and lets its cops out is entered as any parked car: its
    // playable twin (Resources "PlayableVehicles/PoliceCar") takes its place and drives. One police hit wrecks a player's
    // car (ten times the shot on 20 health), so the twin is kept invincible here; a chasing police car still rams it as
    // the player gets in, and this timing leaves it drivable.
    [Fact]
    public void AParkedPoliceCarIsEnteredAndDriven()
    {
        Game.Start();
        // The scroll wheel takes the gun and two Camera presses go third person, action, first
        // person; the 2.5 s burst is what brings the police.
        Game.Do("wait 2", "press Mouse_ScrollWheel", "wait 1", "press Camera", "press Camera", "axis Fire1 1", "wait 2.5", "axis Fire1 0");
        TrafficSystemCar parked = null;
        // Up to 200 polls of 0.1 s (20 s) for a police car whose traffic car has parked; it stays
        // null if none does.
        for (int i = 0; i < 200 && parked == null; i++)
        {
            Game.Do("wait 0.1");
            parked = Object.FindObjectsOfType<AIPoliceCar>().Select(c => c.trCar).FirstOrDefault(c => c.Parked);
        }
        Assert.NotNull(parked);
        Game.Do("press Enter_Vehicle");
        // Set straight after the press, before the 4 s wait, so a ram during the entry cannot
        // wreck the twin; Gm.PlayerCar must already be set by then or this line throws.
        Gm.PlayerCar.GetComponent<HealthHandler>().Invincible = true;
        string inside = Game.Do("wait 4", "screen");
        Assert.Contains("in PoliceCar(Clone)", inside);
        // The PoliceEffects child is what tells the police twin apart from an ordinary playable
        // car.
        Assert.NotNull(Gm.PlayerCar.GetComponentInChildren<PoliceEffects>());
        Vector3 start = Gm.PlayerCar.transform.position;
        Game.Do("axis Vertical 1", "wait 1.5");
        Assert.True(Gm.PlayerCar.GetComponent<EVP.VehicleController>().speed > 5f);
        // Checked on the flat because a car settling on its suspension would otherwise add height
        // to the distance.
        Assert.True(Flat(Gm.PlayerCar.transform.position, start) > 5f);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void StealParkedCarDriveSteerAndGetOutBesideIt()
    {
        Game.Start();
        // Fetched before entering because afterwards the traffic car is moved away and can no
        // longer be found by its place.
        TrafficSystemCar parked = ParkedCar(GameScene.ParkNorth);
        string inside = WalkNorthTo(GameScene.ParkNorth) + Game.Do("press Enter_Vehicle", "wait 4", "screen");
        Assert.Contains("DrivingGroup", inside);
        Assert.DoesNotContain("HealthBar", inside);
        Assert.Contains("in DefaultCar(Clone) speed 0.0", inside);
        Assert.Contains("view VehicleView", inside);
        GameObject car = Gm.PlayerCar;
        Assert.Equal(car.transform, Gm.PlayerCharacter.transform.parent);
        // The stolen traffic car is parked far below the map rather than destroyed, while a
        // playable copy drives in its place.
        Assert.True(parked.transform.position.y < -400f);
        // The copy takes over the traffic car's chosen colour preset.
        Assert.Equal(parked.colorPresets.SelectedColor, car.GetComponent<EVP.VehicleDamage>().CarRenderers.material.GetColor("_Color"));

        Game.Do("axis Vertical 1", "wait 1.5");
        Assert.True(car.GetComponent<EVP.VehicleController>().speed > 5f);
        Assert.True(car.transform.position.z > GameScene.ParkNorth.z + 5f);
        Game.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "axis Vertical 0", "wait 3");
        // Steering right for 1 s at speed should turn the car's yaw into the 20 to 120 degree
        // band.
        Assert.InRange(car.transform.eulerAngles.y, 20f, 120f);
        Assert.Contains("HealthBar: fill 1", Game.Do("press Enter_Vehicle", "wait 3", "screen"));
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.Null(Gm.PlayerCharacter.transform.parent);
        // The player is set down beside the car: no nearer than 0.5, so not inside it, and no
        // farther than 4.
        Assert.InRange(Flat(Gm.PlayerCharacter.transform.position, car.transform.position), 0.5f, 4f);
        Assert.Equal(ViewModeManager.ViewModeType.ThirdPersonView, (ViewModeManager.ViewModeType)ViewModeManager.ActiveMode);
        // The parking place is freed once the car stands away from it; the car left behind goes once the player walks off.
        Assert.False(PathFinder.path[parked.SpawnedWayPointIndex].IsFilled);
        // Walks 5 s away and waits 11 s for the abandoned car to be removed.
        Game.Do("axis Vertical -1", "wait 5", "axis Vertical 0", "wait 11");
        // Unity's overloaded == reports a destroyed object as null; Assert.Null would look at the
        // C# reference and fail.
        Assert.True(car == null);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void GettingOutJustAfterSittingDownPutsThePlayerOnFoot()
    {
        Game.Start();
        WalkNorthTo(GameScene.ParkNorth);
        // Exits right after the 4 s entry, so the case where the sitting-down step has just ended
        // is covered.
        Game.Do("press Enter_Vehicle", "wait 4", "press Enter_Vehicle", "wait 3");
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.Null(Gm.PlayerCharacter.transform.parent);
        Vector3 before = Gm.PlayerCharacter.transform.position;
        Game.Do("axis Vertical -1", "wait 1", "axis Vertical 0");
        // Moving more than 2 proves the player is back in control on foot and not stuck in the
        // seat animation.
        Assert.True(Flat(Gm.PlayerCharacter.transform.position, before) > 2f);
    }

    [Fact]
    public void OnlyAnUprightParkedOrStealableCarCanBeEntered()
    {
        Game.Start();
        TrafficSystemCar parked = ParkedCar(GameScene.ParkNorth);
        WalkNorthTo(GameScene.ParkNorth);
        // With both flags cleared, the car is still the single nearest car but must refuse entry.
        parked.Parked = false;
        parked.Stealable = false;
        Game.Do("press Enter_Vehicle", "wait 1");
        Assert.Single(Gm.nearestCar.NearestCars);
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.Null(Gm.PlayerCar);

        parked.Parked = true;
        // A 180 degree roll turns the car over; the 1.4 lift keeps the upside-down body out of the
        // ground.
        parked.transform.eulerAngles = new Vector3(0f, 0f, 180f);
        parked.transform.position += Vector3.up * 1.4f;
        Game.Do("press Enter_Vehicle", "wait 1");
        Assert.Null(Gm.PlayerCar);

        // Restoring pose and place makes the same parked car enterable again, so the earlier
        // refusals came from the flags and the pose.
        parked.transform.eulerAngles = Vector3.zero;
        parked.transform.position = GameScene.ParkNorth;
        Game.Do("press Enter_Vehicle", "wait 4");
        Assert.True(Gm.PlayerInsideVehicle);
    }

    [Fact]
    public void PedalsAccelerateBrakeReverseAndBrakeAgain()
    {
        Game.Start();
        WalkNorthTo(GameScene.ParkNorth);
        Game.Do("press Enter_Vehicle", "wait 4", "axis Vertical 1", "wait 1");
        EVP.VehicleController car = Gm.PlayerCar.GetComponent<EVP.VehicleController>();
        Assert.Equal(1f, car.throttleInput);
        // Reverse while rolling forward brakes first: throttle 0 and brake 1 until the car stops.
        Game.Do("axis Vertical -1", "wait 0.2");
        Assert.Equal(0f, car.throttleInput);
        Assert.Equal(1f, car.brakeInput);
        Game.Do("wait 2");
        // After 2 s the car has stopped and is reversing, so throttle turns to -1 and speed goes
        // negative.
        Assert.True(car.speed < -0.5f);
        Assert.Equal(-1f, car.throttleInput);
        // The mirror case: forward while reversing brakes first, then drives forward after 1.5 s.
        Game.Do("axis Vertical 1", "wait 0.1");
        Assert.Equal(0f, car.throttleInput);
        Assert.Equal(1f, car.brakeInput);
        Game.Do("wait 1.5");
        Assert.True(car.speed > 0.5f);
        Assert.Equal(1f, car.throttleInput);
    }

    // J26 control by tilt: on the phone build (GAME_MOBILE=1) the tilt steers the car, one way and then the other.
    [Fact]
    public void TiltSteersTheCarOnThePhoneWhenTheOptionsChooseIt()
    {
        // Read at Game.Start, so it is set first; the finally clears it so later tests run the
        // desktop build.
        System.Environment.SetEnvironmentVariable("GAME_MOBILE", "1");
        try
        {
            Game.Start();
            // Dragging the control slider in the options chooses tilt steering; Escape closes the
            // menu.
            Game.Do("wait 1", "press Options", "wait 0.5", "drag ControlSlider 50 0", "key Escape");
            WalkNorthTo(GameScene.ParkNorth);
            Game.Do("press Enter_Vehicle", "wait 4", "axis Vertical 1", "wait 1");
            Transform car = Gm.PlayerCar.transform;
            float ahead = car.eulerAngles.y;
            Game.Do("tilt 0.5 0 0", "wait 1");
            float right = car.eulerAngles.y;
            Game.Do("tilt -0.5 0 0", "wait 1");
            // DeltaAngle gives a signed difference in -180..180, so crossing 0/360 does not
            // matter, e.g. 355 to 10 is 15.
            Assert.True(Mathf.DeltaAngle(ahead, right) > 10f);
            Assert.True(Mathf.DeltaAngle(right, car.eulerAngles.y) < -10f);
            Assert.Empty(Game.Exceptions);
        }
        finally { System.Environment.SetEnvironmentVariable("GAME_MOBILE", null); }
    }

    [Fact]
    public void CrashesSwingThenDropPartsSetTheCarOnFireAndItExplodesWithTheDriver()
    {
        Game.Start();
        WalkNorthTo(GameScene.ParkSouth);
        // Appending "vehicles" makes this same Do call return the vehicle report right after the
        // crash.
        string crash = Game.Do(CrashSouthCar.Concat(new[] { "vehicles" }).ToArray());
        Assert.Contains("health 9.1/20 driven colour", crash);
        Assert.Contains("Hood swinging", crash);
        // Reversing and ramming again turns the loose hood into a dropped part and sets the car on
        // fire.
        string burning = Game.Do("axis Vertical -1", "wait 3", "axis Vertical 1", "wait 4", "axis Vertical 0", "vehicles");
        Assert.Contains("driven burning", burning);
        Assert.Contains("Hood dropped", burning);
        // A dropped part is detached from the car's hierarchy.
        Assert.Null(Gm.PlayerCarVehicleFind.vehicleDamage.DropParts[0].transform.parent);

        // The fire burns the car down within a minute; the driver dies with it (and is later respawned).
        string after = "";
        // Up to 60 polls of 1 s until the report says the burning car is destroyed.
        for (int i = 0; i < 60 && !after.Contains("destroyed"); i++) after = Game.Do("wait 1", "vehicles");
        after += Game.Do("wait 1.5", "screen");
        Assert.Contains("destroyed", after);
        Assert.Contains("LeftDoor dropped", after);
        Assert.Contains("HealthBar: fill 0", after);
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.False(Gm.PlayerCharacter.GetComponent<HealthHandler>().IsAlive);
    }

    [Fact]
    public void RepairShopRestoresTheCrashedCar()
    {
        Game.Start();
        WalkNorthTo(GameScene.ParkSouth);
        Assert.Contains("Hood swinging", Game.Do(CrashSouthCar.Concat(new[] { "vehicles" }).ToArray()));
        // Backing up 4.6 s from the wall and a short push forward put the car in the repair shop.
        string repaired = Game.Do("axis Vertical -1", "wait 4.6", "axis Vertical 1", "wait 0.6", "axis Vertical 0", "wait 3", "vehicles");
        Assert.Contains("health 20/20 driven colour", repaired);
        Assert.DoesNotContain("swinging", repaired);
        EVP.VehicleDamage damage = Gm.PlayerCarVehicleFind.vehicleDamage;
        // Repair re-parents the dropped hood under the car body.
        Assert.Equal(damage.CarFather, damage.DropParts[0].transform.parent);
        Assert.Empty(Game.Exceptions);
    }

    // J24: a car bought from the store while driving is placed beside the driven car, and the player with it.
    [Fact]
    public void ACarBoughtWhileDrivingIsPlacedBesideTheDrivenCar()
    {
        // Seeds 2100 currency before the scene loads so the store purchase below can go through.
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_GC", 2100));
        WalkNorthTo(GameScene.ParkSouth);
        Game.Do("press Enter_Vehicle", "wait 4");
        Vector3 driven = Gm.PlayerCar.transform.position;
        Game.Do("press OpenGunStore", "click GoToVehicleStore", "click musclecar", "wait 1", "click musclecarBuy", "wait 2");
        Assert.Equal("musclecar(Clone)", GameScene.Hud.LastCarSpawned.name);
        Assert.InRange(Flat(GameScene.Hud.LastCarSpawned.transform.position, driven), 0f, 5f);
        Assert.InRange(Flat(Gm.PlayerCharacter.transform.position, driven), 0f, 5f);
        Assert.InRange(Gm.PlayerCharacter.transform.position.y, 211f, 214f);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void CarDamageRules()
    {
        Game.Start();
        // Placed 20 east of the spawn, out of the player's way, so only the scripted hits damage
        // it.
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("PlayableVehicles/DefaultCar"), GameScene.SpawnPoint.position + new Vector3(20f, 0f, 0f), Quaternion.identity);
        VehicleFindScript car = go.GetComponent<VehicleFindScript>();
        HealthHandler hits = go.GetComponent<HealthHandler>();
        Game.Do("wait 1");
        // From 20 health a 6 hit leaves 14.
        hits.TakeDamage(new DamageSource { power = 6f, HitPoint = go.transform.position + Vector3.forward });
        Assert.Equal(14f, car.Health);
        // A further 8 leaves 6, below 10, but the car is not burning yet.
        hits.TakeDamage(new DamageSource { power = 8f, HitPoint = go.transform.position + Vector3.forward });
        Assert.False(car.IsBurning);
        // Under 10 the next hit sets it on fire at 10; on fire a hit does a tenth and the fire burns 0.08 a tick.
        hits.TakeDamage(new DamageSource { power = 20f, HitPoint = go.transform.position + Vector3.forward });
        Assert.True(car.IsBurning);
        Assert.Equal(8f, car.Health, 2);
        Game.Do("wait 5");
        // Ten or eleven burn ticks in 5 s: 8 - 0.88 = 7.12 to 8 - 0.8 = 7.2.
        Assert.InRange(car.Health, 8f - 11 * 0.08f, 8f - 10 * 0.08f);
        Assert.False(car.isDestroyed);
        // More hits while it burns take their tenth but light no second fire: ten or eleven ticks of 0.08 in 5 s.
        for (int i = 0; i < 3; i++) hits.TakeDamage(new DamageSource { power = 1f, HitPoint = go.transform.position + Vector3.forward });
        float hit = car.Health;
        Game.Do("wait 5");
        // The range allows for ten or eleven 0.08 ticks plus timing slack.
        Assert.InRange(hit - car.Health, 0.75f, 0.9f);

        // Without fire, a hit that takes it to nothing destroys it at once.
        GameObject other = Object.Instantiate(Resources.Load<GameObject>("PlayableVehicles/DefaultCar"), GameScene.SpawnPoint.position + new Vector3(-20f, 0f, 0f), Quaternion.identity);
        // Without fire, 25 on 20 health destroys the car at once, and a drop part comes loose.
        other.GetComponent<HealthHandler>().TakeDamage(new DamageSource { power = 25f, HitPoint = other.transform.position + Vector3.forward });
        Assert.True(other.GetComponent<VehicleFindScript>().isDestroyed);
        Assert.Null(other.GetComponent<EVP.VehicleDamage>().DropParts[4].transform.parent);
    }

    [Fact]
    public void ResprayGarageRecoloursTheCarAndClearsTheWantedLevel()
    {
        // Wanted as the player gets in the car, he drives into the garage before the police come.
        Game.Start();
        WalkNorthTo(GameScene.ParkNorth);
        Game.Do("press Enter_Vehicle", "wait 4");
        // 50 notoriety is enough for wanted level 2 or more.
        NotorietyManager.AddNotoriety(50f);
        Assert.True(NotorietyManager.GetNotorietyLevel() >= 2);
        Color before = Gm.PlayerCarVehicleFind.vehicleDamage.CarRenderers.material.GetColor("_Color");
        // The timed forward-then-back drive parks the car inside the respray garage.
        Game.Do("axis Vertical 1", "wait 2.3", "axis Vertical -1", "wait 0.8", "axis Vertical 0", "wait 1");
        // The wanted level clears on arrival; the car is held kinematic and keeps its old colour
        // during the respray.
        Assert.Equal(0f, NotorietyManager.GetNotorietyValue());
        Assert.True(Gm.PlayerCarVehicleFind.ThisBody.isKinematic);
        Assert.Equal(before, Gm.PlayerCarVehicleFind.vehicleDamage.CarRenderers.material.GetColor("_Color"));
        string after = Game.Do("wait 4", "vehicles");
        Assert.Contains("wanted level 0 (0)", after);
        // After 4 s the new paint is on and the car is released.
        Assert.NotEqual(before, Gm.PlayerCarVehicleFind.vehicleDamage.CarRenderers.material.GetColor("_Color"));
        Assert.False(Gm.PlayerCarVehicleFind.ThisBody.isKinematic);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void PlayerGarageKeepsTheCarAndItsColoursForTheNextRun()
    {
        // On foot, with no car saved, the garage only shuts its door.
        Game.Start();
        // First run, on foot with nothing saved: no car appears in the garage.
        WalkNorthTo(GameScene.PlayerGaragePos);
        Assert.Null(CarInGarage());
        Assert.Empty(Game.Exceptions);

        Game.Start();
        WalkNorthTo(GameScene.ParkNorth);
        // The first leg repeats the respray drive; the rest drives into the player's garage, gets
        // out and walks away so the garage saves the car.
        Game.Do(new[] { "press Enter_Vehicle", "wait 4", "axis Vertical 1", "wait 2.3", "axis Vertical -1", "wait 0.8", "axis Vertical 0", "wait 6",
            "axis Vertical 1", "wait 2.6", "axis Vertical -1", "wait 1", "axis Vertical 0", "wait 1", "press Enter_Vehicle", "wait 3", "axis Vertical -1", "wait 2", "axis Vertical 0", "wait 1" });
        Color paint = Gm.canvasController.LastCarSpawned.GetComponent<EVP.VehicleDamage>().CarRenderers.material.GetColor("_Color");
        Assert.Equal("DefaultCar", PlayerPrefs.GetString("CarSaved"));
        Assert.Equal(paint.b, PlayerPrefs.GetFloat("ColorCarB"));
        string[] saved = { "CarSaved", "ColorCarR", "ColorCarG", "ColorCarB", "ColorGlassR", "ColorGlassG", "ColorGlassB" };
        // Captured here and written back in the next run's Game.Start callback, so the saved car
        // survives into it.
        string[] values = saved.Select(k => PlayerPrefs.GetString(k)).ToArray();

        Game.Start(() => { for (int i = 0; i < saved.Length; i++) PlayerPrefs.SetString(saved[i], values[i]); });
        WalkNorthTo(GameScene.PlayerGaragePos);
        VehicleFindScript back = CarInGarage();
        Assert.NotNull(back);
        Assert.Equal(paint, back.vehicleDamage.CarRenderers.material.GetColor("_Color"));
        // The glass colour is compared against a fixed expected value.
        Assert.Equal(new Color(0.2f, 0.3f, 0.4f), back.vehicleDamage.GlassRenderer.material.GetColor("_GlassColor"));
        Game.Do("press Enter_Vehicle", "wait 4", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 2");
        Assert.Equal(back.gameObject, Gm.PlayerCar);
        // Driving the car out of the garage clears the saved car.
        Assert.Equal("", PlayerPrefs.GetString("CarSaved"));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void TrafficAppearsAroundTheCameraDrivesOnAndStopsAtRedUntilGreen()
    {
        Game.Start();
        // The first light stays green for the controller's 4 s before it turns yellow.
        Assert.Contains("traffic light at waypoint 12: green", Game.Do("wait 3.5", "vehicles"));
        Game.Do("wait 1.5");
        // No traffic exists yet because the camera has not moved from where the traffic was last
        // placed.
        Assert.DoesNotContain("traffic car", Game.Do("vehicles"));
        // Once the camera has moved 100 from where the traffic was last placed, cars fill the road waypoints in a ring
        // around it (the camera goes on 3 at most before they are seen here).
        Game.Do("axis Vertical 1");
        TrafficSystemCar[] cars = new TrafficSystemCar[0];
        // Polls every 0.5 s for up to 30 s while the player walks, until unparked cars appear.
        for (int i = 0; i < 60 && cars.Length == 0; i++)
        {
            Game.Do("wait 0.5");
            cars = Object.FindObjectsOfType<TrafficSystemCar>().Where(c => !c.Parked).ToArray();
        }
        Vector3 cam = Gm.MainCameraTransform.position;
        Game.Do("axis Vertical 0");
        Assert.Equal(GameScene.Traffic.MaxCars, cars.Length);
        // Chebyshev distance is the larger of the axis gaps, e.g. camera (0,0,0) and car
        // (120,0,-30) give 120; every car must sit in the 47 to 253 ring.
        Assert.All(cars, c => Assert.InRange(MathfUtils.ChebyshevDistance(cam, c.SpawnedPos), 47f, 253f));
        // The larger of |x| and |z| is 150 (to 0 decimals) for every car, so all cars are placed
        // on that one ring of road.
        Assert.All(cars, c => Assert.Equal(150f, Mathf.Max(Mathf.Abs(c.transform.position.x), Mathf.Abs(c.transform.position.z)), 0));
        // Placing traffic leaves the parked car at its spot.
        Assert.True(ParkedCar(GameScene.ParkNorth).Parked);

        TrafficLight light = Object.FindObjectOfType<TrafficLightsController>().trafficLights[0];
        WaypointListItem redLight = PathFinder.path[light.targetWaypointIndex];
        TrafficSystemCar first = null;
        // Up to 40 s for a car that targets the light's waypoint while it is red and has stopped.
        for (int i = 0; i < 80 && first == null; i++)
        {
            Game.Do("wait 0.5");
            first = cars.FirstOrDefault(c => c.targetWaypoint == redLight && redLight.redLight && c.carSpeed < 0.1f);
        }
        Assert.NotNull(first);
        Vector3 stopped = first.transform.position;
        // The car stops short of the waypoint, between 2 and 15 away, not on it.
        Assert.InRange(Flat(stopped, redLight.position), 2f, 15f);
        string waiting = Game.Do("vehicles");
        Assert.Contains("to waypoint " + redLight.index + " (red light)", waiting);
        Assert.Contains("traffic light at waypoint " + redLight.index + ": red", waiting);
        // While the light stays red the car must not creep more than 1.
        while (light.currentStatus == TraficLightStatus.red)
        {
            Assert.True(Flat(stopped, first.transform.position) < 1f);
            Game.Do("wait 0.2");
        }
        // A car that stood still at the red for more than 5 s stands 2 s more once it may go (CheckIfCarIsTraped).
        Game.Do("wait 5");
        Assert.NotEqual(redLight, first.targetWaypoint);
        Assert.True(Flat(first.transform.position, stopped) > 10f);
        Assert.Empty(Game.Exceptions);
    }

    // The cars that the camera does not see are moved to the ring around it when the player walks 120 away and back.
    [Fact]
    public void TrafficOutOfViewIsMovedWhenThePlayerWalksAwayAndBack()
    {
        Game.Start();
        Game.Do("wait 1", "axis Vertical 1", "wait 25", "axis Vertical 0", "wait 2");
        // Snapshot of the pooled cars and their placements after 25 s north; the arrays stay
        // index-aligned.
        TrafficSystemCar[] cars = TrafficPoolManager.instance.CarsToUse.ToArray();
        Vector3[] placed = cars.Select(c => c.SpawnedPos).ToArray();
        Game.Do("axis Vertical -1", "wait 25", "axis Vertical 0", "wait 2");
        Vector3 cam = Gm.MainCameraTransform.position;
        // Where with an index compares each car to its own earlier placement.
        TrafficSystemCar[] moved = cars.Where((c, i) => c.SpawnedPos != placed[i]).ToArray();
        Assert.NotEmpty(moved);
        Assert.All(moved, c => Assert.InRange(MathfUtils.ChebyshevDistance(cam, c.SpawnedPos), 47f, 253f));
        Assert.Empty(Game.Exceptions);
    }
}
