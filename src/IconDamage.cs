/*
 * Flashes an image turned to a given angle. Show resets elapsed, and Update fades toward colorOn
 * for the first half of duration and back toward colorOff for the second. The static Show and Hide
 * act on the last instance that ran Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconDamage :  MonoBehaviour {

	[System.Serializable]
	public struct FadeOptions
	{
		public float speed;
		public Color colorOff;
		public Color colorOn;
		public Image targetImage;

		[HideInInspector]
		public float value;
		public void Fade(float delta)
		{
			value += delta * speed;
			value = Mathf.Clamp01(value);
			targetImage.color = Color.LerpUnclamped(colorOff, colorOn, value);
		}
	}

	public FadeOptions color;
	public float duration;

	private float elapsed;

	static IconDamage instance;

	public void Awake()
	{
		instance = this;
	}
	public void Start()
	{
		hide();
	}

	private void Update ()
	{
		if (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			float dir = elapsed <= duration / 2f ? 1 : -1;
			color.Fade(Time.deltaTime * dir);
		}
	}

	public static void Show(float angle)
	{
		instance.show(angle);
	}
	public void show(float angle)
	{
		elapsed = 0;
		color.targetImage.transform.eulerAngles = new Vector3(0f, 0f, angle);
	}
	public static void Hide()
	{
		instance.hide();
	}
	public void hide()
	{
		// Fading by -1/speed lowers value by a full 1, so it clamps to 0 and shows colorOff at
		// once.
		color.Fade(-1f / color.speed);
		elapsed = duration;
	}

}
