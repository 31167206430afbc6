/*
 * Xunit tests that drive the whole game through the Game helper's text commands (press, click,
 * axis, drag, tilt, hold, wait) and read back its "screen" and "vehicles" reports, covering the
 * store's aircraft and the player's airplane, helicopter, parachute, jetpack, boat and tank. Every
 * test first calls Start, which seeds the GC balance, and most then buy an aircraft with Buy or
 * walk to a scene vehicle and press Enter_Vehicle. Scene objects are reached through
 * GTA2GameManager.instance and GameScene. Many tests end by asserting that Game.Exceptions stayed
 * empty, so an exception thrown anywhere in the game fails them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AircraftTests
{
    /// <summary>
    /// Read on each use, so every test sees the manager of the game that its own Start built.
    /// </summary>
    static GTA2GameManager Gm { get { return GTA2GameManager.instance; } }

    // A later run (the intro seen), the player at the spawn point with coins enough for an aircraft of the store.
    static void Start()
    {
        // The callback writes TGCurrency_GC before the game runs, and TGBilling reads that key
        // before any starting balance, so the player begins with 9000 GC.
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_GC", 9000));
        Game.Do("wait 0.5");
    }

    // Buys a vehicle in the store's vehicle page: the store places it and the player beside it.
    static GameObject Buy(string bundle)
    {
        // The first click selects the item in the vehicle page; the second, on the button named
        // bundle plus "Buy", pays its COINPRICE in GC and lets the store spawn the vehicle.
        Game.Do("press OpenGunStore", "click GoToVehicleStore", "click " + bundle, "wait 1", "click " + bundle + "Buy", "wait 2");
        return Gm.canvasController.LastCarSpawned;
    }

    // Buys the airplane, which the store places on the airfield's runway, walks up to it and gets in.
    static TGAircraft BoardAirplane()
    {
        // One step forward from where the store leaves the player brings them close enough for
        // Enter_Vehicle to board.
        GameObject plane = Buy("airplane");
        Game.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0", "wait 0.3", "press Enter_Vehicle", "wait 1");
        // Assert.Same, not Equal: boarding must hand the manager this very spawned object.
        Assert.Same(plane, Gm.PlayerCar);
        return plane.GetComponent<TGAircraft>();
    }

    /// <summary>
    /// DeltaAngle folds Unity's 0..360 Euler angle into -180..180, so 355 becomes -5; negative
    /// means nose up.
    /// </summary>
    static float Pitch(Transform t) { return Mathf.DeltaAngle(0f, t.eulerAngles.x); }

    [Fact]
    public void TheAirplaneTakesOffOnThrottleAndAnswersTheStickTheGearAndTheFlaps()
    {
        Start();
        TGAircraft plane = BoardAirplane();
        Transform t = plane.transform;
        // 4000 left of the 9000 set in Start means buying the airplane took 5000 GC.
        Assert.Equal(4000f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));
        Assert.Contains("Speed: 0Kts", Game.Do("screen"));

        Game.Do("axis Throttle 1", "wait 1");
        int slow = plane.IAS;
        Game.Do("wait 1");
        // With full throttle, the IAS after one second must be at least 10 and at least 20 under
        // its value a second later, so the plane is still gathering speed.
        Assert.InRange(slow, 10, plane.IAS - 20);
        // Below 120 knots the wheels are still on the runway.
        Assert.True(plane.IAS < 120 && plane.wheelsManager.isGrounded());
        Game.Do("wait 3");
        // After three more seconds it has passed 120 knots and climbed more than 5 m above the
        // ground.
        Assert.True(plane.IAS > 120 && !plane.wheelsManager.isGrounded() && t.position.y > GameScene.Ground + 5f);
        Assert.Contains("Throttle: 100 %", Game.Do("screen"));
        // The x of 0.0 in the report shows that the takeoff run stayed on the runway's line;
        // health 300/300 shows it took no damage.
        Assert.Matches(@"car airplane\(Clone\) at \(0\.0, [\d.]+\) health 300/300 driven\n", Game.Do("vehicles"));

        float climb = plane.verticalSpeed;
        // Pulling back (Vertical -1) must both raise the nose and set the wing to extend its
        // flaps.
        Game.Do("axis Vertical -1", "wait 0.5");
        Assert.True(Pitch(t) < -5f);
        Assert.True(plane.GetComponent<WingManager>().flapToBe > 0);
        Game.Do("axis Vertical 0", "wait 1");
        // Once the stick is centred again, the raised nose must give a faster climb than the one
        // measured before the pull.
        Assert.True(plane.verticalSpeed > climb);

        Game.Do("axis Horizontal 1", "wait 1", "axis Horizontal 0");
        // A right stick for one second must roll the airplane more than 10 degrees, seen as a
        // negative z angle.
        Assert.True(Mathf.DeltaAngle(0f, t.eulerAngles.z) < -10f);

        // A second press while the gear moves is ignored.
        Game.Do("press ChangeGear", "wait 0.5", "press ChangeGear", "wait 3");
        Assert.False(plane.gearDown);
        // With the gear up, the Gear child object is hidden as well as the flag cleared.
        Assert.False(t.Find("Gear").gameObject.activeSelf);
        Assert.Contains("Gear: Up", Game.Do("screen"));
        Assert.Empty(Game.Exceptions);
    }

    // J26 control by tilt: on the phone the tilt banks the airplane to an angle that it holds, and level again.
    [Fact]
    public void TiltBanksTheAirplaneOnThePhoneAndItHoldsTheBank()
    {
        // GAME_MOBILE=1 makes TGTools.isMobilePlatform true; the finally block clears it again so
        // later tests run as the desktop build.
        System.Environment.SetEnvironmentVariable("GAME_MOBILE", "1");
        try
        {
            Start();
            // The options' control slider is dragged before boarding, then the options close with
            // Escape.
            Game.Do("press Options", "wait 0.5", "drag ControlSlider 50 0", "key Escape", "wait 0.5");
            Transform t = BoardAirplane().transform;
            // Six seconds at full throttle from the slider get the plane into the air before the
            // phone is tilted.
            Game.Do("drag ThrottleSlider 50 0", "wait 6", "tilt 0.3 0 0", "wait 8");
            // A held tilt must settle the bank between 20 and 60 degrees to the right, not keep
            // rolling.
            Assert.InRange(Mathf.DeltaAngle(0f, t.eulerAngles.z), -60f, -20f);
            Game.Do("tilt 0 0 0", "wait 4");
            // Back to level tilt, the bank must return within 15 degrees of wings level.
            Assert.InRange(Mathf.DeltaAngle(0f, t.eulerAngles.z), -15f, 15f);
            Assert.Empty(Game.Exceptions);
        }
        finally { System.Environment.SetEnvironmentVariable("GAME_MOBILE", null); }
    }

    // The store's preview of another aircraft wakes as the kit's aircraft; the airplane boarded afterwards still flies.
    [Fact]
    public void TheOwnedAirplaneFliesAfterTheStoreShowedTheHelicopter()
    {
        Start();
        GameObject plane = Buy("airplane");
        // Clicking the helicopter without its Buy button only shows the preview; closing the store
        // must leave the bought airplane usable.
        Game.Do("press OpenGunStore", "click helicopter", "wait 1", "click CloseStoreButton", "wait 2");
        Game.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0", "wait 0.3", "press Enter_Vehicle", "wait 1");
        Assert.Same(plane, Gm.PlayerCar);
        Assert.Contains("Throttle: 100 %", Game.Do("axis Throttle 1", "wait 5", "screen"));
        Assert.True(plane.transform.position.y > GameScene.Ground + 5f);
    }

    // By touch: the throttle slider hands its value to the Throttle axis, the gear button raises the gear.
    [Fact]
    public void TheThrottleSliderAndTheGearButtonFlyTheAirplane()
    {
        Start();
        TGAircraft plane = BoardAirplane();
        // Dragging the throttle slider fully right must drive the Throttle axis in InputController
        // to 1.
        Assert.Contains("dragged ThrottleSlider", Game.Do("drag ThrottleSlider 50 0"));
        Assert.Equal(1f, InputController.GetAxis(InputAxis.Throttle));
        Game.Do("wait 5");
        Assert.True(plane.IAS > 120 && !plane.wheelsManager.isGrounded());
        Assert.Contains("Throttle: 100 %", Game.Do("screen"));
        // A short hold and release of the on-screen gear button acts like the ChangeGear key.
        Game.Do("hold GearBtn", "wait 0.2", "release GearBtn", "wait 3");
        Assert.False(plane.gearDown);
        Assert.Empty(Game.Exceptions);
    }

    // The keyboard moves the throttle both ways in one flight and again after getting out and back in: the game writes
    // the slider from the axis, and only a touch on the slider hands its value to the axis.
    [Fact]
    public void TheKeyboardThrottleGoesUpAndDownAndAgainAfterGettingBackIn()
    {
        Start();
        GameObject heli = Buy("helicopter");
        Game.Do("press Enter_Vehicle", "wait 3");
        // The screen reports the Throttle axis as a percentage, so 0.5 shows as 50 % and 0 as 0 %.
        Assert.Contains("Throttle: 50 %", Game.Do("axis Throttle 0.5", "wait 1", "screen"));
        Assert.Contains("Throttle: 0 %", Game.Do("axis Throttle 0", "wait 1", "screen"));
        // Getting out and back in, then flying up on the keyboard alone, checks that the slider
        // left from the earlier flight does not hold the axis.
        Game.Do("press Enter_Vehicle", "wait 1", "press Enter_Vehicle", "wait 3");
        Assert.Same(heli, Gm.PlayerCar);
        Assert.Contains("Throttle: 100 %", Game.Do("axis Throttle 1", "wait 6", "screen"));
        Assert.True(heli.transform.position.y > GameScene.Ground + 10f);
    }

    [Fact]
    public void TheHelicopterRisesOnItsPowerAndTurns()
    {
        Start();
        // The store places the helicopter on the airfield's pad and the player beside it, turned to it; the airplane
        // bought before goes (CanvasController destroys the last vehicle it handed out), so the kit flies the helicopter.
        GameObject plane = Buy("airplane");
        GameObject heli = Buy("helicopter");
        Assert.Equal(GameScene.Helipad, heli.transform.position);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the
        // airplane was destroyed although the reference remains.
        Assert.True(plane == null);
        // The kit's static aircraft must now be the helicopter, not the destroyed airplane.
        Assert.Same(heli.GetComponent<TGAircraft>(), TGAircraft.aircraft);
        Game.Do("press Enter_Vehicle", "wait 3");
        Assert.Same(heli, Gm.PlayerCar);
        ChopperController chopper = heli.GetComponent<ChopperController>();
        Transform rotor = heli.transform.Find("Rotor");
        Quaternion spin = rotor.localRotation;
        Game.Do("wait 0.1");
        // Boarding alone starts the engine and spins the rotor above 30 RPM, before any throttle.
        Assert.True(chopper.engineRunning && chopper.PropellerRPM > 30f);
        Assert.NotEqual(spin, rotor.localRotation);

        Game.Do("axis Throttle 1", "wait 2");
        // After two seconds at full throttle the helicopter is still on the pad (to one decimal
        // place) while its power builds.
        Assert.Equal(GameScene.Ground, heli.transform.position.y, 1);
        Game.Do("wait 4");
        Assert.True(heli.transform.position.y > GameScene.Ground + 10f);
        // At speed the fast-rotor material is drawn with an alpha near 0.3.
        Assert.InRange(rotor.GetComponentInChildren<RotorScript>().fast.materials[0].color.a, 0.25f, 0.35f);
        float heading = heli.transform.eulerAngles.y;
        Game.Do("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "wait 2");
        // Half a second of right stick must turn the heading more than 20 degrees once it settles.
        Assert.True(Mathf.DeltaAngle(heading, heli.transform.eulerAngles.y) > 20f);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void AHardCrashDestroysTheAirplaneAndKillsThePilot()
    {
        Start();
        TGAircraft plane = BoardAirplane();
        // Gear up, then a full pull held for four seconds, flies the airplane into a crash hard
        // enough to start the destroy countdown.
        Game.Do("axis Throttle 1", "wait 6", "press ChangeGear", "wait 2.5", "axis Vertical 1", "wait 4", "axis Vertical 0");
        Assert.True(plane.destroyAircraft.ctdDestroy > 0);
        Game.Do("wait 8");
        // Eight seconds later the countdown has run out: the plane is dead, the player out of it
        // and killed with it.
        Assert.True(plane.destroyAircraft.isAirplaneDead);
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.False(GameScene.Player.GetComponent<HealthHandler>().IsAlive);
    }

    [Fact]
    public void TheGearStaysDownOnTheGround()
    {
        Start();
        TGAircraft plane = BoardAirplane();
        // Pressing ChangeGear while on the runway leaves the gear down.
        Game.Do("press ChangeGear", "wait 2.5");
        Assert.True(plane.gearDown);
        Assert.Equal(GearManager.GEAR_DOWN, plane.gearManager.GEAR_STATE);
    }

    [Fact]
    public void LeavingTheAirplaneHighUpOpensTheParachute()
    {
        Start();
        TGAircraft plane = BoardAirplane();
        Game.Do("axis Throttle 1", "wait 9");
        // Nine seconds at full throttle take the player above 250 m, high enough for the exit to
        // offer the parachute.
        Assert.True(GameScene.Player.transform.position.y > 250f);
        Game.Do("press Enter_Vehicle", "wait 0.3");
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.True(Gm.AbleToParachute && Gm.canvasController.ParachuteBtn.enabled);

        Game.Do("press Parachute", "wait 1");
        // The parachute uses the same manager slot as the jetpack, with the controller's Parachute
        // flag set.
        GameObject parachute = Gm.JetPack;
        Assert.True(parachute.GetComponent<JetPackController>().Parachute);
        Assert.Same(parachute.transform, GameScene.Player.transform.parent);
        float high = parachute.transform.position.y;
        Game.Do("wait 2");
        // A fall of 8 to 16 m in two seconds is a canopy's 4 to 8 m/s, slower than a free fall.
        Assert.InRange(high - parachute.transform.position.y, 8f, 16f);

        Game.Do("wait 10");
        HealthHandler health = GameScene.Player.GetComponent<HealthHandler>();
        Assert.Null(GameScene.Player.transform.parent);
        // On landing the player is unparented and stands within half a metre of the ground.
        Assert.InRange(GameScene.Player.transform.position.y, GameScene.Ground - 0.1f, GameScene.Ground + 0.5f);
        Assert.Equal(100f, health.currentArmor);
        Assert.False(Gm.AbleToParachute);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void LeavingOnTheGroundGivesNoParachute()
    {
        Start();
        BoardAirplane();
        // Leaving at runway height must not offer the parachute, and pressing it anyway must not
        // open one.
        Game.Do("press Enter_Vehicle", "wait 0.5");
        Assert.False(Gm.PlayerInsideVehicle);
        Assert.False(Gm.AbleToParachute || Gm.canvasController.ParachuteBtn.enabled);
        Game.Do("press Parachute", "wait 0.5");
        Assert.False(Gm.UsingParachute);
        Assert.Null(GameScene.Player.transform.parent);
    }

    [Fact]
    public void TheJetPackFlies()
    {
        Start();
        Assert.Contains("JetPackButton: [button]", Game.Do("screen"));
        Game.Do("click JetPackButton", "wait 0.5");
        GameObject jetpack = Gm.JetPack;
        Assert.Same(jetpack.transform, GameScene.Player.transform.parent);
        Vector3 start = jetpack.transform.position;
        Game.Do("axis Vertical 1", "wait 2", "axis Vertical 0");
        Vector3 moved = jetpack.transform.position - start;
        // With Vertical held, the jetpack must carry the player more than 8 m up and 8 m forward
        // (north) in two seconds.
        Assert.True(moved.y > 8f && moved.z > 8f);
        Assert.Empty(Game.Exceptions);
    }

    // Walks east from the lake's shore to the boat and gets in.
    static GameObject BoardBoat()
    {
        // The player starts 11.5 m west of the boat, and 1.2 seconds of walking east brings them
        // within boarding reach.
        GameScene.Player.transform.position = GameObject.Find("Boat").transform.position + new Vector3(-11.5f, 0f, 0f);
        Game.Do("axis Horizontal 1", "wait 1.2", "axis Horizontal 0", "wait 0.3", "press Enter_Vehicle", "wait 1");
        Assert.Equal("Boat", Gm.PlayerCar.name);
        return Gm.PlayerCar;
    }

    [Fact]
    public void TheBoatDrivesOnTheLake()
    {
        Start();
        GameObject boat = BoardBoat();
        Bounds lake = GameObject.Find("Lake").GetComponent<Collider>().bounds;
        float x = boat.transform.position.x;
        string screen = Game.Do("axis Vertical 1", "wait 2", "screen", "axis Vertical 0");
        Assert.Contains("in Boat speed", screen);
        Assert.True(boat.GetComponent<EVP.VehicleController>().speed > 5f);
        Assert.True(boat.transform.position.x > x + 8f);
        // The boat must still be inside the lake's collider bounds after moving more than 8 m
        // east.
        Assert.True(lake.Contains(boat.transform.position));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void TheBoatIsLiftedBackWhenItSinksBelow208WithThePlayerAboard()
    {
        Start();
        GameObject boat = GameObject.Find("Boat");
        boat.transform.position = new Vector3(boat.transform.position.x, 205f, 0f);
        Game.Do("wait 0.1");
        // With nobody aboard, the boat set at 205 is not lifted: it is still below 208.
        Assert.True(boat.transform.position.y < 208f);
        boat.transform.position = new Vector3(boat.transform.position.x, GameScene.Ground, 0f);
        BoardBoat();
        boat.transform.position = new Vector3(boat.transform.position.x, 205f, 0f);
        boat.transform.rotation = Quaternion.Euler(20f, 90f, 10f);
        Game.Do("wait 0.1");
        // With the player aboard, the boat set to 205 and tilted is put back at 212 with its pitch
        // levelled to 0, to one decimal place.
        Assert.Equal(212f, boat.transform.position.y, 1);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, boat.transform.eulerAngles.x), 1);
    }

    // Walks south to the tank in the military area and gets in.
    static GameObject BoardTank()
    {
        // The player starts 12 m north and 3 m west of the military area, and 1.7 seconds of
        // walking south reaches the tank.
        GameScene.Player.transform.position = GameScene.MilitaryArea + new Vector3(-3f, 0f, 12f);
        Game.Do("axis Vertical -1", "wait 1.7", "axis Vertical 0", "wait 0.3", "press Enter_Vehicle", "wait 1");
        Assert.Equal("Tank", Gm.PlayerCar.name);
        return Gm.PlayerCar;
    }

    [Fact]
    public void TheTankLocksTheTurretAndBlowsItUpWhileTheTurretFiresAtThePlayer()
    {
        Start();
        GameObject tank = BoardTank();
        HealthHandler turret = GameObject.Find("Turret").GetComponent<HealthHandler>();
        // Seven seconds of driving bring the turret within reach; Fire2 then locks it as
        // AutoAimHandler's static target.
        Game.Do("axis Vertical 1", "wait 7", "axis Vertical 0", "wait 1", "press Fire2", "wait 1.5");
        Assert.True(AutoAimHandler.TargetAquired);
        Assert.Same(turret.transform, AutoAimHandler.Target);
        Game.Do("axis Fire1 1", "wait 1", "axis Fire1 0", "wait 3");
        Assert.False(turret.IsAlive);
        Assert.False(AutoAimHandler.TargetAquired);
        // A destroyed turret drops the lock and its Turret component is disabled, so it stops
        // firing.
        Assert.False(turret.GetComponent<Turret>().enabled);
        HealthHandler hull = tank.GetComponent<HealthHandler>();
        // The damaged hull shows that the turret hit the tank while it drove up.
        Assert.True(hull.currentHealth < hull.maxHealth);
        Animation tracks = tank.GetComponentInChildren<Animation>();
        // The tank stands still, so its track animation plays at speed 0.
        Assert.Equal(0f, tracks["tank02"].speed);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void Fire1WithoutALockLocksFirstThenFiresAndFire2LetsGo()
    {
        Start();
        BoardTank();
        Game.Do("axis Vertical 1", "wait 7", "axis Vertical 0", "wait 1", "axis Fire1 1", "wait 0.2");
        // The tank's missiles fly south, the turret's north.
        System.Func<int> tankMissiles = () => Object.FindObjectsOfType<Missile>().Count(m => Vector3.Dot(m.transform.forward, Vector3.back) > 0.9f);
        Assert.True(AutoAimHandler.TargetAquired);
        // After 0.2 seconds of Fire1 the tank has locked but not yet fired.
        Assert.Equal(0, tankMissiles());
        Game.Do("wait 1.5", "axis Fire1 0");
        // After 1.5 more seconds exactly one of the tank's missiles is in flight.
        Assert.Equal(1, tankMissiles());
        Game.Do("press Fire2", "wait 0.2");
        Assert.False(AutoAimHandler.TargetAquired);
    }
}
