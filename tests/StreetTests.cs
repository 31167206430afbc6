using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StreetTests
{
    static PedestrianPoolObject[] Around() { return GameScene.Pedestrians.poolPedestrianObject.Where(p => p.gameObject.activeInHierarchy).ToArray(); }

    static GTA2Props LaneHydrant() { return Object.FindObjectsOfType<GTA2Props>().Single(p => p.transform.position.x == GameScene.StreetX); }

    // J12: pedestrians fill Market Street around the camera, walk and idle; the runaway van knocks them down and they get up.
    [Fact]
    public void PedestriansWalkAndIdleAndTheVanKnocksThemDown()
    {
        Game.Start();
        string screen = Game.Do("wait 2", "screen");
        Assert.Matches(@"pedestrians: [1-9]\d* around \(\d+ Walking\), playing .*Walk", screen);
        PedestrianPoolObject[] around = Around();
        Assert.All(around, p => Assert.Equal(GameScene.StreetX, p.transform.position.x, 1.5f));

        screen = Game.Do("wait 14", "screen");
        Assert.Contains(" None", screen);
        Assert.Contains("RunOverFront", screen);

        screen = Game.Do("wait 15", "screen");
        Assert.DoesNotContain(" None", screen);
        Assert.Contains(around, p => p.actionController.healthHandler.currentArmor < p.actionController.healthHandler.maxArmor);
        Assert.All(around, p => Assert.True(p.actionController.healthHandler.IsAlive));
        Assert.Empty(Game.Exceptions);
    }

    // West of the origin, in the cell next to Market Street's, the player still has its pedestrians around: the tool
    // that wrote the data and the manager that reads it split the cells at the origin alike.
    [Fact]
    public void MarketStreetsPedestriansAreAroundAPlayerWestOfIt()
    {
        Game.Start();
        string screen = Game.Do("wait 2", "axis Horizontal -1", "wait 14", "axis Horizontal 0", "wait 1", "screen");
        Assert.InRange(GTA2GameManager.instance.PlayerCharacter.transform.position.x, -100f, -50f);
        Assert.Matches(@"pedestrians: [1-9]\d* around", screen);
    }

    // Starts the game, waits for the pedestrians, takes the gun in first person and fires a burst; the screen after it.
    static string GunfireAmongThePedestrians()
    {
        Game.Start();
        Game.Do("wait 30", "axis Mouse_ScrollWheel 1", "wait 0.1", "axis Mouse_ScrollWheel 0", "wait 2", "press Camera", "press Camera", "wait 1");
        return Game.Do("axis Fire1 1", "wait 0.5", "axis Fire1 0", "screen");
    }

    // J12: gunfire scares every pedestrian around; they calm down after 10 s and go back to what they did.
    [Fact]
    public void GunfireScaresThePedestriansForTenSeconds()
    {
        string screen = GunfireAmongThePedestrians();
        Assert.Matches(@"pedestrians: (\d+) around \(\1 Scared\), playing \1 Scared", screen);
        Assert.Contains(" Scared", Game.Do("wait 9", "screen"));
        screen = Game.Do("wait 1", "screen");
        Assert.Matches(@"pedestrians: (\d+) around \(\1 Walking\)", screen);
        Assert.DoesNotContain("playing 1 Scared", screen);
    }

    // J12: the scare lasts only while the player stays in the cell; walking into the next one calms them at once.
    [Fact]
    public void ScaredPedestriansCalmDownWhenThePlayerWalksIntoTheNextCell()
    {
        Assert.Contains(" Scared", GunfireAmongThePedestrians());
        string screen = Game.Do("axis Vertical -1", "wait 2", "axis Vertical 0", "wait 1", "screen");
        Assert.Matches(@"pedestrians: (\d+) around \(\1 Walking\)", screen);
        Assert.DoesNotContain("Scared", screen);
    }

    // J14: the props of "propsdata" around the camera; the van hits the hydrant by which the player stands: it is knocked over and sprays.
    [Fact]
    public void TheVanKnocksTheHydrantOverAndItSprays()
    {
        Game.Start();
        Assert.Contains("props: 6 around, 0 knocked over, 0 hydrant spraying", Game.Do("wait 1", "screen"));
        Game.Do("axis Horizontal -1", "wait 7", "axis Horizontal 0", "axis Vertical 1", "wait 12.5", "axis Vertical 0");
        // The van comes by some seconds later and sweeps the fallen hydrant on, out of the player's reach, where it is put away.
        string screen = "";
        for (int i = 0; i < 300 && !screen.Contains("knocked over, 1"); i++) screen = Game.Do("wait 0.05", "screen");
        Assert.Contains("props: 7 around, 1 knocked over, 1 hydrant spraying", screen);
        Assert.NotNull(Game.Find("HydrantParticle(Clone)"));
        Assert.Equal(RigidbodyConstraints.None, LaneHydrant().GetComponent<Rigidbody>().constraints);
        Assert.Empty(Game.Exceptions);
    }

    static string[] FencePieces() { return GameScene.Fence.GetComponentsInChildren<Transform>().Select(t => t.position.ToString()).ToArray(); }

    // J14: the railing by the bank's entrance, punched in first person, falls apart (its rails fall); the player robs the
    // bank by driving the parked car through its ATMs and safe (a shot would make him wanted, and a cop's first shot blows
    // the car up), and once he is out of the hall and 30 m away the bank renews it as it was, and its ATMs.
    [Fact]
    public void TheBanksRailingFallsApartWhenHitAndStandsAgainWhenTheRobbedBankIsLeft()
    {
        Game.Start();
        string[] standing = FencePieces();
        string screen = Game.Do("wait 1", "axis Vertical 1", "wait 2", "axis Vertical 0", "axis Horizontal 1", "wait 4.4", "axis Horizontal 0", "wait 0.5",
            "axis Vertical 1", "wait 2.6", "axis Vertical 0", "wait 0.5", "press Camera", "press Camera", "axis Fire1 1", "wait 2.5", "axis Fire1 0", "wait 1", "screen");
        Assert.Contains("fence: broken apart", screen);
        Assert.Contains("Fence health 0/40 dead", screen);
        Assert.NotEqual(standing, FencePieces());
        screen = Game.Do("press Camera", "axis Vertical -1", "wait 3.3", "axis Vertical 0", "axis Horizontal -1", "wait 0.6", "axis Horizontal 0", "wait 0.5",
            "press Enter_Vehicle", "wait 5", "axis Vertical 1", "wait 4", "screen");
        Assert.Contains("fence: broken apart", screen);
        Assert.Contains("fence: standing", Game.Do("wait 1", "axis Vertical 0", "wait 1", "screen"));
        Assert.True(TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC) > 8000f);
        Assert.Equal(standing, FencePieces());
        Assert.All(new[] { "ATM0", "ATM1", "ATM2", "Safe" }, atm => Assert.Equal(Vector3.one, Game.Find(atm).transform.localScale));
        Assert.Empty(Game.Exceptions);
    }

    // Away from the player the props stay kinematic: the van stops at the hydrant, which sprays but stands; the spray ends after 30 s.
    [Fact]
    public void AHydrantAwayFromThePlayerStandsButSprays()
    {
        Game.Start();
        Assert.Contains("props: 6 around, 0 knocked over, 1 hydrant spraying", Game.Do("wait 30", "screen"));
        Assert.Equal(RigidbodyConstraints.FreezeRotation, LaneHydrant().GetComponent<Rigidbody>().constraints);
        Assert.Equal(0f, GameScene.Van.GetComponent<Rigidbody>().velocity.z);
        Assert.Contains("0 hydrant spraying", Game.Do("wait 30", "screen"));
    }

    // PropsSpawner keeps all props at high quality but one in four, one in two at low, one in ten at very low.
    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, 4)]
    [InlineData(2, 6)]
    public void TheQualityLevelThinsTheProps(int quality, int props)
    {
        Game.Start(() => QualitySettings.SetQualityLevel(quality));
        Assert.Contains("props: " + props + " around", Game.Do("wait 1", "screen"));
    }

    // J15: outside the playable area the warning shows; after four checks 3 s apart the player dies.
    [Fact]
    public void LeavingThePlayableAreaWarnsAndThenKills()
    {
        Game.Start();
        // East of the tower's lift first, then south out of the city.
        string screen = Game.Do("axis Horizontal 1", "wait 3", "axis Horizontal 0", "axis Vertical -1", "wait 455", "wait 3", "screen");
        Assert.Contains("WarningText: \"You are leaving the city! Turn back\"", screen);
        Assert.Contains("health 100/100", screen);
        screen = Game.Do("wait 9", "screen");
        Assert.DoesNotContain("LeavingAreaWarning", screen);
        Assert.Contains("HealthBar: fill 0", screen);
        Assert.False(GTA2GameManager.instance.PlayerCharacter.GetComponent<HealthHandler>().IsAlive);
    }

    // The shipped pedestrian data is what RepositionWaypoints (the designer's executar) writes from the scene's paths.
    [Fact]
    public void ThePedestrianDataIsWhatRepositionWaypointsWrites()
    {
        Game.Start();
        string dir = Path.Combine(Application.persistentDataPath, "project");
        Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(dir);
            RepositionWaypoints tool = Game.Find("PedestrianPaths").GetComponent<RepositionWaypoints>();
            tool.executar = true;
            typeof(RepositionWaypoints).GetMethod("Update", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tool, null);
        }
        finally { Directory.SetCurrentDirectory(cwd); }
        foreach (string name in new[] { SavePedestriansToFile.PEDESTRIAN_DATA, SavePedestriansToFile.WAYPOINT_LIST_DATA })
            Assert.Equal(Resources.Load<TextAsset>(name).bytes, File.ReadAllBytes(Path.Combine(dir, "Assets", "Resources", name)));
    }
}
