/*
 * Checks how a run starts. The first run, after long waits and a short walk, shows full health, no
 * money and the cinematics object active. A later run has the cinematics inactive after one
 * second.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunShowsTheHudAndTurnsOnTheIntro()
    {
        Game.Start(firstRun: true);
        string screen = Game.Do("wait 24", "axis Vertical 1", "wait 5", "axis Vertical 0", "wait 31", "screen");
        Assert.Empty(Game.Exceptions);
        Assert.Contains("HealthBar: fill 1", screen);
        Assert.Contains("health 100/100", screen);
        Assert.Contains("money 0", screen);
        Assert.True(GTA2GameManager.instance.Cinematics.activeSelf);
    }

    [Fact]
    public void LaterRunSkipsTheIntro()
    {
        Game.Start();
        Game.Do("wait 1");
        Assert.False(GTA2GameManager.instance.Cinematics.activeSelf);
    }
}
