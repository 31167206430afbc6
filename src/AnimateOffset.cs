/*
 * Scrolls the main texture vertically on a set of mesh renderers, and on about one instance in
 * five adds a random flicker. When a GTA2Props component is present and reports Broken, the
 * renderers are hidden and scrolling stops until it reports unbroken again.
 */
using UnityEngine;

public class AnimateOffset : MonoBehaviour
{

    public float scrollSpeed = 0.5f;
    private float offset = 0;
    public MeshRenderer[] meshRenderer;
    private bool isBreakable;
    private GTA2Props gta2Props;
    bool IsDisabled;

    bool isFailing;
    float timerBlink;
    bool StateOfFail;

    int countOfFail;

    private void Start()
    {
        gta2Props = GetComponent<GTA2Props>();
        if (gta2Props != null)
        {
            isBreakable = true;
        }
        // Integer Random.Range excludes the upper bound, so 0 to 4 can come up and only 2 marks
        // this instance as failing: a one-in-five chance.
        if (Random.Range(0, 5) == 2) {
            isFailing = true;
        }
    }

    void Update()
    {
        if (isBreakable && gta2Props.Broken && !IsDisabled) {
            EnableAndDisable(false);
            IsDisabled = true;
        } else if (isBreakable && !gta2Props.Broken && IsDisabled) {
            EnableAndDisable(true);
            IsDisabled = false;
        }

        if (isBreakable && gta2Props.Broken) {
            return;
        }

        if (isFailing) {
            timerBlink += Time.deltaTime;
            // A new random threshold is drawn every frame, so blink intervals vary between about
            // 0.1 and 0.5 seconds.
            if(timerBlink > Random.Range(0.1f,0.5f))
            {
                // Toggles happen only for ticks 0 to 34; the counter keeps rising and is reset
                // once it passes 90, which leaves a pause before the next burst.
                if(countOfFail < 35) {
                EnableAndDisable(StateOfFail);
                StateOfFail = !StateOfFail;
                }

                if (countOfFail > 90) {
                    countOfFail = 0;
                }

                timerBlink = 0;
                countOfFail++;
            }
        }

        offset += (Time.deltaTime * scrollSpeed);
        // Keeps the offset within about -1 to 1 by stepping two units, e.g. 1.02 becomes -0.98; a
        // texture offset that moves by whole units looks the same.
        offset = offset > 1 ? offset -2 : offset < -1 ? offset + 2 : offset;


        for (int i = 0; i < meshRenderer.Length; i++)
        {
            meshRenderer[i].material.SetTextureOffset("_MainTex", new Vector2(0, offset));
        }
    }

    void EnableAndDisable(bool State)
    {
        for (int i = 0; i < meshRenderer.Length; i++) {
            meshRenderer[i].enabled = State;
        }
    }
}
