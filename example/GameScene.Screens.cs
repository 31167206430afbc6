// The scene: the screens. The minimap and the full map (MinimapManager) with the GPS route over a grid of road
// waypoints (PFWaypoint, PFPathFinder), the map pin and icon tips; the store (Menu with the gun, vehicle and pack
// pages, the gun-store trigger, a coin car, airplane, helicopter and gun, coin refills); the ammo screen
// (BuyAmmoScreen); the options screen (PanelOptions); the first-run tutorial.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using static Designer;

public static partial class GameScene
{
    /// <summary>
    /// Assigned in BuildMap before MapLegend runs, since every legend entry stores it.
    /// </summary>
    public static MinimapManager Map;

    // The road grid of the map: waypoints every 100 units from 0 to 300 on x and z; the road between (100, 0) and
    // (200, 0) is closed.
    const float MapRoadStep = 100f;
    /// <summary>
    /// 4 roads each way gives a 4×4 grid of 16 waypoints at 0, 100, 200 and 300.
    /// </summary>
    const int MapRoads = 4;
    /// <summary>
    /// Used twice: for the store trigger in the world and, as (x, z) = (0, 10), for its icon's
    /// position on the map.
    /// </summary>
    static readonly Vector3 GunStorePosition = new Vector3(0f, Ground, 10f);

    static partial void BuildScreens()
    {
        // The parent of InGame; the minimap, the store menu, the coin panel and the tutorial go
        // under it, beside the HUD rather than inside it.
        GameObject scaler = InGame.transform.parent.gameObject;
        GTA2GameManager gm = Manager.GetComponent<GTA2GameManager>();
        // MinimapGooglePoint reads the reference resolution from the canvas root.
        Canvas.Add<CanvasScaler>().referenceResolution = new Vector2(Screen.width, Screen.height);

        // The map world comes first so its waypoints exist before the screens.
        BuildMapWorld();
        BuildMap(scaler, gm);
        BuildStore(scaler);
        BuildAmmoScreen();
        BuildOptions(gm);
        BuildTutorial(scaler);
        // Collected last, with true to include inactive objects, so every TGMenuItemButton that
        // BuildStore made is in the list.
        Hud.tgMenuItem = Canvas.GetComponentsInChildren<TGMenuItemButton>(true);
    }

    // ---- the map ----

    // The map's bounds (MinimapHelper: the map is 2000 by 2000 units, one map unit a metre) and its road waypoints.
    static void BuildMapWorld()
    {
        GameObject bounds = Obj("MapBounds", null, new Vector3(0f, Ground, 0f), typeof(MinimapHelper));
        MinimapHelper helper = bounds.GetComponent<MinimapHelper>();
        // The four edge points at ±1000 on x and z span the 2000-by-2000 map; "Leste" is at −1000
        // x and "Oeste" at +1000.
        helper.leste = bounds.Child("Leste").At(-1000f, 0f, 0f).transform;
        helper.oeste = bounds.Child("Oeste").At(1000f, 0f, 0f).transform;
        helper.norte = bounds.Child("Norte").At(0f, 0f, 1000f).transform;
        helper.sul = bounds.Child("Sul").At(0f, 0f, -1000f).transform;
        // roads[x, z] sits at (x·100, 0, z·100) from the bounds, e.g. "Waypoint 2_3" at (200, 0,
        // 300).
        PFWaypoint[,] roads = new PFWaypoint[MapRoads, MapRoads];
        for (int x = 0; x < MapRoads; x++)
            for (int z = 0; z < MapRoads; z++)
                roads[x, z] = bounds.Child("Waypoint " + x + "_" + z, typeof(PFWaypoint)).At(x * MapRoadStep, 0f, z * MapRoadStep).GetComponent<PFWaypoint>();
        for (int x = 0; x < MapRoads; x++)
            for (int z = 0; z < MapRoads; z++)
            {
                PFWaypoint w = roads[x, z];
                // next/back link neighbours along z and right/left along x; on the grid's edges
                // the missing side stays null, so roads[0, 3] has neither next nor left.
                if (z + 1 < MapRoads) w.next = roads[x, z + 1];
                if (z > 0) w.back = roads[x, z - 1];
                if (x + 1 < MapRoads) w.right = roads[x + 1, z];
                if (x > 0) w.left = roads[x - 1, z];
            }
        // Both directions are cut, so a route from (100, 0) to (200, 0) has to go round through
        // the z = 100 row.
        roads[1, 0].right = null;
        roads[2, 0].left = null;
        // Added only after every link is set.
        bounds.AddComponent<PFPathFinder>();
    }

    static void BuildMap(GameObject scaler, GTA2GameManager gm)
    {
        // The minimap on the HUD (MinimapPlay): a tap opens the full map.
        GameObject frame = InGame.Child("MinimapFrame", typeof(Image), typeof(Button), typeof(MinimapPlay));
        GameObject minimap = scaler.Child("Minimap", typeof(MinimapManager));
        Map = minimap.GetComponent<MinimapManager>();
        // The same toggle as the full map's close button, so one tap opens and the next closes.
        frame.GetComponent<Button>().onClick.AddListener(Map.updateMinimapState);
        GameObject mapRaw = frame.Child("MapRaw", typeof(Image), typeof(MinimapMapRaw));
        RectTransform raw = (RectTransform)mapRaw.transform;
        // 2000 by 2000 matches the world's 2000 units at one unit a metre, so a world (x, z) is
        // used directly as an anchored position, as the gun-store icon does.
        raw.sizeDelta = new Vector2(2000f, 2000f);
        MinimapPlay play = frame.GetComponent<MinimapPlay>();
        play.mapRaw = raw;
        play.myRect = (RectTransform)frame.transform;

        // The GPS route: one image per segment, drawn under the icons.
        GameObject route = mapRaw.Child("GPSRoute", typeof(MinimapPathCalculator));
        // A fixed set of 30 segment images for the route.
        RectTransform[] segments = new RectTransform[30];
        // The cast needs the child to carry a RectTransform; a plain Transform would throw
        // InvalidCastException.
        for (int i = 0; i < segments.Length; i++) segments[i] = (RectTransform)route.Child("Segment" + i, typeof(Image)).transform;
        route.GetComponent<MinimapPathCalculator>().lstImagens = segments;

        // The map pin: drag it on the full map to route there.
        GameObject pin = mapRaw.Child("GooglePoint", typeof(Image), typeof(MinimapItemOnMap), typeof(MinimapGooglePoint));
        MinimapGooglePoint google = pin.GetComponent<MinimapGooglePoint>();
        google.myRect = (RectTransform)pin.transform;
        google.minimapManager = Map;
        // MapIcon reads the Image already added by Child; the sprite can be set afterwards.
        MapIcon(pin, MinimapItem.MinimapItemType.GooglePoint, "GPS", "Drag the pin to set a route");
        pin.GetComponent<Image>().sprite = Asset<Sprite>("GooglePoint");
        // Pointer down and up on the pin are forwarded to MinimapGooglePoint, which handles the
        // drag between them.
        MapTrigger(pin, EventTriggerType.PointerDown, google.onPointDown);
        MapTrigger(pin, EventTriggerType.PointerUp, google.onPointUp);

        // An icon placed on the map by the designer: the gun store, with its tip.
        GameObject store = mapRaw.Child("GunStoreIcon", typeof(Image), typeof(MinimapItemOnMap));
        ((RectTransform)store.transform).anchoredPosition = new Vector2(GunStorePosition.x, GunStorePosition.z);
        store.GetComponent<Image>().sprite = Asset<Sprite>("GunStore");
        // The store icon's pointer-down calls its own OnPointerDownDelegate.
        MinimapItemOnMap storeIcon = MapIcon(store, MinimapItem.MinimapItemType.GunStore, "Gun Store", "Guns, cars and refills");
        MapTrigger(store, EventTriggerType.PointerDown, storeIcon.OnPointerDownDelegate);

        // The full map (MinimapPause): the map scrolls in its content, with the legend, the tip, a close button and the
        // side mission's cancel button. It is hidden when the minimap starts.
        GameObject screen = minimap.Child("MapScreen", typeof(Image), typeof(MinimapPause));
        // The scrolling content has a 1280 by 720 size.
        RectTransform content = (RectTransform)screen.Child("MapContent").transform;
        content.sizeDelta = new Vector2(1280f, 720f);
        GameObject legend = screen.Child("Legend");
        // Only the player entry gets an icon prefab; GPS and Gun Store pass null because their
        // icons are placed by hand above.
        MapLegend(legend, MinimapItem.MinimapItemType.Player, "You", MapIconPrefab("PlayerIcon", MinimapItem.MinimapItemType.Player));
        MapLegend(legend, MinimapItem.MinimapItemType.GooglePoint, "GPS", null);
        MapLegend(legend, MinimapItem.MinimapItemType.GunStore, "Gun Store", null);
        GameObject tip = screen.Child("MapTip", typeof(Image), typeof(MinimapPainelTip));
        MinimapPainelTip painel = tip.GetComponent<MinimapPainelTip>();
        painel.myRect = (RectTransform)tip.transform;
        painel.myRect.sizeDelta = new Vector2(400f, 150f);
        painel.txtTitle = ScreenText(tip, "TipTitle", "");
        painel.txtDescription = ScreenText(tip, "TipDescription", "");
        // Closing calls the same updateMinimapState as the minimap tap.
        ScreenButton(screen, "CloseMapButton", "Close", Map.updateMinimapState);
        // CanvasController shows the cancel button while a side mission runs; CancelMission closes the map as it drops it.
        GameObject cancel = Hud.cancelMissionButton;
        // SetParent with false keeps the button's local position, rotation and scale instead of
        // its world ones.
        cancel.transform.SetParent(screen.transform, false);
        cancel.AddComponent<Image>();
        cancel.AddComponent<Button>().onClick.AddListener(Hud.CancelMission);
        ScreenText(cancel, "Label", "Cancel mission");

        // The manager is wired only after the minimap, the full map, the legend and the tip all
        // exist.
        Map.mapRaw = raw;
        Map.mapContent = content;
        Map.painelItens = legend.transform;
        Map.minimapPlay = play;
        Map.minimapPause = screen.GetComponent<MinimapPause>();
        Map.painelTip = painel;
        Map.minimapMapRaw = mapRaw.GetComponent<MinimapMapRaw>();
        // The HUD is listed for play mode and the full map for pause mode.
        Map.lstActiveInGame = new[] { InGame };
        Map.lstActiveInPause = new[] { screen };
        gm.minimapManager = Map;
    }

    /// <summary>
    /// Wraps a map icon; myImage is only found if the Image is already on the object, as every
    /// caller ensures.
    /// </summary>
    static MinimapItemOnMap MapIcon(GameObject go, MinimapItem.MinimapItemType type, string title, string description)
    {
        MinimapItemOnMap icon = go.Add<MinimapItemOnMap>();
        icon.type = type;
        icon.myRect = (RectTransform)go.transform;
        icon.myImage = go.GetComponent<Image>();
        icon.tittle = title;
        icon.description = description;
        return icon;
    }

    static GameObject MapIconPrefab(string name, MinimapItem.MinimapItemType type)
    {
        // The icon takes its name as its title, with an empty description, before MakePrefab turns
        // it into a prefab.
        GameObject go = Ui(name, null, typeof(Image));
        MapIcon(go, type, name, "");
        return Engine.MakePrefab(go);
    }

    // A legend entry of the full map: its icon and name, and the prefab of its icons on the map.
    static void MapLegend(GameObject legend, MinimapItem.MinimapItemType type, string label, GameObject prefab)
    {
        // Names come from the enum: the child "LegendGunStore" and the sprite asset "GunStore",
        // the same sprite as the store icon.
        MinimapItem item = legend.Child("Legend" + type, typeof(MinimapItem)).GetComponent<MinimapItem>();
        item.itemType = type;
        item.itemPrefab = prefab;
        item.minimapManager = Map;
        item.imageIcon = item.gameObject.Child("Icon", typeof(Image)).GetComponent<Image>();
        item.imageIcon.sprite = Asset<Sprite>(type.ToString());
        item.textoItem = ScreenText(item.gameObject, "Name", label);
    }

    static void MapTrigger(GameObject go, EventTriggerType type, UnityAction call)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
        // The event data is dropped; call runs with no arguments.
        entry.callback.AddListener(data => call());
        go.Add<EventTrigger>().triggers.Add(entry);
    }

    // ---- the store ----

    static void BuildStore(GameObject scaler)
    {
        // Both store points are far from the city at z = −1500, 20 apart on x.
        Hud.VehicleStorePoint = Obj("VehicleStorePoint", null, new Vector3(0f, Ground, -1500f)).transform;
        Hud.GunStorePoint = Obj("GunStorePoint", null, new Vector3(20f, Ground, -1500f)).transform;

        // The gun store in the city: walking in offers the store.
        GameObject trigger = Obj("GunStore", null, GunStorePosition, typeof(BoxCollider), typeof(GunStoreTrigger));
        // A 4×4×3 trigger whose center at 1.5 puts its bottom on the ground.
        BoxCollider box = trigger.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4f, 3f, 4f);
        box.center = new Vector3(0f, 1.5f, 0f);
        ScreenText(Hud.BoxOpenStore, "StoreOffer", "Gun Store");
        // Enter first switches the store to the gun page, then opens it; in the other order the
        // store would open on its previous page.
        ScreenButton(Hud.BoxOpenStore, "OpenStoreButton", "Enter", () => { Hud.ChangeStoreMode((int)CanvasController.OpenedStore.GunStore); Hud.OpenCloseStore(); });
        // The HUD button toggles the store without changing its page.
        ScreenButton(InGame, "StoreButton", "Store", Hud.OpenCloseStore);

        // The store's menu replaces the HUD while it is open.
        GameObject menu = Hud.Menu;
        menu.transform.SetParent(scaler.transform, false);
        // The three pages live under the menu, so they share its visibility.
        foreach (GameObject page in new[] { Hud.GunStore, Hud.VehicleStore, Hud.PackScreen }) page.transform.SetParent(menu.transform, false);
        StorePageButton(menu, Hud.GoToGunStore, "GoToGunStore", "Guns", CanvasController.OpenedStore.GunStore);
        StorePageButton(menu, Hud.GoToVehicleStore, "GoToVehicleStore", "Vehicles", CanvasController.OpenedStore.VehicleStore);
        StorePageButton(menu, Hud.GoToPackStore, "GoToPackStore", "Packs", CanvasController.OpenedStore.PackStore);
        ScreenButton(menu, "CloseStoreButton", "Close", Hud.OpenCloseStore);

        // true gives a coin price filled by FillInappPrice; false gives an empty Price text.
        StoreItem(Hud.GunStore, "gunshotgun", "Shotgun", true);
        StoreItem(Hud.GunStore, "gunminigun", "Minigun", false);
        StoreRefill(Hud.GunStore, "refillgrenade", "Grenades x3");
        StoreRefill(Hud.GunStore, "refillhealth", "Health");
        StoreItem(Hud.VehicleStore, "musclecar", "Muscle Car", true);
        StoreItem(Hud.VehicleStore, "airplane", "Airplane", true);
        StoreItem(Hud.VehicleStore, "helicopter", "Helicopter", true);
        ScreenText(Hud.PackScreen, "PackTitle", "Packs");
        StoreItem(Hud.PackScreen, "unlimitedammo", "Unlimited Ammo", false);

        // Too few coins for a refill: the coin packs (real money).
        GameObject coins = Hud.PanelCoinPack;
        coins.transform.SetParent(scaler.transform, false);
        coins.AddComponent<Image>();
        coins.AddComponent<ClosePanelInOnItemPurchased>();
        ScreenText(coins, "CoinPackText", "Not enough coins");
        // Closing just deactivates the coin panel.
        ScreenButton(coins, "CloseCoinPackButton", "Close", () => coins.SetActive(false));

        // Previews are named by bundle, so they register as "MenuGuns/gunshotgun" and
        // "MenuGuns/gunminigun".
        foreach (GameObject gun in new[] { StoreGunPreview("gunshotgun"), StoreGunPreview("gunminigun") }) Resources.Register("MenuGuns/" + gun.name, gun);
        Resources.Register("PlayableVehicles/musclecar", PlayableCar("musclecar"));
    }

    static void StorePageButton(GameObject menu, Image image, string name, string label, CanvasController.OpenedStore page)
    {
        image.transform.SetParent(menu.transform, false);
        image.name = name;
        ScreenText(image.gameObject, "Label", label);
        Button b = image.gameObject.Add<Button>();
        // UnityEvent listeners run in the order added: set the page, call ChangeStoreFunc(true),
        // then toggle the store.
        b.onClick.AddListener(() => Hud.ChangeStoreMode((int)page));
        b.onClick.AddListener(() => Hud.ChangeStoreFunc(true));
        b.onClick.AddListener(Hud.OpenCloseStore);
    }

    // A store card: the item (a tap previews it) with its price, and its buy button.
    static void StoreItem(GameObject page, string bundle, string label, bool coinPrice)
    {
        GameObject card = page.Child(bundle + "Card");
        GameObject item = card.Child(bundle, typeof(Image), typeof(Button), typeof(TGMenuItemButton));
        TGMenuItemButton tg = item.GetComponent<TGMenuItemButton>();
        tg.itemName = bundle;
        item.GetComponent<Button>().onClick.AddListener(tg.OnClick);
        ScreenText(item, "Name", label);
        if (coinPrice)
        {
            // The coin price is looked up by bundle and written into the CoinPrice text.
            FillInappPrice price = item.AddComponent<FillInappPrice>();
            price.Bundle = bundle;
            price.IsCurrency = true;
            price.textTMpro = ScreenText(item, "CoinPrice", "");
        }
        else item.Child("Price", typeof(Text));
        GameObject buy = card.Child(bundle + "Buy", typeof(Image), typeof(Button), typeof(TGMenuBuyButton));
        buy.GetComponent<TGMenuBuyButton>().bundle = bundle;
        // Buying runs TGMenuBuyButton.OnClick for this card's bundle.
        buy.GetComponent<Button>().onClick.AddListener(buy.GetComponent<TGMenuBuyButton>().OnClick);
        ScreenText(buy, "Label", "Buy");
    }

    static void StoreRefill(GameObject page, string bundle, string label)
    {
        // The lambda captures this call's bundle, so each refill button buys its own item.
        Button b = ScreenButton(page, bundle, label, () => Hud.StartCoinPurchase(bundle));
        FillInappPrice price = b.gameObject.AddComponent<FillInappPrice>();
        price.Bundle = bundle;
        price.IsCurrency = true;
        price.textTMpro = ScreenText(b.gameObject, "CoinPrice", "");
    }

    static GameObject StoreGunPreview(string bundle)
    {
        GameObject gun = Obj(bundle, null, null, typeof(VehicleCameraConfig));
        // The menu camera views the gun from 0.3 up and 1.5 away.
        gun.GetComponent<VehicleCameraConfig>().MenuCamHeight = 0.3f;
        gun.GetComponent<VehicleCameraConfig>().MenuCamDistance = 1.5f;
        return gun;
    }

    // ---- the ammo screen ----

    static void BuildAmmoScreen()
    {
        GameObject screen = Hud.ReloadScreen;
        screen.AddComponent<Image>();
        BuyAmmoScreen ammo = screen.AddComponent<BuyAmmoScreen>();
        // The in-app bundle is the same "unlimitedammo" item sold on the pack page.
        ammo.InappBundle = "unlimitedammo";
        ammo.ConsumableInappName = "ammorefill";
        ScreenText(screen, "AmmoTitle", "Ammo");
        ammo.PlayerMoney = ScreenText(screen, "PlayerMoney", "");
        // A null label skips the Label text; the button's Price child shows the virtual price.
        ammo.VirtualPrice = ScreenButton(screen, "PayAmmoButton", null, ammo.BuyWithVirtualMoney).gameObject.Child("Price", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ScreenButton(screen, "VideoAmmoButton", "Watch a video", ammo.WatchVideo);
        ammo.InappPrice = ScreenButton(screen, "UnlimitedAmmoButton", "Unlimited ammo", ammo.BuyInapp).gameObject.Child("Price", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ScreenButton(screen, "CloseAmmoButton", "Close", Hud.OpenReloadStore);
        // Off() returns the object, so it is stored hidden until BuyAmmoScreen shows it.
        ammo.RefilledAmmoBox = screen.Child("RefilledAmmoBox").Off();
        ScreenText(ammo.RefilledAmmoBox, "RefilledText", "Ammo refilled");
        ammo.InfiniteAmmoBox = screen.Child("InfiniteAmmoBox").Off();
        ScreenText(ammo.InfiniteAmmoBox, "InfiniteText", "Unlimited ammo!");
        ammo.InsuficientVirtualMoney = screen.Child("InsufficientMoney").Off();
        ScreenText(ammo.InsuficientVirtualMoney, "InsufficientText", "Not enough money");
        ammo.ReloadButton = Hud.ReloadBtn;
    }

    // ---- the options ----

    static void BuildOptions(GTA2GameManager gm)
    {
        GameObject screen = Hud.OptionsScreen;
        screen.AddComponent<Image>();
        PanelOptions panel = screen.AddComponent<PanelOptions>();
        ScreenText(screen, "OptionsTitle", "Options");
        ToggleGroup group = screen.Child("Quality", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
        // One toggle for each entry in QualitySettings.names.
        panel.quality = new Toggle[QualitySettings.names.Length];
        for (int i = 0; i < panel.quality.Length; i++)
        {
            // A copy per iteration; capturing i itself would give every lambda the single shared
            // loop variable, which ends at names.Length.
            int level = i;
            Toggle t = group.gameObject.Child("Quality" + QualitySettings.names[i], typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
            ScreenText(t.gameObject, "Label", QualitySettings.names[i]);
            t.group = group;
            t.onValueChanged.AddListener(on => panel.ChangeQuality(level));
            // The camera's far distance is adjusted after each quality change.
            t.onValueChanged.AddListener(on => gm.AdjustCameraFarByQuality(false));
            panel.quality[i] = t;
        }
        // The control: 0 buttons, 1 tilt.
        Slider control = Hud.AcelerometerSlider;
        control.transform.SetParent(screen.transform, false);
        control.name = "ControlSlider";
        control.gameObject.Add<Image>();
        // With maxValue 1 the slider spans 0 (buttons) to 1 (tilt).
        control.maxValue = 1f;
        control.onValueChanged.AddListener(v => gm.ChangeControl());
        ScreenText(control.gameObject, "Label", "Buttons / Tilt");
        ScreenButton(screen, "RestorePurchasesButton", "Restore purchases", panel.RestorePurchase);
        ScreenButton(screen, "LeaveGameButton", "Leave", panel.LeaveGame);
        ScreenButton(screen, "CloseOptionsButton", "Close", Hud.OpenCloseOptions);
        // The HUD button and the screen's close button both toggle the same options screen.
        ScreenButton(InGame, "OptionsButton", "Options", Hud.OpenCloseOptions);
    }

    // ---- the tutorial ----

    static void BuildTutorial(GameObject scaler)
    {
        GameObject root = scaler.Child("Tutorial", typeof(Tutorial));
        Tutorial tutorial = root.GetComponent<Tutorial>();
        tutorial.ArrowAndMessage = root.Child("ArrowAndMessage");
        ScreenText(tutorial.ArrowAndMessage, "MapHint", "Tap the map to see where to go");
        // The box and each text start hidden; a tap on the box calls TextPressed.
        GameObject box = root.Child("Box", typeof(Image), typeof(Button)).Off();
        box.GetComponent<Button>().onClick.AddListener(tutorial.TextPressed);
        tutorial.Box = box;
        tutorial.TextMap1 = ScreenText(box, "TextMap1", "This is the city map").gameObject.Off();
        tutorial.textObjective = ScreenText(box, "TextObjective", "Your objective is marked with a route").gameObject.Off();
        tutorial.TextMap2 = ScreenText(box, "TextMap2", "Drag the pin to go anywhere").gameObject.Off();
        tutorial.ArrowStore = ScreenText(root, "ArrowStore", "Open the store").gameObject.Off();
        // The store panel starts hidden too and also advances with TextPressed.
        GameObject panel = root.Child("StorePanel", typeof(Image), typeof(Button)).Off();
        panel.GetComponent<Button>().onClick.AddListener(tutorial.TextPressed);
        tutorial.StorePanel = panel;
        tutorial.StoreText = ScreenText(panel, "StoreText", "Buy guns and cars here").gameObject;
    }

    // ---- plain UI pieces ----

    static TextMeshProUGUI ScreenText(GameObject parent, string name, string text)
    {
        // Creates a new TextMeshProUGUI child on each call; it does not reuse an existing one.
        TextMeshProUGUI t = parent.Child(name, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Button ScreenButton(GameObject parent, string name, string label, UnityAction onClick)
    {
        Button b = parent.Child(name, typeof(Image), typeof(Button)).GetComponent<Button>();
        // A null label leaves the button without a Label child.
        if (label != null) ScreenText(b.gameObject, "Label", label);
        b.onClick.AddListener(onClick);
        return b;
    }
}
