// The scene: the missions (J16 to J22). GlobalMissionsManager with its missions (main ones in story order, the race
// at index 17), the mission screens on the canvas, a telephone, MissionsManager's raid with its enemies and intro,
// the assassination target, the bank (and its breakable railing), the military heist (its tank and fuel tanks in the
// military area), the car heist's sports car, the race, playable cars and garages (GameScene.Vehicles builds them).
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Designer;
using G = GlobalMissionsManager;

public static partial class GameScene
{
    public static GlobalMissionsManager Missions;
    public static GameObject MissionCar;
    public static GameObject Fence;

    // Where the missions' places are, around the spawn point.
    // Each street runs north (+z) from a parked car near the spawn point: the race's on x = -20, the bank's on x = 20
    // (its garage at the end), the witness's on x = 40 (its garage at the end); the raid is at the north end of x = -10.
    static readonly Vector3 PhonePos = new Vector3(-4f, Ground, -12f), RaidPos = new Vector3(-10f, Ground, 60f), RacePos = new Vector3(-20f, Ground, 30f),
        BankPos = new Vector3(20f, Ground, 45f), TargetPos = new Vector3(40f, Ground, 40f);

    static partial void BuildMissions()
    {
        GTA2GameManager gm = Manager.GetComponent<GTA2GameManager>();
        gm.hud = new GTA2GameManager.GMHud { sprites = new[] { Asset<Sprite>("RewardIconMoney"), Asset<Sprite>("RewardIconAmmo"), Asset<Sprite>("RewardIconGrenade") } };
        MainCamera.Add<CinematicCam>().Fill("OtherAnim");
        MissionScreens();

        GameObject root = Obj("Missions");
        root.Child("ObjectivePoint").Off();
        Missions = root.AddComponent<GlobalMissionsManager>();
        Missions.MissionCompleteScreen = Hud.MissionCompletedScreen;
        MissionsManager raids = root.AddComponent<MissionsManager>();
        GameObject raid = Raid(raids, root);

        Resources.Register("PlayableVehicles/MissionSedan", PlayableCar("MissionSedan"));
        MissionCar = ParkedPlayableCar("MissionSedan", RaidPos + new Vector3(3.5f, 0f, -2f));

        GameObject phone = Obj("Telephone", null, PhonePos, typeof(AudioSource), typeof(SphereCollider), typeof(Telephone));
        phone.GetComponent<SphereCollider>().isTrigger = true;
        phone.GetComponent<SphereCollider>().radius = 3f;

        GarageAt(new Vector3(20f, Ground, 110f));
        GarageAt(new Vector3(40f, Ground, 100f));
        foreach (float x in new[] { -20f, 20f, 40f }) ParkedPlayableCar("MissionSedan", new Vector3(x, Ground, 3f));
        GameObject assassination = Assassination(root);
        GameObject bank = BankHeist(root);
        GameObject race = Race(root);
        Missions.racemissionManager = race.GetComponent<RaceMissionManager>();
        GameObject military = MilitaryHeist(root);
        GameObject carHeist = VehicleHeist(root);

        // The missions: the main story (mainIndex in order: the raid, the witness, the bank, the race, the military heist,
        // then the car heist), side missions that the phone offers by type; the race is the 18th.
        G.GlobalMission[] list = new G.GlobalMission[19];
        list[0] = Mission("The Warehouse", G.MissionType.Raid, raid, true, 0, "Go to the warehouse", "Kill the gang");
        list[1] = Mission("The Witness", G.MissionType.Assassination, assassination, true, 1, "Find the witness", "Kill the witness", "Get to a garage");
        list[2] = Mission("The Bank", G.MissionType.BankHeist, bank, true, 2, "Go to the bank", "Rob the ATMs and the safe", "Now rob the safe", "Get to a garage");
        for (int i = 3; i < 16; i++)
            list[i] = i % 3 == 0 ? Mission("Warehouse again", G.MissionType.Raid, raid, false, 0, "Go to the warehouse", "Kill the gang")
                : i % 3 == 1 ? Mission("Another witness", G.MissionType.Assassination, assassination, false, 0, "Find the witness", "Kill the witness", "Get to a garage")
                : Mission("Bank again", G.MissionType.BankHeist, bank, false, 0, "Go to the bank", "Rob the ATMs and the safe", "Now rob the safe", "Get to a garage");
        list[16] = Mission("The Army Depot", G.MissionType.MilitaryHeist, military, true, 4, "Go to the military area", "Steal the tank", "Destroy the fuel tanks");
        list[17] = Mission("Street Race", G.MissionType.Race, race, true, 3, "Drive to the start", "Pass every ring");
        list[17].rank3Time = 20f;
        list[17].rank2Time = 30f;
        list[17].rank1Time = 45f;
        list[18] = Mission("The Sports Car", G.MissionType.VehicleHeist, carHeist, true, 5, "Find the sports car", "Steal the sports car", "Bring it to a garage");
        Missions.missions = list;
    }

    // The assassination: the targets' pool (a man who stands looking around), the points where one appears.
    static GameObject Assassination(GameObject root)
    {
        GameObject points = Obj("AssassinationPoints");
        Missions.AssassinationPoints = new[] { points.Child("Point0").At(TargetPos.x, TargetPos.y, TargetPos.z).transform };
        GameObject t = Obj("Witness").Layer(Layers.Characters);
        t.AddComponent<AssassinationTargetPack>();
        Animator animator = HumanBody(t, Animators.Humanoid("WitnessController"), false);
        t.Child("Body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().material = Asset<Material>("Witness");
        t.AddComponent<PedestrianActionsController>().animator = animator;
        HealthHandler health = t.GetComponent<HealthHandler>().Set("isMan", true).Set("maxHealth", 50f).Set("currentHealth", 50f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        health.onDeath = new UnityEngine.Events.UnityEvent();
        health.onRenew = new UnityEngine.Events.UnityEvent();
        AIStateMachine machine = t.GetComponent<AIStateMachine>();
        machine.states = new[] { PlayerState("Idle"), PlayerState("Dead", t.GetComponent<DeadAIState>()) };
        health.onDeath.AddPersistentListener(machine, "ChangeState", 1);
        KnockableObject knock = t.GetComponent<KnockableObject>();
        knock.isDamageable = true;
        knock.damageConfigs = new KnockableObject.KnockdownDamageConfigs { minSqrSpeed = 4f, maxSqrSpeed = 400f, damageCurve = AnimationCurve.Linear(0f, 0.5f, 1f, 1f), damagePerUnit = 200f };
        Pool(PooledObjectType.AssassinationTarget1, t, 1);
        GameObject mission = root.Child("AssassinationMission").Off();
        mission.AddComponent<AssassinationMission>().targetTypes = new[] { PooledObjectType.AssassinationTarget1 };
        return mission;
    }

    // The bank: ATMs and a safe whose HealthHandler's death the designer wires to Bank.DestroyATM / DestroySafeBox and
    // renewal to Bank.RenewATM, and a breakable railing; the robbed bank renews them all once the player is away.
    static GameObject BankHeist(GameObject root)
    {
        GameObject bankGo = Obj("Bank", null, BankPos, typeof(AudioSource));
        BoxCollider hall = bankGo.AddComponent<BoxCollider>();
        hall.isTrigger = true;
        hall.size = new Vector3(10f, 4f, 50f);
        hall.center = new Vector3(0f, 2f, 0f);
        Bank bank = bankGo.AddComponent<Bank>();
        GameObject money = Obj("MoneyParticle", null, null, typeof(ParticleSystem));
        bank.MoneyP = Engine.MakePrefab(money);
        for (int i = 0; i < 3; i++) Vault(bank, "ATM" + i, new Vector3(0f, 0f, -15f + 12f * i), false);
        Vault(bank, "Safe", new Vector3(0f, 0f, 21f), true);
        Fence = BreakableFence(bank, new Vector3(3.5f, 0f, -21f));
        GameObject mission = root.Child("BankHeistMission").Off();
        BankHeistMission heist = mission.AddComponent<BankHeistMission>();
        heist.bank = bank;
        heist.ATMToRobCount = 3;
        return mission;
    }

    static void Vault(Bank bank, string name, Vector3 local, bool safe)
    {
        GameObject go = bank.gameObject.Child(name).At(local.x, local.y, local.z).Layer(Layers.PhysicsObjects);
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        HealthHandler health = go.AddComponent<HealthHandler>().Set("hasBlood", false).Set("maxHealth", safe ? 60f : 20f).Set("currentHealth", safe ? 60f : 20f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        health.onDeath = new UnityEngine.Events.UnityEvent();
        health.onRenew = new UnityEngine.Events.UnityEvent();
        health.onDeath.AddPersistentListener(bank, safe ? "DestroySafeBox" : "DestroyATM", go.transform);
        health.onRenew.AddPersistentListener(bank, "RenewATM", go.transform);
        KnockableObject knock = go.AddComponent<KnockableObject>();
        knock.isDamageable = true;
        knock.damageConfigs = new KnockableObject.KnockdownDamageConfigs { minSqrSpeed = 4f, maxSqrSpeed = 400f, damageCurve = AnimationCurve.Linear(0f, 0.5f, 1f, 1f), damagePerUnit = 200f };
    }

    // A 3 m railing across the east side of the hall by its entrance, clear of the ATMs' line that a car drives through:
    // its body (the collider that shots and blows hit) holds the health; when it dies DestroyableTarget lets its posts and
    // rails fall apart, and puts them back as they were baked here when the bank renews its health.
    static GameObject BreakableFence(Bank bank, Vector3 local)
    {
        GameObject fence = bank.gameObject.Child("Fence", typeof(BoxCollider)).At(local.x, local.y, local.z).Layer(Layers.Terrain);
        fence.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        BoxCollider body = fence.GetComponent<BoxCollider>();
        body.size = new Vector3(0.2f, 2f, 3f);
        body.center = new Vector3(0f, 1f, 0f);
        fence.AddComponent<HealthHandler>().Set("hasBlood", false).Set("maxHealth", 40f).Set("currentHealth", 40f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        Transform[] pieces = new Transform[5];
        for (int i = 0; i < 3; i++) pieces[i] = FencePiece(fence, "Post" + i, new Vector3(0f, 1f, 1.4f * (i - 1)), new Vector3(0.15f, 2f, 0.15f));
        for (int i = 0; i < 2; i++) pieces[3 + i] = FencePiece(fence, "Rail" + i, new Vector3(0f, 0.5f + 1.1f * i, 0f), new Vector3(0.1f, 0.15f, 2.8f));
        DestroyableTarget target = fence.AddComponent<DestroyableTarget>();
        target.destroyedLayer = Layers.PhysicsObjects;
        target.destroyedMaterial = GTA2GameManager.GMPhysics.PhysicMaterialType.SemiBouncy;
        target.childs = pieces;
        target.Set("originalPosition", fence.transform.position).Set("originalRotation", fence.transform.rotation)
            .Set("aliveLayers", new[] { Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Terrain, Layers.Terrain })
            .Set("childPosts", System.Array.ConvertAll(pieces, t => t.position)).Set("childRots", System.Array.ConvertAll(pieces, t => t.rotation))
            .Set("colliders", System.Array.ConvertAll(pieces, t => (Collider)t.GetComponent<BoxCollider>()));
        return fence;
    }

    static Transform FencePiece(GameObject fence, string name, Vector3 local, Vector3 size)
    {
        GameObject piece = fence.Child(name, typeof(BoxCollider)).Layer(Layers.Terrain);
        piece.transform.localPosition = local;
        piece.GetComponent<BoxCollider>().size = size;
        return piece.transform;
    }

    // The military heist: the tank that it hands out (VehicleID 1000) at the depot of the military area, and the four fuel
    // tanks side by side east of the depot that getting in reveals (their HealthHandlers off, on the city layer, until
    // then).
    static GameObject MilitaryHeist(GameObject root)
    {
        GameObject mission = root.Child("MilitaryHeistMission").Off();
        MilitaryHeistMission heist = mission.AddComponent<MilitaryHeistMission>();
        heist.Vehicle = Engine.MakePrefab(Tank("MilitaryTank"));
        heist.vehicleSpawnPosition = Obj("MilitaryTankDepot", null, MilitaryArea + new Vector3(100f, 0f, 0f)).transform;
        heist.vehicleSpawnPosition.rotation = Quaternion.Euler(0f, 90f, 0f);
        heist.targetHealths = new HealthHandler[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject target = Obj("FuelTank" + i, null, MilitaryArea + new Vector3(i < 2 ? 198f : 201f, 0f, i % 2 == 0 ? -1.6f : 1.6f), typeof(BoxCollider)).Layer(Layers.Terrain);
            target.GetComponent<BoxCollider>().center = new Vector3(0f, 1.2f, 0f);
            target.GetComponent<BoxCollider>().size = new Vector3(2.4f, 2.4f, 2.4f);
            HealthHandler health = target.AddComponent<HealthHandler>().Set("hasBlood", false).Set("maxHealth", 100f).Set("currentHealth", 100f).Set("maxArmor", 0f).Set("currentArmor", 0f);
            health.enabled = false;
            heist.targetHealths[i] = health;
        }
        return mission;
    }

    // The vehicle heist: the target's pool, a sports car of the traffic car's kind (its playable twin in
    // PlayableVehicles) whose body's death wrecks it; the mission sets its VehicleID and puts it on a road waypoint.
    static GameObject VehicleHeist(GameObject root)
    {
        Resources.Register("PlayableVehicles/SportsCar", PlayableCar("SportsCar"));
        TrafficSystemCar target = TrafficCar("SportsCar").GetComponent<TrafficSystemCar>();
        HealthHandler health = target.transform.Find("Colliders/BodyCollider").GetComponent<HealthHandler>();
        health.onDeath = new UnityEngine.Events.UnityEvent();
        health.onDeath.AddPersistentListener(target, "OnDeath");
        Pool(PooledObjectType.VehicleHeistTarget1, target.gameObject, 1);
        GameObject mission = root.Child("VehicleHeistMission").Off();
        VehicleHeistMission heist = mission.AddComponent<VehicleHeistMission>();
        heist.vehicleType = PooledObjectType.VehicleHeistTarget1;
        heist.vehicleID = 7;
        return mission;
    }

    // The race: RaceMissionManager with one race (its start arrow holds the start trigger), and the rings' pool.
    static GameObject Race(GameObject root)
    {
        GameObject mission = root.Child("RaceMission", typeof(AudioSource)).Off();
        RaceMissionManager race = mission.AddComponent<RaceMissionManager>();
        race.audioSource = mission.GetComponent<AudioSource>();
        race.globalMissionmanager = Missions;
        GameObject arrow = Obj("RaceStartArrow", null, RacePos).Off();
        SphereCollider start = arrow.AddComponent<SphereCollider>();
        start.isTrigger = true;
        start.radius = 4f;
        arrow.AddComponent<RaceTriggerStart>();
        race.ObjectiveArrow = arrow;
        Vector3[] rings = { RacePos + new Vector3(0f, 0f, 40f), RacePos + new Vector3(0f, 0f, 80f), RacePos + new Vector3(0f, 0f, 120f) };
        race.races = new[]
        {
            new RaceMissionManager.Races { raceIndex = 0, StartPos = RacePos, StartRot = Vector3.zero, RaceRingsPos = rings,
                RaceRingsRot = new[] { Quaternion.identity, Quaternion.identity, Quaternion.identity }, NumberOfRings = rings.Length, RaceRingsPoint = new Transform[0],
                RaceTimeGold = 20f, RaceTimeSilver = 30f, RaceTimeBronze = 45f },
        };
        GameObject ring = Obj("Ring");
        SphereCollider r = ring.AddComponent<SphereCollider>();
        r.isTrigger = true;
        r.radius = 5f;
        ring.AddComponent<RingRace>();
        Pool(PooledObjectType.RingRace, ring, 2);
        return mission;
    }

    static G.GlobalMission Mission(string label, G.MissionType type, GameObject go, bool main, int mainIndex, params string[] tasks)
    {
        return new G.GlobalMission
        {
            label = label, type = type, gameObject = go, isMainMission = main, mainIndex = mainIndex, tasks = tasks,
            rank3Time = 120f, rank2Time = 240f, rank1Time = 600f,
            rank1Rewards = new[] { Reward(G.MissionRewardType.Money, 500f) },
            rank2Rewards = new[] { Reward(G.MissionRewardType.Money, 1000f), Reward(G.MissionRewardType.Ammo, 100f) },
            rank3Rewards = new[] { Reward(G.MissionRewardType.Money, 2000f), Reward(G.MissionRewardType.Ammo, 200f), Reward(G.MissionRewardType.Grenades, 3f) },
        };
    }

    static G.MissionReward Reward(G.MissionRewardType type, float amount)
    {
        return new G.MissionReward { type = type, amount = amount, sprite = (GTA2GameManager.GMHud.SpriteType)(int)type };
    }

    // The mission screens: the completed screen (InGame/MissionCompleted), the offer of a side mission (the same
    // screen with MissionStartScreen, Accept and Decline) and the box that offers a raid.
    static void MissionScreens()
    {
        Hud.MissionCompletedScreen = MissionScreen("MissionCompleted", "Mission Completed", true);
        Hud.MissionAvailableScreen = MissionScreen("MissionAvailable", "New Mission", false);
        GameObject offer = Hud.MissionAvailableScreen.gameObject;
        MissionStartScreen start = offer.AddComponent<MissionStartScreen>();
        start.screen = Hud.MissionAvailableScreen;
        start.TasksText = offer.Child("TasksText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        start.Fill();
        offer.Child("AcceptButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(start.AcceptMission);
        offer.Child("DeclineButton", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(start.DeclineMission);

        // Awake registers the box, so it is active in the scene; the raid start points hide it when they are set up.
        GameObject box = InGame.Child("MissionAvailableBox", typeof(Image), typeof(MissionAvailablePopup));
        box.GetComponent<MissionAvailablePopup>().TextMission = box.Child("TextMission", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    static MissionCompletedScreen MissionScreen(string name, string title, bool completed)
    {
        GameObject go = InGame.Child(name, typeof(Image)).Off();
        MissionCompletedScreen s = go.AddComponent<MissionCompletedScreen>();
        s.IsCompletedScreen = completed;
        s.Curves = new[] { AnimationCurve.Linear(0f, 0f, 1f, 1f) };
        s.CompletedText = go.Child("CompletedText", typeof(TextMeshProUGUI));
        s.CompletedText.GetComponent<TextMeshProUGUI>().text = title;
        s.PlayerAvatarRect = go.Child("PlayerAvatarRect");
        s.PlayerAvatar = s.PlayerAvatarRect.Child("PlayerAvatar", typeof(RawImage)).GetComponent<RawImage>();
        s.BoxStars = go.Child("BoxStars", typeof(Image));
        s.starsInsideBox = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            s.starsInsideBox[i] = s.BoxStars.Child("Star" + (i + 1), typeof(Image)).GetComponent<Image>();
            s.starsInsideBox[i].type = Image.Type.Filled;
            s.starsInsideBox[i].enabled = false;
        }
        s.CompletedTime = go.Child("CompletedTime", typeof(TextMeshProUGUI));
        // Rank part i shows its time in child i + 1.
        s.RankParts = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject part = go.Child("Rank" + (i + 1), typeof(Image)).Off();
            part.Child("Medal", typeof(Image));
            for (int j = 0; j < i; j++) part.Child("Frame" + j);
            part.Child("Time", typeof(TextMeshProUGUI));
            s.RankParts[i] = part;
        }
        s.rewardText = go.Child("RewardText", typeof(TextMeshProUGUI)).Off();
        s.rewardText.GetComponent<TextMeshProUGUI>().text = "Rewards";
        s.RewardContent = (RectTransform)go.Child("RewardContent", typeof(Image)).transform;
        s.RewardsIcons = new GameObject[3];
        string[] rewards = { "RewardMoney", "RewardAmmo", "RewardGrenades" };
        for (int i = 0; i < 3; i++)
        {
            s.RewardsIcons[i] = go.Child("RewardIcon" + i).Off();
            s.RewardsIcons[i].Child("Icon", typeof(Image));
        }
        s.ContinueButton = go.Child("ContinueButton", typeof(Image), typeof(Button)).Off();
        if (completed) s.ContinueButton.GetComponent<Button>().onClick.AddListener(s.Hide);
        return s;
    }

    // MissionsManager's raid: its start point, the "PatrolRoutes" and "VantagePoints" under its source object (read by
    // the editor's Parse Source Transforms), the intro clip whose end hands control back, and the enemies' pool.
    static GameObject Raid(MissionsManager raids, GameObject root)
    {
        GameObject source = Obj("Warehouse", null, RaidPos);
        GameObject routes = source.Child("PatrolRoutes");
        GameObject route = routes.Child("Route0");
        route.Child("P0").At(4f, 0f, 10f);
        route.Child("P1").At(-4f, 0f, 10f);
        GameObject vantage = source.Child("VantagePoints");
        vantage.Child("V0").At(4f, 0f, 22f);
        vantage.Child("V1").At(4f, 0f, 34f);
        GameObject start = source.Child("StartPoint").At(0f, 0f, 0f);
        GameObject camStart = source.Child("IntroCamera").At(8f, 6f, 0f);
        CinematicCam.CinematicClip clip = new CinematicCam.CinematicClip { target = vantage.transform, startPoint = camStart.transform, duration = 3f, onClipEnded = new UnityEngine.Events.UnityEvent() };
        clip.onClipEnded.AddPersistentListener(raids, "OnIntroEnded");
        raids.missions = new[]
        {
            new MissionsManager.Mission { editorLabel = "Warehouse", startingPosition = start.transform, sourceTransform = source.transform,
                coverSurfaces = new CoverSurface[0], introSequence = new[] { clip } },
        };
        raids.onMissionSucceded = new UnityEngine.Events.UnityEvent();
        raids.ParseSourceTransforms();
        raids.ConfigMissionStartTriggers();
        start.GetComponent<SphereCollider>().radius = 5f;
        Pool(PooledObjectType.Enemy, Enemy(), 4);
        GameObject mission = root.Child("RaidMission").Off();
        mission.AddComponent<RaidMission>().RaidMissionIndex = 0;
        return mission;
    }

    // A mission enemy (EnemyBehaviourPack), its AI states in AIStateMachineStates order; its death counts for the raid.
    static GameObject Enemy()
    {
        GameObject e = Obj("Enemy").Layer(Layers.Enemies).Tag("Enemy");
        e.AddComponent<EnemyBehaviourPack>();
        Animator animator = HumanBody(e, Animators.Humanoid("EnemyController"), true);
        e.GetComponent<ThirdPersonCharacter>().spine0 = animator.GetBoneTransform(HumanBodyBones.Spine);
        HealthHandler health = e.GetComponent<HealthHandler>().Set("isMan", true).Set("maxHealth", 50f).Set("currentHealth", 50f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        health.onDeath = new UnityEngine.Events.UnityEvent();
        health.onRenew = new UnityEngine.Events.UnityEvent();
        EnemyController enemy = e.GetComponent<EnemyController>();
        enemy.damage = new DamageSource { power = 5f, type = DamageType.Normal, source = e.transform };
        AIStateMachine machine = e.GetComponent<AIStateMachine>();
        machine.machineName = "Enemy";
        machine.defaultState = (int)AIStateMachineStates.Idle;
        machine.states = new[]
        {
            PlayerState("Idle", e.GetComponent<AISenses>()),
            PlayerState("Aggressive", enemy),
            PlayerState("Dead", e.GetComponent<DeadAIState>() ?? e.AddComponent<DeadAIState>()),
            PlayerState("Patrolling", e.GetComponent<AIPatrol>(), e.GetComponent<AISenses>()),
            PlayerState("Sniping", e.GetComponent<AISniper>()),
            PlayerState("None"),
        };
        health.onDeath.AddPersistentListener(enemy, "OnDeath");
        health.onDeath.AddPersistentListener(machine, "ChangeState", (int)AIStateMachineStates.Dead);
        AISenses senses = e.GetComponent<AISenses>();
        senses.sight = new AISenses.Sight { range = 30f, fieldOfView = 120f, targetTag = "Player" };
        senses.hearing = new AISenses.Hearing { range = 10f, layerMask = 1 << (int)Layers.Player, targetTag = "Player" };
        senses.root = e.transform;
        senses.onTargetSeen = new UnityEngine.Events.UnityEvent();
        senses.onTargetHeard = new UnityEngine.Events.UnityEvent();
        senses.onTargetLost = new UnityEngine.Events.UnityEvent();
        // A car that runs an enemy over hurts it.
        KnockableObject knock = e.GetComponent<KnockableObject>();
        knock.isDamageable = true;
        knock.damageConfigs = new KnockableObject.KnockdownDamageConfigs { minSqrSpeed = 4f, maxSqrSpeed = 400f, damageCurve = AnimationCurve.Linear(0f, 0.5f, 1f, 1f), damagePerUnit = 200f };
        knock.onKnockdownStarted = new UnityEngine.Events.UnityEvent();
        knock.onDescentStarted = new UnityEngine.Events.UnityEvent();
        knock.onKnockdownEnded = new UnityEngine.Events.UnityEvent();
        // The raid has no cover surfaces: the enemies fight in the open (EnemyController), the cover search is off.
        e.GetComponent<CoverSearcher>().enabled = false;
        AIStateAssistant assistant = e.GetComponent<AIStateAssistant>();
        senses.onTargetSeen.AddPersistentListener(assistant, "GoToAttackState");
        senses.onTargetHeard.AddPersistentListener(assistant, "GoToAttackState");
        return e;
    }
}
