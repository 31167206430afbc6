// The scene: cars. The traffic car and its playable twin (Resources "PlayableVehicles/<CarName>"), the road waypoints
// (PathFinder) with their sectors, pool and traffic lights, the vehicle camera, the repair shop, the respray
// garage and the player's garage.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Designer;
using V = WaypointListItem;

public static partial class GameScene
{
    public static PathFinder Roads;
    public static TrafficPoolManager Traffic;

    // Where the parked cars stand (their ParkWaypoint) and the places around them (x, z on the ground).
    public static readonly Vector3 ParkNorth = new Vector3(3f, Ground, 60f), ParkSouth = new Vector3(34f, Ground, 50f);
    public static readonly Vector3 ResprayGaragePos = new Vector3(3f, Ground, 85f), PlayerGaragePos = new Vector3(3f, Ground, 110f);
    public static readonly Vector3 RepairShopPos = new Vector3(34f, Ground, 10f), WallPos = new Vector3(34f, Ground, -25f);

    // The road loop around the city: its corner and the step between waypoints; South Street crosses it.
    const float Loop = 150f, Step = 12.5f, StreetZ = -50f;
    // Where the grid's streets (z) and avenues (x) run.
    static readonly float[] GridStreets = { -100f, -12.5f, 25f, 62.5f, 100f }, Avenues = { -125f, -75f, -25f, 25f, 75f, 125f };

    static readonly Color[] CarColors = { Color.red, Color.blue, Color.white, Color.black, Color.yellow, Color.green };

    static partial void BuildVehicles()
    {
        Resources.Register("PlayableVehicles/DefaultCar", PlayableCar("DefaultCar"));
        Resources.Register("TrafficLight", TrafficLightPole());
        VehicleCamera();
        Hud.DrivingGroup.AddComponent<Image>();
        UnityEngine.Object.DestroyImmediate(Hud.ExitVehicle.gameObject);
        Hud.ExitVehicle = Hud.DrivingGroup.Child("ExitVehicle", typeof(Image)).GetComponent<Image>();
        GTA2GameManager gm = Manager.GetComponent<GTA2GameManager>();
        // The player's car (and the HUD's last one) is the game's own state: empty until the player gets in one.
        UnityEngine.Object.DestroyImmediate(gm.PlayerCar);
        UnityEngine.Object.DestroyImmediate(Hud.LastCarSpawned);
        gm.PlayerCar = Hud.LastCarSpawned = null;
        gm.GenericDriver = Engine.MakePrefab(Driver());
        gm.DriverMainColor = new Color[14];
        for (int i = 0; i < gm.DriverMainColor.Length; i++) gm.DriverMainColor[i] = new Color(i / 14f, 0.5f, 1f - i / 14f);
        gm.rendering = new GTA2GameManager.GMRendering { materials = new[] { Asset<Material>("VehicleDestroyed"), Asset<Material>("SemaphoreRed"), Asset<Material>("SemaphoreYellow"), Asset<Material>("SemaphoreGreen"), Asset<Material>("SemaphoreWhite") } };
        gm.physics = new GTA2GameManager.GMPhysics { materials = new[] { Asset<PhysicMaterial>("SemiBouncy"), Asset<PhysicMaterial>("VehiclePMaterial"), Asset<PhysicMaterial>("MaxFriction"), Asset<PhysicMaterial>("SemiSemiBouncy") } };
        foreach (GameObject p in new[] { Player, Player2 })
        {
            CarActions(p.GetComponent<Animator>().runtimeAnimatorController);
            p.GetComponent<KnockableObject>().Tag = Bumper.BumperTag.Player;
        }
        BuildRoads();
        BuildCarPlaces();
    }

    // The character's car clips on its action layer: getting in (the door shuts 2.7 s after the seat is reached),
    // sitting at the wheel (a looping pose: its Action Time stays 0, so the action ends after the controller's first half
    // second and leaves the pose), getting out, and rolling out of a moving car.
    static void CarActions(RuntimeAnimatorController controller)
    {
        RuntimeAnimatorController.Layer actions = controller.layers.Find(l => l.name == "Actions");
        CarClip(actions, AnimationActionsController.Actions.EnterCar, 3.5f, false);
        CarClip(actions, AnimationActionsController.Actions.DrivingIdle, 1f, true);
        CarClip(actions, AnimationActionsController.Actions.ExitCar, 2.2f, false);
        CarClip(actions, AnimationActionsController.Actions.ExitCarInMove, 1.5f, false);
    }

    static void CarClip(RuntimeAnimatorController.Layer actions, AnimationActionsController.Actions action, float length, bool loop)
    {
        string name = action.ToString();
        actions.states.Add(Animators.State(name, length, loop, default(Vector3), null, Animators.Curve("Action Time", 0f, loop ? 0f : 1f)));
        actions.transitions.Insert(0, Animators.Go("Any", name, Animators.Is("ActionIndex", (int)action)));
        actions.transitions.Add(Animators.Go(name, "Inactive", Animators.Is("ActionIndex", 0f)));
    }

    // The traffic car: driven along the waypoints by TrafficSystemCar, its driver in the seat.
    public static GameObject TrafficCar(string carName)
    {
        GameObject car = Obj(carName).Tag("Vehicle").Layer(Layers.Vehicles);
        Rigidbody body = car.AddComponent<Rigidbody>();
        body.mass = 1200f;
        body.isKinematic = true;
        body.constraints = RigidbodyConstraints.FreezeRotation;
        BoxCollider box = car.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.7f, 0f);
        box.size = new Vector3(1.8f, 1.4f, 4.4f);
        car.AddComponent<AudioSource>();
        car.AddComponent<VehicleID>();
        VehicleColorPresets colors = car.AddComponent<VehicleColorPresets>();
        colors.PresetColors = CarColors;
        GameObject model = car.Child("Model");
        GameObject wheels = model.Child("Car");
        foreach (string w in new[] { "WheelFL", "WheelFR", "WheelBL", "WheelBR" })
            wheels.Child(w).At(w[5] == 'L' ? -0.8f : 0.8f, 0.35f, w[6] == 'F' ? 1.4f : -1.4f).Child("Tire");
        SkinnedMeshRenderer paint = model.Child("Body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        paint.sharedMaterial = Asset<Material>("CarPaint");
        SkinnedMeshRenderer opacity = model.Child("Opacity", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        opacity.sharedMaterial = Asset<Material>("CarOpacity");
        GameObject triggers = car.Child("Triggers");
        GameObject front = triggers.Child("FrontSensor", typeof(CapsuleCollider), typeof(TFCFrontSensor)).At(0f, 0.7f, 3.5f);
        CapsuleCollider sensor = front.GetComponent<CapsuleCollider>();
        sensor.isTrigger = true;
        sensor.enabled = false;
        sensor.direction = 2;
        sensor.radius = 0.8f;
        sensor.height = 3f;
        GameObject lane = triggers.Child("LaneChangeSensor", typeof(BoxCollider), typeof(TFCLaneChangeSensor)).At(0f, 0.7f, 0.7f).Tag("LaneChange");
        lane.GetComponent<BoxCollider>().isTrigger = true;
        lane.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.4f, 5f);
        GameObject bodyCollider = car.Child("Colliders").Child("BodyCollider", typeof(BoxCollider), typeof(HealthHandler)).Layer(Layers.Vehicles);
        bodyCollider.GetComponent<BoxCollider>().center = box.center;
        bodyCollider.GetComponent<BoxCollider>().size = box.size;
        bodyCollider.GetComponent<HealthHandler>().Set("IsVehicle", true).Set("hasBlood", false).Set("maxHealth", 300f).Set("currentHealth", 300f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        TrafficSystemCar traffic = car.AddComponent<TrafficSystemCar>();
        traffic.myBody = body;
        traffic.colorPresets = colors;
        traffic.carMeshRenderer = paint;
        traffic.opacityMeshRenderer = opacity;
        traffic.Shadow = car.Child("Shadow").transform;
        traffic.PositionToPlaceHuman = car.Child("DriverSeat").At(-0.4f, 0.4f, 0f).transform;
        traffic.LeftDoorPos = car.Child("LeftDoorPos").At(-1.4f, 0f, 0.3f).transform;
        traffic.RightDoorPos = car.Child("RightDoorPos").At(1.4f, 0f, 0.3f).transform;
        traffic.CenterOfMass = car.Child("CenterOfMass").At(0f, 0.5f, 0f).transform;
        traffic.CarName = carName;
        traffic.CarSizeZ = 4.4f;
        return car;
    }

    // The playable car (EVP): driven by the player through VehicleStandardInput; its parts swing and drop on hard
    // impacts (VehicleDamage), its health burns down (VehicleFindScript).
    public static GameObject PlayableCar(string carName)
    {
        GameObject car = Obj(carName).Tag("Vehicle").Layer(Layers.Vehicles);
        Rigidbody body = car.AddComponent<Rigidbody>();
        body.mass = 1200f;
        body.centerOfMass = new Vector3(0f, 0.4f, 0f);
        BoxCollider box = car.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.7f, 0f);
        box.size = new Vector3(1.8f, 1.4f, 4.4f);
        car.AddComponent<AudioSource>();
        car.AddComponent<VehicleID>();
        car.AddComponent<VehicleColorPresets>().PresetColors = CarColors;
        car.AddComponent<EVP.VehicleTireEffects>();
        car.AddComponent<EVP.VehicleAudio>();
        VehicleCameraConfig view = car.AddComponent<VehicleCameraConfig>();
        view.CamHeight = 2.5f;
        view.CamDistance = 7f;
        view.MenuCamHeight = 1.5f;
        view.MenuCamDistance = 6f;
        HealthHandler health = car.AddComponent<HealthHandler>().Set("IsVehicle", true).Set("hasBlood", false).Set("maxHealth", 1000f).Set("currentHealth", 1000f).Set("maxArmor", 0f).Set("currentArmor", 0f);

        GameObject model = car.Child("Model");
        VehicleLightManager lights = model.AddComponent<VehicleLightManager>();
        foreach (string side in new[] { "L", "R" })
        {
            float x = side == "L" ? -0.7f : 0.7f;
            lights.ListFrontLight.Add(model.Child("FrontLight" + side).At(x, 0.7f, 2.2f).transform);
            lights.ListBlobLight.Add(model.Child("BlobLight" + side).At(x, 0.7f, 2.3f).transform);
            lights.ListBackLight.Add(model.Child("BackLight" + side).At(x, 0.7f, -2.2f).transform);
            lights.ListRearLight.Add(model.Child("RearLight" + side).At(x, 0.7f, -2.2f).transform);
            lights.ListBlobLightBack.Add(model.Child("BlobBackLightRed" + side).At(x, 0.7f, -2.3f).transform);
            lights.ListBlobLightRear.Add(model.Child("BlobBackLightRear" + side).At(x, 0.7f, -2.3f).transform);
            lights.ListBackLightAllwaysOn.Add(model.Child("BackLightAllwaysOn" + side).At(x, 0.8f, -2.2f).transform);
        }
        lights.LightFrontEnabled = new bool[2];
        lights.LightBackEnabled = new bool[2];
        SkinnedMeshRenderer paint = model.Child("Body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        paint.sharedMaterial = Asset<Material>("CarPaint");
        SkinnedMeshRenderer glass = model.Child("Glass", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        glass.sharedMaterial = Asset<Material>("CarGlass");
        glass.sharedMaterial.SetColor("_GlassColor", new Color(0.2f, 0.3f, 0.4f));

        EVP.VehicleController controller = car.AddComponent<EVP.VehicleController>();
        controller.maxSpeedForward = 30f;
        controller.hardImpactSpeed = 5f;
        EVP.VehicleStandardInput input = car.AddComponent<EVP.VehicleStandardInput>();
        input.target = controller;
        input.enabled = false;

        // VehicleDamage reads its parts in this order: the impact checks name them by index.
        PartCategory[] order = { PartCategory.Hood, PartCategory.ParachoqueF, PartCategory.BagDoor, PartCategory.ParachoqueR,
            PartCategory.LeftDoor, PartCategory.RightDoor, PartCategory.RightDoorBack, PartCategory.LeftDoorBack };
        Vector3[] places = { new Vector3(0f, 1f, 1.7f), new Vector3(0f, 0.4f, 2.2f), new Vector3(0f, 1f, -1.9f), new Vector3(0f, 0.4f, -2.2f),
            new Vector3(-0.9f, 0.8f, 0.6f), new Vector3(0.9f, 0.8f, 0.6f), new Vector3(0.9f, 0.8f, -0.6f), new Vector3(-0.9f, 0.8f, -0.6f) };
        GameObject[] parts = new GameObject[order.Length];
        for (int i = 0; i < order.Length; i++)
        {
            parts[i] = model.Child(order[i].ToString(), typeof(Animation), typeof(DamageAnimationManager));
            parts[i].transform.localPosition = places[i];
            Animation anim = parts[i].GetComponent<Animation>();
            anim.clip = Asset<AnimationClip>(order[i].ToString());
            anim.playAutomatically = false;
            DamageAnimationManager part = parts[i].GetComponent<DamageAnimationManager>();
            part.partCategory = order[i];
            part.vehicleController = controller;
            part.enabled = false;
        }
        EVP.VehicleDamage damage = car.AddComponent<EVP.VehicleDamage>();
        damage.CarFather = model.transform;
        damage.DropParts = parts;
        damage.CarRenderers = paint;
        damage.GlassRenderer = glass;
        damage.CarDestroyedMat = Asset<Material>("CarDestroyed");
        damage.GlassObjects = new System.Collections.Generic.List<GameObject> { model.Child("GlassFront"), model.Child("GlassBack") };
        damage.multiplier = 2f;
        // The seats face the car's right and the door marks face its back, as the model gives them.
        damage.PilotPosition = car.Child("Pilot").At(-0.4f, 0.4f, 0f).transform;
        damage.PassengerPosition = car.Child("Passenger").At(0.4f, 0.4f, 0f).transform;
        damage.LeftDoorPosition = car.Child("LeftDoorPosition").At(-0.9f, 1.2f, 0.3f).transform;
        damage.RightDoorPosition = car.Child("RightDoorPosition").At(0.9f, 1.2f, 0.3f).transform;
        damage.PilotPosition.localEulerAngles = damage.PassengerPosition.localEulerAngles = new Vector3(0f, 90f, 0f);
        damage.LeftDoorPosition.localEulerAngles = damage.RightDoorPosition.localEulerAngles = new Vector3(0f, 180f, 0f);

        controller.wheels = new EVP.Wheel[4];
        int n = 0;
        foreach (string w in new[] { "WheelFL", "WheelFR", "WheelBL", "WheelBR" })
        {
            GameObject wheel = model.Child(w, typeof(WheelCollider)).At(w[5] == 'L' ? -0.8f : 0.8f, 0.35f, w[6] == 'F' ? 1.4f : -1.4f);
            controller.wheels[n++] = new EVP.Wheel { wheelTransform = wheel.transform, wheelCollider = wheel.GetComponent<WheelCollider>() };
        }

        // The front bumper knocks down what it drives into (not the player's own character).
        GameObject bumper = car.Child("Bumper", typeof(BoxCollider)).At(0f, 0.6f, 2.4f);
        bumper.GetComponent<BoxCollider>().isTrigger = true;
        bumper.GetComponent<BoxCollider>().size = new Vector3(1.8f, 0.8f, 0.4f);
        bumper.AddComponent<Bumper>().bptag = Bumper.BumperTag.Player;

        VehicleFindScript find = car.AddComponent<VehicleFindScript>();
        find.healthHandler = health;
        find.vehicleCategory = VehicleCategory.Car;
        find.MaxHealth = 20f;
        find.pilot = damage.PilotPosition;
        find.TargetPoint = damage.PilotPosition;
        find.Name = carName;
        find.UIName = carName;
        return car;
    }

    static GameObject Driver()
    {
        GameObject driver = Obj("GenericDriver", null, null, typeof(GenericDriver));
        GenericDriver d = driver.GetComponent<GenericDriver>();
        d.Body = driver.Child("Body", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        d.Body.sharedMaterial = Asset<Material>("DriverBody");
        d.Tshirt = driver.Child("Tshirt", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        d.Tshirt.sharedMaterial = Asset<Material>("DriverShirt");
        return driver;
    }

    // The camera rig of the vehicle view: AutoCam follows the player's car, ChangeToVehicleCamera seats the main
    // camera on its pivot when the view comes on.
    static void VehicleCamera()
    {
        GameObject rig = Obj("VehicleCameraRig", null, SpawnPoint.position);
        GameObject pivot = rig.Child("Pivot");
        UnityStandardAssets.Cameras.AutoCam autoCam = rig.AddComponent<UnityStandardAssets.Cameras.AutoCam>();
        autoCam.m_MoveSpeed = 8f;
        autoCam.m_TurnSpeed = 4f;
        ChangeToVehicleCamera change = rig.AddComponent<ChangeToVehicleCamera>();
        change.PivotToSetCameraParent = pivot.transform;
        change.autocam = autoCam;
        ViewModeManager.ViewMode mode = View(autoCam, false);
        mode.behaviours = new MonoBehaviour[] { autoCam, change };
        mode.onModeEnabled.AddListener(change.ConfigureCarCamera);
        Manager.GetComponent<ViewModeManager>().viewModes[(int)ViewModeManager.ViewModeType.VehicleView] = mode;
    }

    // The pole that TrafficLightsController puts at each light: its first child holds the red, green and yellow lamps.
    static GameObject TrafficLightPole()
    {
        GameObject pole = Obj("TrafficLight");
        GameObject lamps = pole.Child("Lamps").At(0f, 4f, 0f);
        foreach (string lamp in new[] { "Red", "Green", "Yellow" }) lamps.Child(lamp, typeof(MeshRenderer));
        return pole;
    }

    // The roads as the designer lays them in PathFinder's list: the car waypoints first, 366 of them (the car heist
    // draws its target's place among them): a one-way loop around the city, a street across it and a grid of side
    // streets (their sizes measured by CalculateWayPointDistanceEditor); then South Street's sidewalks, and the parking places;
    // the traffic pool's sectors hold the loop and the parking places in the north and the south of the city, the street
    // and its sidewalks in the south and the middle; two traffic lights take turns on the loop.
    static void BuildRoads()
    {
        GameObject roads = Obj("Waypoints");
        roads.Child("LineRenderer", typeof(LineRenderer));
        Roads = roads.AddComponent<PathFinder>();
        Vector3[] corners = { new Vector3(-Loop, Ground, -Loop), new Vector3(Loop, Ground, -Loop), new Vector3(Loop, Ground, Loop), new Vector3(-Loop, Ground, Loop) };
        int perSide = (int)(2f * Loop / Step);
        for (int side = 0; side < 4; side++)
            for (int i = 0; i < perSide; i++)
            {
                int index = Roads.waypointList.Count;
                Vector3 from = corners[side], to = corners[(side + 1) % 4];
                Vector3 pos = Vector3.Lerp(from, to, i / (float)perSide);
                int next = (index + 1) % (4 * perSide);
                Roads.waypointList.Add(new V(50f, pos, Quaternion.LookRotation(to - from).eulerAngles, next, -1, -1, 1, 3f, false, false, false, false,
                    false, false, new Vector3[0], index, V.WayPointType.Car, false, false, 0f, 0));
            }
        // South Street crosses the city one way east, from the loop's west side into its east side; people walk (and
        // the police step out) on its sidewalks, east of the pond: the north one eastward, the south one westward.
        int street = Roads.waypointList.Count, blocks = perSide - 1;
        Street(new Vector3(-Loop + Step, Ground, StreetZ), Vector3.right, blocks, perSide + (int)((StreetZ + Loop) / Step));
        // The grid of side streets: five one-way streets across the city, west and east by turns, and six avenues, north
        // and south by turns, that meet South Street (their halves end at it and start from it). No sector holds them:
        // the pool's traffic keeps to the loop and South Street.
        for (int s = 0; s < GridStreets.Length; s++)
        {
            float z = GridStreets[s];
            if (s % 2 == 0) Street(new Vector3(Loop - Step, Ground, z), Vector3.left, blocks, 3 * perSide + (int)((Loop - z) / Step));
            else Street(new Vector3(-Loop + Step, Ground, z), Vector3.right, blocks, perSide + (int)((z + Loop) / Step));
        }
        int south = (int)((StreetZ + Loop) / Step) - 1, north = (int)((Loop - StreetZ) / Step) - 1;
        for (int a = 0; a < Avenues.Length; a++)
        {
            float x = Avenues[a];
            int junction = street + (int)((x + Loop) / Step) - 1;
            if (a % 2 == 0)
            {
                Street(new Vector3(x, Ground, -Loop + Step), Vector3.forward, south, junction);
                Street(new Vector3(x, Ground, StreetZ + Step), Vector3.forward, north, 2 * perSide + (int)((Loop - x) / Step));
            }
            else
            {
                Street(new Vector3(x, Ground, Loop - Step), Vector3.back, north, junction);
                Street(new Vector3(x, Ground, StreetZ - Step), Vector3.back, south, (int)((x + Loop) / Step));
            }
        }
        int sidewalks = Roads.waypointList.Count;
        foreach (float side in new[] { 5f, -5f })
        {
            int sidewalk = Roads.waypointList.Count;
            for (int i = 0; i < 7; i++)
            {
                int next = side > 0 ? (i < 6 ? sidewalk + i + 1 : -1) : (i > 0 ? sidewalk + i - 1 : -1);
                Roads.waypointList.Add(new V(2f, new Vector3(-15f + 10f * i, Ground, StreetZ + side), new Vector3(0f, side > 0 ? 90f : 270f, 0f), next, -1, -1, 1, 1f,
                    false, false, false, false, false, false, new Vector3[0], sidewalk + i, V.WayPointType.People, false, false, 0f, 0));
            }
        }
        int parks = Roads.waypointList.Count;
        foreach (Vector3 park in new[] { ParkNorth, ParkSouth })
            Roads.waypointList.Add(new V(0f, park, new Vector3(0f, park == ParkSouth ? 180f : 0f, 0f), -1, -1, -1, 1, 3f, false, false, false, true,
                false, false, new Vector3[0], Roads.waypointList.Count, V.WayPointType.Car, true, true, 0f, 0));
        roads.AddComponent<CalculateWayPointDistanceEditor>().CalculateSize();

        GameObject pool = Obj("TrafficPool");
        Traffic = pool.AddComponent<TrafficPoolManager>();
        // The pool's prefab is saved inactive: its copies wake when TrafficSystemCar.Inicializar places them.
        Traffic.TrafficCars = new[] { Engine.MakePrefab(TrafficCar("DefaultCar").Off()) };
        Traffic.LifeCharacters = new GameObject[0];
        pool.AddComponent<GetClosestPeopleWaypoints>();
        // The loop's cars drive all round it: its waypoints and the parking places are in use in the north (from z 40)
        // and the south (to z -40) of the city; the middle, where the spawn point and most places are, has only South
        // Street's sector, which reaches z 40, so that every street of the city lies in a sector.
        foreach (float z in new[] { 1f, -1f })
            Sector(pool, z > 0 ? "NorthSector" : "SouthSector", new Vector3(0f, Ground, z * (Loop + 90f) / 2f), new Vector3(2f * Loop + 100f, 100f, Loop + 10f),
                Enumerable.Range(0, street).Concat(Enumerable.Range(parks, Roads.waypointList.Count - parks)));
        Sector(pool, "SouthStreetSector", new Vector3(0f, Ground, (40f - Loop) / 2f), new Vector3(2f * Loop + 100f, 100f, Loop + 40f),
            Enumerable.Range(street, blocks).Concat(Enumerable.Range(sidewalks, parks - sidewalks)));

        GameObject lights = Obj("TrafficLights", null, Vector3.zero);
        TrafficLightsController controller = lights.AddComponent<TrafficLightsController>();
        controller.time = 4f;
        foreach (int side in new[] { 0, 2 })
        {
            int index = side * perSide + perSide / 2;
            V w = Roads.waypointList[index];
            controller.trafficLights.Add(new TrafficLight { targetWaypointIndex = index, position = w.position + Quaternion.Euler(w.rotation) * new Vector3(4f, 0f, 0f), rotation = (int)w.rotation.y });
        }
    }

    // A one-way street of n car waypoints a step apart from start, heading dir; its last waypoint leads into exit.
    static void Street(Vector3 start, Vector3 dir, int n, int exit)
    {
        for (int i = 0; i < n; i++)
        {
            int index = Roads.waypointList.Count;
            Roads.waypointList.Add(new V(50f, start + dir * (Step * i), Quaternion.LookRotation(dir).eulerAngles, i + 1 < n ? index + 1 : exit, -1, -1, 1, 3f, false, false, false, false,
                false, false, new Vector3[0], index, V.WayPointType.Car, false, false, 0f, 0));
        }
    }

    // A sector of the traffic pool: its waypoints are in use while the player is inside its box.
    static void Sector(GameObject pool, string name, Vector3 center, Vector3 size, System.Collections.Generic.IEnumerable<int> waypoints)
    {
        GameObject sector = pool.Child(name, typeof(BoxCollider), typeof(WayPointSector));
        sector.transform.position = center;
        sector.GetComponent<BoxCollider>().isTrigger = true;
        sector.GetComponent<BoxCollider>().size = size;
        sector.GetComponent<WayPointSector>().WayPointsAttachedArray = waypoints.ToArray();
    }

    // The places around the parked cars: the wall to crash into, the repair shop, the respray garage and the player's
    // garage (a door that closes behind the car).
    static void BuildCarPlaces()
    {
        int parkIndex = Roads.waypointList.Count - 2;
        foreach (Vector3 park in new[] { ParkNorth, ParkSouth }) ParkedCar("DefaultCar", parkIndex++);

        GameObject wall = Obj("Wall", null, WallPos + new Vector3(0f, 2f, 0f), typeof(BoxCollider)).Layer(Layers.Terrain);
        wall.GetComponent<BoxCollider>().size = new Vector3(6f, 4f, 1f);

        GameObject shop = Obj("RepairShop", null, RepairShopPos + new Vector3(0f, 1.5f, 0f), typeof(BoxCollider), typeof(AudioSource));
        shop.GetComponent<BoxCollider>().isTrigger = true;
        shop.GetComponent<BoxCollider>().size = new Vector3(5f, 3f, 7f);
        shop.AddComponent<RepairShopController>().Entrance = Door(shop).transform;

        GarageAt(ResprayGaragePos);

        GameObject home = Obj("PlayerGarage", null, PlayerGaragePos + new Vector3(0f, 1.5f, 0f), typeof(BoxCollider));
        home.GetComponent<BoxCollider>().isTrigger = true;
        home.GetComponent<BoxCollider>().size = new Vector3(8f, 3f, 7f);
        home.AddComponent<PlayerGarage>().Entrance = Door(home).transform;

        // The repair shop points the legacy vehicle camera of ChangeCharacter at the car it takes in; that controller
        // stays off in this scene (GTA2GameManager drives the player).
        GameObject legacy = Obj("ChangeCharacter");
        ChangeCharacter change = legacy.AddComponent<ChangeCharacter>();
        change.CameraVehicle = legacy.Child("CameraVehicle");
        change.vehicleCameraController = change.CameraVehicle.AddComponent<EVP.VehicleCameraController>();
        change.enabled = false;
    }

    // A garage: driving in ends a mission that waits for it (Garage.FinishMissionOnClear), or resprays the car.
    static GameObject GarageAt(Vector3 position)
    {
        GameObject garage = Obj("Garage", null, position, typeof(AudioSource));
        BoxCollider box = garage.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(6f, 3f, 6f);
        box.center = new Vector3(0f, 1.5f, 0f);
        Garage g = garage.AddComponent<Garage>();
        g.Door = garage.Child("Door").transform;
        g.Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        return garage;
    }

    // A traffic car that the designer parks on a park waypoint (marked filled, so the pool parks no other car there).
    public static TrafficSystemCar ParkedCar(string carName, int waypoint)
    {
        V w = Roads.waypointList[waypoint];
        GameObject go = TrafficCar(carName);
        go.transform.position = w.position;
        go.transform.eulerAngles = w.rotation;
        TrafficSystemCar car = go.GetComponent<TrafficSystemCar>();
        car.Parked = true;
        car.SpawnedWayPointIndex = waypoint;
        car.SpawnedPos = w.position;
        car.colorPresets.SelectedColor = car.colorPresets.PresetColors[waypoint % CarColors.Length];
        car.carMeshRenderer.sharedMaterial.SetColor("_Color", car.colorPresets.SelectedColor);
        return car;
    }

    // A playable car that the designer leaves in the street, ready to get in.
    public static GameObject ParkedPlayableCar(string carName, Vector3 position)
    {
        GameObject car = PlayableCar(carName);
        car.transform.position = position;
        return car;
    }

    // A garage door: its animator shuts it on "Close" and opens it on "Open".
    static GameObject Door(GameObject building)
    {
        GameObject door = building.Child("Entrance", typeof(Animator)).At(0f, 0f, -3.5f);
        RuntimeAnimatorController c = Animators.Controller("GarageDoor", Animators.Layer("Base Layer",
            new[] { Animators.State("Opened"), Animators.State("Closed") },
            Animators.Go("Opened", "Closed", Animators.If("Close")), Animators.Go("Closed", "Opened", Animators.If("Open"))));
        c.parameters.Add(new RuntimeAnimatorController.Parameter { name = "Close" });
        c.parameters.Add(new RuntimeAnimatorController.Parameter { name = "Open" });
        door.GetComponent<Animator>().runtimeAnimatorController = c;
        return door;
    }

    // What the `vehicles` command prints: the playable cars and aircraft (health, fire; a car's loose parts and paint),
    // the wanted level, the traffic cars on the roads and the traffic lights.
    public static string VehiclesState()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
        foreach (VehicleFindScript find in UnityEngine.Object.FindObjectsOfType<VehicleFindScript>())
        {
            EVP.VehicleDamage damage = find.GetComponent<EVP.VehicleDamage>();
            Vector3 at = find.transform.position;
            sb.AppendFormat(inv, "car {0} at ({1:0.0}, {2:0.0}) health {3:0.#}/{4:0}{5}{6}{7}", find.name, at.x, at.z,
                find.Health, find.MaxHealth, find.PlayerInsideThisVehicle ? " driven" : "", find.IsBurning ? " burning" : "", find.isDestroyed ? " destroyed" : "");
            // The aircraft have no VehicleDamage: no paint or loose parts to print.
            if (damage != null)
            {
                Color c = damage.CarRenderers.material.GetColor("_Color");
                sb.AppendFormat(inv, " colour ({0:0.00}, {1:0.00}, {2:0.00})", c.r, c.g, c.b);
                for (int i = 0; i < damage.DropParts.Length; i++)
                    if (damage.PartsWithJoint[i] || damage.DropParts[i].transform.parent != damage.CarFather)
                        sb.Append(' ').Append(damage.DropParts[i].name).Append(damage.DropParts[i].transform.parent != damage.CarFather ? " dropped" : " swinging");
            }
            sb.Append('\n');
        }
        NotorietyManager wanted = UnityEngine.Object.FindObjectOfType<NotorietyManager>();
        if (wanted != null) sb.AppendFormat(inv, "wanted level {0} ({1:0.#})\n", NotorietyManager.GetNotorietyLevel(), NotorietyManager.GetNotorietyValue());
        foreach (TrafficSystemCar t in UnityEngine.Object.FindObjectsOfType<TrafficSystemCar>())
        {
            if (t.Parked || !t.inicializado) continue;
            sb.AppendFormat(inv, "traffic car at ({0:0.0}, {1:0.0}) speed {2:0.0} to waypoint {3}{4}\n", t.transform.position.x, t.transform.position.z, t.carSpeed,
                t.targetWaypoint.index, t.targetWaypoint.redLight ? " (red light)" : "");
        }
        foreach (TrafficLightsController lights in UnityEngine.Object.FindObjectsOfType<TrafficLightsController>())
            foreach (TrafficLight light in lights.trafficLights)
                sb.AppendFormat("traffic light at waypoint {0}: {1}\n", light.targetWaypointIndex, light.currentStatus);
        return sb.ToString().TrimEnd();
    }
}
