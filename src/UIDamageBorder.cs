/*
 * Flashes a damage border by fading its images' alpha up to 0.75 quickly, then back to 0 slowly,
 * and disables itself when finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDamageBorder : MonoBehaviour {
	bool StartFade;
	float fadeValue;
	const float FadeinMult = 5;
	const float FadeoutMult = 1;
	Color startColor = new Color (1, 1, 1, 0);
	Color EndColor = new Color (1, 1, 1, 0.75f);
	public RawImage[] MyImage;
	bool FadeOut;
	 
	public void StartFadeFunc () 
	{
		fadeValue = 0;
		StartFade = true;
		// Re-enables the component, since Update turns it off after each full flash.
		enabled = true;
	
	}

	void Update () 
	{
		if (StartFade) {
			if (!FadeOut) {
				// Fade-in runs at 5 per second, taking about 0.2 s.
				fadeValue += Time.deltaTime * FadeinMult;

				for (int i = 0; i < MyImage.Length; i++) {
					MyImage [i].color = Color.Lerp (startColor, EndColor, fadeValue);				
				}

				if (fadeValue > 1) {
					FadeOut = true;
					fadeValue = 0;
				}
			} else {
				// Fade-out runs at 1 per second, taking about 1 s.
				fadeValue += Time.deltaTime * FadeoutMult;

				for (int i = 0; i < MyImage.Length; i++) {
					MyImage [i].color = Color.Lerp (EndColor, startColor, fadeValue);				
				}

				if (fadeValue > 1) {
					FadeOut = false;
					StartFade = false;
					// Turning the component off stops Update from running until the next
					// StartFadeFunc.
					enabled = false;
				}
			}
		}
	}

}
