/*
 * Copies the input field's text into the radial slider, either as its value or as its angle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine.UI.Extensions.Examples
{
    public class UpdateRadialValue : MonoBehaviour
    {

        public InputField input;
        public RadialSlider slider;

        // Use this for initialization
        void Start()
        {

        }

        public void UpdateSliderValue()
        {
            float val;
            // A failed parse leaves val at 0, so text that is not a number sets the value to 0.
            float.TryParse(input.text, out val);
            slider.Value = val;
        }

        public void UpdateSliderAndle()
        {
            int val;
            // Parsed as an integer, so text like "1.5" fails and sets the angle to 0.
            int.TryParse(input.text, out val);
            slider.Angle = val;
        }
    }
}
