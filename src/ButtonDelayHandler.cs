/*
 * Runs a cooldown on a Button after it is pressed. PressedAction only sets a flag. On the next
 * Update the button and the image raycasts are disabled and the image fill resets to 0. The fill
 * then rises, and interaction returns once TimerLoked passes 1. With DelaySpeed 2 this takes about
 * half a second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDelayHandler : MonoBehaviour {

    public float DelaySpeed = 2.0f;

    bool Pressed;
    Image MyImg;
    Button MyBtn;
    float TimerLoked;
    const float MaxTimerLocked = 1f;
    bool DoAnim;

    // Use this for initialization
    void Start () {
		
        MyImg = GetComponent<Image>();
        MyBtn = GetComponent<Button>();

    }



    public  void PressedAction()
    {
        Pressed = true;


    }


    // Update is called once per frame
    void Update () {
		
        if(Pressed)
        {
            MyBtn.interactable = false;
            MyImg.raycastTarget = false;

            Pressed = false;
            DoAnim = true;
            MyImg.fillAmount = 0;
        }
        else if(DoAnim)
        {
            TimerLoked += Time.deltaTime * DelaySpeed;

            // Lerp clamps its input, so the fill stays at 1 until the timer crosses
            // MaxTimerLocked.
            MyImg.fillAmount = Mathf.Lerp(0, 1, TimerLoked);

            if (TimerLoked > MaxTimerLocked)
            {
                TimerLoked = 0;
                DoAnim = false;

                MyBtn.interactable = true;
                MyImg.raycastTarget = true;

            }

        }
   
      

    }

}
