// The scene: the HUD pieces and the game manager's helpers that several parts of the scene use, one of each: the
// zoom (ScaleUI), the fade, the target and objective markers, the damage border and icon, the aim reticle, the weapon
// box with its reload button, the wanted-level stars; the ambience, calibration and camera shake; the effect prefabs.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Designer;

public static partial class GameScene
{
    static void BuildHud()
    {
        GTA2GameManager gm = Manager.GetComponent<GTA2GameManager>();
        GameObject scaler = InGame.transform.parent.gameObject;

        Hud.scaleUI = InGame.Child("ScaleUI", typeof(ScaleUI)).GetComponent<ScaleUI>();
        Hud.scaleUI.myrect = (RectTransform)Hud.scaleUI.transform;
        // The fade covers the whole screen; it switches itself on for a fade and off after it.
        Hud.fadeInOut = scaler.Child("Fade", typeof(Image), typeof(FadeInOut)).GetComponent<FadeInOut>();
        Hud.fadeInOut.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        Hud.fadeInOut.GetComponent<Image>().enabled = false;
        Hud.fadeInOut.enabled = false;
        Hud.targetMarker = InGame.Child("TargetMarker", typeof(Image), typeof(TargetMarker)).GetComponent<TargetMarker>();
        // The objective's arrow on the HUD, shown while there is an objective.
        GameObject objective = InGame.Child("ObjectiveMarker", typeof(Image), typeof(ObjectiveMarker)).Off();
        objective.Child("Distance", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "Objective";

        // The hurt player's border and the icon of where the hit came from.
        Hud.uidamageBorder = InGame.Child("DamageBorder", typeof(UIDamageBorder)).GetComponent<UIDamageBorder>();
        Hud.uidamageBorder.MyImage = new[] { Hud.uidamageBorder.gameObject.Child("Border", typeof(RawImage)).GetComponent<RawImage>() };
        GameObject icon = InGame.Child("DamageIcon", typeof(IconDamage));
        IconDamage iconDamage = icon.GetComponent<IconDamage>();
        iconDamage.color = new IconDamage.FadeOptions { speed = 2f, colorOff = Color.clear, colorOn = Color.red, targetImage = icon.Child("Arrow", typeof(Image)).GetComponent<Image>() };
        iconDamage.duration = 1f;

        // The reticle in the middle of the screen, where first-person shots go.
        InGame.Child("AimReticle", typeof(Image), typeof(AimReticle)).transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        WeaponBox(gm);

        GameObject stars = InGame.Child("PoliceStars");
        Hud.PoliceStars = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            Image star = stars.Child("Star" + (i + 1), typeof(Image)).GetComponent<Image>();
            star.type = Image.Type.Filled;
            star.fillAmount = 1f;
            star.enabled = false;
            Hud.PoliceStars[i] = star;
        }

        gm.ambienceAudio = Manager.AddComponent<AmbienceAudioManager>();
        gm.ambienceAudio.Clips = new[] { Asset<AudioClip>("CityAmbience") };
        gm.ambienceAudio.ClipDuration = new[] { 180f };
        gm.ambienceAudio.FadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        gm.calibrationManager = Manager.AddComponent<CalibrationManager>();
        gm.cameraShake = MainCamera.AddComponent<CameraShake>();
        gm.cameraShake.enabled = false;
        Effects(Manager.GetComponent<EffectsManager>());
    }

    // The HUD's weapon box: the weapon's icon, the ammo bar and the boxes of whole hundreds, the cost of a shot, and the
    // reload button that opens the ammo screen.
    static void WeaponBox(GTA2GameManager gm)
    {
        GameObject box = InGame.Child("WeaponBox", typeof(Image));
        UIWeaponDisplay display = box.AddComponent<UIWeaponDisplay>();
        Hud.WeaponImage.transform.SetParent(box.transform, false);
        Image bar = box.Child("AmmoBar", typeof(Image)).GetComponent<Image>();
        bar.type = Image.Type.Filled;
        display.AmmoBar = bar;
        display.BoxAmmo = box.Child("BoxAmmo");
        display.totalAmmoText = display.BoxAmmo.Child("TotalAmmoText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        display.AmmoConsumiptionViwer = new Image[3];
        for (int i = 0; i < 3; i++) display.AmmoConsumiptionViwer[i] = box.Child("AmmoConsumption" + i, typeof(Image)).GetComponent<Image>();
        gm.uiWeaponDisplay = display;

        GameObject reload = Hud.ReloadBtn;
        reload.transform.SetParent(box.transform, false);
        reload.AddComponent<Image>();
        reload.AddComponent<Button>().onClick.AddListener(Hud.OpenReloadStore);
        reload.SetActive(false);
    }

    // The effect prefabs that hits, crashes and fires show; each switches itself off after its time.
    static void Effects(EffectsManager effects)
    {
        effects.CarSparkle = Effect("CarSparkle");
        effects.NewCarSparkle = Effect("NewCarSparkle");
        effects.CarExplosion = Effect("CarExplosion");
        effects.GlassParticle = Effect("GlassParticle");
        effects.FireExplosion = Effect("FireExplosion");
        effects.PeopleFire = Effect("PeopleFire");
        effects.ParticleSmoke = Effect("ParticleSmoke");
        effects.BloodParticle = Effect("BloodParticle");
        effects.BloodSplash = Effect("BloodSplash");
    }

    static GameObject Effect(string name)
    {
        return Engine.MakePrefab(Obj(name, null, null, typeof(ParticleSystem), typeof(OnlyDisableAfterSeconds)));
    }
}
