using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// One icon on the map canvas, linked to the scene transform it stands for. Pressing it while the
/// map is paused grows it to three times its size and shows its tittle and description in the tip
/// panel. Update then shrinks it back to scale 1.
/// </summary>
public class MinimapItemOnMap : MonoBehaviour {
    public MinimapItem.MinimapItemType type;
    public RectTransform myRect;
    public Image myImage;
    public Transform transformReferencia;
    public MinimapManager minimapManager;
    public string tittle;
    public string description;
    private bool scaleDown=true;
    private Vector3 desloc = Vector3.zero;
    // Use this for initialization
    void Start () {
		
	}

    public void OnPointerDownDelegate()
    {
        if (minimapManager.state == MinimapManager.MINIMAP_ON_PAUSE)
        {
            myRect.localScale = new Vector3(3f, 3f, 3f);
            scaleDown = true;
            minimapManager.painelTip.setText(tittle, description);
        }
    }

    public void OnPointerUpDelegate()
    {

    }


    private void Update()
    {
        if (scaleDown)
        {
            desloc = myRect.localScale;
            // Shrinks by 2 units per unscaled second, so a 3x icon is back to 1 in about one
            // second even while time is slowed.
            desloc.x -= 0.02f * Time.unscaledDeltaTime *100;
            desloc.y -= 0.02f * Time.unscaledDeltaTime *100;
            desloc.z -= 0.02f * Time.unscaledDeltaTime *100;

            if (desloc.x < 1f)
            {
                desloc.x = 1;
                desloc.y = 1;
                desloc.z = 1;
                scaleDown = false;
            }
            myRect.localScale = desloc;
        }
    }
}
