// The game's one scene, built in code as a designer builds it in the Unity editor (the engine's scene and prefab
// files are not in the repository): one of each thing that the jobs need, with the inspector fields set.
// Each part of the scene is in a file of its own (GameScene.*.cs).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using static Designer;

public static partial class GameScene
{
    // The city lies at this height: the playable area starts at 150 (GTA2GameManager) and the sea is near 210 (BoatExtras).
    public const float Ground = 212f;

    public static GameObject Manager, MainCamera, Player, Canvas;
    public static Transform SpawnPoint;

    public static void Build()
    {
        Engine.BeginScene();
        Resources.Clear();
        UnityEngine.Random.InitState(1);
        foreach (Layers l in Enum.GetValues(typeof(Layers))) LayerMask.SetLayerName((int)l, l.ToString().Replace('_', ' '));
        // The project's layer collision matrix: what lies on PlayerOnly touches the player and nothing else.
        foreach (Layers l in Enum.GetValues(typeof(Layers))) Physics.IgnoreLayerCollision((int)Layers.PlayerOnly, (int)l, l != Layers.Player);
        RegisterData();
        BuildWorld();
        BuildCamera();
        BuildPlayer();
        BuildCanvas();
        BuildManager();
        BuildWeapons();
        BuildHud();
        BuildProps();
        BuildOnFoot();
        BuildVehicles();
        BuildCombat();
        BuildPolice();
        BuildStreets();
        BuildMissions();
        BuildScreens();
        BuildCinematics();
        BuildAircraft();
        BuildEditorTools();
        BuildPools();
        Engine.EndScene();
    }

    // Each part of the scene that a group of jobs needs, in its own file.
    static partial void BuildOnFoot();
    static partial void BuildVehicles();
    static partial void BuildCombat();
    static partial void BuildPolice();
    static partial void BuildStreets();
    static partial void BuildMissions();
    static partial void BuildScreens();
    static partial void BuildCinematics();
    static partial void BuildAircraft();
    static partial void BuildEditorTools();

    static readonly PoolingManager.PooledObject[] Pools = new PoolingManager.PooledObject[System.Enum.GetValues(typeof(PooledObjectType)).Length];

    // Gives PoolingManager a pool of this prefab (made a prefab asset here), at its PooledObjectType index.
    public static GameObject Pool(PooledObjectType type, GameObject prefab, int count)
    {
        Pools[(int)type] = new PoolingManager.PooledObject { prefab = Engine.MakePrefab(prefab), maxInstances = count };
        return prefab;
    }

    // PoolingManager's pools in PooledObjectType order; a type that no part of the scene pools stays empty.
    static void BuildPools()
    {
        for (int i = 0; i < Pools.Length; i++)
            if (Pools[i] == null) Pools[i] = new PoolingManager.PooledObject { instances = new GameObject[0] };
        Manager.AddComponent<PoolingManager>().objects = (PoolingManager.PooledObject[])Pools.Clone();
        System.Array.Clear(Pools, 0, Pools.Length);
    }

    // The data files under src/Resources, as Unity's Resources folder holds them: TextAssets by path.
    static void RegisterData()
    {
        System.Reflection.Assembly game = typeof(GTA2GameManager).Assembly;
        foreach (string name in game.GetManifestResourceNames())
        {
            if (!name.StartsWith("Resources/")) continue;
            using (System.IO.Stream s = game.GetManifestResourceStream(name))
            using (System.IO.MemoryStream m = new System.IO.MemoryStream())
            {
                s.CopyTo(m);
                Resources.Register(name.Substring("Resources/".Length).Replace('\\', '/'), new TextAsset(m.ToArray()));
            }
        }
    }

    static void BuildWorld()
    {
        GameObject city = Obj("City", null, new Vector3(0f, Ground - 0.5f, 0f)).Layer(Layers.Terrain).Tag("Road");
        city.AddComponent<BoxCollider>().size = new Vector3(5000f, 1f, 5000f);
        SpawnPoint = Obj("SpawnPoint", null, new Vector3(0f, Ground, 0f)).transform;
    }

    // The player's state, printed under the screen.
    public static string PlayerState()
    {
        StringBuilder sb = new StringBuilder();
        GTA2GameManager gm = GTA2GameManager.instance;
        GameObject p = gm != null ? gm.PlayerCharacter : Player;
        Vector3 pos = p.transform.position;
        HealthHandler h = p.GetComponent<HealthHandler>();
        sb.AppendFormat(CultureInfo.InvariantCulture, "player: {0} at ({1:0.0}, {2:0.0}, {3:0.0}) health {4:0}/{5:0} armor {6:0}/{7:0}",
            p.name, pos.x, pos.y, pos.z, h.currentHealth, h.maxHealth, h.currentArmor, h.maxArmor);
        if (gm != null && gm.PlayerInsideVehicle && gm.PlayerCar != null)
        {
            EVP.VehicleController vc = gm.PlayerCar.GetComponent<EVP.VehicleController>();
            sb.AppendFormat(CultureInfo.InvariantCulture, " in {0} speed {1:0.0}", gm.PlayerCar.name, vc != null ? vc.speed : 0f);
        }
        AIStateMachine sm = p.GetComponent<AIStateMachine>();
        if (sm != null && sm.currentState >= 0) sb.Append(" state ").Append((PlayerAIStates)sm.currentState);
        ThirdPersonUserControl control = p.GetComponent<ThirdPersonUserControl>();
        if (control != null && control.isSwimming) sb.Append(" swimming");
        if (control != null && control.InCover) sb.Append(" in cover");
        if (ViewModeManager.instance != null && ViewModeManager.ActiveMode >= 0) sb.Append(" view ").Append((ViewModeManager.ViewModeType)ViewModeManager.ActiveMode);
        sb.AppendFormat(CultureInfo.InvariantCulture, " money {0:0}", TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.GC));
        StreetsState(sb);
        return sb.ToString();
    }
}
