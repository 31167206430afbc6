// The scene: the streets' life. PedestrianManager with the pooled pedestrians (one prefab per DriverTypes entry), the
// sidewalk paths that RepositionWaypoints turns into the "PedestrianWaypoints"/"WaypointListData" data, and a
// runaway van rolling down Market Street.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using static Designer;
using static Animators;
using C = UnityEngine.RuntimeAnimatorController;
using A = PedestrianActionsController.PedestrianActions;

public static partial class GameScene
{
    // Market Street runs north along x = -40, west of the spawn; its sidewalk paths and its props (propsdata) are there.
    public const float StreetX = -40f;

    public static PedestrianManager Pedestrians;
    public static GameObject Van;

    /// <summary>
    /// Builds the street life in a fixed order: the sidewalk paths, then the pedestrian manager
    /// with one prefab per driver type, then the HUD warning, then the van. The van comes last
    /// because it is placed on StreetX and given its own velocity after the rest is built.
    /// </summary>
    static partial void BuildStreets()
    {
        // RepositionWaypoints gets a TextMesh prefab to use as its debug label.
        GameObject paths = Obj("PedestrianPaths", null, null, typeof(RepositionWaypoints));
        paths.GetComponent<RepositionWaypoints>().textoDebugPrefab = Engine.MakePrefab(Obj("QuadrantText", null, null, typeof(TextMesh)));
        GameObject sidewalk = paths.Child("MarketStreet");
        // Lays 14 path points 10 m apart, from z -90 to z 40. Both ends are included because
        // adding 10 stays exact in float. Each name is read before the child is added, so the
        // points run Path0 to Path13.
        for (float z = -90f; z <= 40f; z += 10f) sidewalk.Child("Path" + sidewalk.transform.childCount).transform.position = new Vector3(StreetX, Ground, z);

        GameObject manager = Obj("PedestrianManager");
        Pedestrians = manager.AddComponent<PedestrianManager>();
        C controller = PedestrianAnimator();
        // The prefab array follows the enum's declaration order, so prefabInstances[i] is the
        // prefab for the i-th DriverTypes name.
        string[] names = System.Enum.GetNames(typeof(GTA2GameManager.DriverTypes));
        Pedestrians.prefabInstances = new GameObject[names.Length];
        // Even indices get isMan true and odd ones get false. All prefabs share one animator
        // controller.
        for (int i = 0; i < names.Length; i++) Pedestrians.prefabInstances[i] = Engine.MakePrefab(Pedestrian(names[i], controller, i % 2 == 0));
        // The game manager reaches the pedestrians only through this reference.
        Manager.GetComponent<GTA2GameManager>().pedestrianManager = Pedestrians;

        Hud.LeavingAreaWarning.Add<Image>();
        Hud.LeavingAreaWarning.Child("WarningText", typeof(Text)).GetComponent<Text>().text = "You are leaving the city! Turn back";

        // A car whose brakes failed: it keeps rolling north at 8 m/s with nobody at the wheel.
        Van = ParkedPlayableCar("RunawayVan", new Vector3(StreetX, Ground, -150f));
        // With coast deceleration at 0, the controller does not slow the van when nobody gives
        // input. Otherwise the 8 m/s along +z (north) would fade out.
        Van.GetComponent<EVP.VehicleController>().coastDeceleration = 0f;
        Van.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 8f);
    }

    // The pooled pedestrian: its walks and idles on PedestrianPoolObject, knocked down by cars (NewKnockDown); tagged
    // Person, as what burns, aims and is aimed at looks for.
    static GameObject Pedestrian(string name, C controller, bool man)
    {
        GameObject p = Obj("Pedestrian" + name).Tag("Person").Layer(Layers.Characters);
        Animator animator = p.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        Rigidbody body = p.AddComponent<Rigidbody>();
        // The kinematic body and trigger capsule let code move the pedestrian while cars still
        // register contact. The capsule spans 0 to 1.8 m above the feet.
        body.isKinematic = true;
        CapsuleCollider capsule = p.AddComponent<CapsuleCollider>();
        capsule.isTrigger = true;
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        p.AddComponent<AudioSource>();
        p.Child("Body", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().sharedMaterial = Asset<Material>("PedestrianSkin");
        HealthHandler health = p.AddComponent<HealthHandler>().Set("isMan", man);
        health.centerOfMass = p.Child("CenterOfMass").At(0f, 1f, 0f).transform;
        p.AddComponent<SmoothTranslation>();
        PedestrianActionsController actions = p.AddComponent<PedestrianActionsController>();
        actions.animator = animator;
        PedestrianPoolObject pool = p.AddComponent<PedestrianPoolObject>();
        pool.actionController = actions;
        pool.MyAnim = animator;
        pool.PedestrianAnimator = controller;
        PedestrianController walker = p.AddComponent<PedestrianController>();
        // A new event is created before the listener is added, so onDeath is never null when
        // OnDeath is hooked to it.
        health.onDeath = new UnityEngine.Events.UnityEvent();
        health.onDeath.AddListener(walker.OnDeath);
        DeadAIState dead = p.AddComponent<DeadAIState>();
        AIStateMachine machine = p.AddComponent<AIStateMachine>();
        machine.machineName = "Pedestrian";
        // Walking and Idle both run on the pool object, and Dead runs on DeadAIState. Scared and
        // None get no behaviour.
        machine.states = new[]
        {
            PlayerState("Walking", pool),
            PlayerState("Idle", pool),
            PlayerState("Dead", dead),
            PlayerState("Scared"),
            PlayerState("None"),
        };
        NewKnockDown knock = p.AddComponent<NewKnockDown>();
        // Speeds are compared squared: 4 is 2 m/s and 400 is 20 m/s. With the linear curve and 100
        // per unit, damage rises in a straight line across that speed range.
        knock.damageConfigs = new KnockableObject.KnockdownDamageConfigs { minSqrSpeed = 4f, maxSqrSpeed = 400f, damageCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f), damagePerUnit = 100f };
        return p;
    }

    // The pedestrians' animator: one state per PedestrianActions (Animator.Play by the enum's hash).
    static C PedestrianAnimator()
    {
        // States whose clip names are known are named directly. The rest go through Hashed so that
        // playing the enum value still finds them.
        C.State[] states =
        {
            State("Idle", 2f), State("HappyIdle", 3f, false), State("LookingAround", 3f, false), State("Standing Idle", 2f),
            State("Yelling", 2.5f, false), Hashed(A.HotWeather, 3f), Hashed(A.LookingNails, 3f), State("Talking What", 3f, false),
            State("TalkingCellphone", 4f), State("Pointing Forward", 2f, false), State("LookingAlone", 4f, false),
            State("Look Over Shoulder", 3f, false), State("Idle Bench", 2f), State("Happy", 3f, false), State("Walk", 1f),
            Hashed(A.RunOverFront, 1.5f), State("Get Up Knockdown", 2f, false), State("Stumble Backwards", 1.5f, false),
            State("Die Forward", 2f, false), State("Die Back", 2f, false), Hashed(A.UppercutVictim, 1.5f), State("Scared", 1.5f),
            State("StealthKillVictim", 2f, false),
        };
        return Controller("PedestrianController", Layer("Base Layer", states));
    }

    // A state whose clip name the code does not keep, only its hash.
    static C.State Hashed(A action, float length)
    {
        // The state is named after the enum, but its nameHash is overwritten with the enum's int.
        // Animator.Play((int)action) then lands on it, and StreetsState can turn shortNameHash
        // back into the enum.
        C.State s = State(action.ToString(), length, false);
        s.nameHash = (int)action;
        return s;
    }

    // What the screen shows of the streets: the pedestrians around the camera by state and by what they play, the props,
    // the bank's fence.
    static partial void StreetsState(StringBuilder sb)
    {
        // Nothing is printed before BuildStreets has run or while the pool is empty.
        if (Pedestrians == null || Pedestrians.poolPedestrianObject == null) return;
        // Sorted keys keep the printed lists in alphabetical order from frame to frame.
        SortedDictionary<string, int> states = new SortedDictionary<string, int>(), playing = new SortedDictionary<string, int>();
        foreach (PedestrianPoolObject p in Pedestrians.poolPedestrianObject)
        {
            // Only pedestrians active in the hierarchy are counted, so pooled ones that are
            // switched off drop out.
            if (p == null || !p.gameObject.activeInHierarchy) continue;
            Count(states, ((PedestrianAIStates)p.actionController.aiStateMachine.currentState).ToString());
            // A hash that no PedestrianActions value matches prints as its bare number, because
            // Enum.ToString falls back to the number.
            Count(playing, ((A)p.actionController.animator.GetCurrentAnimatorStateInfo(0).shortNameHash).ToString());
        }
        int around = 0;
        // The total is the number of active pedestrians, since each one adds exactly 1 to states.
        foreach (int n in states.Values) around += n;
        sb.Append("\npedestrians: ").Append(around).Append(" around");
        if (around > 0) sb.Append(" (").Append(List(states)).Append("), playing ").Append(List(playing));
        int props = 0, knocked = 0, spraying = 0;
        foreach (GTA2Props p in Object.FindObjectsOfType<GTA2Props>())
        {
            props++;
            // A prop whose rigidbody constraints are all released counts as knocked over.
            if (p.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.None) knocked++;
            // A hydrant counts as spraying once it also carries an AudioSource.
            if (p.GetComponent<Hydrant>() != null && p.GetComponent<AudioSource>() != null) spraying++;
        }
        sb.AppendFormat("\nprops: {0} around, {1} knocked over, {2} hydrant spraying", props, knocked, spraying);
        // The fence counts as broken apart once it has a Rigidbody.
        if (Fence != null) sb.Append("\nfence: ").Append(Fence.GetComponent<Rigidbody>() != null ? "broken apart" : "standing");
    }

    /// <summary>
    /// A new key starts at 1 and an existing key is incremented.
    /// </summary>
    static void Count(SortedDictionary<string, int> counts, string key) { counts[key] = counts.TryGetValue(key, out int n) ? n + 1 : 1; }

    static string List(SortedDictionary<string, int> counts)
    {
        StringBuilder sb = new StringBuilder();
        // A separator is added only before the second and later entries. For example, {Idle: 2,
        // Walking: 3} gives "2 Idle, 3 Walking".
        foreach (KeyValuePair<string, int> c in counts) sb.Append(sb.Length == 0 ? "" : ", ").Append(c.Value).Append(' ').Append(c.Key);
        return sb.ToString();
    }

    static partial void StreetsState(StringBuilder sb);
}
