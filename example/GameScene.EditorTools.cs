// The scene: what the designer's editor tools (J35) work on, in a workshop lot south-east of the spawn, off the roads.
// A new car whose imported model BuildCarEditorScript sets up, a new road piece for CalculateWayPointDistanceEditor,
// street decals that GetGroundAndPlace lays on the ground, an imported block for ChangeLayerEditor, loudspeakers for
// ChangeAudioSourceConfigs, a low-detail car model for ConfigLowModelCar, a pillar with the cover tool's corner markers
// for CoverSurface's CleanChildren, and the EditorHelper. The other tools work on what the other parts built:
// RepositionWaypoints on the streets' PedestrianPaths, MissionsManager and RaceMissionManager on the missions, and
// CoverSurface's Debug Positions on the on-foot CoverWall.
using System.Collections.Generic;
using UnityEngine;
using static Designer;
using V = WaypointListItem;

public static partial class GameScene
{
    static readonly Vector3 Workshop = new Vector3(100f, Ground, -100f);

    static partial void BuildEditorTools()
    {
        NewCar();
        NewRoad();

        GameObject decals = Obj("StreetDecals", null, Workshop + new Vector3(0f, 0f, 20f));
        GetGroundAndPlace place = decals.AddComponent<GetGroundAndPlace>();
        place.bucetaMask = 1 << (int)Layers.Terrain;
        Mesh quad = Asset<Mesh>("DecalQuad");
        quad.vertices = new[] { new Vector3(-2f, 0f, -1f), new Vector3(2f, 0f, -1f), new Vector3(-2f, 0f, 1f), new Vector3(2f, 0f, 1f) };
        foreach (string name in new[] { "Crosswalk", "StopLine" })
        {
            GameObject decal = decals.Child(name, typeof(MeshFilter), typeof(MeshRenderer)).At(name == "Crosswalk" ? 0f : 6f, name == "Crosswalk" ? 3f : 0.5f, 0f);
            decal.GetComponent<MeshFilter>().sharedMesh = quad;
            decal.transform.localEulerAngles = new Vector3(0f, 30f, 0f);
        }

        GameObject block = Obj("ImportedBlock", null, Workshop + new Vector3(-20f, 0f, 20f));
        block.Child("Walls", typeof(MeshRenderer));
        block.Child("Roof", typeof(MeshRenderer)).At(0f, 6f, 0f);
        block.Child("Sign", typeof(MeshRenderer)).At(0f, 3f, -3f).Layer(Layers.Props);
        block.AddComponent<ChangeLayerEditor>();

        GameObject speakers = Obj("Loudspeakers", null, Workshop + new Vector3(-20f, 0f, -20f), typeof(ChangeAudioSourceConfigs));
        foreach (string name in new[] { "SpeakerA", "SpeakerB", "SpareSpeaker" })
            speakers.Child(name, typeof(AudioSource)).At(name == "SpeakerB" ? 4f : 0f, 3f, 0f);
        speakers.transform.Find("SpareSpeaker").gameObject.Off();

        GameObject low = Obj("LowModelCar", null, Workshop + new Vector3(10f, 0f, -20f), typeof(MeshFilter), typeof(MeshRenderer), typeof(ConfigLowModelCar));
        low.Child("Windows", typeof(MeshFilter), typeof(MeshRenderer));
        low.Child("Wheels", typeof(MeshFilter), typeof(MeshRenderer)).Child("WheelFL", typeof(MeshFilter), typeof(MeshRenderer));

        // The cover tool has put its corner markers around the pillar; CleanChildren keeps the usable ones. The surface's
        // own transform and collider fields are filled in the inspector, for the editor's menus (Start fills them in play).
        GameObject pillar = Obj("CoverPillar", null, Workshop + new Vector3(20f, 0f, 0f), typeof(BoxCollider), typeof(CoverSurface)).Layer(Layers.Covers);
        pillar.GetComponent<BoxCollider>().size = new Vector3(2f, 3.5f, 2f);
        pillar.GetComponent<BoxCollider>().center = new Vector3(0f, 1.75f, 0f);
        CoverSurface cover = pillar.GetComponent<CoverSurface>();
        cover.positions = new CoverPosition[0];
        cover.transform = pillar.transform;
        cover.collider = pillar.GetComponent<BoxCollider>();
        Cover.PlaceDummiesOnCornersNoCast(pillar.transform);

        EditorHelper helper = Obj("EditorHelper").AddComponent<EditorHelper>();
        helper.sniperShot = Asset<AudioClip>("SniperShot");
        helper.animatorStringHash = "Speed";
    }

    // A new car: the root as the designer set it up (EVP controller with its wheel colliders, damage, shadow) and the
    // imported model under it, with BuildCarEditorScript on it. The car plays in the scene before Build, so its damage
    // and shadow wake on blank placeholders, which Build replaces. Build loads the part clips and the crash sound.
    static void NewCar()
    {
        foreach (string part in System.Enum.GetNames(typeof(PartCategory))) Resources.Register("CarAnimations/" + part, Asset<AnimationClip>(part));
        Resources.Register("CarSound/CarCrash", Asset<AudioClip>("CarCrash"));

        GameObject car = Obj("NewCar", null, Workshop, typeof(EVP.VehicleController), typeof(EVP.VehicleDamage), typeof(Shadow)).Layer(Layers.Vehicles);
        car.GetComponent<Rigidbody>().isKinematic = true;
        EVP.VehicleController controller = car.GetComponent<EVP.VehicleController>();
        GameObject colliders = car.Child("WheelColliders");
        controller.wheels = new EVP.Wheel[4];
        for (int i = 0; i < 4; i++)
            controller.wheels[i] = new EVP.Wheel { wheelCollider = colliders.Child("Collider" + i, typeof(WheelCollider)).GetComponent<WheelCollider>() };
        EVP.VehicleDamage damage = car.GetComponent<EVP.VehicleDamage>();
        damage.CarRenderers = (SkinnedMeshRenderer)Blank(typeof(SkinnedMeshRenderer), "CarRenderers", car.transform);
        car.GetComponent<Shadow>().ShadowQuad = car.Child("ShadowQuad");
        car.GetComponent<Shadow>().groundLayer = 1 << (int)Layers.Terrain;

        GameObject model = car.Child("NewCarModel", typeof(Animator), typeof(BuildCarEditorScript)).At(0f, 0.5f, 0f);
        model.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        BuildCarEditorScript build = model.GetComponent<BuildCarEditorScript>();
        build.vehicleDamage = damage;
        build.carMat = Asset<Material>("NewCarPaint");
        build.GlassMat = Asset<Material>("NewCarGlass");
        foreach (string part in new[] { "BagDoor", "Hood", "LeftDoor", "LeftDoorBack", "ParachoqueF", "ParachoqueR", "RightDoor", "RightDoorBack",
            "WheelFL", "WheelFR", "WheelBL", "WheelBR", "GlassFront", "Interior", "Shadow" })
            model.Child(part, typeof(MeshFilter), typeof(MeshRenderer));
        model.transform.Find("Interior").gameObject.Child("GlassRear", typeof(MeshFilter), typeof(MeshRenderer));
        model.Child("Body", typeof(SkinnedMeshRenderer));
        model.Child("Glass", typeof(SkinnedMeshRenderer));
    }

    // A new road piece the designer is laying out (kept off until it joins the roads, whose PathFinder takes the list on
    // waking): a sidewalk point, a parking place, and a one-way loop with a curve.
    static void NewRoad()
    {
        GameObject road = Obj("NewRoad").Off();
        road.Child("LineRenderer", typeof(LineRenderer));
        PathFinder finder = road.AddComponent<PathFinder>();
        road.AddComponent<CalculateWayPointDistanceEditor>();
        Vector3 a = Workshop + new Vector3(-30f, 0f, -40f), b = a + new Vector3(30f, 0f, 0f), c = b + new Vector3(0f, 0f, 30f), d = a + new Vector3(0f, 0f, 30f);
        Vector3[] curve = { b, b + new Vector3(15f, 0f, 15f), c };
        finder.waypointList = new List<V>
        {
            new V(2f, a + new Vector3(0f, 0f, -5f), Vector3.zero, -1, -1, -1, 1, 1f, false, false, false, false, false, false, new Vector3[0], 0, V.WayPointType.People, false, false, 0f, 0),
            new V(0f, a + new Vector3(-5f, 0f, 0f), Vector3.zero, -1, -1, -1, 1, 3f, false, false, false, true, false, false, new Vector3[0], 1, V.WayPointType.Car, true, false, 0f, 0),
            new V(50f, a, new Vector3(0f, 90f, 0f), 3, -1, -1, 1, 3f, false, false, false, false, false, false, new Vector3[0], 2, V.WayPointType.Car, false, false, 0f, 0),
            new V(50f, b, new Vector3(0f, 0f, 0f), 4, -1, -1, 1, 3f, false, false, false, false, false, true, curve, 3, V.WayPointType.Car, false, false, 0f, 0),
            new V(50f, c, new Vector3(0f, 270f, 0f), -1, -1, 5, 1, 3f, false, false, false, false, false, false, new Vector3[0], 4, V.WayPointType.Car, false, false, 0f, 0),
            new V(50f, d, new Vector3(0f, 180f, 0f), 2, -1, -1, 1, 3f, false, false, false, false, false, false, new Vector3[0], 5, V.WayPointType.Car, false, false, 0f, 0),
        };
    }
}
