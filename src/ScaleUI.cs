/*
 * Animates a rect between 1x and 3x scale over about 0.2 seconds, hiding the objective arrow and
 * locking input axes while expanded.
 */
using UnityEngine;

public class ScaleUI : MonoBehaviour {

	public RectTransform myrect;
	public bool State;
	bool StartFade;
	float ScaleValue;
	Vector3 ExpandedScale = new Vector3(3,3,3);
	Vector3 ClosedScale = new Vector3(1,1,1);


	public void StartScale (bool PassedState) 
	{
		StartFade = true;
		ScaleValue = 0;
		State = PassedState;
		GTA2GameManager.instance.canvasController.ObjectiveArrow.enabled = !State;
		InputController.LockAllAxis = State;
	
	}

	void Update () 
	{
		if (StartFade) 
		{
			// At 5 per second, ScaleValue passes 1 after about 0.2 s; Lerp clamps, so the final
			// frame lands exactly on the target scale.
			ScaleValue += Time.deltaTime * 5;
			if(State)
				myrect.localScale = Vector3.Lerp (ClosedScale, ExpandedScale, ScaleValue);
			else
				myrect.localScale = Vector3.Lerp (ExpandedScale, ClosedScale, ScaleValue);
			
			if (ScaleValue > 1)
				StartFade = false;
		}
			
	}
}
