// The scene: what shooting, melee and explosives need. The HUD's grenade button and C4 remote button; the player's aim
// trigger and throwing hand; a pedestrian (the streets' pedestrian) and an enemy to fight; the pools of thrown, placed
// and fired things and their explosions.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using static Designer;
using static Animators;

public static partial class GameScene
{
    public static GameObject TargetPedestrian, TargetEnemy;

    static partial void BuildCombat()
    {
        WeaponHud();
        PlayerCombat();
        TargetPedestrian = PedestrianTarget(new Vector3(-6f, Ground, 12f), 180f);
        TargetEnemy = EnemyTarget("Enemy", new Vector3(-3f, Ground, 12f), 0f);
        Explosives();
    }

    static void WeaponHud()
    {
        GameObject grenade = Hud.GrenadeBtn.gameObject;
        grenade.transform.SetParent(InGame.transform, false);
        AxisButton(grenade, InputAxis.ThrowGrenade);
        Hud.GrenadeCounterText.transform.SetParent(grenade.transform, false);
        Hud.CDGrenadeIMG.transform.SetParent(grenade.transform, false);
        Hud.CDGrenadeIMG.type = Image.Type.Filled;
        Hud.PlayerGrenadeCount = 3;
        Hud.GrenadeCounterText.text = "3";

        GameObject remote = Hud.ActivateC4;
        remote.transform.SetParent(InGame.transform, false);
        remote.AddComponent<Image>();
        AxisButton(remote, InputAxis.ActivateC4);
        remote.SetActive(false);
    }

    // A HUD button that holds an input axis at 1 while pressed, wired as the designer wires UIAxis.
    static void AxisButton(GameObject button, InputAxis axis)
    {
        UIAxis ui = button.Add<UIAxis>();
        ui.axis = axis;
        EventTrigger trigger = button.GetComponent<EventTrigger>();
        EventTrigger.Entry down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
        down.callback.AddListener(e => ui.SetValue(1f));
        EventTrigger.Entry up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
        up.callback.AddListener(e => ui.SetValue(0f));
        trigger.triggers.Add(down);
        trigger.triggers.Add(up);
    }

    // The player's aim trigger that keeps AutoAimHandler's targets, and the hand that throws and places.
    static void PlayerCombat()
    {
        foreach (GameObject p in new[] { Player, Player2 })
        {
            GameObject aim = p.Child("AimTargets", typeof(SphereCollider), typeof(AimTargetUpdater));
            aim.GetComponent<SphereCollider>().isTrigger = true;
            aim.GetComponent<SphereCollider>().radius = 40f;
            Transform hand = p.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand);
            p.GetComponent<ThirdPersonUserControl>().weaponContainer = hand.gameObject.Child("WeaponContainer");
        }
    }

    // A pedestrian of the streets' pool (GameScene.Streets) that the designer puts in the scene, sturdier than the crowd,
    // its body solid (not the crowd's trigger), so that blasts reach it.
    static GameObject PedestrianTarget(Vector3 position, float yaw)
    {
        GameObject p = Pedestrian("", PedestrianAnimator(), true);
        p.transform.position = position;
        p.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        p.GetComponent<CapsuleCollider>().isTrigger = false;
        p.GetComponent<HealthHandler>().Set("maxHealth", 100f).Set("currentHealth", 100f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        return p;
    }

    // An enemy on foot: its actions run on the humanoid's action layer, as the player's do.
    static GameObject EnemyTarget(string name, Vector3 position, float yaw)
    {
        GameObject e = Person(name, position, yaw, Layers.Enemies);
        e.GetComponent<Animator>().runtimeAnimatorController = Animators.Humanoid("EnemyController");
        e.AddComponent<AnimationActionsController>();
        return e;
    }

    // A person on foot: body capsule, health, and the scream source that burning and dying play.
    static GameObject Person(string name, Vector3 position, float yaw, Layers layer)
    {
        GameObject c = Obj(name, null, position, typeof(CapsuleCollider), typeof(Rigidbody), typeof(Animator), typeof(AudioSource), typeof(HealthHandler)).Tag("Person").Layer(layer);
        c.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        CapsuleCollider capsule = c.GetComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        c.GetComponent<Rigidbody>().isKinematic = true;
        c.GetComponent<HealthHandler>().Set("isMan", true).Set("maxHealth", 100f).Set("currentHealth", 100f).Set("maxArmor", 0f).Set("currentArmor", 0f)
            .centerOfMass = c.Child("CenterOfMass").At(0f, 1f, 0f).transform;
        return c;
    }

    static void Explosives()
    {
        PhysicMaterial bouncy = Asset<PhysicMaterial>("Bouncy");
        bouncy.bounciness = bouncy.dynamicFriction = 0.6f;
        bouncy.bounceCombine = bouncy.frictionCombine = PhysicMaterialCombine.Maximum;

        GameObject grenade = Thrown("Grenade", bouncy);
        grenade.AddComponent<Grenade>();
        Pool(PooledObjectType.Grenade, grenade, 3);

        GameObject molotov = Thrown("Molotov", null);
        molotov.AddComponent<AudioSource>();
        molotov.AddComponent<Molotov>();
        Pool(PooledObjectType.Molotov, molotov, 3);

        GameObject flame = Obj("MolotovGroundFlame", null, null, typeof(SphereCollider), typeof(ParticleSystem), typeof(GroundFlame));
        flame.GetComponent<SphereCollider>().isTrigger = true;
        flame.GetComponent<SphereCollider>().radius = 2f;
        flame.GetComponent<GroundFlame>().damage = new DamageSource { power = 10f, type = DamageType.Fire };
        Pool(PooledObjectType.MolotovGroundFlame, flame, 3);

        GameObject fire = Obj("MovableObjectFire", null, null, typeof(ParticleSystem), typeof(GetHealthHandlerAndApllyContinuousDamage));
        fire.GetComponent<GetHealthHandlerAndApllyContinuousDamage>().damage = new DamageSource { power = 5f, type = DamageType.Normal };
        Pool(PooledObjectType.MovableObjectFire, fire, 10);

        GameObject c4 = Obj("C4", null, null, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(OnlyDisableAfterSeconds), typeof(C4));
        c4.GetComponent<Rigidbody>().isKinematic = true;
        c4.GetComponent<BoxCollider>().size = new Vector3(0.2f, 0.1f, 0.15f);
        Pool(PooledObjectType.C4, c4, 5);

        Pool(PooledObjectType.FireExplosion, Blast("FireExplosion", 5f, 120f), 6);
        Pool(PooledObjectType.Explosion, Blast("Explosion", 6f, 150f), 5);
        Pool(PooledObjectType.ExplosionFX, Obj("ExplosionFX", null, null, typeof(ParticleSystem)), 10);

        GameObject missile = Obj("Missile", null, null, typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioSource), typeof(Missile));
        missile.GetComponent<Rigidbody>().useGravity = false;
        CapsuleCollider body = missile.GetComponent<CapsuleCollider>();
        body.direction = 2;
        body.height = 1f;
        body.radius = 0.1f;
        missile.GetComponent<Missile>().speed = 25f;
        missile.GetComponent<Missile>().explosion = PooledObjectType.Explosion;
        // The rocket launcher's, the tank's and the military area's turret's (two of them always in flight).
        Pool(PooledObjectType.Missile, missile, 6);

        Pool(PooledObjectType.ShootTrail, Obj("ShootTrail", null, null, typeof(TrailRenderer)), 10);
        Pool(PooledObjectType.PlayerNoise, Obj("PlayerNoise", null, null, typeof(OnlyDisableAfterSeconds)), 5);
    }

    static GameObject Thrown(string name, PhysicMaterial material)
    {
        GameObject go = Obj(name, null, null, typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(OnlyDisableAfterSeconds));
        go.GetComponent<SphereCollider>().radius = 0.08f;
        go.GetComponent<SphereCollider>().material = material;
        return go;
    }

    static GameObject Blast(string name, float radius, float power)
    {
        GameObject go = Obj(name, null, null, typeof(AudioSource), typeof(OnlyDisableAfterSeconds), typeof(Explosion));
        Explosion explosion = go.GetComponent<Explosion>();
        explosion.radius = radius;
        explosion.power = power;
        explosion.explosionEffect = PooledObjectType.ExplosionFX;
        return go;
    }

    // The characters within 20 m of the player, their health and where they stand (x, z), printed under the player's state.
    public static string CharactersNear()
    {
        Vector3 p = (GTA2GameManager.instance != null ? GTA2GameManager.instance.PlayerCharacter : Player).transform.position;
        StringBuilder sb = new StringBuilder();
        foreach (HealthHandler h in Object.FindObjectsOfType<HealthHandler>().Where(h => !h.isPlayer && !h.IsVehicle && (h.transform.position - p).magnitude < 20f).OrderBy(h => (h.transform.position - p).sqrMagnitude))
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0}{1} health {2:0}/{3:0}{4} at ({5:0.0}, {6:0.0})", sb.Length == 0 ? "\nnear: " : ", ", h.name,
                Mathf.Max(0f, h.currentHealth), h.maxHealth, h.IsAlive ? "" : " dead", h.transform.position.x, h.transform.position.z);
        return sb.ToString();
    }
}
