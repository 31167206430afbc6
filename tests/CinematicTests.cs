using System;
using UnityEngine;
using Xunit;

public class CinematicTests
{
    static bool Shown(string name) { return Game.Find(name) != null && Game.Find(name).activeInHierarchy; }

    // J28, J33: the city intro, the jetski through the rings, then as the second player the crash and the car it brings,
    // the punch, the safe house, the drive with its dialogue; the first player again at the end.
    [Fact]
    public void FirstRunPlaysTheStoryToTheSafeHouse()
    {
        Game.Start(firstRun: true);
        Assert.Contains("NpcText: \"Last ferry of the night, miss.\"", Game.Do("wait 3", "screen"));
        string jetski = Game.Do("wait 21", "axis Vertical 1", "wait 2", "screen");
        Assert.Contains("player: Player1 at (-408.", jetski);
        Assert.Contains("in JetSki(Clone)", jetski);
        Assert.Contains("GooglePoint: icon GooglePoint at (-398.0, -10.0)", jetski);
        Game.Do("wait 3", "axis Vertical 0", "wait 1");
        Assert.False(Shown("JetskiTutorial"));
        Assert.Same(GameScene.Player2, GTA2GameManager.instance.PlayerCharacter);
        Assert.Contains("NpcText: \"Finish him!\"", Game.Do("wait 21", "screen"));
        GameObject car = GTA2GameManager.instance.canvasController.LastCarSpawned;
        Assert.Equal("Mustang(Clone)", car.name);
        Assert.False(GTA2GameManager.instance.PlayerInsideVehicle);
        GameObject man = Game.Find("Punch").GetComponent<CinematicPunch>().Asshole;

        Assert.Contains("MaleText: \"We can’t talk now, lets move! come on!\"", Game.Do("press Melee", "wait 13", "screen"));
        Assert.False(man.GetComponent<HealthHandler>().IsAlive);
        Game.Do("wait 3");
        Assert.True(Shown("LastPoint"));

        string drive = Game.Do("press Enter_Vehicle", "wait 2", "axis Vertical 0.7", "wait 8", "screen");
        Assert.Contains("FemaleText: \"Dad, i was worried about you, why don’t we leave Rock City?\"", drive);
        Assert.Contains("in Mustang(Clone)", drive);
        Assert.Equal(1, PlayerPrefs.GetInt("CinematicsDone"));

        Assert.Contains("player: Player1", Game.Do("wait 30", "axis Vertical 0", "screen"));
        Assert.True(car == null && man == null);
        Assert.False(Game.Find("Player2").activeSelf);
        Assert.True(Shown("Tutorial"));
        Assert.Null(Game.Find("LastPoint"));
        Assert.Empty(Game.Exceptions);
    }

    // J28: Skip (the button, or Escape while it shows) ends the cinematic that plays and starts the next part.
    [Fact]
    public void SkipJumpsToTheEndOfEachCinematic()
    {
        Game.Start(firstRun: true);
        Game.Do("wait 0.5", "key Escape", "wait 0.5");
        Assert.True(Shown("CinematicIntroCity"));

        Game.Do("wait 1", "click SkipCinematicButton", "wait 1");
        Assert.False(Shown("CinematicIntroCity"));
        // The jetski tutorial has no skip: the rings lead on to the crash.
        Assert.DoesNotContain("SkipCinematicButton", Game.Do("screen"));
        Game.Do("axis Vertical 1", "wait 5", "axis Vertical 0", "wait 1");
        Assert.True(Shown("CrashCam") && Game.Find("Player2").activeSelf);

        // The skip takes the player out of the car, through the door (the exit clip's 2.2 s).
        Game.Do("wait 8", "key Escape", "wait 2.5");
        Assert.True(Shown("Punch"));
        Assert.False(Shown("CrashCam"));
        Assert.False(GTA2GameManager.instance.PlayerInsideVehicle);
        Assert.True(GTA2GameManager.instance.canvasController.LastCarSpawned.activeInHierarchy);

        Game.Do("wait 0.5", "press Melee", "wait 7", "click SkipCinematicButton", "wait 1");
        Assert.False(Shown("SafeHouse"));
        Assert.True(Shown("LastPoint"));
        Assert.True(GTA2GameManager.instance.canvasController.EnterVehicle.enabled);
        Assert.DoesNotMatch("(Npc|Female|Male)Text: \"", Game.Do("screen"));
        Assert.Empty(Game.Exceptions);
    }

    // J28: a player who gets out of the car during the crash still comes to the punch, by Skip or at the crash's end.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GettingOutOfTheCarDuringTheCrashStillLeadsToThePunch(bool skip)
    {
        Game.Start(firstRun: true);
        Game.Do("wait 2", "click SkipCinematicButton", "wait 1", "axis Vertical 1", "wait 5", "axis Vertical 0", "wait 4.75");
        Game.Do("press Enter_Vehicle", "wait 3");
        Assert.False(GTA2GameManager.instance.PlayerInsideVehicle);
        Game.Do("wait 2.25", skip ? "click SkipCinematicButton" : "wait 20", "wait 5");
        Assert.True(Shown("Punch"));
        Assert.False(Shown("CrashCam"));
        Assert.Empty(Game.Exceptions);
    }

    // The fight hides the on-foot controls (ToDisable 1 of the crash) but keeps the player and his health bar on screen.
    [Fact]
    public void TheFightKeepsThePlayerAndHisHealthBarOnScreen()
    {
        Game.Start(firstRun: true);
        string fight = Game.Do("wait 24", "axis Vertical 1", "wait 5", "axis Vertical 0", "wait 31", "screen");
        Assert.Contains("HealthBar: fill 1", fight);
        Assert.True(Game.Find("Player2").activeInHierarchy);
        Assert.False(Shown("Controls"));
        Assert.Equal("CinematicUI", GTA2GameManager.instance.canvasController.meleeBtn.transform.parent.name);
    }

    // J28: GameIntroCinematic (the scene made with GAME_INTRO=1): five shots, the logo, then the player at the safe house.
    [Fact]
    public void GameIntroShowsItsShotsAndTheLogoAndEndsAtTheSafeHouse()
    {
        Environment.SetEnvironmentVariable("GAME_INTRO", "1");
        try { Game.Start(firstRun: true); } finally { Environment.SetEnvironmentVariable("GAME_INTRO", null); }
        string[] props = { "PoliceChopper", "F22", "Yacht", "Airbus" };
        for (int i = 0; i < props.Length; i++)
        {
            Game.Do(i == 0 ? "wait 3" : "wait 2");
            Assert.True(Shown(props[i]), props[i]);
            Assert.Equal(Game.Find("PlayerSpot" + (i + 1)).transform.position, Game.Find("Player1").transform.position);
        }
        Assert.Contains("LogoText: \"LOGO\"", Game.Do("wait 2.5", "screen"));
        Assert.Contains("player: Player2 at (5.0, 212.0, 5.0)", Game.Do("wait 5", "screen"));
        Assert.Equal(1, PlayerPrefs.GetInt("CinematicsDone"));
        Assert.Null(Game.Find("GameIntro"));
        Assert.Null(Game.Find("GameLogo"));
        Assert.False(Shown("CinematicIntroCity"));
        Assert.Empty(Game.Exceptions);
    }

    // J29: at the safe-house board, Yes switches to the other character at SafeHousePlayerPos with full health.
    [Fact]
    public void YesAtTheSafeHouseBoardSwitchesCharacterWithFullHealth()
    {
        Game.Start();
        string board = Game.Do("axis Vertical 1", "axis Horizontal 1", "wait 2", "axis Vertical 0", "axis Horizontal 0", "wait 1", "screen");
        Assert.Contains("Question: \"Change character?\"", board);
        Assert.Contains("Yes: [button]", board);
        Game.Find("Player1").GetComponent<HealthHandler>().Set("currentHealth", 40f).Set("currentArmor", 0f);

        string second = Game.Do("click Yes", "wait 1", "screen");
        Assert.Contains("player: Player2 at (5.0, 212.0, 5.0) health 100/100 armor 100/100", second);
        Assert.DoesNotContain("ChangePlayerBoard", second);
        Assert.False(Game.Find("Player1").activeSelf);

        string back = Game.Do("axis Vertical 1", "axis Horizontal 1", "wait 1", "axis Vertical 0", "axis Horizontal 0", "wait 1", "click Yes", "wait 1", "screen");
        Assert.Contains("player: Player1 at (5.0, 212.0, 5.0) health 100/100 armor 100/100", back);
        Assert.False(Game.Find("Player2").activeSelf);
        Assert.Empty(Game.Exceptions);
    }

    // J29 from a car: the car is left behind and the new character walks.
    [Fact]
    public void YesAtTheSafeHouseBoardFromACarLeavesTheNewCharacterFreeToWalk()
    {
        Game.Start();
        Game.Do("wait 1", "axis Vertical 1", "wait 10.9", "axis Vertical 0", "wait 1", "press Enter_Vehicle", "wait 4");
        // Backs south from the parked car, swerves east and stops in the board's trigger.
        string board = Game.Do("axis Vertical -1", "wait 2.5", "axis Horizontal 1", "wait 0.7", "axis Horizontal -1", "wait 0.7",
            "axis Horizontal 0", "wait 2.6", "axis Vertical 1", "wait 0.6", "axis Vertical 0", "wait 1", "screen");
        Assert.Contains("Yes: [button]", board);
        Assert.Contains("in DefaultCar(Clone)", board);

        Game.Do("click Yes", "wait 2");
        Vector3 before = Game.Find("Player2").transform.position;
        Assert.Contains("player: Player2", Game.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "screen"));
        Assert.True(Vector3.Distance(before, Game.Find("Player2").transform.position) > 5f);
    }

    // The board shows while the player stands in its trigger; leaving, or Escape, closes it and its OpenedObjects entry.
    [Fact]
    public void TheBoardClosesWhenThePlayerLeavesOrPressesEscape()
    {
        Game.Start();
        Game.Do("axis Vertical 1", "axis Horizontal 1", "wait 2", "axis Vertical 0", "axis Horizontal 0", "wait 1");
        Assert.Contains(8, GTA2GameManager.instance.OpenedObjects);
        Assert.DoesNotContain("ChangePlayerBoard", Game.Do("axis Vertical -1", "wait 2", "axis Vertical 0", "wait 1", "screen"));
        Assert.Empty(GTA2GameManager.instance.OpenedObjects);

        Assert.Contains("ChangePlayerBoard", Game.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "wait 1", "screen"));
        Assert.DoesNotContain("ChangePlayerBoard", Game.Do("key Escape", "screen"));
        Assert.Empty(GTA2GameManager.instance.OpenedObjects);
        Assert.Equal("Player1", GTA2GameManager.instance.PlayerCharacter.name);
    }
}
