/*
 * Lets the player drag a point across the paused map and remembers where it was dropped. Start
 * restores the anchored position from PlayerPrefs and works out the screen-to-canvas scale.
 * onPointDown and onPointUp act only while the map is paused; they start and end a drag, and
 * Update moves the point by each frame's pointer movement.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimapGooglePoint : MonoBehaviour {

    public RectTransform myRect;
    private CanvasScaler scaleUI;
    private Vector2 multiScreen = Vector2.zero;
    private Vector2 firstPosition = Vector2.zero;
    public MinimapManager minimapManager;
    private bool startDrag;
    private float time;
    private Vector2 dragPos = Vector2.zero;

    private void Start()
    {
        scaleUI = transform.root.GetComponent<CanvasScaler>();
        // Converts screen pixels to canvas units. With a 1920 reference width on a 960-pixel
        // screen, x is 2, so a 10-pixel drag moves the point 20 units.
        multiScreen = new Vector2((scaleUI.referenceResolution.x / Screen.width), (scaleUI.referenceResolution.y / Screen.height));

        float posicaoX = PlayerPrefs.GetFloat("M_G_POS_X");
        float posicaoY = PlayerPrefs.GetFloat("M_G_POS_Y");
        myRect.anchoredPosition = new Vector2(posicaoX, posicaoY);
    }


    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;

        // After the first 1.5 seconds the point is resized every frame, wider while the map is
        // paused.
        if (time > 1.5f)
        {
            if (minimapManager.state == MinimapManager.MINIMAP_ON_PAUSE)
            {
                myRect.sizeDelta = new Vector2(86, 115);
            }
            else
            {
                myRect.sizeDelta = new Vector2(60, 115);
            }
        }


        if (startDrag)
        {
            if (Input.touchCount == 1)
            {
                //This is a touch
                if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Moved)
                {
                    dragPos = Input.touches[0].position;
                }
            }
            else
            {
                //This is a mouse
                dragPos = Input.mousePosition;
            }

            // Moves by the pointer's change since the last frame, then makes the current point the
            // new base so the same movement is not applied twice.
            Vector2 diff = dragPos - firstPosition;
            myRect.anchoredPosition = new Vector2(myRect.anchoredPosition.x + (diff.x * multiScreen.x), myRect.anchoredPosition.y + (diff.y * multiScreen.y));
            firstPosition = dragPos;
        }
    }


    public void onPointUp()
    {
        if (minimapManager.state == MinimapManager.MINIMAP_ON_PAUSE)
        {
            startDrag = false;
            minimapManager.newRoute();
            PlayerPrefs.SetFloat("M_G_POS_X", myRect.anchoredPosition.x);
            PlayerPrefs.SetFloat("M_G_POS_Y", myRect.anchoredPosition.y);
        }
    }


    public void onPointDown()
    {
        if (minimapManager.state == MinimapManager.MINIMAP_ON_PAUSE)
        {
            startDrag = true;
            if (Input.touchCount == 1)
            {
                firstPosition = Input.touches[0].position;
            }
            else
            {
                firstPosition = Input.mousePosition;
            }

            dragPos = firstPosition;
        }
    }
}
