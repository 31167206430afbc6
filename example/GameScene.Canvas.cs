// The scene: the game's canvas (GameCanvas/CanvasScaler/InGame ...), its HUD and screens, and CanvasController.
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Designer;

public static partial class GameScene
{
    /// <summary>
    /// Set once by BuildCanvas and read afterwards through this static field, so the HUD built here
    /// is the single one the rest of GameScene wires into.
    /// </summary>
    public static CanvasController Hud;
    public static GameObject InGame;

    /// <summary>
    /// Builds GameCanvas, then CanvasScaler, then InGame, then the HUD groups, then hands each
    /// object to one CanvasController.
    /// </summary>
    static void BuildCanvas()
    {
        Canvas = Ui("GameCanvas", null, typeof(Canvas));
        GameObject scaler = Canvas.Child("CanvasScaler", typeof(CanvasScaler));
        InGame = scaler.Child("InGame");
        GameObject playerGroup = InGame.Child("PlayerGroup");
        GameObject health = playerGroup.Child("HealthBar", typeof(Image), typeof(PlayerHealthBar));
        Image armor = playerGroup.Child("ArmorBar", typeof(Image)).GetComponent<Image>();
        health.GetComponent<PlayerHealthBar>().armorFill = armor;
        // One chained assignment makes both bars Filled, the only Image type whose fillAmount
        // changes what is drawn.
        health.GetComponent<Image>().type = armor.type = Image.Type.Filled;
        GameObject money = InGame.Child("MoneyBox").Off();
        TextMeshProUGUI moneyText = money.Child("MoneyText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

        Hud = Canvas.AddComponent<CanvasController>();
        Hud.InGame = InGame;
        Hud.PlayerGroup = playerGroup;
        Hud.HealthBar = health.GetComponent<Image>();
        Hud.ArmorBar = armor;
        Hud.MoneyBox = money;
        Hud.moneyText = moneyText;
        // Each named screen becomes a child of InGame and is stored on Hud by that name;
        // Hud.SniperAimScreen is read right after, so this loop must run first.
        foreach (string screen in new[] { "DrivingGroup", "FlyingGroup", "Menu", "VehicleStore", "GunStore", "PackScreen", "RespectBox", "BoxOpenStore",
            "LeavingAreaWarning", "ChangePlayerBoard", "GameOverPanel", "KeyboardScreen", "OptionsScreen", "ReloadScreen", "PanelCoinPack", "SniperAimScreen",
            "cancelMissionButton", "SkipCinematicButton" })
            Hud.Set(screen, InGame.Child(screen).Off());
        GameObject sniper = Hud.SniperAimScreen;
        // The same Slider is stored both as the scope's slider and as Hud.SniperAnimSlider.
        sniper.AddComponent<SniperScope>().sliderScope = Hud.SniperAnimSlider = sniper.Child("SniperAnimSlider", typeof(Slider)).GetComponent<Slider>();
        Hud.BtnsOffersInGame = new Image[3];
        // Creates Offer0, Offer1 and Offer2; the bound 3 must match the array size above.
        for (int i = 0; i < 3; i++) Hud.BtnsOffersInGame[i] = InGame.Child("Offer" + i, typeof(Image)).GetComponent<Image>();
        // Runs last, once every field above has been assigned.
        Hud.Fill();
    }
}
