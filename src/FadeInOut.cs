/*
 * Fades the attached Image between transparent and opaque black, with FadeCurve shaping the blend
 * and unscaled time driving it. EnableFade chooses the fades and their speeds. Update runs the
 * fade-in first, which can chain into a fade-out, and each finished fade switches this component
 * off.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour {
    private Image myImage;
    private float timer;
    private Color LastColor;
    private Color Transp = new Color(0f, 0f, 0f, 0f);
    private Color Black = new Color(0f, 0f, 0f, 1f);
    private bool DoFadeIn;
    private bool DoFadeOut;
    private bool FadeOutAutomatic;
    public AnimationCurve FadeCurve;
    private float FadeOutSpeed = 3f;

    private float FadeInSpeed = 3f;

    public void EnableFade(bool FadeInvar, bool FadeOutvar, bool fadeOutAutomatic, float fadeinSpeed, float fadeoutSpeed)
    {
        if (myImage == null)
        {
            myImage = this.GetComponent<Image>();
        }

        DoFadeIn = FadeInvar;
        DoFadeOut = FadeOutvar;
        FadeOutAutomatic = fadeOutAutomatic;
        FadeInSpeed = fadeinSpeed;
        FadeOutSpeed = fadeoutSpeed;

        if (FadeInvar)
        {
            // At a speed of 100 or more the image starts already black. At 60 fps, 100 × 0.0167 ≈
            // 1.7 pushes timer past 1 on the first frame anyway.
            if (fadeinSpeed < 100f)
            {
                myImage.color = Transp;
            }
            else
            {
                myImage.color = Black;
            }
        }
        else if (FadeOutvar)
        {
            myImage.color = Black;
        }



        // The image and this component are both switched on here; each fade turns this component off
        // when it finishes, and a finished fade-out also hides the image.
        myImage.enabled = true;
        this.enabled = true;
    }

    private void Update()
    {
        if (DoFadeIn)
        {
            FadeIn();
        }
        else if (DoFadeOut)
        {
            FadeOut();
        }

        }

    private void FadeOut()
    {
        // Speed is in fades per second: at 3, timer runs from 0 to 1 in about a third of a second,
        // and FadeCurve maps that progress to the blend amount.
        timer += Time.unscaledDeltaTime * FadeOutSpeed;
        myImage.color = Color.Lerp(Black, Transp, FadeCurve.Evaluate(timer));
        if (timer >= 1f)
        {
            // EnableFade never resets timer, so this reset is what lets the next fade start from
            // zero.
            timer = 0f;
            DoFadeOut = false;
            myImage.enabled = false;
            this.enabled = false;
        }
    }

    private void FadeIn()
    {
        timer += Time.unscaledDeltaTime * FadeInSpeed;

        myImage.color = Color.Lerp(Transp, Black, FadeCurve.Evaluate(timer));
        if (timer >= 1)
        {
            DoFadeIn = false;
            timer = 0f;
            // With automatic fade-out the next Update switches to FadeOut, reusing the zeroed
            // timer; otherwise the image is left opaque black.
            if (FadeOutAutomatic)
            {
                DoFadeOut = true;
            }
            else
            {
                myImage.color = Black;
                this.enabled = false;
            }
        }
    }
}
