/*
 * Drives the game HUD and the in-game store from one MonoBehaviour. HUD methods switch the
 * on-foot, car and aircraft button groups, animate the money and respect readouts with coroutines,
 * and track grenade cooldown and alternating missile launches. The store flow has a fixed order:
 * ChangeStoreMode picks the panel; OpenCloseStore pauses the world, saves the player's pose and
 * hides their vehicle; OnItemSelected spawns an inert preview gun or vehicle; UseItem flags the
 * choice and closes the store. On close, CheckWheresToPlacePlayerAfterLeaveShop restores the
 * player, then OnUseCar or OnUseGun hands the chosen item over. Static helpers reach the component
 * through a static field set in the constructor.
 */
using System ;
using System.Collections.Generic;
using System .Collections;
using System .Linq;
using System .Text;
using UnityEngine;
using UnityEngine .UI;
using TMPro;

public class CanvasController : MonoBehaviour
{
  #region CLASS VARS

  //Current UI State vars
  public delegate void StoreOpened ();

  /// <summary>
  /// Selects which HUD group is visible; OnEnterCar, OnEnterAircraft and OnExitVehicle act only
  /// when the state actually changes, so a repeated call does nothing.
  /// </summary>
  public enum UIState
  {
    ByFoot,
    OnCar,
    OnAircraft
  }

  /// <summary>
  /// Also gates ChangeRadio, which cycles stations only while this is not ByFoot.
  /// </summary>
  public UIState CurrentUIState;

  public int fodase;

  //Canvas Views
  public GameObject PlayerGroup, DrivingGroup, FlyingGroup;

  //In and Off Car UI Buttons
  public Image EnterVehicle, ExitVehicle;

  //Radio
  public Sprite[] RadioSprites;
  /// <summary>
  /// Wraps inside RadioSprites: with four sprites, successive ChangeRadio calls give 1, 2, 3, 0.
  /// </summary>
  private int RadioIndex = 0;

  //Change UI position as well.
  public Image HealthBar, ArmorBar;
  public Image WeaponImage;

  /// <summary>
  /// Indexed with the same weapon index the weapons controller uses, so it needs an entry for every
  /// weapon index passed to OnUseGun, ChangeWeapon or OnUseGunFPSWeaponControlerIndex.
  /// </summary>
  public Sprite[] WeaponsImages;

  public Image[] PoliceStars;
  public TextMeshProUGUI CurrentAmmoText, TotalAmmoText;

  public Slider ThrottleSlider;



  //Store interface
  public GameObject InGame, Menu;
  /// <summary>
  /// Preview anchors: land vehicles and aircraft spawn 0.1 units above VehicleStorePoint, and guns
  /// spawn 0.15 units below GunStorePoint.
  /// </summary>
  public Transform VehicleStorePoint, GunStorePoint;

  public FadeInOut fadeInOut;

  public GameObject VehicleStore, GunStore, PackScreen;
  /// <summary>
  /// The store panel OpenCloseStore enabled last time; it is hidden before the panel for
  /// myStoreSituation is shown, so only one store panel stays active.
  /// </summary>
  GameObject LastActiveStore;

  public Image GoToGunStore, GoToVehicleStore, GoToPackStore;

  //Ofertas dentro do jogo
  public Image[] BtnsOffersInGame;


  /// <summary>
  /// ChangeStoreMode casts a plain int to this, so UI buttons send 0 for guns, 1 for vehicles and 2
  /// for packs.
  /// </summary>
  public enum OpenedStore
  {
    GunStore,
    VehicleStore,
    PackStore
  }

  /// <summary>
  /// Components on the preview vehicle. SelectedVehicleStore disables them so the preview stays
  /// inert, and OnUseCar enables them again when the vehicle goes into the world.
  /// </summary>
  private MonoBehaviour[] AllScripts;

  /// <summary>
  /// World spawn points OnUseCar picks by vehicle kind: fighters and war helicopters get their own
  /// points, and boats use BoatSpawnPoint.
  /// </summary>
  public Transform AirplaneWorldSpawnPoint;
  public Transform HelicopterWorldSpawnPoint, WarHelicopterSpawnPoint,
                   FighterSpawnPoint, BoatSpawnPoint, WaterVehicleStorePoint;

  //Alerta na HUD
  public GameObject RespectBox;
  public TextMeshProUGUI RespectText;


  public GameObject autoAimObj;
  public GameObject BoxOpenStore;

  public Sprite[] AirplaneGear;
  public Image GearBtn, MissileBtn, ParachuteBtn, JumpBtn;

  public GameObject coverBtn;
  public GameObject meleeBtn;

  public GameObject UiTargetObj;

  public GameObject ReloadBtn;

  public ScaleUI scaleUI;

  public GameObject LeavingAreaWarning;

  public GameObject vehicleFireButton;

  public GameObject ActivateC4;

  public GameObject ChangePlayerBoard;

  public Image ObjectiveArrow;

  public UIDamageBorder uidamageBorder;

  public GameObject GameOverPanel;

  public TargetMarker targetMarker;

  /// <summary>
  /// Holds whichever CanvasController was constructed last. The cover and melee helpers do nothing
  /// while it is null; the other static methods use it directly, so they need one to exist.
  /// </summary>
  private static CanvasController instance;

  public GameObject KeyboardScreen;

  public Slider AcelerometerSlider;

  public Image targetReticle;

  //Mensagens inGame
  public Image WaterImage;

  public Image BuyHealth;
  public TextMeshProUGUI buyHealthText;

  public MissionCompletedScreen MissionAvailableScreen;

  public MissionCompletedScreen MissionCompletedScreen;

  public GameObject SkipCinematicButton;

  public TextMeshProUGUI NpcText;
  public TextMeshProUGUI RaceText;
  
  public TextMeshProUGUI LargadaText;

  public GameObject cancelMissionButton;

  public GameObject MoneyBox;

  public TextMeshProUGUI moneyText;
  /// <summary>
  /// Sign shown before the amount in moneyText, set per call by UpdatePlayerMoney.
  /// </summary>
  string MoneyOperator = "+";

  /// <summary>
  /// True while BlinkMoneyBox runs; it stops a second blink coroutine from starting. indiceMoney is
  /// that coroutine's step counter, shared with UpdatePlayerMoney.
  /// </summary>
  bool ChangingMoney;
  int indiceMoney;

  public GameObject OptionsScreen;
  bool OptionsOpened;

  public GameObject ReloadScreen;
  bool ReloadOpened;

  /// <summary>
  /// Material of the current preview vehicle; ChangeVehicleColor writes its _Color, and
  /// SelectedVehicleStore replaces it for each new preview.
  /// </summary>
  Material SelectedVehicleMaterial;

  bool KeyboardScreenIsOpen;

  //Store state
  public bool StoreIsOpen;
  /// <summary>
  /// Whether the player was swimming when the store opened; on close, true unblocks PlayerSwimZone.
  /// </summary>
  bool LastSwimingState;
  /// <summary>
  /// Chooses both the panel OpenCloseStore shows and which preview routine OnItemSelected runs;
  /// only ChangeStoreMode sets it.
  /// </summary>
  OpenedStore myStoreSituation;

  /// <summary>
  /// World pose saved when the store opens. The local pose is saved only when the player is in a
  /// vehicle, so it can be restored relative to PlayerCar.
  /// </summary>
  Vector3 PlayerLastPosition;
  Vector3 PlayerLastLocalPosition;
  Quaternion PlayerLastRotation;
  Quaternion PlayerLastLocalRotation;

  /// <summary>
  /// When true, OpenCloseStore skips the open and close work and only swaps the visible panel;
  /// every OpenCloseStore call resets it to false.
  /// </summary>
  bool ChangeStore;

  public GameObject PanelCoinPack;

  //Grenades
  public Image CDGrenadeIMG;
  public Image GrenadeBtn;
  public TextMeshProUGUI GrenadeCounterText;
  /// <summary>
  /// Seconds of cooldown progress, copied directly into CDGrenadeIMG.fillAmount, so one second
  /// fills the icon.
  /// </summary>
  float grenadeCooldown;
  public int PlayerGrenadeCount;
  /// <summary>
  /// True while OnGrenadeThrow is still advancing the cooldown fill.
  /// </summary>
  public bool StartGrenadeAction;

  //Missiles
  bool MissileSide;
  GameObject Missiles;
  /// <summary>
  /// Passed to every missile CreateMissile launches.
  /// </summary>
  public Transform AquiredMissileTarget;

  /// <summary>
  /// Vehicle most recently taken from the store; hidden while the store is open and shown again on
  /// close.
  /// </summary>
  [HideInInspector]
  public GameObject LastCarSpawned;

  /// <summary>
  /// Invoked only when the store goes from closed to open, before the game is paused.
  /// </summary>
  public static StoreOpened StoreOpenedAction;

  /// <summary>
  /// Index into ThirdPersonWeaponsController.Weapons set by FindSelectedWeaponID; if no label
  /// matches, it keeps its previous value.
  /// </summary>
  int SelectedGunIndex;

  /// <summary>
  /// Vehicle the last OnUseCar placed in the world. When the store closes with a vehicle purchase
  /// pending, this one is destroyed before the new one replaces it.
  /// </summary>
  GameObject ShopCarSpawned;
  /// <summary>
  /// Current vehicle preview; OnUseCar moves it into ShopCarSpawned and clears this field.
  /// </summary>
  GameObject instantiedCar;
  GameObject instantiedGun;

  /// <summary>
  /// Reset and set for each preview by SelectedVehicleStore; OnUseCar reads them to choose a spawn
  /// point.
  /// </summary>
  bool IsAirplane;
  bool IsHelicopter;
  bool IsBoat;

  /// <summary>
  /// Spawn pose and anchor computed per vehicle category in SelectedVehicleStore.
  /// </summary>
  Vector3 point;
  Quaternion Rot;
  /// <summary>
  /// Prefab behind the current preview; OnUseCar compares it with the active heist mission's
  /// vehicle prefab.
  /// </summary>
  GameObject LoadedAsset;
  Transform SelectedStorePoint;

  /// <summary>
  /// Filled by the "Create" context menu entry, including inactive children; UpdateComponents walks
  /// it.
  /// </summary>
  public TGMenuItemButton[] tgMenuItem;

  /// <summary>
  /// Set by UseItem and consumed when the store closes: true means hand over the preview, false
  /// means destroy it.
  /// </summary>
  bool UseVehiclePressed;
  bool UseGunPressed;

  /// <summary>
  /// Also serves as the lowest sniper sensitivity in ChangeSniperZoom.
  /// </summary>
  private const float BarLerpSpeed = 0.1f;

  //Sniper
  public GameObject SniperAimScreen;
  public Slider SniperAnimSlider;

  /// <summary>
  /// Starts at -10, so the first OnUseGunFPSWeaponControlerIndex call applies any non-negative
  /// selected weapon.
  /// </summary>
  int LastSelectedGun = -10;

  public CanvasController ()
  {
    // Static helpers use this reference, so the component constructed last is the one they drive.
    instance = this;
  }

  /// <summary>
  /// One cached delay, reused by every DisplayText call.
  /// </summary>
  WaitForSeconds wait5 = new WaitForSeconds(5f);

  /// <summary>
  /// Each call starts its own 5-second clear, so text shown 3 seconds after a previous one is wiped
  /// 2 seconds later by the earlier timer.
  /// </summary>
  public void DisplayText (string SentText)
  {
    NpcText.text = SentText;
    StartCoroutine(DisableText(wait5));
  }

  IEnumerator DisableText (WaitForSeconds delay)
  {
    yield return delay;

    NpcText.text = string .Empty;
  }

  #endregion

  #region 2017.1

  /// <summary>
  /// Subscribes to the store and billing events that OnDestroy removes. The slider's minimum
  /// becomes 15 and its maximum 50, so sliding toward the minimum narrows the field of view and
  /// zooms in.
  /// </summary>
  void Start ()
  {
    //Configura os eventos do In App Purchasing
    TGMenuItemButton.onMenuItemSelected += OnItemSelected;
    TGMenuBuyButton.onPlayPressed += UseItem;
    TGTools.Billing.onPurchasedInApp += OnInAppPurchased;

    // Starts the 45-second loop that rotates the offer buttons.
    StartCoroutine(ChangeOfferBtns());

    SniperAnimSlider.minValue = MaxZoomValue;
    SniperAnimSlider.maxValue = MinZoomValue;

    SniperAnimSlider.enabled = true;
  }

  /// <summary>
  /// Lined up by index with BtnsOffersInGame; ChangeOffer reads OfferBundles[countOfOffer], so that
  /// array can hold no more than three buttons.
  /// </summary>
  private string[] OfferBundles = new string[3] { "lamborghetti", "gunminigun", "f22" };

  /// <summary>
  /// Field-of-view values in degrees: 50 is the widest view (least zoom) and 15 the narrowest.
  /// </summary>
  public float MinZoomValue = 50;
  public float MaxZoomValue = 15;

  public void EnterExitWater ()
  {
    // Toggles instead of setting a value, so entering and leaving the water must always come in
    // pairs.
    WaterImage .enabled = !WaterImage .enabled;
  }

  public static void ShowTargetReticle ()
  {
    if (instance .targetReticle != null)
    {
      instance .targetReticle .enabled = true;
    }
  }

  public void CancelMission ()
  {
    // Refreshes the minimap before the mission manager drops the mission.
    GTA2GameManager.instance.minimapManager.updateMinimapState();
    GlobalMissionsManager .ConfirmMissionDrop();
  }

  public static void ShowCancelMissionButton ()
  {
    instance .cancelMissionButton .SetActive(true);
  }

  public static void HideCancelMissionButton ()
  {
    instance .cancelMissionButton .SetActive(false);
  }

  public static void ShowCoverButton ()
  {
    if (instance != null)
      instance .coverBtn .SetActive(true);
  }

  public static void HideCoverButton ()
  {
    if (instance != null)
      instance .coverBtn .SetActive(false);
  }

  public static void ShowMeleeButton ()
  {
    if (instance != null)
      instance .meleeBtn .SetActive(true);
  }

  public static void HideMeleeButton ()
  {
    if (instance != null)
      instance .meleeBtn .SetActive(false);
  }

  public static void HideTargetReticle ()
  {
    if (instance .targetReticle != null)
    {
      instance .targetReticle .enabled = false;
    }
  }

  /// <summary>
  /// Works only when the gear isn't blocked and the wheels are off the ground. Both branches call
  /// the same facade method; only the sprite depends on gearDown as read before the call:
  /// AirplaneGear[0] if it was down, AirplaneGear[1] otherwise.
  /// </summary>
  public void ChangeAirplaneGear ()
  {
    if (TGAircraftFacade .isGearBlocked() == false)
    {
      if (TGAircraft .aircraft .wheelsManager .isGrounded() == false)
      {
        if (TGAircraft .aircraft .gearDown == true)
        {
          GearBtn .sprite = AirplaneGear [0];
          TGAircraftFacade .setGearDown();
        }
        else
        {
          GearBtn .sprite = AirplaneGear [1];
          TGAircraftFacade .setGearDown();
        }
      }
    }
  }

  /// <summary>
  /// Shows the change in the money box, applies it to the GC currency, and blinks the box.
  /// </summary>
  public void UpdatePlayerMoney (float addValue, bool Subtracting)
  {
    //Altera as variáveis da UI para que o texto fique visível.
    moneyText .enabled = true;
    MoneyBox .SetActive(true);

    //Altera o Texto para imprimir o símbolo correto
    MoneyOperator = Subtracting == true ? MoneyOperator = "-" : MoneyOperator = "+";

    // Truncates before formatting: adding 150.7 shows +150.00, with the decimal separator of the
    // current culture.
    moneyText .text = MoneyOperator + ((int)addValue) .ToString("F2");

    //Adiciona o Dinheiro no valor real do jogador e no ranking online.
    if (!Subtracting)
    {
      TGTools .Billing .AddCurrencyAmount(TGInAppsCurrencyName .GC, addValue);
      // The new GC total is reported to the MONEY leaderboard only when money is added.
      TGTools .Social .ReportScore((long)TGTools .Billing .GetCurrencyAmount(TGInAppsCurrencyName .GC), TGLeaderBoardID .MONEY);
    }
    else
    {
      TGTools .Billing .ExpendCurrencyAmount(TGInAppsCurrencyName .GC, addValue);
    }


    //Faz o texto piscar
    indiceMoney = 0;

    if (!ChangingMoney)
    {
      ChangingMoney = true;
      StartCoroutine(BlinkMoneyBox());
    }
  }

  /// <summary>
  /// Six toggles 0.2 s apart take 1.2 s and leave the text visible. The box then shows the GC
  /// balance, truncated, for one second and hides.
  /// </summary>
  IEnumerator BlinkMoneyBox ()
  {
    indiceMoney = 0;

    //Pisca 3x mudando o texto
    while (indiceMoney < 6)
    {
      moneyText .enabled = !moneyText .enabled;

      yield return new WaitForSeconds(0.2f);

      indiceMoney++;
    }

    //Ativa o texto para que ele fique ligado
    moneyText .enabled = true;
    // A balance of 1234.9 shows as 1234.00.
    moneyText .text = ((int)TGTools .Billing .GetCurrencyAmount(TGInAppsCurrencyName .GC)) .ToString("F2");

    yield return new WaitForSeconds(1.0f);

    MoneyBox .SetActive(false);
    ChangingMoney = false;
  }

  public void UpdateRespect (float AddValue)
  {
    StartCoroutine(UpdateRespectCoroutine(AddValue));
  }

  /// <summary>
  /// Display only: it reads the MONEY leaderboard high score, shows the gain, blinks ten times (an
  /// even count, so the text ends visible), shows the sum, and hides after about 10 seconds in
  /// total. The sum is never stored.
  /// </summary>
  IEnumerator UpdateRespectCoroutine (float value)
  {
    float newValue;

    RespectBox .SetActive(true);

    newValue = TGTools .Social .GetUserHighScore(TGLeaderBoardID .MONEY) .score_number;

    RespectText .text = "Respect: " + newValue;

    yield return new WaitForSeconds(2.0f);

    RespectText .text = "+ " + value;

    yield return new WaitForSeconds(0.5f);

    //Faz o texto piscar
    for (int i = 0; i < 10; i++)
    {
      RespectText .enabled = !RespectText .enabled;
      yield return new WaitForSeconds(0.2f);
    }

    yield return new WaitForSeconds(0.5f);

    // Only the displayed number changes; the leaderboard value stays as read above.
    newValue += value;

    RespectText .text = "Respect: " + newValue;

    yield return new WaitForSeconds(5.0f);

    RespectBox .SetActive(false);
  }

  /// <summary>
  /// Bound to the store's play button. It flags the gun or vehicle for handover and then toggles
  /// the store closed. The pack store sets no flag, so closing it is a plain exit.
  /// </summary>
  void UseItem (string bundle)
  {
    switch (myStoreSituation)
    {
    case OpenedStore .GunStore:

      UseGunPressed = true;

      break;
    case OpenedStore .VehicleStore:

      UseVehiclePressed = true;

      break;

    case OpenedStore .PackStore:
      break;
    }

    // OpenCloseStore toggles, so this closes the store when it is open.
    OpenCloseStore();
  }

  void OnDestroy ()
  {

    // All three unsubscriptions sit under this check, so none of them runs when Billing is null.
    if (TGTools .Billing != null)
    {
      TGMenuItemButton.onMenuItemSelected -= OnItemSelected;
      TGMenuBuyButton.onPlayPressed -= UseItem;
      TGTools .Billing .onPurchasedInApp -= OnInAppPurchased;
    }
  }

  /// <summary>
  /// Toggles the options screen and keeps its entry in the game manager's open-screen list in step.
  /// </summary>
  public void OpenCloseOptions ()
  {
    OptionsOpened = !OptionsOpened;

    OptionsScreen .SetActive(OptionsOpened);

    if (OptionsOpened)
      GTA2GameManager .instance .OpenedObjects .Add((int)GTA2GameManager .OpenableObjects .OptionsScreen);
    else
      GTA2GameManager .instance .OpenedObjects .Remove((int)GTA2GameManager .OpenableObjects .OptionsScreen);
  }

  /// <summary>
  /// Toggles the reload screen. The cursor call runs only when the screen opens; closing only
  /// removes the screen's entry from the list.
  /// </summary>
  public void OpenReloadStore ()
  {
    ReloadOpened = !ReloadOpened;

    ReloadScreen .SetActive(ReloadOpened);

    if (ReloadOpened)
    {
      GTA2GameManager .instance .OpenedObjects .Add((int)GTA2GameManager .OpenableObjects .ReloadScreen);
      GTA2GameManager .instance .ChangeCusorState(false);
    }
    else
      GTA2GameManager .instance .OpenedObjects .Remove((int)GTA2GameManager .OpenableObjects .ReloadScreen);
  }

  public void ChangeVehicleColor (Color newcolor)
  {
    // Does nothing while no vehicle preview exists.
    if (SelectedVehicleMaterial != null)
      SelectedVehicleMaterial .SetColor("_Color", newcolor);
  }

  //Método chamado quando o jogador entra no carro
  public void OnEnterCar ()
  {
    // Shows only the driving group. The target marker stays off in cars; only OnEnterAircraft
    // turns it on, and only for vehicles with missiles.
    if (CurrentUIState != UIState .OnCar)
    {
      CurrentUIState = UIState .OnCar;

      FlyingGroup .SetActive(false);
      PlayerGroup .SetActive(false);
      DrivingGroup .SetActive(true);

      targetMarker .enabled = false;

      EnterVehicle .enabled = false;
      ExitVehicle .enabled = true;
    }
  }

  public void OnEnterAircraft ()
  {
    // Reads TGAircraft.aircraft, so an aircraft must be current when this runs.
    if (CurrentUIState != UIState .OnAircraft)
    {
      CurrentUIState = UIState .OnAircraft;

      PlayerGroup .SetActive(false);
      DrivingGroup .SetActive(false);
      FlyingGroup .SetActive(true);

      EnterVehicle .enabled = false;
      ExitVehicle .enabled = false;

      // The gear button appears only for aircraft with landing gear.
      if (TGAircraft .aircraft .aircraftInfo .haveGear == false)
        GearBtn .enabled = false;
      else
        GearBtn .enabled = true;

      //Ativa botão de míssil se o veículo tiver.
      if (GTA2GameManager .instance .PlayerCarVehicleFind .HasMissiles)
      {
        // The missile button and target marker are on together only for vehicles with missiles.
        MissileBtn .enabled = true;
        targetMarker .enabled = true;
      }
      else
      {
        MissileBtn .enabled = false;
        targetMarker .enabled = false;
      }
    }
  }

  //Método chamado quando o jogador sai do carro
  public void OnExitVehicle ()
  {
    // Returns the HUD to the on-foot group and turns the marker off.
    if (CurrentUIState != UIState .ByFoot)
    {
      CurrentUIState = UIState .ByFoot;

      DrivingGroup .SetActive(false);
      FlyingGroup .SetActive(false);
      PlayerGroup .SetActive(true);

      targetMarker .enabled = false;

      EnterVehicle .enabled = true;
      ExitVehicle .enabled = false;

      //Desativa o colorido da borda caso o target marker fique ativo a pé.
      if (targetMarker .myImage != null)
      {
        // Turns off the marker's coloured border, which otherwise stays lit while on foot.
        targetMarker .myImage .enabled = false;
      }
    }
  }

  //Método para trocar a Radio
  public void ChangeRadio ()
  {
    // Radio changes are ignored while on foot.
    if (CurrentUIState != UIState .ByFoot)
    {
      RadioIndex++;

      if (RadioIndex >= RadioSprites .Length)
      {
        RadioIndex = 0;
      }
    }
  }

  #endregion

  public void OpenCloseKeyboard ()
  {
    // The cursor state is the opposite of the screen state: opening passes false, closing passes
    // true.
    KeyboardScreenIsOpen = !KeyboardScreenIsOpen;

    KeyboardScreen .SetActive(KeyboardScreenIsOpen);
    GTA2GameManager .instance .ChangeCusorState(!KeyboardScreenIsOpen);

    if (KeyboardScreenIsOpen)
      GTA2GameManager .instance .OpenedObjects .Add((int)GTA2GameManager .OpenableObjects .KeyboardConfigScreen);
    else
      GTA2GameManager .instance .OpenedObjects .Remove((int)GTA2GameManager .OpenableObjects .KeyboardConfigScreen);
  }

  //Comprar os itens no jogo por dinheiro real.
  public void StartBuy (string inapp)
  {
    // Real-money purchase; results come back through the onPurchasedInApp subscription set up in
    // Start.
    TGTools .Billing .StartItemPurchase(inapp);
  }

  #region STORE SYSTEM

  public void ChangeStoreMode (int Mode)
  {
    // The int is cast with no range check; values outside 0 to 2 match no case in the switches
    // that read this field.
    myStoreSituation = (OpenedStore)Mode;
  }

  public void ChangeStoreFunc (bool isChange)
  {
    // Set before OpenCloseStore when a button should only swap the store panel.
    ChangeStore = isChange;
  }

  public void StartCoinPurchase (string bundle) //Utilizado no botão de reabastecimento na Store
  {
    // Coin-priced refill: the item's COINPRICE is compared with the GC balance.
    var TGItem = TGTools .Billing .GetInApp(bundle);

    // With enough coins, the price is spent through UpdatePlayerMoney and the refill is applied.
    // Otherwise the coin pack panel opens: a balance of 100 against a price of 150 deducts
    // nothing.
    if (TGTools .Billing .GetCurrencyAmount(TGInAppsCurrencyName .GC) >= TGItem .customData .COINPRICE)
    {
      UpdatePlayerMoney(TGItem .customData .COINPRICE, true);

      //Caso a Granada seja comprada
      if (bundle == "refillgrenade")
        UpdateGrenadeUI(bundle);
      //Caso a vida seja comprada
      else
        if (bundle == "refillhealth")
        {
          // A health refill renews the player's HealthHandler and pushes the new health and armor
          // ratios to the bar.
          HealthHandler playerHandler = GTA2GameManager .instance .PlayerCharacter .GetComponent<HealthHandler>();

          playerHandler .Renew();

          PlayerHealthBar .UpdateHealth((playerHandler .currentHealth / playerHandler .maxHealth), playerHandler .currentArmor / playerHandler .maxArmor);
        }
    }
    else
    {
      PanelCoinPack .SetActive(true);
    }
  }

  /// <summary>
  /// Adds three grenades and re-enables the button: two grenades become five.
  /// </summary>
  void UpdateGrenadeUI (string Receivedbundle)
  {
    if (Receivedbundle == "refillgrenade")
    {
      PlayerGrenadeCount += 3;
      GrenadeCounterText .text = PlayerGrenadeCount .ToString();
      StartGrenadeAction = true;
      GrenadeBtn .raycastTarget = true;
    }
  }

  /// <summary>
  /// Same effect as a refill, but with any amount, through the static instance.
  /// </summary>
  public static void AddGrenades (int amount)
  {
    instance .PlayerGrenadeCount += amount;
    instance .GrenadeCounterText .text = instance .PlayerGrenadeCount .ToString();
    instance .StartGrenadeAction = true;
    instance .GrenadeBtn .raycastTarget = true;
  }

  /// <summary>
  /// Returns false and changes nothing when no grenades are left. Otherwise it spends one, resets
  /// the cooldown and disables the button until OnGrenadeThrow has filled the icon.
  /// </summary>
  public bool SpentGrenade ()
  {
    if (PlayerGrenadeCount > 0)
    {
      PlayerGrenadeCount -= 1;

      GrenadeCounterText .text = PlayerGrenadeCount .ToString();
      grenadeCooldown = 0f;

      StartGrenadeAction = true;
      GrenadeBtn .raycastTarget = false;

      return true;
    }
    else
      return false;
  }

  /// <summary>
  /// Adds Time.deltaTime on each call, so it follows real time only when called once per frame.
  /// After about one second it stops and re-enables the button if grenades remain; otherwise it
  /// empties the icon.
  /// </summary>
  public void OnGrenadeThrow () //Utilizado no botão de lançar a granada da store
  {
    if (StartGrenadeAction)
    {
      grenadeCooldown += Time .deltaTime;

      CDGrenadeIMG .fillAmount = grenadeCooldown;

      if (grenadeCooldown > 0.999f)
      {
        StartGrenadeAction = false;

        if (PlayerGrenadeCount > 0)
        {
          CDGrenadeIMG .fillAmount = 1f;
          GrenadeBtn .raycastTarget = true;
        }
        else
        {
          CDGrenadeIMG .fillAmount = 0f;
        }
      }
    }
  }

  // Usado pelos botoes de criação de missil na nave.
  public void CreateMissile ()
  {
    // Fires only from a vehicle the player is inside that has missiles, and only for airplanes and
    // helicopters.
    if (GTA2GameManager .instance .PlayerInsideVehicle && GTA2GameManager .instance .PlayerCarVehicleFind != null && GTA2GameManager .instance .PlayerCarVehicleFind .HasMissiles)
    {
      if (GTA2GameManager .instance .PlayerCarVehicleFind .vehicleCategory == VehicleCategory .Airplane ||
          GTA2GameManager .instance .PlayerCarVehicleFind .vehicleCategory == VehicleCategory .Helicopter)
      {
        // Alternates launch points: MissileSide true uses MissileSpawnPos[0], false uses [1], so
        // the vehicle needs at least two entries.
        if (MissileSide)
        {
          Missiles = PoolingManager .Instantiate(PooledObjectType .AirplaneMissile);
          // The pool may return null, in which case nothing launches.
          if (Missiles != null)
          {
            Missiles .transform .position = GTA2GameManager .instance .PlayerCarVehicleFind .MissileSpawnPos [0] .position;
            Missiles .transform .rotation = GTA2GameManager .instance .PlayerCarVehicleFind .MissileSpawnPos [0] .rotation;
            Missiles .GetComponent<AirplaneMissile>() .SetTarget(AquiredMissileTarget);
          }
        }
        else
        {
          Missiles = PoolingManager .Instantiate(PooledObjectType .AirplaneMissile);
          if (Missiles != null)
          {
            Missiles .transform .position = GTA2GameManager .instance .PlayerCarVehicleFind .MissileSpawnPos [1] .position;
            Missiles .transform .rotation = GTA2GameManager .instance .PlayerCarVehicleFind .MissileSpawnPos [1] .rotation;
            Missiles .GetComponent<AirplaneMissile>() .SetTarget(AquiredMissileTarget);
          }
        }

        // The side flips even when the pool returned nothing.
        MissileSide = !MissileSide;
      }
    }
  }

  #endregion

  #region STORE CORE

  // Método chamado para checar se no momento em que a store foi aberta, o jogador está dentro do carro ou não.
  void CheckIfPlayerIsInsideCarBeforeEnterShop ()
  {
    // The last vehicle taken from the store is hidden while the store is open.
    if (LastCarSpawned != null)
    {
      LastCarSpawned .gameObject .SetActive(false);
    }

    //Grava a posição no mundo antes de abrir a loja
    if (!GTA2GameManager .instance .PlayerInsideVehicle)
    {
      if (LastCarSpawned != null)
        LastCarSpawned .gameObject .SetActive(false);
      // On foot, only the world pose is saved.
      PlayerLastPosition = GTA2GameManager .instance .PlayerCharacter .transform .position;

      PlayerLastRotation = GTA2GameManager .instance .PlayerCharacter .transform .rotation;
    }
    else //Grava a posição de parenting caso o player esteja no carro.
    {
      // In a vehicle, both the world and local poses are saved so the player can be re-seated
      // later.
      PlayerLastPosition = GTA2GameManager .instance .PlayerCharacter .transform .position;

      PlayerLastRotation = GTA2GameManager .instance .PlayerCharacter .transform .rotation;

      PlayerLastLocalPosition = GTA2GameManager .instance .PlayerCharacter .transform .localPosition;

      PlayerLastLocalRotation = GTA2GameManager .instance .PlayerCharacter .transform .localRotation;

      // Deactivating PlayerCar also deactivates its children, so the player is unparented first to
      // keep them active.
      GTA2GameManager .instance .PlayerCharacter .transform .parent = null;

      GTA2GameManager .instance .PlayerCar .SetActive(false);
    }
  }

  // Método chamado para "replecar" o jogador em alguma posição no mundo de acordo com a situação da loja
  void CheckWheresToPlacePlayerAfterLeaveShop ()
  {
    // Default ambience level; the in-vehicle branch lowers it for aircraft and boats.
    GTA2GameManager .instance .ambienceAudio .CurrentMaxVolume = 0.75f;

    //Caso aconteça de o jogador deixar a loja sem comprar o veículo ou a arma e estiver fora do veículo
    if (!GTA2GameManager .instance .PlayerInsideVehicle && UseVehiclePressed)
    {
      // On foot with a vehicle purchase pending: the previous store vehicle is destroyed, and
      // OnUseCar places the new one after this.
      if (ShopCarSpawned != null)
        Destroy(ShopCarSpawned);
    }
    else
    if (!GTA2GameManager .instance .PlayerInsideVehicle && !UseVehiclePressed) //Reposiciona o jogador
    {
      // On foot with no purchase: the player's car reappears and the player returns one unit above
      // the saved spot, with zero velocity and the forward animation reset.
      if (GTA2GameManager .instance .PlayerCar != null)
        GTA2GameManager .instance .PlayerCar .SetActive(true);

      GTA2GameManager .instance .PlayerCharacter .transform .position = PlayerLastPosition + (Vector3 .up);
      GTA2GameManager .instance .PlayerCharacter .transform .rotation = PlayerLastRotation;
      GTA2GameManager .instance .PlayerCharacter .GetComponent<Rigidbody>() .velocity = Vector3 .zero;

      ThirdPersonPlayerController .ThirdPersonAnimator .SetFloat((int)ThirdPersonCombatAnimatorControllerParameter .Forward, 0);
    }
    else
    if (GTA2GameManager .instance .PlayerInsideVehicle && !UseVehiclePressed)
    {
      // Still driving with no purchase: the player is re-seated in PlayerCar at the saved local
      // pose.
      if (GTA2GameManager .instance .PlayerCar == null)
        Debug .Log("CARRO DO PLAYER FOI DESTRUIDO");

      GTA2GameManager .instance .PlayerCharacter .transform .parent = GTA2GameManager .instance .PlayerCar .transform;

      GTA2GameManager .instance .PlayerCharacter .transform .localPosition = PlayerLastLocalPosition;
      GTA2GameManager .instance .PlayerCharacter .transform .localRotation = PlayerLastLocalRotation;

      //Muda o volume do ambiente
      switch (GTA2GameManager .instance .PlayerCarVehicleFind .vehicleCategory)
      {
      case VehicleCategory .Car:

        break;
      case VehicleCategory .Airplane:
        // Aircraft and helicopters drop ambience to 0.15 and boats to 0.2; cars keep 0.75.
        GTA2GameManager .instance .ambienceAudio .CurrentMaxVolume = 0.15f;

        break;
      case VehicleCategory .Helicopter:
        GTA2GameManager .instance .ambienceAudio .CurrentMaxVolume = 0.15f;

        break;
      case VehicleCategory .Boat:
        GTA2GameManager .instance .ambienceAudio .CurrentMaxVolume = 0.2f;
        break;
      case VehicleCategory .BigCar:
        break;
      }
    }
    else //Caso o jogador esteja relativamente dentro do carro e deixa a loja sem comprar, reposiciona no mundo.
    if (GTA2GameManager .instance .PlayerInsideVehicle && UseVehiclePressed)
    {
      // In a vehicle with a purchase pending: the old store vehicle goes, the player is marked as
      // out of the vehicle, exit listeners fire, and the HUD and camera switch to on foot.
      if (ShopCarSpawned != null)
        Destroy(ShopCarSpawned);

      // Cleared before the exit event fires, so listeners already see the player on foot.
      GTA2GameManager .instance .PlayerInsideVehicle = false;

      if (GTA2GameManager .OnVehicleExit != null)
        GTA2GameManager .OnVehicleExit();

      OnExitVehicle();

      if (GTA2GameManager .instance .PlayerCar == null)
        Debug .Log("LastCarIsNull");

      //Faz a câmera voltar para a terceira pessoa.
      ViewModeManager .instance .lastMode = (int)ViewModeManager .ViewModeType .ThirdPersonView;
      //Faz aparecer o mapa do jogado.
      GTA2GameManager .instance .SetPlayerActive(true);
    }
    else
    {
      Debug .Log(GTA2GameManager .instance .PlayerInsideVehicle);
      Debug .Log(UseVehiclePressed);
    }

    // Shows the previous store vehicle again. When a vehicle was bought, OnUseCar runs after this
    // and points LastCarSpawned at the new one.
    if (LastCarSpawned != null)
      LastCarSpawned .gameObject .SetActive(true);
  }

  //Abre a Store
  public void OpenCloseStore ()
  {
    // Refreshes every menu item's links and price text on each call, including panel swaps.
    UpdateComponents();

    //Caso a troca de Store estiver ativado, ele não entrará no processo de abertura e fechamento da loja.
    if (!ChangeStore)
    {
      //Caso a loja esteja fechada
      if (!StoreIsOpen)
      {
        // Opening sequence: notify listeners, silence the ambience, save the swim state and pose,
        // put the player in the menu AI state, release the auto-aim target, and slow time.
        if (StoreOpenedAction != null)
          StoreOpenedAction .Invoke();

        GTA2GameManager .instance .ambienceAudio .CurrentMaxVolume = 0;
        GTA2GameManager .instance .ChangeCusorState(false);

        //Grava se o jogador está em situação de nado antes de entrar na loja
        LastSwimingState = ThirdPersonPlayerController .UserControl .isSwimming;

        //Faz o reposicionamento do player mediante a loja, caso ele esteja dentro de um veículo.
        CheckIfPlayerIsInsideCarBeforeEnterShop();

        //Faz a Animação parar um pouco antes de entra na loja para impedir problemas de IK
        ThirdPersonPlayerController .ThirdPersonAnimator .updateMode = AnimatorUpdateMode .UnscaledTime;
        GTA2GameManager .instance .PlayerCharacter .GetComponent<AIStateMachine>() .ChangeState((int)PlayerAIStates .Menu);

        //Desenta o personagem caso esteja
        AutoAimHandler .ReleaseTarget(true);

        //Coloca o jogo na pausa
        TGTools .PauseGame(true);
        TGTools .MuteAudio(false);
        // Set after PauseGame(true), so 5% speed is what holds while the store is open. The
        // animator runs on unscaled time, so the player keeps animating.
        Time .timeScale = .05f;

        //Adiciona o objeto na lista de objetos visíveis no jogo.
        GTA2GameManager .instance .OpenedObjects .Add((int)GTA2GameManager .OpenableObjects .Store);

        // Clears the colliders auto-aim had collected before the store opened.
        AutoAimHandler .CollidersQuery .Clear();
      }

      //Troca o estado da loja
      StoreIsOpen = !StoreIsOpen;

      //Faz a interface trocar, caso a loja esteja fechada
      if (!StoreIsOpen)
      {
        // Swimming is unblocked only if the player was swimming when the store opened.
        if (LastSwimingState)
          PlayerSwimZone .BlockSwim = false;


        //Faz o player retornar até a posição gravada no mundo (ou até o player ocultar o veículo ou mostrar)
        CheckWheresToPlacePlayerAfterLeaveShop();

        //Volta o update da animação ao estado padrão
        ThirdPersonPlayerController .ThirdPersonAnimator .updateMode = AnimatorUpdateMode .Normal;

        // On foot, user control returns. In a vehicle, the legs are shrunk back and the driving
        // idle pose is restored, reversing the GrowLegs done on opening.
        if (!GTA2GameManager .instance .PlayerInsideVehicle)
        {
          GTA2GameManager .instance .PlayerCharacter .GetComponent<AIStateMachine>() .ChangeState((int)PlayerAIStates .UserControlled);
        }
        else
        {
          ThirdPersonPlayerController .UserControl .ShrinkLegs();

          ThirdPersonPlayerController .Player .GetComponent<AnimationActionsController>() .StopAction();
          ThirdPersonPlayerController .Player .GetComponent<AnimationActionsController>() .StartAction(AnimationActionsController .Actions .DrivingIdle, false);
        }

        //Volta o time scale para o estado normal
        TGTools .PauseGame(false);
        GTA2GameManager .instance .ChangeCusorState(true);
        GTA2GameManager .instance .OpenedObjects .Remove((int)GTA2GameManager .OpenableObjects .Store);
      }
      else
      {
        // While the store is open, the player has full legs and is forced out of cover.
        ThirdPersonPlayerController .UserControl .GrowLegs();
        ThirdPersonPlayerController .UserControl .ForceLeaveCover();
      }
    }

    /*Abaixo todos os processos utilizados para que o HUD funcione como deveria
     incluindo o menu de navegação, tal como a alteração da câmera interna do jogador*/

    if (StoreIsOpen)
    {
      //Força o jogador a entrar na câmera de loja
      if (ViewModeManager .ActiveMode != (int)ViewModeManager .ViewModeType .MenuStore)
        ViewModeManager .ChangeMode(ViewModeManager .ViewModeType .MenuStore);
    }
    else
    {
      // Runs after CheckWheresToPlacePlayerAfterLeaveShop, which still sees UseVehiclePressed
      // true; OnUseCar clears it afterwards. An unclaimed preview is destroyed.
      if (!UseVehiclePressed)
      {
        if (instantiedCar != null)
        {
          Destroy(instantiedCar);
        }
      }
      else
        OnUseCar();

      // The gun preview is discarded unless a gun was chosen, in which case OnUseGun equips it.
      if (!UseGunPressed)
      {
        if (instantiedGun != null)
        {
          Destroy(instantiedGun);
        }
      }
      else
        OnUseGun();

      //Se não estiver dentro do veículo, para a ação do personagem
      if (!GTA2GameManager .instance .PlayerInsideVehicle)
        ThirdPersonPlayerController .Player .GetComponent<AnimationActionsController>() .StopAction();

      //Desativa a câmera de navegação da HUD e volta para o último estado de câmera utilizado
      if (ViewModeManager .instance .lastMode == (int)ViewModeManager .ViewModeType .FirstPersonView)
        ViewModeManager .ChangeMode(ViewModeManager .ViewModeType .ThirdPersonView);
      else
        ViewModeManager .UndoMode();
    }

    //Habilita ou desabilita a HUD durante a loja
    InGame .SetActive(!StoreIsOpen);
    // The HUD and the store menu are always shown opposite to each other.
    Menu .SetActive(StoreIsOpen);

    //Ativa a tela que se deseja acessar dentro do manu de navegação.
    if (LastActiveStore != null)
      LastActiveStore .SetActive(false);

    // Shows the chosen panel and hides the button that leads to that same panel.
    switch (myStoreSituation)
    {
    case OpenedStore .GunStore:
      GunStore .SetActive(true);
      LastActiveStore = GunStore;

      GoToGunStore .enabled = false;
      GoToVehicleStore .enabled = true;
      GoToPackStore .enabled = true;

      break;
    case OpenedStore .PackStore:
      PackScreen .SetActive(true);
      LastActiveStore = PackScreen;

      GoToGunStore .enabled = true;
      GoToVehicleStore .enabled = true;
      GoToPackStore .enabled = false;

      break;
    case OpenedStore .VehicleStore:
      VehicleStore .SetActive(true);
      LastActiveStore = VehicleStore;

      GoToGunStore .enabled = true;
      GoToVehicleStore .enabled = false;
      GoToPackStore .enabled = true;

      break;
    }

    // Resetting here makes a panel swap last for one call only.
    ChangeStore = false;
  }

  // Equipa a arma selecionada na loja.
  void OnUseGun ()
  {
    // Equips the weapon found by FindSelectedWeaponID and shows its icon.
    ThirdPersonPlayerController .WeaponsController .ChangeWeapon(SelectedGunIndex); //Change by index
    WeaponImage .sprite = WeaponsImages [SelectedGunIndex];
    UseGunPressed = false;
  }
  //Utilizado para informar qual a arma selecionada para que o painel fique visível normalmente de acordo
  //com o estado da arma.
  public void OnUseGunFPSWeaponControlerIndex ()
  {
    // Re-applies the weapon only when the controller's selection differs from the last one
    // applied.
    if (ThirdPersonPlayerController .WeaponsController .SelectedWeapon != LastSelectedGun)
    {
      ThirdPersonPlayerController .WeaponsController .ChangeWeapon(ThirdPersonPlayerController .WeaponsController .SelectedWeapon); //Change by index
      WeaponImage .sprite = WeaponsImages [ThirdPersonPlayerController .WeaponsController .SelectedWeapon];
      LastSelectedGun = ThirdPersonPlayerController .WeaponsController .SelectedWeapon;
    }
  }

  public static void ToggleVehicleFireButton (bool active)
  {
    instance .vehicleFireButton .SetActive(active);
  }

  //Utilizado para informar ao jogo o carro que está instanciado para entrar no jogo caso o botão seja pressionado.
  void OnUseCar ()
  {
    // Hands the preview to the world; LastCarSpawned is hidden and shown around later store
    // visits.
    LastCarSpawned = instantiedCar;

    bool checkForMission = false;

    // During a MilitaryHeist mission, buying the aircraft whose prefab matches the mission's
    // vehicle destroys the mission's copy and adopts this one.
    if (GlobalMissionsManager .IsMissionActive)
    {
      if (IsAirplane || IsHelicopter)
      {
        if (GlobalMissionsManager .CurrentActiveMission() .type == GlobalMissionsManager .MissionType .MilitaryHeist)
        {
          if (GlobalMissionsManager .CurrentActiveMission() .gameObject .GetComponent<MilitaryHeistMission>() .Vehicle == LoadedAsset)
          {
            Destroy(GlobalMissionsManager .CurrentActiveMission() .gameObject .GetComponent<MilitaryHeistMission>() .missionVehicle);

            checkForMission = true;
          }
        }
      }
    }

    if (checkForMission)
    {
      // The purchased vehicle takes over the mission vehicle's role, its VehicleID, and the
      // objective position.
      GlobalMissionsManager .CurrentActiveMission() .gameObject .GetComponent<MilitaryHeistMission>() .missionVehicle = instantiedCar;

      instantiedCar .GetComponent<VehicleID>() .ID = GlobalMissionsManager .CurrentActiveMission() .gameObject .GetComponent<MilitaryHeistMission>() .vehicleID;

      GlobalMissionsManager .SetObjectivePosition(instantiedCar .transform .position, true);
    }

    // Airplanes go to the fighter or civil point, and the player stands 5 units to the left and
    // aircraftSize/3 behind: a size of 30 puts them 10 units back.
    if (IsAirplane)
    {
      if (instantiedCar .GetComponent<VehicleFindScript>() .WarAirplane)
      {
        instantiedCar .transform .position = FighterSpawnPoint .position;
        instantiedCar .transform .rotation = FighterSpawnPoint .rotation;

        GTA2GameManager .instance .PlayerCharacter .transform .position = FighterSpawnPoint .position;
      }
      else
      {
        instantiedCar .transform .position = AirplaneWorldSpawnPoint .position;
        instantiedCar .transform .rotation = AirplaneWorldSpawnPoint .rotation;

        GTA2GameManager .instance .PlayerCharacter .transform .position = AirplaneWorldSpawnPoint .position;
      }

      GTA2GameManager .instance .PlayerCharacter .transform .Translate(-5f, 0, -TGAircraft .aircraft .aircraftInfo .aircraftSize / 3, Space .Self);
      GTA2GameManager .instance .PlayerCharacter .transform .LookAt(instantiedCar .transform .position);
      // Keeps only the heading from LookAt and turns it 20 degrees left, so the player stays
      // upright.
      GTA2GameManager .instance .PlayerCharacter .transform .eulerAngles = new Vector3(0, GTA2GameManager .instance .PlayerCharacter .transform .eulerAngles .y - 20f, 0);
    }
    else
    if (IsHelicopter)
    {
      // Helicopters use the war or civil point, with the player 5 units left, 2 forward, and
      // turned 90 degrees.
      if (instantiedCar .GetComponent<VehicleFindScript>() .WarHelicopter)
      {
        instantiedCar .transform .position = WarHelicopterSpawnPoint .position;
        instantiedCar .transform .rotation = WarHelicopterSpawnPoint .rotation;

        GTA2GameManager .instance .PlayerCharacter .transform .position = WarHelicopterSpawnPoint .position;
        GTA2GameManager .instance .PlayerCharacter .transform .rotation = WarHelicopterSpawnPoint .rotation;
      }
      else
      {
        instantiedCar .transform .position = HelicopterWorldSpawnPoint .position;
        instantiedCar .transform .rotation = HelicopterWorldSpawnPoint .rotation;

        GTA2GameManager .instance .PlayerCharacter .transform .position = HelicopterWorldSpawnPoint .position;
        GTA2GameManager .instance .PlayerCharacter .transform .rotation = HelicopterWorldSpawnPoint .rotation;
      }

      GTA2GameManager .instance .PlayerCharacter .transform .Translate(-5f, 0, 2, Space .Self);
      GTA2GameManager .instance .PlayerCharacter .transform .Rotate(0, 90, 0, Space .Self);
    }
    else
      if (instantiedCar .GetComponent<VehicleFindScript>() .vehicleCategory == VehicleCategory .Car || instantiedCar .GetComponent<VehicleFindScript>() .vehicleCategory == VehicleCategory .BigCar)
    {
      // Cars appear where the player stood before the store opened, 3 units to the side and 1 unit
      // up, and the player is turned 90 degrees toward the car.
      GTA2GameManager .instance .PlayerCharacter .transform .position = PlayerLastPosition;
      GTA2GameManager .instance .PlayerCharacter .transform .rotation = PlayerLastRotation;
      GTA2GameManager .instance .PlayerCharacter .transform .Rotate(0, 90, 0, Space .Self);

      instantiedCar .transform .position = PlayerLastPosition;
      instantiedCar .transform .rotation = PlayerLastRotation;
      instantiedCar .transform .Translate(3, 1, 0, Space .Self);
    }
    else
    {
      // Any other category is handled as a boat at BoatSpawnPoint, with the player 5 units to the
      // side, 4 units up, and turned back 90 degrees.
      instantiedCar .transform .position = BoatSpawnPoint .position;
      instantiedCar .transform .rotation = BoatSpawnPoint .rotation;

      GTA2GameManager .instance .PlayerCharacter .transform .position = BoatSpawnPoint .position;
      GTA2GameManager .instance .PlayerCharacter .transform .rotation = BoatSpawnPoint .rotation;
      GTA2GameManager .instance .PlayerCharacter .transform .Translate(5f, 4f, 0, Space .Self);
      GTA2GameManager .instance .PlayerCharacter .transform .Rotate(0, -90, 0, Space .Self);
    }

    // Re-enables the components SelectedVehicleStore switched off on the preview.
    for (int p = 0; p < AllScripts .Length; p++)
    {
      AllScripts [p] .enabled = true;
    }

    // The preview was kinematic; physics takes over once it is in the world.
    instantiedCar .GetComponent<Rigidbody>() .isKinematic = false;

    ShopCarSpawned = instantiedCar;

    instantiedCar = null;

    UseVehiclePressed = false;
  }

  void OnItemSelected (string ItemName)
  {
    //Faz o efeito de fade
    fadeInOut .EnableFade(true, false, true, 1000, 1.5f);

    //Troca o veículo instanciado para que o mesmo fique posicionado corretamente no mundo.
    switch (myStoreSituation)
    {
    case OpenedStore .GunStore:

      SelectedGunStore(ItemName);

      break;
    case OpenedStore .VehicleStore:

      SelectedVehicleStore(ItemName);

      break;
    case OpenedStore .PackStore:
      break;
    }
  }

  /// <summary>
  /// Matches "gun" plus the lowercased label against the item name, so a weapon labelled Pistol
  /// matches the item "gunpistol"; the item name itself isn't lowercased.
  /// </summary>
  void FindSelectedWeaponID (string WeaponName)
  {
    for (int p = 0; p < ThirdPersonWeaponsController .Weapons .Length; p++)
    {
      if ("gun" + ThirdPersonWeaponsController .Weapons [p] .label .ToLower() == WeaponName)
      {
        SelectedGunIndex = p;
        break;
      }
    }
  }

  /// <summary>
  /// Replaces the gun preview with the prefab loaded from Resources under "MenuGuns/", places it
  /// 0.15 units below the gun point, and aims the store camera using the gun's VehicleCameraConfig.
  /// </summary>
  void SelectedGunStore (string GunSelected)
  {
    if (instantiedGun != null)
    {
      Destroy(instantiedGun);
    }

    instantiedGun = Instantiate(Resources .Load<GameObject>("MenuGuns/" + GunSelected), GunStorePoint .position + (Vector3 .down * 0.15f), GunStorePoint .rotation);

    VehicleCameraConfig camConfig = instantiedGun .GetComponent<VehicleCameraConfig>();

    MenuStoreCameraMode .SetOffset(new Vector3(0, camConfig .MenuCamHeight, camConfig .MenuCamDistance), GunStorePoint, true, false);

    ThirdPersonPlayerController .Player .GetComponent<AnimationActionsController>() .StopAction();

    // The forced action starts one frame after StopAction.
    StartCoroutine(StartPlayerAction());

    FindSelectedWeaponID(GunSelected);
  }

  /// <summary>
  /// Replaces the vehicle preview with the prefab loaded from Resources under "PlayableVehicles/",
  /// positioned by its category.
  /// </summary>
  void SelectedVehicleStore (string VehicleSelected)
  {
    if (instantiedCar != null)
    {
      Destroy(instantiedCar);
    }

    LoadedAsset = Resources .Load<GameObject>("PlayableVehicles/" + VehicleSelected);

    IsAirplane = false;
    IsHelicopter = false;
    IsBoat = false;

    // Land vehicles and aircraft share the vehicle point; boats use the water point, 0.65 units
    // down. A category outside these cases keeps the previous pose.
    switch (LoadedAsset .GetComponent<VehicleFindScript>() .vehicleCategory)
    {
    case VehicleCategory .Car:
    case VehicleCategory .BigCar:
      point = VehicleStorePoint .position + (Vector3 .up * 0.1f);
      Rot = VehicleStorePoint .rotation;
      SelectedStorePoint = VehicleStorePoint;
      break;
    case VehicleCategory .Airplane:
      point = VehicleStorePoint .position + (Vector3 .up * 0.1f);
      Rot = VehicleStorePoint .rotation;
      SelectedStorePoint = VehicleStorePoint;
      IsAirplane = true;
      break;
    case VehicleCategory .Helicopter:
      point = VehicleStorePoint .position + (Vector3 .up * 0.1f);
      Rot = VehicleStorePoint .rotation;
      SelectedStorePoint = VehicleStorePoint;
      IsHelicopter = true;
      break;
    case VehicleCategory .Boat:
      point = WaterVehicleStorePoint .position + (Vector3 .down * 0.65f);
      Rot = WaterVehicleStorePoint .rotation;
      SelectedStorePoint = WaterVehicleStorePoint;
      IsBoat = true;
      break;
    }

    instantiedCar =
      Instantiate
        (LoadedAsset, point, Rot);

    // The preview is kept out of physics and has all its components disabled, so it only displays.
    instantiedCar .GetComponent<Rigidbody>() .isKinematic = true;

    AllScripts = instantiedCar .GetComponents<MonoBehaviour>();

    for (int p = 0; p < AllScripts .Length; p++)
    {
      AllScripts [p] .enabled = false;
    }

    // Cars and boats take their material from the damage component's renderers; aircraft take it
    // from the airplane's skinned mesh.
    if (!IsAirplane && !IsHelicopter)
    {
      SelectedVehicleMaterial = instantiedCar .GetComponent<EVP .VehicleDamage>() .CarRenderers .material;
    }

    if (IsAirplane || IsHelicopter)
    {
      SelectedVehicleMaterial = instantiedCar .GetComponent<TGAircraftCreator>() .airplane .GetComponent<SkinnedMeshRenderer>() .material;
    }

    // Starts each preview with a random color from its own presets.
    ChangeVehicleColor(instantiedCar .GetComponent<VehicleColorPresets>() .PresetColors [UnityEngine.Random .Range(0, instantiedCar .GetComponent<VehicleColorPresets>() .PresetColors .Length)]);

    VehicleCameraConfig camConfig = instantiedCar .GetComponent<VehicleCameraConfig>();

    // Aims the store camera at the preview's anchor, with a flag set for boats.
    MenuStoreCameraMode .SetOffset(new Vector3(0, camConfig .MenuCamHeight, camConfig .MenuCamDistance), SelectedStorePoint, false, IsBoat);

    ThirdPersonPlayerController .Player .GetComponent<AnimationActionsController>() .StopAction();

    StartCoroutine(StartPlayerAction());
  }

  [ContextMenu("Create")]
  public void CreateTGMEnu ()
  {
    // Editor-only helper that collects every menu item button under this object, including
    // inactive ones.
    tgMenuItem = this .GetComponentsInChildren<TGMenuItemButton>(true);
  }

  void UpdateComponents ()
  {
    // Each menu item refreshes its component links and its purchase text.
    for (int i = 0; i < tgMenuItem .Length; i++)
    {
      tgMenuItem [i] .UpdateComponentLinks();
      tgMenuItem [i] .UpdateInAppText();
    }
  }

  void OnInAppPurchased (string bundle)
  {
    // Only pack bundles refresh the menu items.
    if (bundle .StartsWith("pack"))
    {
      UpdateComponents();
    }
  }

  //Inicia as animações iniciais das armas caso necessário
  IEnumerator StartPlayerAction ()
  {
    // Waits one frame so the StopAction called just before has taken effect.
    yield return null;

    ThirdPersonPlayerController .Player .GetComponent<AnimationActionsController>() .ForceAction(AnimationActionsController .Actions .Excited, false);
  }

  #endregion

  #region In-game interface

  public void ChangeWeapon (int index)
  {
    // Shows the icon for a weapon index without equipping anything.
    WeaponImage .sprite = WeaponsImages [index];
  }

  public void ChangeHealthValue (int DesiredValue)
  {
    StartCoroutine(CoroutineChangeHealthValue(DesiredValue));
  }

  public void ChangeArmorValue (int DesiredValue)
  {
    StartCoroutine(CoroutineChangeArmorValue(DesiredValue));
  }

  /// <summary>
  /// Lerp's t grows by 0.1 per second, so the bar reaches the whole-number target after 10 seconds
  /// and the loop ends; after 5 seconds, t is 0.5. Each call starts its own coroutine.
  /// </summary>
  private IEnumerator CoroutineChangeHealthValue (int Desiredvalue)
  {
    float timeToStart = Time .time;

    while (HealthBar .fillAmount != Desiredvalue)
    {
      HealthBar .fillAmount = Mathf .Lerp(HealthBar .fillAmount, Desiredvalue, (Time .time - timeToStart) * BarLerpSpeed);
      yield return null;
    }
  }

  private IEnumerator CoroutineChangeArmorValue (int Desiredvalue)
  {
    float timeToStart = Time .time;

    while (ArmorBar .fillAmount != Desiredvalue)
    {
      ArmorBar .fillAmount = Mathf .Lerp(ArmorBar .fillAmount, Desiredvalue, (Time .time - timeToStart) * BarLerpSpeed);
      yield return null;
    }
  }

  public void ChangeThrottle ()
  {
    // Pushes the slider value into the throttle axis.
    InputController .SetAxis(InputAxis .Throttle, ThrottleSlider.value, true);
  }

  public static void ResetSniperZoom ()
  {
    // Returns the view to the slider's maximum, which Start sets to the widest field of view, at
    // full sensitivity.
    GTA2GameManager .instance .cameraMain .fieldOfView = instance .SniperAnimSlider .maxValue;
    FirstPersonView .Sensitivity = 1;
  }

  public static void SetPreviousSniperZoom ()
  {
    // Re-applies the zoom currently held by the slider.
    instance .ChangeSniperZoom();
  }

  public void ChangeSniperZoom ()
  {
    GTA2GameManager .instance .cameraMain .fieldOfView = SniperAnimSlider .value;

    //Valores numéricos entre 50 e 15
    FirstPersonView .Sensitivity = Mathf .Max(1 - ((SniperAnimSlider .maxValue - SniperAnimSlider .value) / (SniperAnimSlider .maxValue - SniperAnimSlider .minValue)), BarLerpSpeed);
  }

  /// <summary>
  /// Rotates the offer every 45 seconds until ChangeOffer clears stopOffer; then it hides all offer
  /// buttons and the loop ends.
  /// </summary>
  IEnumerator ChangeOfferBtns ()
  {
    while (stopOffer)
    {
      yield return new WaitForSeconds(45);

      if (stopOffer)
        ChangeOffer();
      else
      {
        for (int offerBtn = 0; offerBtn < BtnsOffersInGame .Length; offerBtn++)
        {
          BtnsOffersInGame [offerBtn] .enabled = false;
        }
      }
    }
  }

  /// <summary>
  /// countOfOffer is the offer button currently shown; Offercounter counts purchased offers skipped
  /// in a row.
  /// </summary>
  bool stopOffer = true;
  int countOfOffer = 0;
  int Offercounter = 0;

  /// <summary>
  /// Hides the current offer, advances with wraparound, and skips purchased bundles by calling
  /// itself. With three buttons and bundles 0 and 1 bought, starting from 2 it skips 0 and 1 and
  /// shows 2 again. Three purchased in a row stops the rotation and hides every offer button.
  /// </summary>
  void ChangeOffer ()
  {
    BtnsOffersInGame [countOfOffer] .enabled = false;

    countOfOffer += 1;

    if (countOfOffer >= BtnsOffersInGame .Length)
      countOfOffer = 0;

    if (TGTools .Billing .IsPurchased(OfferBundles [countOfOffer]))
    {
      Offercounter += 1;

      if (Offercounter > 2)
      {
        stopOffer = false;

        for (int offerBtn = 0; offerBtn < BtnsOffersInGame .Length; offerBtn++)
        {
          BtnsOffersInGame [offerBtn] .enabled = false;
        }
      }

      if (stopOffer)
        ChangeOffer();
    }
    else
    {
      Offercounter = 0;
      BtnsOffersInGame [countOfOffer] .enabled = true;
    }
  }

  #endregion
}
