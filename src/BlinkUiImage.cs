/*
 * Pulses an Image's alpha. Timer grows by scaled or unscaled delta time times BlinkSpeed. Alpha
 * falls from 1 to 0 over BlinkDelay, then StateEnabled flips and alpha rises back. The original
 * colour is captured on the first enable and restored when the component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkUiImage : MonoBehaviour {

    public float BlinkSpeed = 1;
    public float BlinkDelay = 1;

    private  float Timer;

    private  bool Initied;

    private  Image MyImg;

    private bool StateEnabled;

    private Color MyColor;
    
    public bool UseUnescaledTime;

     void OnEnable ()
    {
        // The guard stops a re-enable in the middle of a fade from capturing the faded colour as
        // the original.
        if(!Initied)
        {
            MyImg = GetComponent<Image>();
            MyColor = MyImg.color;
            Initied = true;
        }
    }

    void OnDestroy()
    {
        MyImg.color = MyColor;
    }

    void Blink()
    {
        StateEnabled = !StateEnabled;
    }


    void Update()
    {
        
        if (!UseUnescaledTime)
        {
            Timer += Time.deltaTime * BlinkSpeed;
        }
        else
        {
            Timer += Time.unscaledDeltaTime * BlinkSpeed;
        }

        if(StateEnabled == false)
        {
            MyImg.color = new Color(MyColor.r , MyColor.g , MyColor.b , 1- (Timer/BlinkDelay));
        }
        else
        {
            MyImg.color = new Color(MyColor.r, MyColor.g, MyColor.b, (Timer / BlinkDelay));
        }

       

        if (Timer > BlinkDelay)
        {
            Blink();
            Timer = 0;
        }
    }

}
