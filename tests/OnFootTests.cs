using UnityEngine;
using Xunit;

public class OnFootTests
{
    static Vector3 Pos { get { return GameScene.Player.transform.position; } }
    static HealthHandler Health { get { return GameScene.Player.GetComponent<HealthHandler>(); } }
    static ThirdPersonUserControl Control { get { return GameScene.Player.GetComponent<ThirdPersonUserControl>(); } }

    // J2: Vertical walks forward, Horizontal turns, Jump leaves the ground and lands, Camera cycles the views,
    // and walking into the pond switches to swimming.
    [Fact]
    public void WalksTurnsJumpsCyclesTheViewAndSwims()
    {
        Game.Start();
        Game.Do("wait 1", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5");
        Assert.True(Pos.z > 4f && Mathf.Abs(Pos.x) < 0.5f, "walked forward to " + Pos);
        Game.Do("axis Horizontal -1", "wait 0.5", "axis Horizontal 0");
        Assert.InRange(GameScene.Player.transform.eulerAngles.y, 240f, 300f);

        Game.Do("press Jump", "wait 0.3");
        Assert.True(Pos.y > GameScene.Ground + 1f);
        Assert.Contains("state UserControlled", Game.Do("wait 3", "screen"));
        Assert.Equal(GameScene.Ground, Pos.y, 1);
        Assert.Equal(100f, Health.currentArmor);

        Assert.Contains("view ActionView", Game.Do("press Camera", "screen"));
        Assert.Contains("view FirstPersonView", Game.Do("press Camera", "screen"));
        Assert.Contains("view ThirdPersonView", Game.Do("press Camera", "screen"));

        Vector3 before = Pos;
        string screen = Game.Do("axis Vertical -1", "axis Horizontal -1", "wait 4", "axis Vertical 0", "axis Horizontal 0", "wait 0.5", "screen");
        Assert.True(screen.Contains("swimming"), screen);
        Assert.True(Pos.x < before.x - 10f && Pos.z < before.z - 10f, "swam to " + Pos);
        Assert.Empty(Game.Exceptions);
    }

    // J2, fall damage: the lift ride costs nothing, the 30 m fall off the roof (landing above 20 m/s) costs 28,
    // which the armor takes first.
    [Fact]
    public void AFallOffTheRoofCostsHealthTheLiftAndAJumpDoNot()
    {
        Game.Start();
        Game.Do("wait 1", "axis Vertical 1", "axis Horizontal -1", "wait 8");
        Assert.True(Pos.y > GameScene.Ground + 29f, "on the roof at " + Pos);
        Assert.Equal(100f, Health.currentArmor);
        string screen = Game.Do("wait 5", "axis Vertical 0", "axis Horizontal 0", "wait 3", "screen");
        Assert.Equal(GameScene.Ground, Pos.y, 1);
        Assert.InRange(Health.currentArmor, 65f, 80f);
        Assert.Equal(100f, Health.currentHealth);
        Assert.Contains("ArmorBar: fill 0.7", screen);
        Assert.Contains("HealthBar: fill 1", screen);
        Assert.Empty(Game.Exceptions);
    }

    // J2: leaving the pond ends swimming (PlayerSwimZone.OnCollisionExit) and the player walks again.
    [Fact]
    public void LeavingThePondEndsSwimming()
    {
        Game.Start();
        Game.Do("wait 1", "axis Vertical -1", "axis Horizontal -1", "wait 4", "axis Horizontal 0");
        Assert.True(Control.isSwimming);
        Game.Do("wait 5");
        Assert.False(Control.isSwimming);
        Assert.True(Pos.z < -22f);
        Assert.DoesNotContain("swimming", Game.Do("screen"));
        Assert.Empty(Game.Exceptions);
    }

    // J9: the tower fall kills: the bars empty, the game-over panel shows and input is locked; after the
    // respawn delay the player is back at the spawn point with full health. Then the money that the worn-down
    // dummy dropped is picked up and shows on the HUD.
    [Fact]
    public void DeathShowsGameOverThenRespawnsAndMoneyIsPickedUp()
    {
        Game.Start();
        string screen = Game.Do("wait 1", "axis Vertical -1", "wait 12", "axis Vertical 0", "wait 10", "screen");
        Assert.Contains("GameOverText: \"GAME OVER\"", screen);
        Assert.Contains("HealthBar: fill 0", screen);
        Assert.Contains("state Dead", screen);
        Assert.False(Health.IsAlive);
        Vector3 dead = Pos;
        Game.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0");
        Assert.Equal(dead, Pos);

        screen = Game.Do("wait 3", "screen");
        Assert.DoesNotContain("GAME OVER", screen);
        Assert.Contains("HealthBar: fill 1", screen);
        Assert.Contains("health 100/100 armor 100/100 state UserControlled", screen);
        Assert.Equal(GameScene.SpawnPoint.position, Pos);

        screen = Game.Do("axis Horizontal 1", "axis Vertical -1", "wait 2.5", "axis Horizontal 0", "axis Vertical 0", "wait 0.2", "screen");
        float money = TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC);
        Assert.InRange(money, 10f, 50f);
        Assert.Contains(money.ToString("F2") + "\"", screen);
        Assert.Contains("money " + money, screen);
        Assert.Empty(Game.Exceptions);
    }

    // J9: damage goes to the armor first and the overflow to the health; a dead player takes no more damage,
    // and a non-player's death drops one money pickup from the pool.
    [Fact]
    public void ArmorTakesDamageFirstAndTheDeadTakeNoMore()
    {
        Game.Start();
        Game.Do("wait 1.2");
        GameObject dummy = Game.Find("Dummy");
        Assert.False(dummy.GetComponent<HealthHandler>().IsAlive);
        Assert.Equal(0f, dummy.GetComponent<HealthHandler>().currentHealth);
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<MoneyScript>(), m => m.gameObject.activeInHierarchy));

        Health.TakeDamage(new DamageSource { power = 130f });
        Assert.Equal(-30f, Health.currentArmor);
        Assert.Equal(70f, Health.currentHealth);
        Health.TakeDamage(new DamageSource { power = 100f });
        Assert.False(Health.IsAlive);
        Health.TakeDamage(new DamageSource { power = 100f });
        Assert.Equal(-30f, Health.currentHealth);
        Assert.Contains("state Dead", Game.Do("wait 0.5", "screen"));
        Assert.Contains("health 100/100 armor 100/100 state UserControlled", Game.Do("wait 3", "screen"));
        Assert.Empty(Game.Exceptions);
    }

    // J10: beside the wall the cover marker and button show; Enter_Cover takes cover at the spot (the player
    // doesn't walk in cover); Enter_Cover again leaves it and the player walks on.
    [Fact]
    public void EnterCoverTakesAndLeavesCover()
    {
        Game.Start();
        Game.Do("wait 1", "press Enter_Cover", "wait 0.5");
        Assert.False(Control.InCover);
        string screen = Game.Do("axis Horizontal -1", "wait 2", "axis Horizontal 0", "wait 1", "screen");
        Assert.Contains("CoverMarkerText: \"TAKE COVER\"", screen);
        Assert.Contains("CoverText: \"COVER\"", screen);

        screen = Game.Do("press Enter_Cover", "wait 1", "screen");
        Assert.Contains("in cover", screen);
        Assert.DoesNotContain("TAKE COVER", screen);
        Assert.Equal(1.15f, Pos.z, 2);
        Vector3 covered = Pos;
        Game.Do("axis Horizontal -1", "wait 1", "axis Horizontal 0");
        Assert.Equal(covered, Pos);

        screen = Game.Do("press Enter_Cover", "wait 1.5", "screen");
        Assert.DoesNotContain("in cover", screen);
        Game.Do("axis Horizontal -1", "wait 1", "axis Horizontal 0");
        Assert.True(Pos.x < covered.x - 2f);
        Assert.Empty(Game.Exceptions);
    }

    // J10: taking cover on the run stops the run there (the cover pose has no root motion), and the held
    // axis does not move the player until it leaves cover.
    [Fact]
    public void TakingCoverOnTheRunStopsAtTheSpot()
    {
        Game.Start();
        Game.Do("wait 1", "axis Horizontal -1", "wait 2", "press Enter_Cover", "wait 0.1");
        Assert.True(Control.InCover);
        Vector3 covered = Pos;
        Game.Do("wait 2");
        Assert.Equal(covered, Pos);
        Game.Do("press Enter_Cover", "wait 2", "axis Horizontal 0");
        Assert.False(Control.InCover);
        Assert.True(Pos.x < covered.x - 2f);
        Assert.Empty(Game.Exceptions);
    }

    // J10: tapping the HUD's cover button beside the wall takes cover; from cover Fire1 locks a target, and held it
    // emerges (the cover aim raises the AimCurve) and shoots it.
    [Fact]
    public void FromCoverFire1ShootsTheLockedTarget()
    {
        Game.Start();
        Game.Do("wait 1", "press Mouse_ScrollWheel", "wait 1", "axis Horizontal -1", "wait 2", "axis Horizontal 0", "wait 1",
            "hold CoverButton", "wait 0.1", "release CoverButton", "wait 1");
        Assert.True(Control.InCover);
        Game.Do("press Fire1", "wait 1");
        Assert.True(AutoAimHandler.TargetAquired);
        HealthHandler target = AutoAimHandler.Target.GetComponentInParent<HealthHandler>();
        float before = target.currentHealth;
        Game.Do("axis Fire1 1", "wait 1.5", "axis Fire1 0", "wait 0.5");
        Assert.True(Control.InCover);
        Assert.True(target.currentHealth < before, target.name + " health " + target.currentHealth);
        Assert.Empty(Game.Exceptions);
    }
}
