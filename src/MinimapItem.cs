using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A toggle for one icon type. Clicking flips iAmVisible and passes it to the manager, which shows
/// or hides every map icon of itemType and dims or restores this button.
/// </summary>
public class MinimapItem : MonoBehaviour {
    public enum MinimapItemType
    {
        Player, SafeHouse, Telefone, MissionObjective, Carrier, Bank, Airport, Garage,
        GooglePoint, GunStore, Helipad
    }

    public GameObject itemPrefab;
    public MinimapItemType itemType;
    public Image imageIcon;
    public TextMeshProUGUI textoItem;
    public MinimapManager minimapManager;
    public bool iAmVisible = true;


    public void onClick()
    {
        iAmVisible = !iAmVisible;
        minimapManager.changeVisibility(itemType, this, iAmVisible);
    }


    public void setVisible(bool visibility)
    {
        iAmVisible = visibility;
        minimapManager.changeVisibility(itemType, this, iAmVisible);
    }
}
