/*
 * Tests of the wanted level and the police response. Each starts a fresh game, raises the
 * notoriety by gunfire or by setting it directly, then reads the result two ways: by counting star
 * lines in the screen dump, and by finding active scene objects that carry a police component.
 * Units are measured from the player by Chebyshev distance, the largest per-axis gap. Several
 * tests end by waiting for the level to clear or by clearing it, and they check that every spawned
 * unit is gone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PoliceTests
{
    /// <summary>
    /// Uses the default launch, with the intro and tutorial seen, and waits a second before any
    /// test input.
    /// </summary>
    static void Start()
    {
        Game.Start();
        Game.Do("wait 1");
    }

    /// <summary>
    /// Counts every line whose trimmed text begins with "Star". It measures the wanted level only
    /// while nothing else on screen prints such lines; a mission-completed panel's Star rows would
    /// also be counted.
    /// </summary>
    static int Stars(string screen) { return screen.Split('\n').Count(l => l.Trim().StartsWith("Star")); }

    /// <summary>
    /// Filters on activeInHierarchy, so pooled units that have been switched off count as gone.
    /// </summary>
    static GameObject[] Active<T>() where T : Component
    {
        return Engine.SceneObjects.Where(g => g.activeInHierarchy && g.GetComponent<T>() != null).ToArray();
    }

    /// <summary>
    /// Per-axis offsets of 20 and 45 from the player give 45, so the 30–100 band checks each axis
    /// separately rather than a straight-line radius.
    /// </summary>
    static float Distance(GameObject unit) { return MathfUtils.ChebyshevDistance(unit.transform.position, GameScene.Player.transform.position); }

    // J11: shots fired at (-5, 12), north of the spawn (every street lies in a traffic sector), bring the police.
    [Fact]
    public void ShotsBringThePoliceWhoShootFromCoverUntilTheLevelDecays()
    {
        Start();
        Game.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "axis Horizontal -1", "wait 1", "axis Horizontal 0", "wait 1");
        // From the third-person view, two Camera presses go to ActionView and then
        // FirstPersonView. Holding Fire1 for 2.5 s gives enough shots for two stars.
        Game.Do("press Mouse_ScrollWheel", "wait 1", "press Camera", "press Camera", "axis Fire1 1", "wait 2.5", "axis Fire1 0", "wait 0.1");
        Assert.Equal(2, Stars(Game.Do("screen")));
        GameObject[] cops = Active<PoliceBehaviour>(), cars = Active<AIPoliceCar>();
        Assert.NotEmpty(cops);
        Assert.NotEmpty(cars);
        Assert.All(cops.Concat(cars), unit => Assert.InRange(Distance(unit), 30f, 100f));

        // They close in on foot and by car from where they spawned (up to 100 away) and shoot.
        HealthHandler player = GameScene.Player.GetComponent<HealthHandler>();
        // Waits up to 30 one-second steps and stops early once every unit is within 15 and the
        // armor is below 50.
        for (int i = 0; i < 30 && (cops.Concat(cars).Any(unit => Distance(unit) >= 15f) || player.currentArmor >= 50f); i++) Game.Do("wait 1");
        Assert.All(cops.Concat(cars), unit => Assert.True(Distance(unit) < 15f));
        Assert.Contains(Active<VehicleCop>(), c => c.GetComponent<VehicleCop>().enabled && (bool)c.GetComponent<VehicleCop>().Get("inCover"));
        Assert.True(player.currentArmor < 50f);

        // Waits long enough for the level to decay to zero, after which the police despawn.
        string screen = Game.Do("wait 26", "screen");
        Assert.Equal(0, Stars(screen));
        Assert.Empty(Active<PoliceBehaviour>());
        Assert.Empty(Active<AIPoliceCar>());
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void EachLevelLightsItsStarsAndSummonsItsUnits()
    {
        Start();
        NotorietyManager.SetNotoriety(70f);
        Assert.Equal(3, Stars(Game.Do("wait 0.5", "screen")));
        Assert.Contains(Active<PoliceBehaviour>(), u => u.name.StartsWith("SWAT"));
        Assert.Empty(Active<PoliceChopper>());

        NotorietyManager.SetNotoriety(90f);
        Assert.Equal(4, Stars(Game.Do("wait 0.5", "screen")));
        Assert.Single(Active<PoliceChopper>());
        Assert.Empty(Active<PoliceTank>());

        NotorietyManager.SetNotoriety(100f);
        Assert.Equal(5, Stars(Game.Do("wait 0.5", "screen")));
        Assert.InRange(Distance(Active<PoliceTank>().Single()), 30f, 100f);

        // Dropping from 100 to 50 must also remove the tank that the fifth level summoned.
        NotorietyManager.SetNotoriety(50f);
        Assert.Equal(2, Stars(Game.Do("wait 0.5", "screen")));
        Assert.Equal(2, NotorietyManager.GetNotorietyLevel());
        Assert.Empty(Active<PoliceTank>());
    }

    [Fact]
    public void TheValueHoldsForTheDelayAfterEachCrimeThenDecays()
    {
        Start();
        NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.PoliceKill);
        float value = NotorietyManager.GetNotorietyValue();
        Assert.InRange(value, 20f, 30f);
        Game.Do("wait 9");
        Assert.Equal(value, NotorietyManager.GetNotorietyValue());
        // After 12 s in all, the value has started to fall. The 3 to 4.5 window allows for the
        // hold ending anywhere between 9 and 12 s.
        Game.Do("wait 3");
        Assert.InRange(NotorietyManager.GetNotorietyValue(), value - 4.5f, value - 3f);

        // A fresh crime restarts the hold, even though decay was already under way.
        NotorietyManager.RaiseNotorietyAction(NotorietyManager.NotorietyActions.MissionShot);
        value = NotorietyManager.GetNotorietyValue();
        Game.Do("wait 9");
        Assert.Equal(value, NotorietyManager.GetNotorietyValue());
    }

    [Fact]
    public void ClearingTheLevelSendsEveryForcedUnitAway()
    {
        Start();
        NotorietyManager.SetNotoriety(70f);
        // Sixteen seconds at level three lets more than two cops and more than two cars be
        // force-spawned.
        Game.Do("wait 16");
        Assert.True(PoliceBehaviour.ForcedSpawnedCops.Count > 2 && AIPoliceCar.ForcedSpawnedCopCars.Count > 2);

        // What a respawn (ThirdPersonUserControl.Respawn) and a garage respray (Garage) do.
        NotorietyManager.ReduceNotoriety(100000f);
        string screen = Game.Do("wait 0.1", "screen");
        Assert.Equal(0, Stars(screen));
        Assert.Empty(PoliceBehaviour.ForcedSpawnedCops);
        Assert.Empty(AIPoliceCar.ForcedSpawnedCopCars);
        Assert.Empty(Active<PoliceBehaviour>());
        Assert.Empty(Active<AIPoliceCar>());
        Assert.Empty(Game.Exceptions);
    }
}
