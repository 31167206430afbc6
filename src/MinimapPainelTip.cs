/*
 * Slides a tip panel in to show a title and description, and slides it back out after it has
 * stayed in place for 8 seconds. Start records the shown position and parks the panel at x equal
 * to minus its width. setText or changeState starts a move that Update advances with unscaled time
 * until the end point is reached.
 */
using UnityEngine;
using TMPro;

public class MinimapPainelTip : MonoBehaviour {
    public RectTransform myRect;
    public TextMeshProUGUI txtTitle;
    public TextMeshProUGUI txtDescription;
    public const int STATE_HIDE = 0;
    public const int STATE_SHOW = 1;
    private int state;
    private bool stateChanged;
    private Vector2 firstPosition;
    private Vector2 desloc;
    private float time;
    private bool startTimerHide;
    private float speed = 20f;

    // Use this for initialization
    void Start () {
        firstPosition = myRect.anchoredPosition;
        desloc = myRect.anchoredPosition;
        desloc.x = -myRect.sizeDelta.x;
        myRect.anchoredPosition = desloc;
        stateChanged = false;
        state = STATE_HIDE;
    }

    public void setText(string title, string description)
    {
        txtTitle.text = title;
        txtDescription.text = description;
        changeState(STATE_SHOW);
    }

    public void changeState(int newState)
    {
        state = newState;
        stateChanged = true;
        time = 0f;
    }

    void Update()
    {
        if (stateChanged)
        {
            desloc = myRect.anchoredPosition;
            // Moves 2000 canvas units per unscaled second, about 33 per frame at 60 fps, so the
            // panel still slides when timeScale is slowed.
            speed = Time.unscaledDeltaTime * 2000;
          
            switch (state)
            {
                case STATE_HIDE:
                    desloc.x -= speed;
                    if (desloc.x < -myRect.sizeDelta.x)
                    {
                        desloc.x = -myRect.sizeDelta.x;
                        stateChanged = false;
                    }
                    break;

                case STATE_SHOW:
                    desloc.x += speed;
                    if (desloc.x > firstPosition.x)
                    {
                        desloc.x = firstPosition.x;
                        stateChanged = false;
                        // Only a completed show starts the hide countdown; a new setText restarts
                        // the slide and zeroes time.
                        startTimerHide = true;
                    }
                    break;
            }
            myRect.anchoredPosition = desloc;
        }
        else
        {
            if (startTimerHide)
            {
                time += Time.unscaledDeltaTime;
                if (time > 8f)
                {
                    time = 0f;
                    startTimerHide = false;
                    changeState(STATE_HIDE);
                }
            }

        }
    }
}
