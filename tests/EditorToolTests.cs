/*
 * Each test starts the scene with Game.Start and runs one tool, either by ticking an inspector
 * flag ("tick") or by choosing a context menu item ("menu"). It then inspects the objects the tool
 * changed. Some tests also require Game.Exceptions to stay empty. The pedestrian-data tools write
 * to paths relative to the working directory, so InProjectFolder runs them from a scratch project
 * under persistentDataPath, and the save test reads those files back through Resources.Register.
 * Round trims float noise before vectors are compared exactly.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// J35: the designer's editor tools, run through the start as the Unity editor runs them (menu, tick) on the scene's objects.
public class EditorToolTests
{
    // The tools that write the pedestrian data write it under the project's Assets/Resources, from the project folder.
    static string InProjectFolder(string command)
    {
        // A scratch project folder under persistentDataPath. Its Assets/Resources is created
        // beforehand (CreateDirectory also makes missing parents and does nothing if the folder
        // exists), so a tool writing there finds the folder.
        string dir = Path.Combine(Application.persistentDataPath, "project");
        Directory.CreateDirectory(Path.Combine(dir, "Assets", "Resources"));
        // The working directory is shared by the whole process, so it is saved here and restored
        // in finally, even when Game.Do throws.
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(dir);
            return Game.Do(command);
        }
        finally { Directory.SetCurrentDirectory(cwd); }
    }

    /// <summary>
    /// Rounds each axis to two decimals with Math.Round's default to-even rule, so an angle read
    /// back as 269.99997 becomes 270 and equals an exact expected vector.
    /// </summary>
    static Vector3 Round(Vector3 v) { return new Vector3((float)Math.Round(v.x, 2), (float)Math.Round(v.y, 2), (float)Math.Round(v.z, 2)); }

    [Fact]
    public void BuildCarEditorScriptSetsUpTheNewCarAndRemovesItself()
    {
        Game.Start();
        // The output starts with the "ticked <flag> on <object>" line and may carry more lines
        // after it, so only its start is checked.
        Assert.StartsWith("ticked Build on NewCarModel", Game.Do("tick NewCarModel Build"));
        Game.Do("wait 1");
        GameObject car = Game.Find("NewCar"), model = Game.Find("NewCarModel");
        EVP.VehicleDamage damage = car.GetComponent<EVP.VehicleDamage>();
        // After the build the helper script and the Animator are gone from the model, and a
        // VehicleLightManager has been added.
        Assert.Null(model.GetComponent<BuildCarEditorScript>());
        Assert.Null(model.GetComponent<Animator>());
        Assert.NotNull(model.GetComponent<VehicleLightManager>());
        Assert.Equal(Vector3.zero, model.transform.localPosition);
        // Unity reports euler angles in the 0 to 360 range, so a quarter turn back about x reads
        // as 270. Round absorbs the float error.
        Assert.Equal(new Vector3(270f, 0f, 0f), Round(model.transform.localEulerAngles));
        Assert.Same(model.transform, damage.CarFather);
        // The drop parts are expected in exactly this order.
        Assert.Equal(new[] { "BagDoor", "Hood", "LeftDoor", "LeftDoorBack", "ParachoqueF", "ParachoqueR", "RightDoor", "RightDoorBack" }, damage.DropParts.Select(p => p.name));
        // For each drop part, the category enum's name matches the object's name, the component
        // starts disabled, it points at the car's own controller, and its Animation clip is named
        // after the part.
        Assert.All(damage.DropParts, p =>
        {
            DamageAnimationManager part = p.GetComponent<DamageAnimationManager>();
            Assert.Equal(p.name, part.partCategory.ToString());
            Assert.False(part.enabled);
            Assert.Same(car.GetComponent<EVP.VehicleController>(), part.vehicleController);
            Assert.Equal(p.name, p.GetComponent<Animation>().clip.name);
            Assert.NotNull(p.GetComponent<MeshFilter>());
        });
        Assert.Equal("Body", damage.CarRenderers.name);
        Assert.Equal("NewCarPaint", damage.CarRenderers.sharedMaterial.name);
        Assert.Equal("Glass", damage.GlassRenderer.name);
        Assert.Equal("NewCarGlass", damage.GlassRenderer.sharedMaterial.name);
        Assert.Equal(new[] { "GlassFront", "GlassRear" }, damage.GlassObjects.Select(g => g.name));
        // The wheels are listed front left, front right, back left, back right.
        Assert.Equal(new[] { "WheelFL", "WheelFR", "WheelBL", "WheelBR" }, car.GetComponent<EVP.VehicleController>().wheels.Select(w => w.wheelTransform.name));
        Assert.Same(model.transform.Find("Shadow").gameObject, car.GetComponent<Shadow>().ShadowQuad);
        // GetComponentsInChildren includes the model itself, so no MeshRenderer is left anywhere
        // in its hierarchy, while eight MeshFilters remain.
        Assert.Empty(model.GetComponentsInChildren<MeshRenderer>());
        Assert.Equal(8, model.GetComponentsInChildren<MeshFilter>().Length);
        // The crash sound is fully 3D (spatialBlend 1), uses linear rolloff and does not play on
        // awake.
        AudioSource crash = car.GetComponent<AudioSource>();
        Assert.Equal("CarCrash", crash.clip.name);
        Assert.False(crash.playOnAwake);
        Assert.Equal(1f, crash.spatialBlend);
        Assert.Equal(AudioRolloffMode.Linear, crash.rolloffMode);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void RepositionWaypointsDropsAWalkingPointEveryFifteenStepsAlongThePaths()
    {
        Game.Start();
        Assert.Contains("ticked executar on PedestrianPaths", InProjectFolder("tick PedestrianPaths executar"));
        // The flag works as a one-shot button: running the tool clears it.
        Assert.False(Game.Find("PedestrianPaths").GetComponent<RepositionWaypoints>().executar);
        PedestrianDebugQuadrante points = Game.Find("WAYS REAIS").GetComponent<PedestrianDebugQuadrante>();
        // Market Street's path runs 130 m north in 10 m legs; each leg is walked in 1 m steps up to 1 m short of its end.
        Assert.Equal(7, points.waypoints.Length);
        for (int i = 0; i < points.waypoints.Length; i++)
        {
            Vector3 p = Round(points.waypoints[i].position);
            // x and y are compared as one tuple, so a single assert covers both.
            Assert.Equal((GameScene.StreetX, GameScene.Ground), (p.x, p.y));
            // Each point lies 15 to 17 m past the one before it, and the first is measured from z
            // = -90, so it must fall between -75 and -73. The previous point's z is taken
            // unrounded.
            Assert.InRange(p.z - (i == 0 ? -90f : points.waypoints[i - 1].position.z), 15f, 17f);
        }
        // Cast<bool>() flattens the grid of flags, and TEXTOS must hold one child for each cell
        // that is true.
        Assert.Equal(points.quadranteComItem.Cast<bool>().Count(c => c), Game.Find("TEXTOS").transform.childCount);
        Assert.Empty(Game.Exceptions);
    }

    [Fact]
    public void SavePedestriansToFileWritesTheDataThatThePedestriansReadBack()
    {
        Game.Start();
        // The same tick writes both data files. Registering their bytes under their names lets
        // Load find them as TextAssets.
        InProjectFolder("tick PedestrianPaths executar");
        string folder = Path.Combine(Application.persistentDataPath, "project", "Assets", "Resources");
        foreach (string name in new[] { SavePedestriansToFile.PEDESTRIAN_DATA, SavePedestriansToFile.WAYPOINT_LIST_DATA })
            Resources.Register(name, new TextAsset(File.ReadAllBytes(Path.Combine(folder, name))));
        ArrayList points = new SavePedestriansToFile().Load(SavePedestriansToFile.PEDESTRIAN_DATA);
        // Load returns an ArrayList, and the waypoint grid is its first element.
        WaypointsListData grid = (WaypointsListData)new SavePedestriansToFile().Load(SavePedestriansToFile.WAYPOINT_LIST_DATA)[0];
        Assert.Equal(7, points.Count);
        int listed = 0;
        // For cell (i, j), ijQuantidade[i, j, 0] is the index of its first point and [i, j, 1] is
        // its count. If cell (2, 3) holds 4 and 2, then points[4] and points[5] must both report i
        // = 2, j = 3.
        for (int i = 0; i < grid.biggerI; i++)
            for (int j = 0; j < grid.biggerJ; j++)
                for (int k = 0; k < grid.ijQuantidade[i, j, 1]; k++, listed++)
                {
                    PedestrianWaypointData p = (PedestrianWaypointData)points[grid.ijQuantidade[i, j, 0] + k];
                    Assert.Equal((i, j), (p.i, p.j));
                    Assert.Equal(GameScene.Ground, p.y);
                }
        // The per-cell counts must add up to the number of points in the file.
        Assert.Equal(points.Count, listed);
    }

    [Fact]
    public void CalculateWayPointDistanceEditorMeasuresEachWaypointOfTheNewRoad()
    {
        Game.Start();
        string ran = Game.Do("menu NewRoad Calculate");
        Assert.StartsWith("ran Calculate on NewRoad", ran);
        // The sidewalk point is not measured, the parking place gets 100, the curve its length, the last one closes the loop;
        // what the call changed is printed as the inspector shows it.
        Assert.Contains("\n  NewRoad PathFinder.waypointList[3].WaySize: 0 -> 42.426", ran);
        // Each WaySize is rounded to two decimals, so the printed 42.426 compares as 42.43.
        Assert.Equal(new[] { 0f, 100f, 30f, 42.43f, 30f, 30f }, Game.Find("NewRoad").GetComponent<PathFinder>().waypointList.Select(w => (float)Math.Round(w.WaySize, 2)));
    }

    [Fact]
    public void ConfigMissionStartTriggersPutsAFiftyMetreTriggerOnTheRaidStart()
    {
        Game.Start();
        // Before the menu runs, driving to the raid start shows no prompt.
        Assert.DoesNotContain("Start Raid ?", Game.Do("axis Vertical 1", "wait 2", "axis Vertical 0", "wait 0.5", "screen"));
        Assert.Equal("ran Config Mission Start Triggers on Missions", Game.Do("menu Missions Config Mission Start Triggers"));
        GameObject start = MissionsManager.instance.missions[0].startingPosition.gameObject;
        Assert.Equal(27, start.layer);
        // At least one of the start's sphere colliders is a trigger with a 50 m radius.
        Assert.Contains(start.GetComponents<SphereCollider>(), c => c.isTrigger && c.radius == 50f);
        Assert.All(start.GetComponents<MissionStarter>(), m => Assert.Equal(0, m.missionIndex));
        // The player is still where the drive stopped. Half a second later the new trigger has
        // shown the arrival prompt.
        Assert.Contains("TextMission: \"Arrived at: Warehouse Start Raid ?\"", Game.Do("wait 0.5", "screen"));
    }

    [Fact]
    public void CalculateRaceTimeGivesTheMedalTimesAtRaceSpeeds()
    {
        Game.Start();
        Assert.StartsWith("ran CalculateRaceTime on RaceMission", Game.Do("menu RaceMission CalculateRaceTime"));
        RaceMissionManager.Races race = Game.Find("RaceMission").GetComponent<RaceMissionManager>().races[0];
        // 80 m from the first ring to the last at 115, 95 and 80 km/h.
        Assert.Equal(0.08f / 115f * 3600f, race.RaceTimeGold, 3);
        Assert.Equal(0.08f / 95f * 3600f, race.RaceTimeSilver, 3);
        Assert.Equal(0.08f / 80f * 3600f, race.RaceTimeBronze, 3);
    }

    [Fact]
    public void GetGroundAndPlaceLaysTheDecalsOnTheGround()
    {
        Game.Start();
        Assert.StartsWith("ticked Execute on StreetDecals", Game.Do("tick StreetDecals Execute"));
        GameObject decals = Game.Find("StreetDecals");
        // Execute is cleared after the run, like the other one-shot flags.
        Assert.False(decals.GetComponent<GetGroundAndPlace>().Execute);
        // Iterating a Transform visits only its direct children. Each of these must sit 0.01 above
        // the ground with no rotation.
        foreach (Transform decal in decals.transform)
        {
            Assert.Equal(GameScene.Ground + 0.01f, decal.position.y, 3);
            Assert.Equal(Vector3.zero, Round(decal.eulerAngles));
        }
    }

    [Fact]
    public void ChangeLayerEditorMovesTheDefaultLayerPiecesToTheTerrain()
    {
        Game.Start();
        Assert.StartsWith("ran Changer on ImportedBlock", Game.Do("menu ImportedBlock Changer"));
        GameObject block = Game.Find("ImportedBlock");
        // GetComponentsInChildren<Transform> lists the block itself first, then its pieces. The
        // layer integers are cast to Layers so the names can be compared.
        Assert.Equal(new[] { Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Props }, block.GetComponentsInChildren<Transform>().Select(t => (Layers)t.gameObject.layer));
    }

    [Fact]
    public void ChangeAudioSourceConfigsTurnsOffTheDopplerOfTheActiveSpeakers()
    {
        Game.Start();
        Assert.StartsWith("ran ChangeConfigs on Loudspeakers", Game.Do("menu Loudspeakers ChangeConfigs"));
        // Passing true also collects AudioSources on inactive objects. The third source in the
        // list keeps its doppler level of 1.
        Assert.Equal(new[] { 0f, 0f, 1f }, Game.Find("Loudspeakers").GetComponentsInChildren<AudioSource>(true).Select(a => a.dopplerLevel));
    }

    [Fact]
    public void ConfigLowModelCarStripsEveryMesh()
    {
        Game.Start();
        Assert.StartsWith("ran ConfigCar on LowModelCar", Game.Do("menu LowModelCar ConfigCar"));
        GameObject car = Game.Find("LowModelCar");
        Assert.Empty(car.GetComponentsInChildren<MeshFilter>());
        Assert.Empty(car.GetComponentsInChildren<MeshRenderer>());
        // The root plus three children are left, with no meshes on any of them.
        Assert.Equal(4, car.GetComponentsInChildren<Transform>().Length);
    }

    [Fact]
    public void CoverSurfaceMenusKeepTheUsableCornersAndDrawThePositions()
    {
        Game.Start();
        Transform pillar = Game.Find("CoverPillar").transform;
        Assert.Equal(24, pillar.childCount);
        Assert.StartsWith("ran CleanChildren on CoverPillar", Game.Do("menu CoverPillar CleanChildren"));
        // Two markers at each foot corner, one facing along each side of the corner.
        Assert.Equal(8, pillar.childCount);
        foreach (Transform corner in pillar)
        {
            Assert.Equal(GameScene.Ground + 0.5f, corner.position.y, 3);
            Vector3 fromCenter = corner.position - pillar.position;
            // Each marker is 1.5 from the pillar's centre along one axis and 0.5 along the other.
            Assert.Equal(1.5f, Mathf.Max(Mathf.Abs(fromCenter.x), Mathf.Abs(fromCenter.z)), 3);
            Assert.Equal(0.5f, Mathf.Min(Mathf.Abs(fromCenter.x), Mathf.Abs(fromCenter.z)), 3);
        }

        string lines = Game.Do("menu CoverWall Debug Positions");
        Assert.StartsWith("ran Debug Positions on CoverWall", lines);
        CoverPosition[] positions = Game.Find("CoverWall").GetComponent<CoverSurface>().positions;
        // Each cover position draws two lines. The first position's line runs from it to 2 units
        // along its forward, in blue.
        Assert.Equal(2 * positions.Length, lines.Split('\n').Count(l => l.StartsWith("  line ")));
        Assert.Contains("  line " + positions[0].position + " -> " + (positions[0].position + positions[0].forward * 2) + " " + Color.blue, lines);
    }

    [Fact]
    public void EditorHelperGivesTheHashMakesTheCarsBouncyAndSpeedsTime()
    {
        Game.Start();
        EditorHelper helper = Game.Find("EditorHelper").GetComponent<EditorHelper>();
        Game.Do("menu EditorHelper GetAnimatorHash");
        Assert.Equal(Animator.StringToHash("Speed").ToString(), helper.animatorHash);

        // FindObjectsOfType runs only if "wait 1" prints nothing; otherwise cars is null and the
        // next assert fails.
        TrafficSystemCar[] cars = Game.Do("wait 1") == "" ? UnityEngine.Object.FindObjectsOfType<TrafficSystemCar>() : null;
        Assert.NotEmpty(cars);
        Game.Do("menu EditorHelper BouncyCars");
        Assert.All(cars, c =>
        {
            Assert.False(c.enabled);
            Assert.Equal(0.1f, c.GetComponent<Rigidbody>().mass);
            Assert.True(c.GetComponent<Rigidbody>().useGravity);
            Assert.Equal("MaxFriction", c.GetComponent<BoxCollider>().material.name);
        });
        // BouncyCars also sets the PhysicsTrigger radius to 200.
        Assert.Equal(200f, GTA2GameManager.instance.PhysicsTrigger.radius);

        // The Alpha8 key switches the time scale between 5 and 1.
        Game.Do("key Alpha8");
        Assert.Equal(5f, Time.timeScale);
        Game.Do("key Alpha8");
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Game.Exceptions);
    }
}
