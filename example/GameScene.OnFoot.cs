// The scene: what the player on foot meets (J2, J9, J10). A low rooftop and a tower, each reached by a lift pad
// (TeleportToLocal) that raises the player through a hatch onto the roof; a pond (PlayerSwimZone); a low wall to take
// cover behind (CoverSurface); a dummy that the game's TestDamageDealer wears down until it drops its money; the HUD's
// game-over panel, the cover button (Enter_Cover) and marker; the death wire of each player (HealthHandler.onDeath ->
// OnPlayerDeath and the Dead state), and the money pool.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Designer;

public static partial class GameScene
{
    static partial void BuildOnFoot()
    {
        foreach (GameObject p in new[] { Player, Player2 })
        {
            HealthHandler health = p.GetComponent<HealthHandler>();
            ThirdPersonUserControl control = p.GetComponent<ThirdPersonUserControl>();
            AIStateMachine machine = p.GetComponent<AIStateMachine>();
            if (health.onDeath == null) health.onDeath = new UnityEngine.Events.UnityEvent();
            health.onDeath.AddListener(control.OnPlayerDeath);
            health.onDeath.AddListener(() => machine.ChangeState((int)PlayerAIStates.Dead));
            // In cover the base layer leaves locomotion for the cover pose, which has no root motion of its own; emerging
            // to aim (CoverEmerge) plays the cover aim, whose clip raises the AimCurve that fires when it reaches 1.
            RuntimeAnimatorController.Layer locomotion = p.GetComponent<Animator>().runtimeAnimatorController.layers[0];
            locomotion.states.Add(Animators.State("Cover", 1f, true, default(Vector3), null, Animators.Curve("AimCurve", 0f, 0f)));
            locomotion.states.Add(Animators.State("Cover Aim", 0.3f, false, default(Vector3), null, Animators.Curve("AimCurve", 0f, 1f)));
            locomotion.transitions.Add(Animators.Go("Any", "Cover", Animators.If("InCover"), Animators.IfNot("CoverEmerge")));
            locomotion.transitions.Add(Animators.Go("Any", "Cover Aim", Animators.If("InCover"), Animators.If("CoverEmerge")));
            locomotion.transitions.Add(Animators.Go("Cover", "Grounded", Animators.IfNot("InCover")));
            locomotion.transitions.Add(Animators.Go("Cover Aim", "Grounded", Animators.IfNot("InCover")));
            SphereCollider detector = p.Child("CoverDetector", typeof(SphereCollider)).Tag("CoverDetector").Layer(Layers.Ignore_Raycast).GetComponent<SphereCollider>();
            detector.isTrigger = true;
            detector.radius = 5f;
        }

        OnFootHud();

        GameObject money = Obj("Money", null, null, typeof(SphereCollider), typeof(MoneyScript));
        money.GetComponent<SphereCollider>().isTrigger = true;
        money.GetComponent<SphereCollider>().radius = 1f;
        money.GetComponent<MoneyScript>().myTransform = money.transform;
        Pool(PooledObjectType.Money, money, 10);

        Roof("Rooftop", new Vector3(-17f, Ground, 17f), new Vector3(-24f, Ground + 30f, 24f), new Vector3(16f, 1f, 16f));
        Roof("Tower", new Vector3(0f, Ground, -25f), new Vector3(0f, Ground + 400f, -33.5f), new Vector3(12f, 1f, 23f));

        GameObject pond = Obj("Pond", null, new Vector3(-28f, Ground - 0.5f, -12f), typeof(BoxCollider), typeof(PlayerSwimZone)).Layer(Layers.PlayerOnly);
        pond.GetComponent<BoxCollider>().size = new Vector3(20f, 1f, 20f);

        CoverWall("CoverWall", new Vector3(-10f, Ground + 0.6f, 2f), new Vector3(3f, 1.2f, 1f));

        GameObject dummy = Obj("Dummy", null, new Vector3(8f, Ground, -8f), typeof(CapsuleCollider), typeof(HealthHandler), typeof(TestDamageDealer)).Layer(Layers.Characters);
        CapsuleCollider body = dummy.GetComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 0.9f, 0f);
        body.height = 1.8f;
        body.radius = 0.3f;
        HealthHandler dummyHealth = dummy.GetComponent<HealthHandler>().Set("maxHealth", 50f).Set("currentHealth", 50f).Set("maxArmor", 0f).Set("currentArmor", 0f);
        TestDamageDealer dealer = dummy.GetComponent<TestDamageDealer>();
        dealer.target = dummyHealth;
        dealer.damage = new DamageSource { type = DamageType.Normal, power = 25f };
    }

    // The HUD pieces that the death and the cover use.
    static void OnFootHud()
    {
        PlayerHealthBar bar = Hud.HealthBar.GetComponent<PlayerHealthBar>();
        bar.LifeColor = new Gradient();
        bar.ArmorColor = new Gradient();

        Hud.GameOverPanel.Add<Image>();
        Hud.GameOverPanel.Child("GameOverText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "GAME OVER";

        Hud.coverBtn = InGame.Child("CoverButton", typeof(Image)).Off();
        AxisButton(Hud.coverBtn, InputAxis.Enter_Cover);
        Hud.coverBtn.Child("CoverText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "COVER";

        GameObject marker = Ui("CoverMarker", null, typeof(Canvas), typeof(Image), typeof(CoverHUDDisplay));
        marker.GetComponent<CoverHUDDisplay>().showCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        marker.Child("CoverMarkerText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "TAKE COVER";
    }

    // A roof slab on the city layer with a lift pad under its hatch that raises the player one metre above the roof.
    static void Roof(string name, Vector3 pad, Vector3 roofTop, Vector3 size)
    {
        GameObject roof = Obj(name, null, roofTop - new Vector3(0f, size.y / 2f, 0f), typeof(BoxCollider)).Layer(Layers.Terrain);
        roof.GetComponent<BoxCollider>().size = size;
        GameObject lift = Obj(name + "Lift", null, pad, typeof(BoxCollider), typeof(TeleportToLocal)).Layer(Layers.Ignore_Raycast);
        BoxCollider trigger = lift.GetComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0f, 1f, 0f);
        trigger.size = new Vector3(2f, 2f, 2f);
        TeleportToLocal teleport = lift.GetComponent<TeleportToLocal>();
        teleport.EndPos = Obj(name + "LiftTop", lift.transform, new Vector3(pad.x, roofTop.y + 1f, pad.z)).transform;
        teleport.Y = roofTop.y + 1f;
        teleport.Delay = 3f;
        teleport.curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        teleport.YCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    }

    // A low wall on the covers layer whose two cover spots (baked as the editor's cover tools leave them) face the
    // player's side (-z), one at each end.
    static void CoverWall(string name, Vector3 center, Vector3 size)
    {
        GameObject wall = Obj(name, null, center, typeof(BoxCollider), typeof(CoverSurface)).Layer(Layers.Covers);
        wall.GetComponent<BoxCollider>().size = size;
        CoverSurface surface = wall.GetComponent<CoverSurface>();
        surface.mode = CoverSurface.Mode.Static;
        float face = center.z - size.z / 2f, x = size.x / 2f - 0.3f;
        surface.positions = new CoverPosition[2];
        for (int i = 0; i < 2; i++)
        {
            int side = i == 0 ? -1 : 1;
            surface.positions[i] = new CoverPosition
            {
                editorLabel = name + (side < 0 ? " SideA" : " SideB"), side = side, forward = Vector3.back, lateral = Vector3.right * side,
                position = new Vector3(center.x + x * side, Ground, face - 0.6f), direction = Quaternion.LookRotation(Vector3.back),
                siblings = new[] { 1 - i }, siblingDistances = new[] { 2f * x },
            };
        }
    }
}
