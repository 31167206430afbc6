// The scene: the main camera with its view modes, and the game manager object with the managers the game finds
// through it (GTA2GameManager, InputController, PoolingManager, ViewModeManager, ThirdPersonPlayerController ...).
using System;
using UnityEngine;
using static Designer;

public static partial class GameScene
{
    /// <summary>
    /// Places the main camera 2 m above and 4 m behind the spawn point, with a 250 m far clip plane
    /// and its lock-on reticle camera switched off. BuildManager adds view components to this
    /// camera, so this method has to run first.
    /// </summary>
    static void BuildCamera()
    {
        MainCamera = Obj("MainCamera", null, SpawnPoint.position + new Vector3(0f, 2f, -4f), typeof(Camera), typeof(AudioListener)).Tag("MainCamera");
        MainCamera.GetComponent<Camera>().farClipPlane = 250f;
        MainCamera.Child("LockOnReticleCam", typeof(Camera)).GetComponent<Camera>().enabled = false;
    }

    /// <summary>
    /// Needs MainCamera, Hud, Player, Player2 and SpawnPoint to exist already. BuildHud later reads
    /// the GTA2GameManager and EffectsManager added here, so this method has to run before it.
    /// </summary>
    static void BuildManager()
    {
        Manager = Obj("GameManager");
        Camera cam = MainCamera.GetComponent<Camera>();

        InputController input = Manager.AddComponent<InputController>();
        // Builds the input axes through reflection with InputController's nested Axis as the
        // element type, one element per InputAxis value. Each element is named after the enum
        // value at its own index, so index i always matches (InputAxis)i.
        Array axes = Array.CreateInstance(Nested(typeof(InputController), "Axis"), (int)InputAxis.Length);
        for (int i = 0; i < axes.Length; i++) axes.SetValue(New(axes.GetType().GetElementType(), "name", ((InputAxis)i).ToString()), i);
        input.Set("Axes", axes);

        ViewModeManager views = Manager.AddComponent<ViewModeManager>();
        // The position of each of the eight modes is its index. Only the first three are in the
        // cycle, and entries 3 and 4 hold no behaviour.
        views.viewModes = new[]
        {
            View(MainCamera.AddComponent<FirstPersonView>().Fill(), true),
            View(ThirdPerson(), true),
            View(MainCamera.AddComponent<ActionView>().Fill(), true),
            View(null, false),
            View(null, false),
            View(MainCamera.AddComponent<MenuStoreCameraMode>().Fill(), false),
            View(MainCamera.AddComponent<LockOnView>().Fill(), false),
            View(MainCamera.AddComponent<StealthKillCam>().Fill(), false),
        };

        ThirdPersonPlayerController tppc = Manager.AddComponent<ThirdPersonPlayerController>();
        tppc.viewModeManager = views;

        GTA2GameManager gm = Manager.AddComponent<GTA2GameManager>();
        gm.canvasController = Hud;
        gm.PlayerCharacter = Player;
        gm.Player1 = Player;
        gm.Player2 = Player2;
        gm.Set("spawnTransform", SpawnPoint);
        gm.MainCameraTransform = MainCamera.transform;
        // Only Player gets this trigger sphere; Player2 has none.
        GameObject trigger = Player.Child("PhysicsTrigger", typeof(SphereCollider)).Tag("PhysicsTrigger");
        gm.PhysicsTrigger = trigger.GetComponent<SphereCollider>();
        gm.PhysicsTrigger.isTrigger = true;
        gm.Cinematics = Obj("Cinematics").Off();
        gm.SafeHousePlayerPos = Obj("SafeHousePlayerPos", null, SpawnPoint.position + new Vector3(5f, 0f, 5f)).transform;
        EffectsManager effects = Manager.AddComponent<EffectsManager>().Fill();
        effects.ManScream = new[] { Asset<AudioClip>("ManScream") };
        effects.WomanScream = new[] { Asset<AudioClip>("WomanScream") };
        gm.effectsM = effects;

        // The lock-on reticle carries the target's health and armor bars, in a canvas of its own that shows while a
        // target is locked.
        GameObject aim = Obj("AutoAim", null, null, typeof(AutoAimHandler));
        GameObject targetBars = Ui("TargetHealth", aim.Child("LockOn").Off().transform, typeof(Canvas));
        AutoAimHandler autoAim = aim.GetComponent<AutoAimHandler>();
        autoAim.Lifebar = targetBars.Child("TargetLife", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        autoAim.ArmorBar = targetBars.Child("TargetArmor", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
        // The Filled type makes each bar's visible length follow its fillAmount.
        autoAim.Lifebar.type = autoAim.ArmorBar.type = UnityEngine.UI.Image.Type.Filled;
        autoAim.minCamFOV = 20f;
        autoAim.maxCamFOV = 40f;
        autoAim.minCamDistance = 5f;
        autoAim.maxCamDistance = 50f;
        gm.Fill();
    }

    /// <summary>
    /// Follows the target at 3.5 m with obstacle avoidance off. It takes its world layers from the
    /// City mask.
    /// </summary>
    static ThirdPersonView ThirdPerson()
    {
        ThirdPersonView view = MainCamera.AddComponent<ThirdPersonView>();
        view.camera = MainCamera.transform;
        view.smoothFollow = new ThirdPersonView.SmoothFollow { distance = 3.5f, avoidObstacles = false, worldLayers = (int)LayerMasks.City };
        return view;
    }

    static ViewModeManager.ViewMode View(MonoBehaviour behaviour, bool inCycle)
    {
        // A cullingMask of -1 sets every bit, so the camera draws all layers in every mode. A null
        // behaviour gives an empty array instead of an array holding null. Each mode gets its own
        // UnityEvent, so modes never share listeners.
        return new ViewModeManager.ViewMode
        {
            cullingMask = -1,
            behaviours = behaviour == null ? new MonoBehaviour[0] : new[] { behaviour },
            onModeEnabled = new UnityEngine.Events.UnityEvent(),
            inCycle = inCycle,
        };
    }
}
