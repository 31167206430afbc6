// The scene: the wanted level and the police. NotorietyManager with its crimes, its levels and their events wired to
// the Summon* methods, and the pools of cops, SWAT, police cars and the tank (built on the vehicles' traffic car), the
// chopper and their missiles, which spawn on the roads' car and sidewalk waypoints (GameScene.Vehicles); the playable
// police car that a parked one turns into when the player gets in.
using UnityEngine;
using UnityEngine.UI;
using static Designer;
using static Animators;
using N = NotorietyManager;

public static partial class GameScene
{
    public static N Notoriety;

    // Crime values in NotorietyActions order; the wanted value runs 0..100, 20 a star.
    static readonly float[] CrimeValues = { 6f, 15f, 25f, 10f, 5f, 10f, 30f, 10f, 15f, 1f, 20f, 30f };

    static partial void BuildPolice()
    {
        GameObject police = Obj("NotorietyManager");
        police.Child("WorldCenter").At(1000f, Ground, 0f);
        Notoriety = police.AddComponent<N>();
        Notoriety.notorietyConfigs = new N.NotorietyConfigs { min = 0f, max = 100f, notorietyCurve = AnimationCurve.Linear(0f, 0f, 1f, 5f), decaySpeed = 2f, decayDelay = 10f };
        Notoriety.notorietyActions = new N.NotorietyAction[CrimeValues.Length];
        for (int i = 0; i < CrimeValues.Length; i++)
            Notoriety.notorietyActions[i] = new N.NotorietyAction { label = ((N.NotorietyActions)i).ToString(), value = CrimeValues[i] };
        string[] alert = { "TriggerPoliceAlert" };
        Notoriety.notorietyLevels = new[]
        {
            Level("Clean", new string[0], new string[0]),
            Level("1 Star", new[] { "SummonPolice" }, alert),
            Level("2 Stars", new[] { "SummonPolice", "SummonPoliceCar" }, alert),
            Level("3 Stars", new[] { "SummonPolice", "SummonSWAT", "SummonPoliceCar" }, alert),
            Level("4 Stars", new[] { "SummonSWAT", "SummonPoliceCar" }, new[] { "TriggerPoliceAlert", "SummonPoliceChopper" }),
            Level("5 Stars", new[] { "SummonSWAT", "SummonPoliceCar", "SummonPoliceTank" }, alert),
        };
        Notoriety.notorietyLevels[0].OnLoweredTo.AddPersistentListener(Notoriety, "ResetPoliceAlert");

        Pool(PooledObjectType.Cop, Cop("Cop", 1f, 5f, 0, 0f), 6);
        Pool(PooledObjectType.SWAT, Cop("SWAT", 0.6f, 8f, 1, 50f), 4);
        Pool(PooledObjectType.PoliceCar, PoliceCar(), 3);
        Resources.Register("PlayableVehicles/PoliceCar", PlayablePoliceCar());
        Pool(PooledObjectType.PoliceTank, PoliceTank(), 1);
        Pool(PooledObjectType.PoliceChopper, PoliceChopper(), 1);
        Pool(PooledObjectType.PoliceMissile, PoliceMissile(), 4);
    }

    // Every level decays; entering a level (up or down) starts its summons again, since a level change stops them all.
    static N.NotorietyLevel Level(string label, string[] onEntered, string[] onRaised)
    {
        N.NotorietyLevel level = new N.NotorietyLevel { label = label, decays = true, OnLevelEntered = new UnityEngine.Events.UnityEvent(), OnRaisedTo = new UnityEngine.Events.UnityEvent(), OnLoweredTo = new UnityEngine.Events.UnityEvent() };
        foreach (string method in onEntered) level.OnLevelEntered.AddPersistentListener(Notoriety, method);
        foreach (string method in onRaised) level.OnRaisedTo.AddPersistentListener(Notoriety, method);
        return level;
    }

    // A cop (NavmeshPoliceBehaviourPack): states in PoliceBehaviourStates order, the guns in the right hand, death
    // wired to the Dead state and to the police-kill crime.
    static GameObject Cop(string name, float shotInterval, float shotPower, int weapon, float armor)
    {
        GameObject cop = Obj(name).Tag("Person").Layer(Layers.Characters);
        cop.AddComponent<NavmeshPoliceBehaviourPack>();
        Animator animator = HumanBody(cop, CopController(name + "Controller"), true);
        GameObject guns = animator.GetBoneTransform(HumanBodyBones.RightHand).gameObject.Child("PedestrianWeapons(Clone)");
        guns.Child("Pistol").Off();
        guns.Child("Rifle").Off();
        PoliceBehaviour police = cop.GetComponent<PoliceBehaviour>();
        police.mode = PoliceBehaviour.Mode.Navmesh;
        police.ShotInterval = shotInterval;
        police.ShotPower = shotPower;
        police.WeaponIndex = weapon;
        HealthHandler health = cop.GetComponent<HealthHandler>().Set("isMan", true).Set("IsPolice", true);
        health.maxHealth = health.currentHealth = 50f;
        health.maxArmor = health.currentArmor = armor;
        cop.GetComponent<KnockableObject>().colliders = new Collider[] { cop.GetComponent<CapsuleCollider>() };
        cop.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 3f;
        AIStateMachine machine = cop.GetComponent<AIStateMachine>();
        machine.machineName = "Police";
        machine.states = new[]
        {
            PlayerState("Walking", cop.GetComponent<NavmeshPedestrianController>()),
            PlayerState("Angered", police),
            PlayerState("Dead", cop.GetComponent<DeadAIState>()),
            PlayerState("RecentSpawn"),
            PlayerState("None"),
            PlayerState("VehicleCop", cop.GetComponent<VehicleCop>()),
        };
        machine.states[(int)PoliceBehaviourStates.Angered].onStateEntered.AddPersistentListener(police, "OnEnableScript");
        health.onDeath = new UnityEngine.Events.UnityEvent();
        health.onDeath.AddPersistentListener(machine, "ChangeState", (int)PoliceBehaviourStates.Dead);
        health.onDeath.AddPersistentListener(police, "OnDeath");
        return cop;
    }

    // The humanoid controller, strafing in combat, with the cover states that VehicleCop waits for ("Crouching Cover",
    // "Combat Grounded") and the aim curve it reads while the cop emerges to shoot.
    static RuntimeAnimatorController CopController(string name)
    {
        RuntimeAnimatorController c = Humanoid(name, 4f);
        RuntimeAnimatorController.Layer baseLayer = c.layers[0];
        RuntimeAnimatorController.State combat = baseLayer.states.Find(st => st.name == "Combat Grounded");
        combat.rootVelocity.x = combat.rootVelocity.z;
        combat.rootVelocityParameterX = "Lateral";
        baseLayer.states.Add(State("Crouch Down", 0.5f, false));
        baseLayer.states.Add(State("Crouching Cover", 1f, true, default(Vector3), null, Curve("AimCurve", 0f, 0f)));
        baseLayer.states.Add(State("Cover Aim", 0.3f, false, default(Vector3), null, Curve("AimCurve", 0f, 1f)));
        baseLayer.transitions.AddRange(new[]
        {
            Go("Grounded", "Crouch Down", If("Crouch")), Go("Combat Grounded", "Crouch Down", If("Crouch")), After("Crouch Down", "Crouching Cover", 1f),
            Go("Crouching Cover", "Cover Aim", If("CoverEmerge")), Go("Cover Aim", "Crouching Cover", IfNot("CoverEmerge")),
            Go("Crouching Cover", "Combat Grounded", IfNot("Crouch")), Go("Cover Aim", "Combat Grounded", IfNot("Crouch")),
        });
        return c;
    }

    // A police vehicle: the vehicles' traffic car (GameScene.Vehicles), heavier, in black and white, its body's health
    // wired to TrafficSystemCar.OnDeath; its AI moves its body itself.
    static TrafficSystemCar PoliceVehicle(string carName, float health)
    {
        TrafficSystemCar traffic = TrafficCar(carName).GetComponent<TrafficSystemCar>();
        traffic.myBody.mass = 1500f;
        traffic.myBody.isKinematic = false;
        traffic.colorPresets.PresetColors = new[] { Color.white, Color.black };
        traffic.carMeshRenderer.material = Asset<Material>(carName + "Paint");
        HealthHandler hp = traffic.transform.Find("Colliders/BodyCollider").GetComponent<HealthHandler>();
        hp.maxHealth = hp.currentHealth = health;
        hp.onDeath = new UnityEngine.Events.UnityEvent();
        hp.onDeath.AddPersistentListener(traffic, "OnDeath");
        traffic.Fill();
        return traffic;
    }

    static AIStateMachine CarStates(GameObject car, MonoBehaviour aggressive)
    {
        AIStateMachine machine = car.AddComponent<AIStateMachine>();
        machine.machineName = "PoliceCar";
        machine.defaultState = (int)PoliceCarStates.Aggressive;
        machine.states = new[] { PlayerState("Traffic"), PlayerState("Aggressive", aggressive), PlayerState("Dead"), PlayerState("RecentSpawn"), PlayerState("Parked") };
        return machine;
    }

    // A police car: AIPoliceCar chases the player (turning twice the default rate, so that it swings side-on
    // near him), parks side-on and lets two cops out by its doors into the cover positions around it.
    static GameObject PoliceCar()
    {
        TrafficSystemCar traffic = PoliceVehicle("PoliceCar", 150f);
        GameObject car = traffic.gameObject;
        traffic.IsPolice = true;
        PoliceEffects effects = PoliceLights(car);
        traffic.policeEffects = effects;
        AIPoliceCar ai = car.AddComponent<AIPoliceCar>();
        ai.steeringPower = 2f;
        ai.trCar = traffic;
        ai.policeEffects = effects;
        ai.LeftDoor = car.Child("LeftDoor").At(-1.5f, 0f, 0.3f).transform;
        ai.RightDoor = car.Child("RightDoor").At(1.5f, 0f, 0.3f).transform;
        ai.LeftDoorAnimation = ai.LeftDoor.gameObject.AddComponent<Animation>();
        ai.RightDoorAnimation = ai.RightDoor.gameObject.AddComponent<Animation>();
        GameObject cover = car.Child("Cover", typeof(BoxCollider), typeof(CoverSurface)).Layer(Layers.Covers);
        cover.GetComponent<BoxCollider>().center = new Vector3(0f, 0.9f, 0f);
        cover.GetComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.4f);
        CoverSurface surface = cover.GetComponent<CoverSurface>();
        surface.mode = CoverSurface.Mode.Movable;
        surface.rigidbody = car.GetComponent<Rigidbody>();
        surface.positions = new CoverPosition[4];
        for (int i = 0; i < 4; i++)
        {
            float side = i < 2 ? -1f : 1f;
            GameObject spot = cover.Child("CoverSpot" + i).At(1.8f * side, 0f, i % 2 == 0 ? 1.8f : -1.8f);
            spot.transform.rotation = Quaternion.LookRotation(new Vector3(-side, 0f, 0f));
            surface.positions[i] = new CoverPosition { editorLabel = spot.name, side = i % 2 == 0 ? 1 : -1, referenceTransform = spot.transform, next = (i + 1) % 4, prev = (i + 3) % 4, siblings = new int[0], siblingDistances = new float[0] };
        }
        CarStates(car, ai);
        return car;
    }

    // The light bar on a police car's roof: four gyro lights and the siren.
    static PoliceEffects PoliceLights(GameObject car)
    {
        GameObject lights = car.Child("PoliceLights", typeof(AudioSource), typeof(PoliceEffects)).At(0f, 1.7f, 0f);
        PoliceEffects effects = lights.GetComponent<PoliceEffects>();
        effects.GyroLights = new MeshRenderer[4];
        for (int i = 0; i < 4; i++) effects.GyroLights[i] = lights.Child("Gyro" + i, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        return effects;
    }

    // The playable twin of the police car (Resources "PlayableVehicles/PoliceCar"), which takes the place of a parked
    // police car that the player gets into: the vehicles' playable car with the light bar, marked a police vehicle.
    static GameObject PlayablePoliceCar()
    {
        GameObject car = PlayableCar("PoliceCar");
        PoliceLights(car);
        car.GetComponent<VehicleFindScript>().IsPolice = true;
        return car;
    }

    // The police tank: PoliceTank chases and fires police missiles from its cannon while the level is above 3; its tracks
    // (LowPolyTankWheels) roll with its speed.
    static GameObject PoliceTank()
    {
        TrafficSystemCar traffic = PoliceVehicle("PoliceTank", 1000f);
        GameObject tank = traffic.gameObject;
        PoliceTank ai = tank.AddComponent<PoliceTank>();
        ai.trcar = traffic;
        ai.projectile = PooledObjectType.PoliceMissile;
        ai.cannonRoot = tank.Child("CannonRoot").At(0f, 2f, 0f).transform;
        ai.muzzle = ai.cannonRoot.gameObject.Child("Muzzle").At(0f, 0f, 4f).transform;
        ai.maxSpeed = 8f;
        ai.shotInterval = 5f;
        ai.shotingDistance = 20f;
        GameObject tracks = tank.Child("Tracks", typeof(Animation), typeof(LowPolyTankWheels));
        tracks.GetComponent<Animation>().clip = Clip("tank02", 1f, WrapMode.Loop);
        tracks.GetComponent<LowPolyTankWheels>().trafficsystemCar = traffic;
        CarStates(tank, ai);
        return tank;
    }

    // The police chopper: it keeps 10 to 30 units from the player and fires police missiles from its gun.
    static GameObject PoliceChopper()
    {
        GameObject chopper = Obj("PoliceChopper").Tag("Helicopter").Layer(Layers.Aircraft);
        PoliceChopper ai = chopper.AddComponent<PoliceChopper>();
        ai.myBody = chopper.AddComponent<Rigidbody>();
        ai.myBody.isKinematic = true;
        chopper.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 10f);
        ai.myHealth = chopper.AddComponent<HealthHandler>().Set("IsVehicle", true).Set("hasBlood", false);
        ai.myHealth.maxHealth = ai.myHealth.currentHealth = 500f;
        ai.myHealth.maxArmor = ai.myHealth.currentArmor = 0f;
        ai.myHealth.onDeath = new UnityEngine.Events.UnityEvent();
        ai.myHealth.onDeath.AddPersistentListener(ai, "OnDeath");
        ai.myHealth.onRenew = new UnityEngine.Events.UnityEvent();
        ai.myHealth.onRenew.AddPersistentListener(ai, "OnRenew");
        ai.myAudios = new[] { chopper.AddComponent<AudioSource>(), chopper.Child("Rotor", typeof(AudioSource)).GetComponent<AudioSource>() };
        ai.myMesh = chopper.Child("Body", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        ai.animator = chopper.AddComponent<Animator>();
        ai.gun = chopper.Child("Gun").At(0f, -1f, 3f).transform;
        ai.shot = PooledObjectType.PoliceMissile;
        return chopper;
    }

    static GameObject PoliceMissile()
    {
        GameObject missile = Obj("PoliceMissile", null, null, typeof(AudioSource), typeof(SphereCollider), typeof(PoliceMissile)).Layer(Layers.Bullets);
        Rigidbody body = missile.AddComponent<Rigidbody>();
        body.isKinematic = true;
        missile.GetComponent<SphereCollider>().radius = 0.3f;
        missile.GetComponent<PoliceMissile>().explosion = PooledObjectType.Explosion;
        return missile;
    }
}
