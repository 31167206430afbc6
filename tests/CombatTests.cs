/*
 * Each test builds a fresh scene with Game.Start, drives it with Game.Do command strings and then
 * checks the printed screen text and the game's static state (FPSWeaponsController,
 * NotorietyManager, AutoAimHandler, RemoteControlC4). The static helpers only build command
 * arrays, which tests chain with Concat into one Game.Do call. Starting ammo is set through
 * Game.Start's `before` action so that the scene reads it as it builds. Some tests call Game.Start
 * twice to play two separate situations from a fresh scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Writes the AIR_SUPPORT currency, which the weapons use as their ammo; it must run before
    /// GameScene.Build, so tests pass it as Game.Start's `before` action.
    /// </summary>
    static void Ammo(float amount) { TGTools.Billing.SetCurrentyAmount(TGInAppsCurrencyName.AIR_SUPPORT, amount); }

    // The mouse wheel moves the weapon in hand up or down the list, one weapon a notch.
    static string[] Wheel(int notches)
    {
        // The sign picks the direction and the absolute value the count; with zero notches the
        // result is only the final "wait 1".
        string notch = notches > 0 ? "1" : "-1";
        // Each notch is a 0.1 s pulse and a 0.1 s release so that notches are not merged; Wheel(2)
        // gives eight commands plus the trailing "wait 1".
        return Enumerable.Range(0, System.Math.Abs(notches)).SelectMany(i => new[] { "axis Mouse_ScrollWheel " + notch, "wait 0.1", "axis Mouse_ScrollWheel 0", "wait 0.1" })
            .Concat(new[] { "wait 1" }).ToArray();
    }

    /// <summary>
    /// Hold("Fire1", 1f) gives "axis Fire1 1", "wait 1", "axis Fire1 0".
    /// </summary>
    static string[] Hold(string axis, float seconds) { return new[] { "axis " + axis + " 1", "wait " + seconds, "axis " + axis + " 0" }; }

    // From the start, the player runs left, then forward, and stops at x, 10.9, facing forward.
    static string[] RunTo(float left) { return new[] { "axis Horizontal -1", "wait " + left, "axis Horizontal 0", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 1" }; }

    /// <summary>
    /// Reads the HealthHandler that every damage assertion in this class checks.
    /// </summary>
    static HealthHandler Health(GameObject go) { return go.GetComponent<HealthHandler>(); }

    [Fact]
    public void J6_ShootingSpendsAmmoOnTheHudAndHurtsTheLockedTarget()
    {
        Game.Start();
        // One notch up from the bare fists selects the pistol.
        string start = Game.Do(Wheel(1).Concat(new[] { "screen" }).ToArray());
        Assert.Contains("WeaponImage: icon Pistol", start);
        Assert.Contains("AmmoBar: fill 1", start);
        // With 500 ammo the box shows four whole hundreds and the bar holds the fifth, as in the
        // theory below.
        Assert.Contains("TotalAmmoText: \"+4\"", start);

        // Puts the pointer at 640, 360, then Fire2 locks aim onto the enemy; the 1.5 s wait lets
        // the LockAim view settle.
        string locked = Game.Do("axis MousePosition_X 640", "axis MousePosition_Y 360", "press Fire2", "wait 1.5", "screen");
        Assert.Contains("view LockAim", locked);
        Assert.Contains("TargetLife: fill 1", locked);

        string shot = Game.Do(Hold("Fire1", 1f).Concat(new[] { "wait 1", "screen" }).ToArray());
        Assert.Empty(Game.Exceptions);
        // Three shots take 500 to 497, which leaves four boxes and a bar filled to 97 of its
        // hundred, shown as 0.97.
        Assert.Contains("AmmoBar: fill 0.97", shot);
        Assert.Contains("TargetLife: fill 0.7", shot);
        // 100 minus the 30 that the three shots took.
        Assert.Equal(70f, Health(GameScene.TargetEnemy).currentHealth);
        Assert.Equal(497, FPSWeaponsController.CurrentAmmoTotal);
        // Each of the three shots raises the wanted level once, by the shot's 6 (80% to 120% of it).
        Assert.InRange(NotorietyManager.GetNotorietyValue(), 3 * 6f * 0.8f, 3 * 6f * 1.2f);

        // One notch down from the pistol goes back to the fists.
        Assert.Contains("WeaponImage: icon Fists", Game.Do(Wheel(-1).Concat(new[] { "screen" }).ToArray()));
    }

    [Fact]
    public void TheFlamethrowerOnALockedTargetRaisesTheWantedLevelOncePerShot()
    {
        Game.Start();
        Game.Do(Wheel(-4).Concat(new[] { "axis MousePosition_X 640", "axis MousePosition_Y 360", "press Fire2", "wait 1.5" }).Concat(Hold("Fire1", 0.5f)).ToArray());
        Assert.True(AutoAimHandler.TargetAquired);
        // Integer division of the spent ammo by the per-shot cost gives the number of flames
        // fired.
        int shots = (500 - FPSWeaponsController.CurrentAmmoTotal) / FPSWeaponsController.CurrentAmmoConsuption;
        Assert.True(shots > 2);
        // The accepted range grows with the number of shots counted, so the check holds however
        // many flames 0.5 s allows.
        Assert.InRange(NotorietyManager.GetNotorietyValue(), shots * 6f * 0.8f, shots * 6f * 1.2f);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void J6_WithNoAmmoTheReloadButtonOpensTheAmmoScreen()
    {
        // Zero ammo before the scene builds, so the pistol is empty from the start.
        Game.Start(() => Ammo(0));
        string empty = Game.Do(Wheel(1).Concat(new[] { "press Fire2", "wait 1.5" }).Concat(Hold("Fire1", 0.5f)).Concat(new[] { "wait 0.5", "screen" }).ToArray());
        Assert.Contains("ReloadBtn: [button]", empty);
        Assert.Contains("TargetLife: fill 1", empty);
        Assert.False(GameScene.Hud.ReloadScreen.activeSelf);

        // A click command prints "clicked" and the button name when it reaches the button.
        Assert.Equal("clicked ReloadBtn", Game.Do("click ReloadBtn"));
        Assert.True(GameScene.Hud.ReloadScreen.activeSelf);
        Game.Do("click CloseAmmoButton", "wait 0.1");
        Assert.False(GameScene.Hud.ReloadScreen.activeSelf);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void InFirstPersonFire1ShootsWhatTheReticleIsOn()
    {
        Game.Start();
        // The player runs left for 0.633 s and forward into line with the enemy; Camera pressed
        // twice lands in the first-person view.
        string screen = Game.Do(Wheel(1).Concat(new[] { "axis Horizontal -1", "wait 0.633", "axis Horizontal 0", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 1",
            "press Camera", "wait 0.5", "press Camera", "wait 0.5" }).Concat(Hold("Fire1", 1f)).Concat(new[] { "wait 0.5", "screen" }).ToArray());
        Assert.Contains("view FirstPersonView", screen);
        Assert.Contains("AmmoBar: fill 0.97", screen);
        Assert.Contains("Enemy health 70/100", screen);
        Assert.Empty(Game.Exceptions);
    }

    /// <summary>
    /// For 500 ammo: +4 boxes and a full bar; 250: +2 and a half bar; 100: no box and a full bar;
    /// 0: no box and an empty bar.
    /// </summary>
    [Theory]
    [InlineData(500f, "+4", "1")]
    [InlineData(250f, "+2", "0.5")]
    [InlineData(100f, null, "1")]
    [InlineData(0f, null, "0")]
    public void TheAmmoBoxCountsWholeHundredsAndTheBarTheRest(float ammo, string boxes, string bar)
    {
        Game.Start(() => Ammo(ammo));
        string screen = Game.Do("wait 0.5", "screen");
        Assert.Contains("AmmoBar: fill " + bar, screen);
        // The text is absent, not "+0", when there are no whole hundreds beyond the bar.
        if (boxes == null) Assert.DoesNotContain("TotalAmmoText", screen);
        else Assert.Contains("TotalAmmoText: \"" + boxes + "\"", screen);
    }

    [Fact]
    public void UnlimitedAmmoRefillsOnEveryShotAndSpentAmmoIsSavedPastTen()
    {
        // UnlimitedAmmo is stored as it would be by an earlier run, with only 5 ammo, to show that
        // firing refills rather than running dry.
        Game.Start(() => { Ammo(5); PlayerPrefs.SetInt("UnlimitedAmmo", 1); });
        Assert.Contains("TotalAmmoText: \"+98\"", Game.Do(Wheel(1).Concat(new[] { "press Fire2", "wait 1.5" }).Concat(Hold("Fire1", 0.3f)).Concat(new[] { "screen" }).ToArray()));

        // Restarting clears the unlimited flag and sets up a fresh scene for the saving check.
        Game.Start();
        HealthHandler target = Health(GameScene.TargetPedestrian);
        // Raised so the target survives three seconds of fire and the lock stays on it.
        target.maxHealth = target.currentHealth = 1000f;
        Game.Do(Wheel(1).Concat(new[] { "press Fire2", "wait 1.5" }).Concat(Hold("Fire1", 3f)).ToArray());
        Assert.Equal(491, FPSWeaponsController.CurrentAmmoTotal);
        // After 9 spent rounds the saved currency is still 500.
        Assert.Equal(500f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT));
        Game.Do(Hold("Fire1", 2f));
        Assert.Equal(485, FPSWeaponsController.CurrentAmmoTotal);
        // After 15 spent rounds the saved currency has fallen to 489.
        Assert.Equal(489f, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIR_SUPPORT));
    }

    [Fact]
    public void J7_MeleeBesideAPedestrianPunchesItAndBehindAnEnemyIsAStealthKill()
    {
        Game.Start();
        // 1.2 s to the left places the player beside the pedestrian.
        string punch = Game.Do(RunTo(1.2f).Concat(new[] { "press Melee", "wait 0.1", "screen" }).ToArray());
        Assert.Contains("view VehicleView", punch);
        // The punch is still playing 0.1 s after the press, so health has not changed yet.
        Assert.Contains("health 100/100", punch);
        string after = Game.Do("wait 2", "screen");
        Assert.Contains("Pedestrian health 0/100 dead", after);
        Assert.Contains("view ThirdPersonView", after);

        Game.Start();
        // A shorter 0.7 s run stops the player behind the enemy, which is what selects the stealth
        // kill.
        string stealth = Game.Do(RunTo(0.7f).Concat(new[] { "press Melee", "wait 0.1", "screen" }).ToArray());
        Assert.Contains("view StealthKillCam", stealth);
        Assert.Contains("Enemy health 100/100", stealth);
        Assert.Contains("Enemy health 0/100 dead", Game.Do("wait 2", "screen"));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void MeleeInFrontOfAnEnemyIsAnUppercutAndWithNobodyNearAMissedPunch()
    {
        Game.Start();
        // Without moving, nobody is in reach, so the punch hits no one.
        Game.Do("press Melee", "wait 2");
        Assert.Equal(100f, Health(GameScene.TargetEnemy).currentHealth);
        Assert.Equal(100f, Health(GameScene.TargetPedestrian).currentHealth);

        Game.Start();
        // Turning the enemy round makes the same 0.7 s approach meet its front instead of its
        // back.
        GameScene.TargetEnemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        string front = Game.Do(RunTo(0.7f).Concat(new[] { "press Melee", "wait 0.1", "screen" }).ToArray());
        Assert.Contains("view VehicleView", front);
        Assert.Contains("Enemy health 0/100 dead", Game.Do("wait 2", "screen"));
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void J8_AGrenadeExplodesWhereItStopsAndDamagesWhatIsInRange()
    {
        Game.Start();
        string thrown = Game.Do("press ThrowGrenade", "wait 0.1", "screen");
        // One throw leaves two grenades on the counter.
        Assert.Contains("GrenadeCounterText: \"2\"", thrown);
        Game.Do("wait 5");
        Assert.True(Health(GameScene.TargetEnemy).currentHealth < 100f);
        // The enemy is close enough to be hurt, while the pedestrian and the thrower stay out of
        // range.
        Assert.Equal(100f, Health(GameScene.TargetPedestrian).currentHealth);
        Assert.Equal(100f, Health(GameScene.Player).currentHealth);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void J8_AMolotovLeavesAGroundFireThatBurnsWhoStandsInIt()
    {
        Game.Start();
        // Five notches down from the fists selects the molotov.
        string screen = Game.Do(Wheel(-5).Concat(new[] { "axis MousePosition_X 640", "axis MousePosition_Y 360", "press Fire2", "wait 1.5", "press Fire1", "wait 3", "screen" }).ToArray());
        Assert.Contains("WeaponImage: icon Molotov", screen);
        Assert.NotNull(Object.FindObjectOfType<GroundFlame>());
        float burnt = Health(GameScene.TargetEnemy).currentHealth;
        Assert.True(burnt < 100f);
        Game.Do("wait 2");
        // More than 25 further damage in 2 s shows that the ground fire keeps burning after the
        // bottle has landed.
        Assert.True(Health(GameScene.TargetEnemy).currentHealth < burnt - 25f);
        Assert.Equal(100f, Health(GameScene.TargetPedestrian).currentHealth);

        // The enemy burns to death; Fire1 locks the street pedestrian beside it (tagged Person), and a molotov burns it too.
        Game.Do("wait 4", "press Fire1", "wait 3", "press Fire2", "wait 1.5", "press Fire1", "wait 3");
        Assert.Equal(GameScene.TargetPedestrian.transform, AutoAimHandler.Target);
        Assert.True(Health(GameScene.TargetPedestrian).currentHealth < 100f);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void J8_UpToFiveC4AreSetAndTheRemoteSetsThemAllOff()
    {
        Game.Start();
        // Six placements are attempted, but the list stops at five charges.
        string set = Game.Do(Wheel(5).Concat(RunTo(0.7f)).Concat(Enumerable.Repeat(new[] { "press Fire1", "wait 1.5" }, 6).SelectMany(c => c)).Concat(new[] { "screen" }).ToArray());
        Assert.Contains("WeaponImage: icon C4", set);
        Assert.Contains("ActivateC4: [button]", set);
        Assert.Equal(5, RemoteControlC4.SpawnedC4List.Count);

        // The player backs off for 2 s before setting them off, which keeps him out of the blast.
        Game.Do("axis Vertical -1", "wait 2", "axis Vertical 0", "wait 1", "press ActivateC4", "wait 3");
        Assert.Empty(RemoteControlC4.SpawnedC4List);
        Assert.Empty(Object.FindObjectsOfType<C4>());
        Assert.False(Health(GameScene.TargetEnemy).IsAlive);
        Assert.Equal(100f, Health(GameScene.Player).currentHealth);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void HoldingTheRemoteSetsEachChargeOffOnce()
    {
        Game.Start();
        Game.Do(Wheel(5).Concat(RunTo(0.7f)).Concat(new[] { "press Fire1", "wait 1.5", "axis Vertical -1", "wait 2", "axis Vertical 0", "wait 1" }).ToArray());
        HealthHandler enemy = Health(GameScene.TargetEnemy);
        // Enough health to survive every blast, so that every hit is counted.
        enemy.maxHealth = enemy.currentHealth = 10000f;
        int hits = 0;
        // Counts each damage event; holding the button for a second must still produce exactly
        // one.
        enemy.OnDamageTaken += d => hits++;
        Game.Do("hold ActivateC4", "wait 1", "release ActivateC4", "wait 3");
        Assert.Equal(1, hits);
    }

    [Fact]
    public void J8_ARocketExplodesWhereItHitsAndDamagesWhatIsNear()
    {
        Game.Start();
        // Seven notches up from the fists selects the RPG.
        string screen = Game.Do(Wheel(7).Concat(new[] { "axis MousePosition_X 640", "axis MousePosition_Y 360", "press Fire2", "wait 1.5" }).Concat(Hold("Fire1", 0.5f)).Concat(new[] { "wait 2", "screen" }).ToArray());
        Assert.Contains("WeaponImage: icon RPG", screen);
        Assert.Contains("AmmoBar: fill 0.97", screen);
        Assert.Contains("Enemy health 0/100 dead", screen);
        Assert.Contains("Pedestrian health 0/100 dead", screen);
        // The view is back in third person after the shot, with the lock released.
        Assert.Contains("view ThirdPersonView", screen);
        Assert.Equal(100f, Health(GameScene.Player).currentHealth);
        Assert.Empty(Game.Exceptions);
    }
}
