// The scene: the playable characters (Player1 and Player2), built as the ThirdPersonUserPack prefab.
using UnityEngine;
using static Designer;

public static partial class GameScene
{
    /// <summary>
    /// The second playable character: built by Character exactly like Player, at the same spawn
    /// point, and passed through Off() before it is stored.
    /// </summary>
    public static GameObject Player2;

    static void BuildPlayer()
    {
        // Both characters come from the same Character call at SpawnPoint.position, so any change
        // to Character applies to Player and Player2 alike.
        Player = Character("Player1", SpawnPoint.position);
        Player2 = Character("Player2", SpawnPoint.position).Off();
    }

    static GameObject Character(string name, Vector3 position)
    {
        GameObject p = Obj(name, null, position).Tag("Player").Layer(Layers.Player);
        // The GetComponent calls below (Rigidbody, CapsuleCollider, Animator, HealthHandler,
        // AIStateMachine and the state behaviours) find components that this pack brings, so it
        // has to be added before any of them runs.
        p.AddComponent<ThirdPersonUserPack>();
        HumanBody(p, Animators.Humanoid("PlayerController"), true);
        GameObject targets = p.Child("CameraTargets");
        // The camera targets sit near the top of the 1.8 m body: third-person at 1.6 up,
        // first-person at 1.7 up and 0.2 forward.
        targets.Child("ThirdPersonCamTarget").At(0f, 1.6f, 0f);
        targets.Child("FirstPersonCamTarget").At(0f, 1.7f, 0.2f);
        // HealthHandler fields are set through Set by their names as strings; health and armor
        // both start full at 100.
        p.GetComponent<HealthHandler>().Set("isPlayer", true).Set("isMan", true).Set("maxHealth", 100f).Set("currentHealth", 100f).Set("maxArmor", 100f).Set("currentArmor", 100f);
        AIStateMachine machine = p.GetComponent<AIStateMachine>();
        machine.machineName = "Player";
        // The array order gives each state's index in the machine, so reordering these entries
        // changes which state an index selects; "Menu" has no behaviour at all.
        machine.states = new[]
        {
            PlayerState("UserControlled", p.GetComponent<ThirdPersonUserControl>()),
            PlayerState("Menu"),
            PlayerState("Knocked", p.GetComponent<AnimatedKnockableObject>()),
            PlayerState("Dead", p.GetComponent<DeadPlayerState>()),
        };
        // A trigger sphere of radius 3 m around the player for GTA2NearestCar.
        GameObject nearest = p.Child("NearestCars", typeof(SphereCollider), typeof(GTA2NearestCar));
        SphereCollider near = nearest.GetComponent<SphereCollider>();
        near.isTrigger = true;
        near.radius = 3f;
        // A 2 m trigger sphere for PunchableDetector, which checks only the layers in
        // LayerMasks.Mellee.
        GameObject punch = p.Child("PunchableDetector", typeof(SphereCollider), typeof(PunchableDetector));
        punch.GetComponent<SphereCollider>().isTrigger = true;
        punch.GetComponent<SphereCollider>().radius = 2f;
        punch.GetComponent<PunchableDetector>().layerMask = (int)LayerMasks.Mellee;
        return p;
    }

    // The body that a behaviour pack brings (Rigidbody, capsule, Animator), set as a man of 70 kg and 1.8 m with his
    // bones, who turns to where he moves (the third-person character's extra turn): the players, the cops, the mission's
    // enemies and targets.
    static Animator HumanBody(GameObject p, RuntimeAnimatorController controller, bool rootMotion)
    {
        p.GetComponent<Rigidbody>().mass = 70f;
        p.GetComponent<ThirdPersonCharacter>().NeedApplyExtraTurnRotation = true;
        CapsuleCollider capsule = p.GetComponent<CapsuleCollider>();
        // Center 0.9 is half the 1.8 height, so the capsule runs from the object's origin (0.9 −
        // 0.9 = 0) up to 1.8.
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        Animator animator = p.GetComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        animator.applyRootMotion = rootMotion;
        // Skeleton needs the Animator here, after its controller is set.
        Skeleton(p, animator);
        return animator;
    }

    /// <summary>
    /// Builds one state of an AIStateMachine (players and cops alike); with no behaviours given,
    /// params makes an empty array, and onStateEntered is created empty so listeners can be added
    /// later.
    /// </summary>
    static AIStateMachine.AIState PlayerState(string label, params MonoBehaviour[] behaviours)
    {
        return new AIStateMachine.AIState { editorLabel = label, stateBehaviours = behaviours, onStateEntered = new UnityEngine.Events.UnityEvent() };
    }

    // The humanoid bones that the code asks the Animator for.
    static void Skeleton(GameObject p, Animator animator)
    {
        // Read as local offsets, the chain puts hips at 1.0, spine 1.15, chest 1.35, neck 1.6 and
        // head 1.7 above the root.
        GameObject hips = p.Child("Hips").At(0f, 1f, 0f);
        GameObject spine = hips.Child("Spine").At(0f, 0.15f, 0f);
        GameObject chest = spine.Child("Chest").At(0f, 0.2f, 0f);
        GameObject neck = chest.Child("Neck").At(0f, 0.25f, 0f);
        GameObject head = neck.Child("Head").At(0f, 0.1f, 0f);
        animator.SetBoneTransform(HumanBodyBones.Hips, hips.transform);
        animator.SetBoneTransform(HumanBodyBones.Spine, spine.transform);
        animator.SetBoneTransform(HumanBodyBones.Chest, chest.transform);
        animator.SetBoneTransform(HumanBodyBones.Neck, neck.transform);
        animator.SetBoneTransform(HumanBodyBones.Head, head.transform);
        foreach (string side in new[] { "Left", "Right" })
        {
            // x mirrors every sideways offset: −1 puts the left limbs at negative x, +1 puts the
            // right ones at positive x.
            float x = side == "Left" ? -1f : 1f;
            // Legs hang from the hips: upper leg at 0.95, lower leg at 0.5, foot at 0.05 above the
            // root.
            GameObject upperLeg = hips.Child(side + "UpperLeg").At(0.1f * x, -0.05f, 0f);
            GameObject lowerLeg = upperLeg.Child(side + "LowerLeg").At(0f, -0.45f, 0f);
            GameObject foot = lowerLeg.Child(side + "Foot").At(0f, -0.45f, 0f);
            // Arms reach out from the chest: on each side the hand ends 0.2 + 0.3 + 0.25 = 0.75
            // from the center line.
            GameObject upperArm = chest.Child(side + "UpperArm").At(0.2f * x, 0.2f, 0f);
            GameObject lowerArm = upperArm.Child(side + "LowerArm").At(0.3f * x, 0f, 0f);
            GameObject hand = lowerArm.Child(side + "Hand").At(0.25f * x, 0f, 0f);
            // Enum.Parse turns the built name, such as "LeftUpperLeg", into the HumanBodyBones
            // member; a name that matches no member would throw ArgumentException.
            animator.SetBoneTransform((HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), side + "UpperLeg"), upperLeg.transform);
            animator.SetBoneTransform((HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), side + "LowerLeg"), lowerLeg.transform);
            animator.SetBoneTransform((HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), side + "Foot"), foot.transform);
            animator.SetBoneTransform((HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), side + "UpperArm"), upperArm.transform);
            animator.SetBoneTransform((HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), side + "LowerArm"), lowerArm.transform);
            animator.SetBoneTransform((HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), side + "Hand"), hand.transform);
        }
    }
}
