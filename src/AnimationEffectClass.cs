/*
 * Plays a one-shot UI animation on a RectTransform each time the component is enabled, then
 * removes the component. SetConfig has to run before the component is enabled, because OnEnable
 * reads MyType to record the start position or set the scale to 1.5. Each frame, Update advances
 * CurveTime by deltaTime times AnimationTimeMult, and updateFunctions applies the chosen effect by
 * sampling MyCurve at CurveTime. For example, a multiplier of 2 finishes in about half a second.
 */
using UnityEngine;
public class AnimationEffectClass : MonoBehaviour {

    private RectTransform MyObj;
    private Vector3 ObjStartPos;
    private Vector3 ObjEndPos;

    private float CurveTime;
    private AnimationCurve MyCurve;
    private float  AnimationTimeMult;

    private AnimationEffectType MyType;

    public enum AnimationEffectType
    {
        Move,
        ScaleSpring,
        SpringAndMove
    }

    public void SetConfig(Vector3 MoveEndPos, AnimationEffectType SelectedAnimationEffect , AnimationCurve animationCurve , float animTimeMult)
    {
        ObjEndPos = MoveEndPos;
        MyType = SelectedAnimationEffect;
        MyCurve = animationCurve;
        AnimationTimeMult = animTimeMult;

    }
    void OnEnable ()
    {

        MyObj = GetComponent<RectTransform>();

        CurveTime = 0f;

        switch (MyType)
        {
            case AnimationEffectType.Move:
                ObjStartPos = MyObj.anchoredPosition;
                break;

            case AnimationEffectType.ScaleSpring:
                MyObj.localScale = Vector3.one * 1.5f;
                break;

            case AnimationEffectType.SpringAndMove:
                ObjStartPos = MyObj.anchoredPosition;
                MyObj.localScale = Vector3.one * 1.5f;
                break;
        }


    }

    void LerpMove()
    {
        // The end and start arguments are in reverse order: a curve value of 0 puts the object at
        // ObjEndPos, and 1 puts it at ObjStartPos. The lerp is unclamped, so curve values outside
        // 0..1 overshoot and produce a spring.
        MyObj.anchoredPosition = Vector3.LerpUnclamped(ObjEndPos, ObjStartPos, MyCurve.Evaluate(CurveTime));
    }

    void LerpScale()
    {
        // A curve value of 0 gives scale 1 and 1 gives 1.5; values past either end extrapolate.
        MyObj.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.one * 1.5f, MyCurve.Evaluate(CurveTime));
    }

	// Update is called once per frame
	void Update () {
        CurveTime += Time.deltaTime* AnimationTimeMult;

        // Clamping to 1 makes the last sample land on the curve's end. Destroy removes only this
        // component, so the object keeps its final pose.
        if(CurveTime >= 1)
        {
            CurveTime = 1;
            updateFunctions();
            Destroy(this);
        }
        updateFunctions();



    }

    void updateFunctions()
    {
        switch (MyType)
        {
            case AnimationEffectType.Move:
                LerpMove();
                break;

            case AnimationEffectType.ScaleSpring:
                LerpScale();
                break;

            case AnimationEffectType.SpringAndMove:
                LerpMove();
                LerpScale();
                break;
        }
    }
}
