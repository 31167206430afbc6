using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

/// <summary>
/// Runs the minimap. Start gathers the legend items, places icons for the player and for every
/// MinimapGameItem, then enters in-game mode. updateMinimapState switches between the small in-game
/// map and the full pause map: it moves the shared map image, toggles object lists, pauses the game
/// and records the map among the open objects. Legend clicks come in through changeVisibility, and
/// route requests go to the path calculator.
/// </summary>
public class MinimapManager : MonoBehaviour {
    public int state;
    public static int MINIMAP_ON_PLAY = 1;
    /// <summary>
    /// Left unassigned, this is 0, which differs from MINIMAP_ON_PLAY's 1.
    /// </summary>
    public static int MINIMAP_ON_PAUSE ;
    public RectTransform mapRaw;
    public RectTransform mapContent;
    public Transform painelItens;
    public MinimapPlay minimapPlay;
    public MinimapPause minimapPause;
    public MinimapPainelTip painelTip;
    private MinimapItem[] lstItens;
    public MinimapMapRaw minimapMapRaw;
    public GameObject[] lstActiveInGame;
    public GameObject[] lstActiveInPause;
    private MinimapHelper minimapHelper;
    private bool isPaused;

    public MinimapPathCalculator pathCalculator;

    private Transform playerTransform;
    public delegate void MapOpened();
    /// <summary>
    /// Raised each time the map opens in pause mode; null while nothing is subscribed.
    /// </summary>
    public static MapOpened MapOpenedAction; 

    // Use this for initialization
    void Start () {
        minimapMapRaw = mapRaw.GetComponent<MinimapMapRaw>();
        minimapHelper = FindObjectOfType<MinimapHelper>();
        pathCalculator = GameObject.FindObjectOfType<MinimapPathCalculator>();

        
        playerTransform = GTA2GameManager.instance.MainCameraTransform;

        if (lstItens==null) { 
      lstItens= painelItens.GetComponentsInChildren<MinimapItem>();
        }
        // Every legend item except Player starts hidden, with GooglePoint switched back on.
        // addItemOnMinimap later makes each type that gets an icon visible.
        for (int i =0; i<lstItens.Length; i++)
        {
            if (lstItens[i].itemType!= MinimapItem.MinimapItemType.Player)
            {
                lstItens[i].setVisible(false);
            }

            if (lstItens[i].itemType == MinimapItem.MinimapItemType.GooglePoint)
            {
                lstItens[i].setVisible(true);
            }

        }

        // Icons already placed under the map are registered alongside the spawned ones.
        MinimapItemOnMap[] itemsOnMap = minimapMapRaw.GetComponentsInChildren<MinimapItemOnMap>();
        for (int i =0; i< itemsOnMap.Length; i++)
        {
            itemsOnMap[i].minimapManager = this;
            minimapMapRaw.getListItens().Add(itemsOnMap[i]);

        }

        addItemOnMinimap(MinimapItem.MinimapItemType.Player, new Vector2(0, 0), playerTransform);
        MinimapGameItem[] gameItens = GameObject.FindObjectsOfType<MinimapGameItem>();
        for (int i=0; i< gameItens.Length; i++)
        {
            // Turns world x (offset by the bounds origin) and z into a fraction of the map size,
            // doubled to match positionObjectOnMap's half-size scale. For a map 1000 wide and an
            // object 250 past the origin: 0.25, then 0.5, then 250 units.
            Vector2 lastPosition = new Vector2((gameItens[i].transform.position.x - minimapHelper.rectBounds.x)/ mapRaw.sizeDelta.x, gameItens[i].transform.position.z / mapRaw.sizeDelta.y);
            lastPosition *= 2f;
            addItemOnMinimap(gameItens[i].itemType, lastPosition, gameItens[i].transform);
        }


        // getPlayer caches its first result, so its first call must come after the player icon is
        // added above.
        minimapMapRaw.getPlayer()[0].transform.SetAsLastSibling();
        // isPaused names the mode the next call enters: false makes this first call set up the
        // in-game map.
        isPaused = false;
        updateMinimapState();

    }
	

    public void updateMinimapState()
    {
        updateActives();

        if (isPaused)
        {
            GTA2GameManager.instance.ChangeCusorState(false);

            state = MINIMAP_ON_PAUSE;
            startMinimapPause();

              TGTools.PauseGame(true);
            // Time runs at 1% while paused; icon and tip animations use unscaled time and keep
            // full speed.
            Time.timeScale = 0.01f;
            GTA2GameManager.instance.OpenedObjects.Add((int)GTA2GameManager.OpenableObjects.Map);

            if (MapOpenedAction != null)
            {
                MapOpenedAction();
            }
        }
        else
        {
            GTA2GameManager.instance.ChangeCusorState(true);

            state = MINIMAP_ON_PLAY;
            startMinimapInGame();

            TGTools.PauseGame(false);

            GTA2GameManager.instance.OpenedObjects.Remove((int)GTA2GameManager.OpenableObjects.Map);
        }
        // The flip comes last, so updateActives and the branch above both act on the value before
        // it.
        isPaused = !isPaused;
    }


    void updateActives()
    {
        for (int i=0; i<lstActiveInGame.Length; i++)
        {
            lstActiveInGame[i].SetActive(!isPaused);
        }
        for (int i = 0; i < lstActiveInPause.Length; i++)
        {
            lstActiveInPause[i].SetActive(isPaused);
        }
    }


    public void startMinimapInGame()
    {
        // The same map image is moved under the in-game holder, keeping its world position, and
        // tilted 50 degrees on x.
        mapRaw.transform.SetParent(minimapPlay.transform, true);
        mapRaw.transform.localEulerAngles = new Vector3(50f, 0f, 0f);
        minimapPlay.minimapHelper = minimapHelper;
        minimapPlay.minimapMapRaw = minimapMapRaw;
        List<MinimapItemOnMap> playerAsList = minimapMapRaw.getPlayer();

        // Assigned only once, from the cached player list, which must hold at least one icon.
        if (minimapPlay.playerOnMinimap == null)
        {
            minimapPlay.playerOnMinimap = playerAsList[0].GetComponent<RectTransform>();
        }

        if (pathCalculator == null) {
            pathCalculator = GameObject.FindObjectOfType<MinimapPathCalculator>();
        }

        minimapPlay.minimapManager = this;
        minimapPlay.init();

    }

    public void startMinimapPause()
    {

        // Centred pivot and zero position lay the map flat in the middle of the pause content. The
        // player icon takes the player's yaw, and the other icons are unrotated.
        mapRaw.pivot = new Vector2(0.5f, 0.5f);

        mapRaw.transform.SetParent(mapContent.transform, true);


        mapRaw.transform.localEulerAngles = new Vector3(0, 0, 0f);
        mapRaw.anchoredPosition = Vector2.zero;
        List<MinimapItemOnMap> items = minimapMapRaw.getListItens();
        for (int i=0; i< items.Count; i++)
        {
            if (items[i].type == MinimapItem.MinimapItemType.Player)
            {
                items[i].myRect.localEulerAngles = new Vector3(0f, 0f, ThirdPersonPlayerController.PlayerTransform.eulerAngles.y);
            }
            else
            {
                items[i].myRect.localEulerAngles = Vector3.zero;
            }
            
        }
        minimapPause.mapRaw = mapRaw;
        minimapPause.mapContent = mapContent;
        minimapPause.minimapMapRaw = minimapMapRaw;

        if (pathCalculator == null)
        {
            pathCalculator = GameObject.FindObjectOfType<MinimapPathCalculator>();
        }
        minimapPause.init();
        
        pathCalculator.calcularPath(true);
    }


    public void addItemOnMinimap(MinimapItem.MinimapItemType itemType, Vector2 position, Transform transformReferencia)
    {
        
        if (lstItens == null)
        {
            lstItens = painelItens.GetComponentsInChildren<MinimapItem>();
        }
        // Only the first legend item of the matching type is used; if none matches, nothing is
        // spawned.
        for (int i = 0; i < lstItens.Length; i++)
        {
            if (lstItens[i].itemType == itemType)
            {
                GameObject objeto = GameObject.Instantiate(lstItens[i].itemPrefab);
                objeto.transform.SetParent(mapRaw.transform, true);
                objeto.transform.localScale = new Vector3(1f, 1f, 1f);
                MinimapItemOnMap mapItem = objeto.GetComponent<MinimapItemOnMap>();
                mapItem.transformReferencia = transformReferencia;
                mapItem.minimapManager = this;
                RectTransform rect = objeto.GetComponent<RectTransform>();
                Image image = objeto.GetComponent<Image>();
                image.sprite = lstItens[i].imageIcon.sprite;
                positionObjectOnMap(rect, position);

                minimapMapRaw.getListItens().Add(mapItem);
                lstItens[i].setVisible(true);
                break;
            }
        }
    }


    public void changeVisibility(MinimapItem.MinimapItemType typeItem,MinimapItem buttonClicked, bool isVisible)
    {
        List<MinimapItemOnMap> listMap = minimapMapRaw.getItem(typeItem);

        // Both the Image and its GameObject are toggled; with an empty list the button colours
        // still update below.
        for (int i =0; i<listMap.Count; i++)
        {
            listMap[i].myImage.enabled = isVisible; 
            buttonClicked.iAmVisible = isVisible;
            listMap[i].myImage.gameObject.SetActive(isVisible);
        }


        Color color =  buttonClicked.imageIcon.color;
        Color colorText = buttonClicked.textoItem.color;

        if (isVisible)
        {
            color.a = 1f;
            colorText = Color.white;
            
            
        }
        else
        {
            color.a = 0.3f;
            colorText = Color.gray;
        }
        buttonClicked.imageIcon.color = color; ;
        buttonClicked.textoItem.color = colorText;

    }
    
    public void positionObjectOnMap(RectTransform rect, Vector2 position)
    {
        // Position is in half-size units from the anchor: (1, -0.5) on an 800x600 map lands at
        // (400, -150).
        rect.anchoredPosition = new Vector2(position.x * (mapRaw.sizeDelta.x / 2), position.y * (mapRaw.sizeDelta.y / 2));
    }

    public void newRoute()
    {
        pathCalculator.calcularPath(true);
    }


    public void newRouteObjective(Vector3 destination, bool pathDriving)
    {
        // The map size goes along so the point can be placed, then the route is recalculated with
        // pathDriving passed through.
        pathCalculator.setGooglePoint(destination, mapRaw.sizeDelta);
        pathCalculator.calcularPath(pathDriving);
    }
}
