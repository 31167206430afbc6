// The scene: the story cinematics that a first run plays (the city intro, the jetski tutorial, the car crash, the punch,
// the safe house and the drive to it), the game intro, the skip button, and the safe-house board that switches the
// character.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Designer;

public static partial class GameScene
{
    // Where the story happens: the crash is 600 m south of the safe house, the drive (and its dialogue) goes north to it.
    static readonly Vector3 CrashSite = new Vector3(5f, Ground, -640f);
    /// <summary>
    /// 32 m north of the crash site: z = -640 + 32 = -608, the same x and z as the old Mustang
    /// placed in Lambo.
    /// </summary>
    static readonly Vector3 MustangSpawn = CrashSite + new Vector3(0f, 0f, 32f);
    static readonly Vector3 SafeHouseDoor = new Vector3(5f, Ground, -8f);

    /// <summary>
    /// Kept static so BuildGameIntro can switch between the story and the game intro after both
    /// exist.
    /// </summary>
    static GameObject Story, GameIntro;
    static JetskiTutorial StoryJetski;

    /// <summary>
    /// Builds the story as a chain: intro, then jetski, then crash, then Lambo, then punch, then
    /// safe house. Each step's NextCinematic or NextAnim points to the next. Later steps start
    /// switched off until the previous one hands over.
    /// </summary>
    static partial void BuildCinematics()
    {
        // The Manager object must carry a GTA2GameManager; its Cinematics field is set here before
        // BuildGameIntro parents GameIntro under it.
        GTA2GameManager gm = Manager.GetComponent<GTA2GameManager>();
        // The player's car that the story brings.
        Resources.Register("PlayableVehicles/Mustang", PlayableCar("Mustang"));

        GameObject root = Obj("Cinematics").Off();
        gm.Cinematics = root;
        Story = root.Child("Story");
        // Needs InGame from BuildCanvas, so the canvas has to be built before this method runs.
        GameObject controls = InGame.Child("Controls");
        GameObject cinematicUi = InGame.Child("CinematicUI");
        GameObject subtitles = InGame.Child("Subtitles");
        TextMeshProUGUI female = subtitles.Child("FemaleText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        TextMeshProUGUI male = subtitles.Child("MaleText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // NPC lines reuse the HUD's own NpcText rather than a new subtitle field.
        TextMeshProUGUI npc = Hud.NpcText;

        // The city intro: three shots over the harbour, Isabella's boat and her arrival, with timed lines.
        CinematicController intro = Story.Child("CinematicIntroCity").AddComponent<CinematicController>();
        Transform introT = intro.transform;
        intro.CameraTR = introT.gameObject.Child("CityCam", typeof(Camera)).transform;
        // Start, end and target points are parallel arrays indexed by shot, three entries each,
        // matching AnimCurves, TimerMultiplier and LockAnim below.
        intro.StartPoint = new[] { Point("Start0", introT, new Vector3(-80f, 260f, -200f)), Point("Start1", introT, new Vector3(-40f, 225f, -300f)), Point("Start2", introT, new Vector3(-20f, 215f, -330f)) };
        intro.EndPoint = new[] { Point("End0", introT, new Vector3(80f, 250f, -200f)), Point("End1", introT, new Vector3(-10f, 222f, -300f)), Point("End2", introT, new Vector3(-8f, 214f, -330f)) };
        intro.Targets = new[] { Point("Target0", introT, new Vector3(0f, Ground, 0f)), Point("Target1", introT, new Vector3(0f, 210f, -320f)), Point("Target2", introT, new Vector3(0f, 212f, -335f)) };
        intro.AnimCurves = new[] { Ramp(), Ramp(), Ramp() };
        // The third shot's multiplier is 1.5/9, about 0.167, against 0.25 for the first two.
        intro.TimerMultiplier = new[] { 0.25f, 0.25f, 1.5f / 9f };
        intro.LockAnim = new[] { false, false, true };
        intro.Boat = introT.gameObject.Child("Boat").At(0f, 210f, -335f).transform;
        intro.BouancyCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        intro.Anim1Objects = new[] { introT.gameObject.Child("CitySkyline") };
        intro.Anim2Objects = new[] { introT.gameObject.Child("Harbour") };
        GameObject isabella = Actor("Isabella", introT, new Vector3(0f, 212f, -334f));
        isabella.AddComponent<SmoothTranslation>();
        isabella.AddComponent<SmoothRotation>();
        intro.Anim3Objects = new[] { isabella, intro.Boat.gameObject };
        // Only the third shot has an action controller, matching Anim3Objects, the only group
        // holding Isabella.
        intro.cinematicAction = new[] { null, null, isabella.GetComponent<CinematicActionsController>() };
        intro.smooth = isabella.GetComponent<SmoothTranslation>();
        intro.smoothR = isabella.GetComponent<SmoothRotation>();
        intro.GoTo = Point("GoTo", introT, new Vector3(0f, 212f, -326f));
        intro.FemaleText = female;
        intro.MaleText = male;
        intro.NpcText = npc;
        // One dialogue array per shot; the float argument is each line's time value, such as 2 and
        // 5 for the third shot's two lines.
        intro.dialogsFirst = new[] { Line(introT, "Line0", CinematicController.TextTypes.NPC, 1f, "Last ferry of the night, miss.") };
        intro.dialogsSecond = new[] { Line(introT, "Line1", CinematicController.TextTypes.Female, 1f, "I hope he is still around.") };
        intro.dialogsThird = new[] { Line(introT, "Line2", CinematicController.TextTypes.NPC, 2f, "Mind the step."),
            Line(introT, "Line3", CinematicController.TextTypes.Female, 5f, "Thanks!") };
        // Loads IntroLine0 through IntroLine6.
        intro.Audios = Clips("IntroLine", 7);
        intro.myAudio = introT.gameObject.AddComponent<AudioSource>();
        // Transform.Find returns null when no child is named MinimapFrame, and reading .gameObject
        // on that null throws, so InGame must already hold that child.
        intro.ToDisable = new[] { Player, controls, Hud.PlayerGroup, InGame.transform.Find("MinimapFrame").gameObject };
        intro.CinematicIntroCity = introT.gameObject.Child("IntroCityProps");
        // An empty array, not null.
        intro.ToDestroyIfCinematicIsDone = new GameObject[0];

        // The jetski tutorial (GameScene.Aircraft puts it on the lake): the player rides through the rings, then the second
        // player, at the safe house, plays on; its ToDisable comes back at the end of the story.
        StoryJetski = Story.Child("JetskiTutorial").Off().AddComponent<JetskiTutorial>();
        // An empty list here; the overview comment above covers what this tutorial brings back at
        // the end.
        StoryJetski.ToDisable = new GameObject[0];
        intro.NextCinematic = StoryJetski.gameObject;

        // The car crash: Isabella runs down the street, a Lambo hits the old Mustang, and the player's Mustang is brought.
        GameObject crashGroup = Story.Child("CarCrash").Off();
        StoryJetski.NextCinematic = crashGroup;
        Transform crashT = crashGroup.transform;
        // The shake starts disabled; Lambo later reaches it through crash.CameraTR, so CameraTR
        // must be set before Lambo is called.
        GameObject crashCam = crashGroup.Child("CrashCam", typeof(Camera), typeof(AudioListener), typeof(CameraShake));
        crashCam.GetComponent<CameraShake>().enabled = false;
        CinematicCarCrash crash = crashCam.AddComponent<CinematicCarCrash>();
        crash.CameraTR = crashCam.transform;
        // All camera points are offsets from CrashSite; for example Start0 is (-5, Ground + 3,
        // -645).
        crash.StartPoint = new[] { Point("Start0", crashT, CrashSite + new Vector3(-10f, 3f, -5f)), Point("Start1", crashT, CrashSite + new Vector3(-6f, 1.6f, 12f)), Point("Start2", crashT, CrashSite + new Vector3(-12f, 4f, 25f)) };
        crash.EndPoint = new[] { Point("End0", crashT, CrashSite + new Vector3(-10f, 3f, 20f)), Point("End1", crashT, CrashSite + new Vector3(0f, 1.6f, 30f)), Point("End2", crashT, CrashSite + new Vector3(-12f, 4f, 32f)) };
        crash.AnimCurves = new[] { Ramp(), Ramp(), Ramp() };
        crash.TimerMultiplier = new[] { 0.2f, 0.2f, 0.2f };
        crash.LockAnim = new[] { false, true, false };
        GameObject runner = Actor("IsabellaRunning", crashT, CrashSite);
        CinematicWayPointFollower follower = runner.AddComponent<CinematicWayPointFollower>();
        // Starts disabled; the crash keeps a reference to it as FirstGirlWaypoint.
        follower.enabled = false;
        follower.Waypoints = new Transform[5];
        // Waypoints lie 6, 12, 18, 24 and 30 m north of the crash site; the fourth sits on
        // IsabellaStanding at 24 m, and the last stops 2 m short of the old Mustang at 32 m.
        for (int i = 0; i < 5; i++) follower.Waypoints[i] = Point("Waypoint" + i, crashT, CrashSite + new Vector3(0f, 0f, 6f * (i + 1)));
        follower.Speed = 5f;
        follower.cinAction = runner.GetComponent<CinematicActionsController>();
        follower.particle = runner.Child("Dust");
        follower.GirlAnimator = runner.GetComponent<Animator>();
        follower.cinematicCar = crash;
        crash.FirstGirlWaypoint = follower;
        GameObject standing = Actor("IsabellaStanding", crashT, CrashSite + new Vector3(0f, 0f, 24f));
        // Per shot: the runner acts in shot one, the standing Isabella in shot two, and nobody in
        // shot three.
        crash.cinematicAction = new[] { runner.GetComponent<CinematicActionsController>(), standing.GetComponent<CinematicActionsController>(), null };
        crash.Targets = new[] { runner.transform, standing.transform, Point("Target2", crashT, CrashSite + new Vector3(0f, 0.5f, 32f)) };
        crash.Anim1Objects = new[] { runner };
        crash.Anim2Objects = new[] { standing };
        crash.FemaleText = female;
        crash.MaleText = male;
        crash.NpcText = npc;
        crash.Audios = Clips("CrashLine", 2);
        crash.myAudio = crashGroup.AddComponent<AudioSource>();
        crash.carsAudio = crashGroup.Child("CarsAudio", typeof(AudioSource)).GetComponent<AudioSource>();
        crash.TrueMustangSpawnPoint = Point("TrueMustangSpawnPoint", crashT, MustangSpawn);
        // FindObjectOfType returns null when no AutoAimHandler exists, so one must be in the
        // scene, with a parented Lifebar, before this line runs.
        crash.ToDisable = new[] { Hud.PlayerGroup, controls, Object.FindObjectOfType<AutoAimHandler>().Lifebar.transform.parent.gameObject };

        // Built after the crash's camera is set; Anim3Objects can only be filled once the Lambo
        // and the old Mustang exist.
        LamboCinematic lambo = Lambo(crashGroup, crash);
        crash.lamboCinematic = lambo;
        crash.Anim3Objects = new[] { lambo.gameObject, lambo.OldMustang };

        // The punch: the Lambo's driver gets out to fight; the player finishes him with the melee button.
        GameObject punchObj = Story.Child("Punch").Off();
        lambo.NextAnim = punchObj;
        CinematicPunch punch = punchObj.AddComponent<CinematicPunch>();
        lambo.cinematicPunch = punch;
        Transform punchT = punchObj.transform;
        punch.FemaleText = female;
        punch.MaleText = male;
        punch.NpcText = npc;
        punch.cameraTR = punchObj.Child("PunchCam", typeof(Camera)).transform;
        // The punch camera moves from P1 to P2, offsets from MustangSpawn such as (6, 2, -4) for
        // P1.
        punch.p1 = Point("P1", punchT, MustangSpawn + new Vector3(6f, 2f, -4f));
        punch.p2 = Point("P2", punchT, MustangSpawn + new Vector3(6f, 1.8f, 2f));
        punch.animCurve = Ramp();
        punch.timeMult = 0.2f;
        // The man stands at x + 3 and faces -x; the player point is at x + 2 on the same z, so he
        // faces the player 1 m away.
        punch.assholepoint = Point("AssholePoint", punchT, MustangSpawn + new Vector3(3f, 0f, 1.5f));
        punch.assholepoint.rotation = Quaternion.LookRotation(Vector3.left);
        punch.PlayerPoint = Point("PlayerPoint", punchT, MustangSpawn + new Vector3(2f, 0f, 1.5f));
        // The camera target is the same transform as the man's point.
        punch.target = punch.assholepoint;
        punch.cinematiccar = crash;
        // Records the melee button, its current parent and the cinematic UI, so the punch holds
        // both parents the button can sit under.
        punch.PunchTR = Hud.meleeBtn.transform;
        punch.LastParentPunch = Hud.meleeBtn.transform.parent;
        punch.DesiredParentPunch = cinematicUi.transform;
        punch.Myaudio = punchObj.AddComponent<AudioSource>();
        punch.audios = Clips("PunchLine", 1);
        Hud.meleeBtn.Add<Image>();

        // The safe house scene: Isabella meets her father, then the drive to the safe house, where the story ends.
        GameObject safeObj = Story.Child("SafeHouse").Off();
        // The punch hands over to the safe-house scene.
        punch.NextAnim = safeObj;
        CinematicSafeHouse safe = safeObj.AddComponent<CinematicSafeHouse>();
        Transform safeT = safeObj.transform;
        safe.FemaleText = female;
        safe.MaleText = male;
        safe.NpcText = npc;
        safe.cameraTR = safeObj.Child("SafeHouseCam", typeof(Camera)).transform;
        // Camera points are again offsets from MustangSpawn, so this scene is shot at the crash
        // site, not at the door.
        safe.p1 = Point("P1", safeT, MustangSpawn + new Vector3(-5f, 2f, 6f));
        safe.p2 = Point("P2", safeT, MustangSpawn + new Vector3(-3f, 1.8f, 8f));
        safe.target = Point("Target", safeT, MustangSpawn + new Vector3(2f, 1.5f, 2f));
        safe.animCurve = Ramp();
        // Half the punch's 0.2.
        safe.timeMult = 0.1f;
        safe.cinematiccar = crash;
        safe.SafeHouseDestination = Point("SafeHouseDestination", safeT, SafeHouseDoor);
        safe.MyAudio = safeObj.AddComponent<AudioSource>();
        safe.audios = Clips("SafeHouseLine", 8);
        // A new top-level MissionPoints object, created here only to be listed in the safe-house
        // scene's ToDisable.
        GameObject missionPoints = Obj("MissionPoints");
        safe.ToDisable = new[] { missionPoints, controls };

        // Placed on the safe-house door and switched off until the story reaches it.
        GameObject lastPoint = Story.Child("LastPoint", typeof(BoxCollider)).Off();
        lastPoint.transform.position = SafeHouseDoor;
        BoxCollider lastBox = lastPoint.GetComponent<BoxCollider>();
        // A trigger reports contacts through trigger callbacks instead of blocking the player. The
        // 12 x 4 x 4 box spans 6 m each way along x and 2 m along y and z around the door.
        lastBox.isTrigger = true;
        lastBox.size = new Vector3(12f, 4f, 4f);
        safe.LastPoint = lastPoint;
        CinematicCheckPlayerNearSafeHouse check = lastPoint.AddComponent<CinematicCheckPlayerNearSafeHouse>();
        check.punch = punch;
        check.safeHouse = safe;
        check.jet = StoryJetski;
        // At the end of the story, the crash group goes to ToDestroy and the city intro is handed
        // over as cinematicCity.
        check.ToDestroy = new[] { crashGroup };
        check.cinematicCity = introT.gameObject;
        // InGame's parent is the CanvasScaler, which must hold a child named Tutorial, or Find
        // returns null and this line throws.
        check.Tutorial = InGame.transform.parent.Find("Tutorial").gameObject;

        // The skip button: Skip (or Escape while it shows) ends whichever of the listed cinematics plays.
        GameObject skipButton = Hud.SkipCinematicButton;
        skipButton.Add<Image>();
        SkipCinematic skip = skipButton.AddComponent<SkipCinematic>();
        // crash.gameObject is CrashCam, where CinematicCarCrash was added, not the CarCrash group;
        // the jetski and punch are not in this list.
        skip.Cinematics = new[] { safeObj, crash.gameObject, introT.gameObject };
        skipButton.AddComponent<Button>().onClick.AddListener(skip.Skip);

        // Runs last: it needs gm.Cinematics and controls from above.
        BuildGameIntro(gm, controls);
        BuildChangePlayerBoard();
    }

    // The Lambo that runs into the old Mustang and blows up; its driver is the man of the punch.
    static LamboCinematic Lambo(GameObject crashGroup, CinematicCarCrash crash)
    {
        // Starts at crash site + (25, 0.5, 32); GoToPoint is at + (3, 0.5, 32), 22 m west, 3 m
        // east of the old Mustang's centre.
        GameObject car = crashGroup.Child("Lambo", typeof(Rigidbody), typeof(BoxCollider)).Tag("Car");
        car.transform.position = CrashSite + new Vector3(25f, 0.5f, 32f);
        // Kinematic, so gravity and collisions do not move it; only set positions do.
        car.GetComponent<Rigidbody>().isKinematic = true;
        car.GetComponent<BoxCollider>().size = new Vector3(2f, 1.2f, 4.5f);
        LamboCinematic lambo = car.AddComponent<LamboCinematic>();
        lambo.enabled = false;
        lambo.myBody = car.GetComponent<Rigidbody>();
        lambo.speed = 12f;
        lambo.GoToPoint = Point("GoToPoint", crashGroup.transform, CrashSite + new Vector3(3f, 0.5f, 32f));
        // Created under the car so they move with it. pointForce sits 2 m west of and 0.5 m below
        // its centre, on the side facing the Mustang; Force2Point sits at the centre.
        lambo.pointForce = Point("PointForce", car.transform, car.transform.position + new Vector3(-2f, -0.5f, 0f));
        lambo.Force2Point = Point("Force2Point", car.transform, car.transform.position);
        lambo.WheelsLambo = new[] { car.Child("WheelFL").transform, car.Child("WheelFR").transform };
        lambo.ParticleLambo = car.Child("Smoke");
        lambo.ExplosionParticle = crashGroup.Child("Explosion").Off();
        lambo.skin = car.Child("LamboBody", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        // The Lambo gets its paint now; RustMat is held aside for later.
        lambo.skin.material = Asset<Material>("LamboPaint");
        lambo.RustMat = Asset<Material>("Rust");
        lambo.Parts = new[] { Part(car, "Hood"), Part(car, "Bumper") };
        lambo.LamboColor = Color.yellow;
        lambo.MustangColor = Color.red;
        lambo.cinematicCar = crash;
        lambo.Shake = crash.CameraTR.GetComponent<CameraShake>();

        GameObject old = crashGroup.Child("OldMustang", typeof(BoxCollider), typeof(Animation)).Tag("Car");
        old.transform.position = CrashSite + new Vector3(0f, 0.5f, 32f);
        old.GetComponent<BoxCollider>().size = new Vector3(2f, 1.3f, 4.6f);
        AnimationClip skid = Asset<AnimationClip>("MustangSkid");
        skid.length = 5f;
        // Plays once instead of looping, and playAutomatically off keeps it from starting when the
        // object is enabled.
        skid.wrapMode = WrapMode.Once;
        Animation anim = old.GetComponent<Animation>();
        anim.playAutomatically = false;
        anim.clip = skid;
        lambo.MustangAnim = anim;
        lambo.WheelsMustang = new[] { old.Child("WheelFL").transform, old.Child("WheelFR").transform };
        lambo.ParticleMustang = old.Child("Smoke");
        lambo.Mustangskin = old.Child("MustangBody", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        lambo.Mustangskin.material = Asset<Material>("MustangPaint");
        lambo.OldMustang = old;
        return lambo;
    }

    /// <summary>
    /// Makes a kinematic trigger child, so the hood and bumper neither fall nor collide while
    /// attached.
    /// </summary>
    static Rigidbody Part(GameObject car, string name)
    {
        GameObject part = car.Child(name, typeof(Rigidbody), typeof(BoxCollider));
        part.GetComponent<Rigidbody>().isKinematic = true;
        part.GetComponent<BoxCollider>().isTrigger = true;
        return part.GetComponent<Rigidbody>();
    }

    // GameIntroCinematic: five shots over the city (the police chopper, the F22, the yacht, the airliner), then the logo;
    // it ends with the player at the safe house. A scene made with GAME_INTRO=1 plays it on a first run instead of the story.
    static void BuildGameIntro(GTA2GameManager gm, GameObject controls)
    {
        // Parented under the same Cinematics root as the story, so it stays off too until that
        // root is active.
        GameIntro = gm.Cinematics.Child("GameIntro").Off();
        GameIntroCinematic gi = GameIntro.AddComponent<GameIntroCinematic>();
        Transform t = GameIntro.transform;
        gi.CameraTR = GameIntro.Child("IntroCam", typeof(Camera)).transform;
        gi.StartPoint = new Transform[5];
        gi.EndPoint = new Transform[5];
        gi.Targets = new Transform[5];
        gi.PositionToPlaceplayer = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            // Shot spots are spaced 100 m apart along x: -200, -100, 0, 100, 200, at z 120. For i
            // = 2, Start is (-30, Ground + 40, 90), End is (30, Ground + 30, 90) and Target is (0,
            // Ground + 20, 120).
            Vector3 spot = new Vector3(-200f + 100f * i, Ground, 120f);
            gi.StartPoint[i] = Point("Start" + i, t, spot + new Vector3(-30f, 40f, -30f));
            gi.EndPoint[i] = Point("End" + i, t, spot + new Vector3(30f, 30f, -30f));
            gi.Targets[i] = Point("Target" + i, t, spot + new Vector3(0f, 20f, 0f));
            gi.PositionToPlaceplayer[i] = Point("PlayerSpot" + i, t, spot);
        }
        gi.AnimCurves = new[] { Ramp(), Ramp(), Ramp(), Ramp(), Ramp() };
        gi.TimerMultiplier = new[] { 0.25f, 0.25f, 0.25f, 0.25f, 0.25f };
        // The third shot turns off look-at and instead rotates at 20; all five arrays are indexed
        // by shot.
        gi.LookAtEnabled = new[] { true, true, false, true, true };
        gi.NeedRotate = new[] { false, false, true, false, false };
        gi.RotateSpeed = new[] { 0f, 0f, 20f, 0f, 0f };
        gi.PoliceChopper = GameIntro.Child("PoliceChopper").Off();
        gi.F22 = GameIntro.Child("F22").Off();
        gi.Yatch = GameIntro.Child("Yacht").Off();
        gi.Airbus = GameIntro.Child("Airbus").Off();
        // Parented directly under GameCanvas, not InGame.
        GameObject introUi = Canvas.Child("GameIntroUI");
        gi.Border = introUi.Child("Border", typeof(RawImage)).GetComponent<RawImage>();
        gi.Border.gameObject.SetActive(false);
        gi.GameLogo = introUi.Child("GameLogo", typeof(RawImage)).Off().GetComponent<RawImage>();
        gi.GameLogo.gameObject.Child("LogoText", typeof(Text)).GetComponent<Text>().text = "LOGO";
        gi.CinematicText = introUi.Child("CinematicText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        gi.TextMusicRoyalty = introUi.Child("TextMusicRoyalty");
        gi.ToDisable = new[] { controls, Hud.PlayerGroup };
        // Read when the scene is built; only the exact value "1" swaps the story off and the game
        // intro on, otherwise GameIntro stays off.
        if (System.Environment.GetEnvironmentVariable("GAME_INTRO") == "1")
        {
            Story.SetActive(false);
            GameIntro.SetActive(true);
        }
    }

    // The board at the safe house: standing in its trigger shows it, Yes switches to the other character.
    static void BuildChangePlayerBoard()
    {
        // At door + (5, 1, 18), which is (10, Ground + 1, 10), with a 6 x 3 x 6 trigger box.
        GameObject trigger = Obj("ChangePlayerTrigger", null, SafeHouseDoor + new Vector3(5f, 1f, 18f), typeof(BoxCollider));
        trigger.GetComponent<BoxCollider>().isTrigger = true;
        trigger.GetComponent<BoxCollider>().size = new Vector3(6f, 3f, 6f);
        ChangePlayerTrigger change = trigger.AddComponent<ChangePlayerTrigger>();
        GameObject board = Hud.ChangePlayerBoard;
        board.Add<Image>();
        board.Child("Question", typeof(Text)).GetComponent<Text>().text = "Change character?";
        board.Child("Yes", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(change.ButtonYesPressed);
        // No only hides the board; the lambda captures the same board object.
        board.Child("No", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(() => board.SetActive(false));
    }

    /// <summary>
    /// Sets the world position, not the local one, so every offset passed in is in world space
    /// whatever the parent is.
    /// </summary>
    static Transform Point(string name, Transform parent, Vector3 position)
    {
        Transform t = parent.gameObject.Child(name).transform;
        t.position = position;
        return t;
    }

    /// <summary>
    /// A straight line from (0, 0) to (1, 1).
    /// </summary>
    static AnimationCurve Ramp() { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }

    /// <summary>
    /// Loads name0 through name(count - 1); for example Clips("CrashLine", 2) gives CrashLine0 and
    /// CrashLine1, and a count of 0 gives an empty array.
    /// </summary>
    static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = Asset<AudioClip>(name + i);
        return clips;
    }

    /// <summary>
    /// Each line is its own child object carrying a DialogosAnimacao with speaker, time and text.
    /// </summary>
    static DialogosAnimacao Line(Transform parent, string name, CinematicController.TextTypes person, float time, string text)
    {
        DialogosAnimacao line = parent.gameObject.Child(name).AddComponent<DialogosAnimacao>();
        line.person = person;
        line.time = time;
        line.texto = text;
        return line;
    }

    // A character of the cinematics: an Animator whose "CinematicAction" parameter names the CinematicActions entry.
    static GameObject Actor(string name, Transform parent, Vector3 position)
    {
        GameObject actor = parent.gameObject.Child(name);
        actor.transform.position = position;
        Animator animator = actor.AddComponent<Animator>();
        animator.runtimeAnimatorController = Animators.Controller(name + "Controller", Animators.Layer("Base Layer", new[] { Animators.State("Cinematic") }));
        CinematicActionsController actions = actor.AddComponent<CinematicActionsController>();
        string[] names = System.Enum.GetNames(typeof(CinematicActionsController.CinematicActions));
        actions.actions = new CinematicActionsController.CinematicAction[names.Length];
        for (int i = 0; i < names.Length; i++)
            actions.actions[i] = new CinematicActionsController.CinematicAction
            {
                label = names[i],
                parameters = new[] { new CinematicActionsController.AnimatorParam { name = "CinematicAction", type = CinematicActionsController.AnimatorParamType.Int, ivalue = i } },
            };
        actions.RegisterParameterIds();
        return actor;
    }
}
