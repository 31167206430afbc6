/*
 * Drives the game through scripted inputs with Game.Do and checks the pause screens it opens: the
 * map, the store, the coin packs, the ammo screen, the options and the tutorial. Each test starts
 * a run with Game.Start, often seeding PlayerPrefs in its callback, then reads back the screen
 * text, Time.timeScale, PlayerPrefs and the manager's OpenedObjects list. Opening a panel lowers
 * the time scale and adds an entry to OpenedObjects. Closing it, or pressing Escape, must bring
 * the scale back to 1 and empty the list. Most tests end by asserting that Game.Exceptions is
 * empty.
 */
using UnityEngine;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Read on every access rather than cached in a field.
    /// </summary>
    static GTA2GameManager Gm { get { return GTA2GameManager.instance; } }

    [Fact]
    public void MapPausesRoutesToTheObjectiveAndToTheDraggedPin()
    {
        Game.Start();
        Game.Do("wait 5");
        // Set after the five-second wait, with the player at the origin, so this objective is the
        // one the map routes to.
        GlobalMissionsManager.SetObjectivePosition(new Vector3(300f, GameScene.Ground, 300f), true);
        string screen = Game.Do("press Map", "screen");
        // The map pauses to 0.01 rather than 0 and hides the in-game HUD.
        Assert.Equal(0.01f, Time.timeScale);
        Assert.False(GameScene.InGame.activeSelf);
        Assert.Contains("MapScreen", screen);
        // An objective (set as a mission sets it, after the raid's own) gets the shortest route along the roads.
        Assert.Contains("GooglePoint: icon GooglePoint at (300.0, 300.0)", screen);
        // Seven waypoints 100 apart make six segments, which is the road distance 300 + 300 from
        // (0, 0) to (300, 300).
        Assert.Equal(7, PFPathFinder.arrayOfPath.Count);
        // Starts at 1 so each waypoint is measured against the one before; the last argument is a
        // precision of three decimals.
        for (int i = 1; i < PFPathFinder.arrayOfPath.Count; i++)
            Assert.Equal(100f, Vector3.Distance(((PFWaypoint)PFPathFinder.arrayOfPath[i - 1]).transform.position, ((PFWaypoint)PFPathFinder.arrayOfPath[i]).transform.position), 3);

        // Clicking an icon on the open map shows its tip; the minimap test below checks that the
        // same click in play does not.
        Assert.Contains("TipTitle: \"Gun Store\"", Game.Do("click GunStoreIcon", "wait 1", "screen"));

        // The pin dragged 100 left and 300 down: the route goes around the closed road, and the pin is kept.
        screen = Game.Do("mouse 640 360", "hold GooglePoint", "mouse 540 60", "wait 0.2", "release GooglePoint", "screen");
        // The pin moves from (300, 300) to (200, 0): minus 100 on x and minus 300 on z.
        Assert.Contains("GooglePoint: icon GooglePoint at (200.0, 0.0)", screen);
        // Four segments of 100 through (100, 100), against two segments straight along x.
        Assert.Contains("route (0.0, 0.0) (100.0, 0.0) (100.0, 100.0) (200.0, 100.0) (200.0, 0.0)", screen);
        // World z is stored under the Y key.
        Assert.Equal(200f, PlayerPrefs.GetFloat("M_G_POS_X"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("M_G_POS_Y"));

        // A second press of Map closes it.
        Game.Do("press Map");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameScene.InGame.activeSelf);
        Assert.Empty(Gm.OpenedObjects);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void MinimapInPlayNeitherShowsTipsNorMovesThePin()
    {
        Game.Start();
        Game.Do("wait 5");
        GlobalMissionsManager.SetObjectivePosition(new Vector3(300f, GameScene.Ground, 300f), true);
        // The same objective, click and drag as in the map test, but with the map never opened.
        string screen = Game.Do("click GunStoreIcon", "mouse 640 360", "hold GooglePoint", "mouse 540 60", "wait 0.2", "release GooglePoint", "wait 1", "screen");
        Assert.DoesNotContain("TipTitle", screen);
        Assert.Contains("GooglePoint: icon GooglePoint at (300.0, 300.0)", screen);
        // No pin position was saved at all.
        Assert.False(PlayerPrefs.HasKey("M_G_POS_X"));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void StoreFromTheGunStoreSellsACoinGunAndRefusesARealMoneyOne()
    {
        // Seeds 1000 coins through the start callback.
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_GC", 1000));
        // Walking forward for 2 s brings up the gun store's offer.
        Assert.Contains("StoreOffer: \"Gun Store\"", Game.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "wait 1", "screen"));
        string screen = Game.Do("click OpenStoreButton", "click gunminigun", "wait 1", "screen");
        Assert.True(GameScene.Hud.StoreIsOpen);
        // The store pauses to 0.05, not to the map's 0.01.
        Assert.Equal(0.05f, Time.timeScale);
        Assert.Contains("state Menu view MenuStore", screen);
        // Selecting a gun makes a preview clone, which the HUD keeps under "instantiedGun".
        Assert.Equal("gunminigun(Clone)", GameScene.Hud.Get<GameObject>("instantiedGun").name);

        // The minigun's buy leaves the store open and the 1000 coins untouched.
        Game.Do("click gunminigunBuy", "wait 1");
        Assert.True(GameScene.Hud.StoreIsOpen);
        Assert.Equal(1000f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));

        // The shotgun is bought, which closes the store, resumes play and selects the weapon at
        // index 1.
        screen = Game.Do("click gunshotgun", "click gunshotgunBuy", "wait 2", "screen");
        Assert.False(GameScene.Hud.StoreIsOpen);
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("money 200", screen);
        Assert.Contains("WeaponImage: icon Shotgun", screen);
        Assert.Equal(1, GameScene.Weapons.SelectedWeapon);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void BoughtCarIsPlacedBesideThePlayerAndTooFewCoinsRefuseTheNext()
    {
        // 2100 coins, which is enough for one muscle car.
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_GC", 2100));
        // The vehicle store is reached from the gun store's button.
        Game.Do("wait 1", "press OpenGunStore", "click GoToVehicleStore", "click musclecar", "wait 1", "click musclecarBuy", "wait 2");
        GameObject car = GameScene.Hud.LastCarSpawned;
        Assert.Equal("musclecar(Clone)", car.name);
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
        Assert.True(car.GetComponent<VehicleFindScript>().enabled);
        // Only the horizontal distance is checked, with y set to 0: about 3 m from the origin, to
        // one decimal place.
        Assert.Equal(3f, Vector3.Distance(new Vector3(car.transform.position.x, 0f, car.transform.position.z), Vector3.zero), 1);
        // 2100 − 100: the car cost 2000 coins.
        Assert.Equal(100f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));

        // 100 coins can't pay 2000, so the store stays open and the balance holds.
        Game.Do("press OpenGunStore", "click musclecar", "click musclecarBuy", "wait 1");
        Assert.True(GameScene.Hud.StoreIsOpen);
        Assert.Equal(100f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));
        Game.Do("click CloseStoreButton", "wait 1");
        // A refused buy spawns nothing, so the first car is still the last one spawned and is
        // still active.
        Assert.Same(car, GameScene.Hud.LastCarSpawned);
        Assert.True(car.activeSelf);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void CoinRefillIsPaidWithEnoughMoneyElseTheCoinPacksOpenAndEscapeClosesThem()
    {
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_GC", 200));
        Game.Do("wait 1", "click StoreButton", "click refillhealth", "wait 0.5");
        // 200 − 150: one refill cost 150 coins.
        Assert.Equal(50f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));
        Assert.False(GameScene.Hud.PanelCoinPack.activeSelf);

        // 50 coins can't pay 150, so the coin pack panel opens over the store with its message.
        string screen = Game.Do("click refillhealth", "wait 0.5", "screen");
        Assert.Equal(50f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));
        Assert.Contains("CoinPackText: \"Not enough coins\"", screen);
        // The store (1) and then the coin packs (10), in the order they opened.
        Assert.Equal(new[] { 1, 10 }, Gm.OpenedObjects);

        // Escape closes only the panel opened last, so the store stays open.
        Game.Do("key Escape");
        Assert.False(GameScene.Hud.PanelCoinPack.activeSelf);
        Assert.True(GameScene.Hud.StoreIsOpen);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void AmmoScreenRefillsForMoneyAndRefusesTheRest()
    {
        // An ammo balance of 0 makes the total ammo start at 0.
        Game.Start(() => { PlayerPrefs.SetFloat("TGCurrency_GC", 700); PlayerPrefs.SetFloat("TGCurrency_AIR_SUPPORT", 0); });
        // Reload with no ammo opens the ammo screen at a time scale of 0.01.
        string screen = Game.Do("wait 1", "press Reload", "wait 0.5", "screen");
        Assert.Contains("PlayerMoney: \"700\"", screen);
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(0, FPSWeaponsController.CurrentAmmoTotal);

        // Here, neither the video button nor the unlimited button grants ammo or sets and saves
        // unlimited ammo.
        Game.Do("click VideoAmmoButton", "click UnlimitedAmmoButton", "wait 0.5");
        Assert.Equal(0, FPSWeaponsController.CurrentAmmoTotal);
        Assert.False(FPSWeaponsController.UnlimitedAmmo);
        Assert.Equal(0, PlayerPrefs.GetInt("UnlimitedAmmo"));

        screen = Game.Do("click PayAmmoButton", "wait 0.5", "screen");
        // 700 − 500 = 200: the refill costs 500 and gives 500 ammo.
        Assert.Equal(500, FPSWeaponsController.CurrentAmmoTotal);
        Assert.Contains("RefilledText: \"Ammo refilled\"", screen);
        Assert.Contains("money 200", screen);

        // 200 is less than 500, so the second refill is refused and the money stays the same.
        screen = Game.Do("click PayAmmoButton", "wait 0.5", "screen");
        Assert.Contains("InsufficientText: \"Not enough money\"", screen);
        Assert.Contains("money 200", screen);

        // Closing restores the time scale and releases the axis lock.
        Game.Do("click CloseAmmoButton", "wait 0.5");
        Assert.False(GameScene.Hud.ReloadScreen.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(InputController.LockAllAxis);
        Assert.Empty(Game.Exceptions);
    }

    // The refill is the ammo's saved balance (AIR_SUPPORT): the next run starts with it.
    [Fact]
    public void RefilledAmmoIsThereOnTheNextRun()
    {
        // The ammo screen's refill is written to the AIR_SUPPORT balance, which is read back
        // below.
        Game.Start(() => { PlayerPrefs.SetFloat("TGCurrency_GC", 700); PlayerPrefs.SetFloat("TGCurrency_AIR_SUPPORT", 0); });
        Game.Do("wait 1", "press Reload", "wait 0.5", "click PayAmmoButton", "wait 0.5", "click CloseAmmoButton", "wait 0.5");
        float ammo = PlayerPrefs.GetFloat("TGCurrency_AIR_SUPPORT");

        // Only the saved ammo balance is seeded into the new run.
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_AIR_SUPPORT", ammo));
        string screen = Game.Do("wait 1", "screen");
        Assert.Contains("AmmoBar: fill 1", screen);
        Assert.Contains("TotalAmmoText: \"+4\"", screen);
    }

    [Fact]
    public void OptionsPauseSetTheDrawDistanceAndControlAndEscapeClosesTheLastPanel()
    {
        Game.Start(() => PlayerPrefs.SetFloat("TGCurrency_GC", 100));
        Camera cam = GameScene.MainCamera.GetComponent<Camera>();
        Game.Do("wait 1", "press Options", "wait 0.5");
        // Options pause fully, at 0, and the high-quality draw distance is 175.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(175f, cam.farClipPlane);

        // Low quality cuts the far clip plane to 100. Dragging the slider 50 px to the right sets
        // Control to 1, the accelerometer. Restore purchases leaves the money and unlimited ammo
        // unchanged.
        string screen = Game.Do("click QualityLow", "drag ControlSlider 50 0", "click RestorePurchasesButton", "screen");
        Assert.Contains("QualityLow: on", screen);
        Assert.Equal(100f, cam.farClipPlane);
        Assert.Equal(1, PlayerPrefs.GetInt("Control"));
        Assert.True(Gm.UsingAccelerometer);
        Assert.Contains("money 100", screen);
        Assert.False(FPSWeaponsController.UnlimitedAmmo);
        // Going back to high quality restores 175.
        Game.Do("click QualityHigh");
        Assert.Equal(175f, cam.farClipPlane);

        Game.Do("press Reload", "wait 0.5");
        // The ammo screen opened over the options: options (4) first, then ammo (2).
        Assert.Equal(new[] { 4, 2 }, Gm.OpenedObjects);
        // Each Escape closes the panel opened last: the ammo screen first, then the options.
        Game.Do("key Escape", "wait 0.5");
        Assert.False(GameScene.Hud.ReloadScreen.activeSelf);
        Assert.True(GameScene.Hud.OptionsScreen.activeSelf);
        Game.Do("key Escape", "wait 0.5");
        Assert.False(GameScene.Hud.OptionsScreen.activeSelf);
        Assert.Empty(Gm.OpenedObjects);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void ControlChoiceIsReadOnTheNextRun()
    {
        // A saved Control of 1 is read at start and turns on the accelerometer.
        Game.Start(() => PlayerPrefs.SetInt("Control", 1));
        Game.Do("wait 0.5");
        Assert.True(Gm.UsingAccelerometer);
    }

    /// <summary>
    /// Each way of opening a panel opens exactly one, which pauses at some scale other than 1; a
    /// single Escape closes it and resumes play.
    /// </summary>
    [Theory]
    [InlineData("press Map")]
    [InlineData("click StoreButton")]
    [InlineData("press Options")]
    [InlineData("press Reload")]
    public void EscapeClosesTheOpenPanelAndResumes(string open)
    {
        Game.Start();
        Game.Do("wait 1", open, "wait 0.5");
        Assert.Single(Gm.OpenedObjects);
        Assert.NotEqual(1f, Time.timeScale);
        Game.Do("key Escape", "wait 0.5");
        Assert.Empty(Gm.OpenedObjects);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameScene.InGame.activeSelf);
        Assert.False(InputController.LockAllAxis);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void TutorialAsksForTheMapThenTheStoreThenIsDone()
    {
        // Deleting TutorialDone makes the tutorial run.
        Game.Start(() => PlayerPrefs.DeleteKey("TutorialDone"));
        Assert.Contains("MapHint: \"Tap the map to see where to go\"", Game.Do("wait 1", "screen"));
        Assert.Contains("TextMap1: \"This is the city map\"", Game.Do("press Map", "screen"));
        // Three clicks step through the map's tutorial texts; the map then closes, and the arrow
        // points to the store.
        string screen = Game.Do("click Box", "click Box", "click Box", "wait 0.5", "screen");
        Assert.Contains("ArrowStore: \"Open the store\"", screen);
        Assert.Empty(Gm.OpenedObjects);
        Assert.Contains("StoreText: \"Buy guns and cars here\"", Game.Do("click StoreButton", "screen"));
        // Closing the store ends the tutorial: TutorialDone is saved as 1 and the Tutorial object
        // is removed.
        Game.Do("click StorePanel", "click CloseStoreButton", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone"));
        Assert.Null(Game.Find("Tutorial"));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void TutorialIgnoresTheStoreBeforeTheMapAndIsSkippedOnceDone()
    {
        Game.Start(() => PlayerPrefs.DeleteKey("TutorialDone"));
        // A store visit before the map leaves the tutorial at its map hint.
        string screen = Game.Do("wait 1", "click StoreButton", "click CloseStoreButton", "wait 0.5", "screen");
        Assert.Contains("MapHint", screen);
        Assert.DoesNotContain("StoreText", screen);

        // The default start does not delete TutorialDone, so the tutorial does not appear.
        Game.Start();
        Assert.DoesNotContain("MapHint", Game.Do("wait 1", "screen"));
        Assert.Null(Game.Find("Tutorial"));
    }
}
