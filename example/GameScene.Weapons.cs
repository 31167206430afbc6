// The scene: the player's weapons. FPSWeaponsController on the weapon camera with one WeaponAttributes entry per
// weapon (the store's GunBundleRef order, then the bare hands), the Resources prefabs "Weapons/FPS<name>" (an
// animator whose clips raise the draw, shot and sheathe events; the C4's remote) and "Weapons/TP<name>" (the gun in
// the hand).
using UnityEngine;
using static Designer;
using static Animators;
using W = FPSWeaponsController.WeaponType;

public static partial class GameScene
{
    /// <summary>
    /// Set once by BuildWeapons to the controller on the main camera's FPSWeapons child; the
    /// third-person player controller gets the same instance.
    /// </summary>
    public static FPSWeaponsController Weapons;

    // name, type, range, power, radius, noise, ammo type, shots a second
    static readonly object[][] WeaponTable =
    {
        new object[] { "Pistol", W.Firearm, 70f, 10f, 0f, 30f, FPSWeaponsController.AmmoType.Weak, 3f },
        new object[] { "Shotgun", W.Shotgun, 25f, 30f, 0f, 30f, FPSWeaponsController.AmmoType.Strong, 1f },
        new object[] { "Sniper", W.Sniper, 150f, 60f, 0f, 30f, FPSWeaponsController.AmmoType.Strong, 0.7f },
        new object[] { "SMG", W.Firearm, 60f, 8f, 0f, 30f, FPSWeaponsController.AmmoType.Weak, 8f },
        new object[] { "C4", W.Deployable, 5f, 0f, 0f, 0f, FPSWeaponsController.AmmoType.Zero, 1f },
        new object[] { "Rifle", W.Firearm, 90f, 15f, 0f, 30f, FPSWeaponsController.AmmoType.Medium, 6f },
        new object[] { "RPG", W.RocketLauncher, 100f, 100f, 6f, 30f, FPSWeaponsController.AmmoType.Strong, 0.5f },
        new object[] { "GrenadeLauncher", W.RocketLauncher, 60f, 80f, 5f, 30f, FPSWeaponsController.AmmoType.Strong, 0.7f },
        new object[] { "Grenade", W.Thrown, 20f, 80f, 5f, 0f, FPSWeaponsController.AmmoType.Zero, 1f },
        new object[] { "Molotov", W.Thrown, 20f, 30f, 3f, 0f, FPSWeaponsController.AmmoType.Zero, 1f },
        new object[] { "Flamethrower", W.Flamethrower, 10f, 5f, 2f, 20f, FPSWeaponsController.AmmoType.Medium, 10f },
        new object[] { "Minigun", W.Firearm, 70f, 10f, 0f, 30f, FPSWeaponsController.AmmoType.Medium, 12f },
        new object[] { "BaseballBat", W.Melee, 1f, 25f, 1f, 0f, FPSWeaponsController.AmmoType.Zero, 1.5f },
        new object[] { "Knife", W.Melee, 1f, 20f, 1f, 0f, FPSWeaponsController.AmmoType.Zero, 2f },
        new object[] { "Fists", W.Melee, 1f, 10f, 1f, 0f, FPSWeaponsController.AmmoType.Zero, 2f },
    };

    static void BuildWeapons()
    {
        // BuildWeapons needs MainCamera, Manager and Player, so Build runs it after BuildCamera,
        // BuildPlayer and BuildManager.
        GameObject holder = MainCamera.Child("FPSWeapons", typeof(AudioSource));
        Weapons = holder.AddComponent<FPSWeaponsController>();
        Weapons.AmmoConsuption = new[] { 0, 1, 2, 3 };
        // With fifteen rows this is 14, the Fists row, so the player starts bare-handed; a new
        // weapon must go above that row to keep it last.
        Weapons.startingWeapon = WeaponTable.Length - 1;
        FPSWeaponsController.WeaponAttributes[] attributes = new FPSWeaponsController.WeaponAttributes[WeaponTable.Length];
        ThirdPersonWeaponsController.ThirdPersonWeapon[] inHand = new ThirdPersonWeaponsController.ThirdPersonWeapon[WeaponTable.Length];
        object[] indexes = new object[WeaponTable.Length];
        for (int i = 0; i < WeaponTable.Length; i++)
        {
            // Columns are read by position and unboxed to their exact type, so a row holding 70
            // instead of 70f throws InvalidCastException while the scene is built.
            object[] w = WeaponTable[i];
            string name = (string)w[0];
            attributes[i] = new FPSWeaponsController.WeaponAttributes
            {
                editorLabel = name, resourceName = "Weapons/FPS" + name, type = (W)w[1], range = (float)w[2], power = (float)w[3], radius = (float)w[4],
                noiseRange = (float)w[5], ammoType = (FPSWeaponsController.AmmoType)w[6], damageType = DamageType.Normal, startLocalRotation = Quaternion.identity,
            };
            // animationIndex and the thirdPersonIndex set below are both the row index, so the
            // third-person gun and its animation follow the table order.
            inHand[i] = new ThirdPersonWeaponsController.ThirdPersonWeapon { label = name, ResourceName = "Weapons/TP" + name, animationIndex = i };
            indexes[i] = i;
            // Registered under the same path as resourceName above, so each attributes entry names
            // the prefab built for its row; column 7 sets the fire rate.
            Resources.Register("Weapons/FPS" + name, FpsWeapon(name, i, (float)w[7]));
            Resources.Register("Weapons/TP" + name, HandWeapon(name));
        }
        Weapons.weaponAttributes = attributes;
        Manager.GetComponent<ThirdPersonPlayerController>().weaponsController = Weapons;
        // The element type is looked up by name inside ThirdPersonPlayerController and filled by
        // reflection, one entry per row with thirdPersonIndex equal to that row.
        System.Array idx = System.Array.CreateInstance(Nested(typeof(ThirdPersonPlayerController), "ThirdPersonWeaponAnimation"), WeaponTable.Length);
        for (int i = 0; i < idx.Length; i++) idx.SetValue(New(idx.GetType().GetElementType(), "thirdPersonIndex", i), i);
        Manager.GetComponent<ThirdPersonPlayerController>().Set("thirdPersonWeaponIndexes", idx);
        // Both player objects share one inHand array, so a change to an entry shows on both.
        foreach (GameObject p in new[] { Player, Player2 })
            p.Child("WeaponHolder", typeof(ThirdPersonWeaponsController)).GetComponent<ThirdPersonWeaponsController>().weapons = inHand;
        Hud.WeaponsImages = new Sprite[WeaponTable.Length];
        // Each HUD sprite is the asset named after the weapon, at the same index as its attributes
        // entry.
        for (int i = 0; i < WeaponTable.Length; i++) Hud.WeaponsImages[i] = Asset<Sprite>((string)WeaponTable[i][0]);
    }

    // The first-person weapon: its animator draws it, fires a shot event while Shooting, and sheathes it when
    // another weapon is selected.
    static GameObject FpsWeapon(string name, int index, float shotsPerSecond)
    {
        GameObject go = Obj("FPS" + name, null, null, typeof(Animator), typeof(FPSWeaponAnimationEventsHolder), typeof(FPSWeaponAnimationController));
        go.Child("Muzzle").Child("BulletShotParticle", typeof(ParticleSystem));
        // Only the C4 gets a remote, whose Button transform is handed to RemoteControlC4.
        if (name == "C4") go.AddComponent<RemoteControlC4>().ButtonControl = go.Child("Remote").Child("Button").transform;
        // The Shoot state lasts 1/shotsPerSecond, so while Shooting stays set the Idle and Shoot
        // transitions give that many shots a second: the SMG at 8 gives 0.125, the RPG at 0.5
        // gives 2. Any state moves to Sheathe once SelectedWeapon differs from this weapon's
        // index.
        RuntimeAnimatorController c = Controller("FPS" + name, Layer("Base Layer", new[]
            {
                Event(State("Draw", 0.3f, false), 0.99f, "OnWeaponDrawn"), State("Idle"),
                Event(State("Shoot", 1f / shotsPerSecond), 0.05f, "OnShot"),
                Event(State("Sheathe", 0.3f, false), 0.99f, "OnWeaponSheathed"),
                Event(State("Reload", 1f, false), 0.9f, "OnReload"),
            },
            After("Draw", "Idle", 1f),
            Go("Any", "Sheathe", Not("SelectedWeapon", index)),
            Go("Idle", "Shoot", If("Shooting")), Go("Shoot", "Idle", IfNot("Shooting")),
            Go("Idle", "Reload", If("Reloading")), After("Reload", "Idle", 1f)));
        // SelectedWeapon starts at this weapon's own index, so the Not condition is false while
        // the weapon is drawn, and it only sheathes after another weapon is selected.
        c.parameters.Add(new RuntimeAnimatorController.Parameter { name = "SelectedWeapon", defaultValue = index });
        go.GetComponent<Animator>().runtimeAnimatorController = c;
        FPSWeaponAnimationController fps = go.GetComponent<FPSWeaponAnimationController>();
        fps.transform = go.transform;
        EditorReset(fps);
        return go;
    }

    /// <summary>
    /// The third-person gun is only a model with a muzzle particle. It has no animator, so it
    /// raises no events.
    /// </summary>
    static GameObject HandWeapon(string name)
    {
        GameObject go = Obj("TP" + name);
        go.Child("Model").Child("Muzzle").Child("BulletShotParticle", typeof(ParticleSystem));
        return go;
    }
}
