/*
 * Shows or hides the sniper scope overlay through static calls, swapping it with the weapon camera
 * and setting or resetting the zoom.
 */
using UnityEngine;
using UnityEngine.UI;

public class SniperScope : MonoBehaviour
{
    private static SniperScope instance;
    public static bool Active;
    public Slider sliderScope;
   

    public SniperScope()
    {
        // The static instance is set when the component is constructed, so Show and Hide work
        // before the object is first enabled.
        instance = this;
    }

    private void OnEnable()
    {
        if (sliderScope == null)
            sliderScope = GetComponentInChildren<Slider>();
    }

    public static void Show()
    {

        instance.gameObject.SetActive(true);
        Active = true;
        FPSWeaponCam.Hide();
        CanvasController.SetPreviousSniperZoom();
        // Subscribing Hide means any weapon change closes the scope; Hide removes the subscription
        // again.
        FPSWeaponsController.OnWeaponChanged += Hide;
    }

    public static void Hide()
    {

        instance.gameObject.SetActive(false);
        Active = false;
        FPSWeaponCam.Show();
        CanvasController.ResetSniperZoom();
        FPSWeaponsController.OnWeaponChanged -= Hide;

    }

    private void Update()
    {
        if (InputController.GetAxis(InputAxis.Mouse_ScrollWheel) != 0)
        {
            // One scroll unit moves the slider a quarter of its range, inverted; for a 0–8 range,
            // scrolling +1 lowers it by 2, clamped.
            sliderScope.value = Mathf.Clamp(sliderScope.value - (InputController.GetAxis(InputAxis.Mouse_ScrollWheel) * ((sliderScope.maxValue - sliderScope.minValue) / 4)), sliderScope.minValue, sliderScope.maxValue);
        }
    }

}
