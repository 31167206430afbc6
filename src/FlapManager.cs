using UnityEngine;

public class FlapManager : MonoBehaviour
{
	// Flap detents in degrees, from retracted to fully extended.
	public float[] flaps = { 0f, 10f, 20f, 30f };
	// Degrees per second the flaps move toward flapToBe.
	public float speed = 5f;

	public float flapToBe;

	private int flapIndex;
	private float flapAngle;

	public void setFlap(int index)
	{
		flapIndex = Mathf.Clamp(index, 0, flaps.Length - 1);
		flapToBe = flaps[flapIndex];
	}

	public void nextFlap()
	{
		setFlap(flapIndex + 1);
	}

	public void previousFlap()
	{
		setFlap(flapIndex - 1);
	}

	public float getFlapAngle()
	{
		return flapAngle;
	}

	// The current angle as a fraction of the last detent, e.g. 15 of 30 gives 0.5.
	public float getFlapAngle0To1()
	{
		return flapAngle / flaps[flaps.Length - 1];
	}

	void Update()
	{
		flapAngle = Mathf.MoveTowards(flapAngle, flapToBe, speed * Time.deltaTime);
	}
}
