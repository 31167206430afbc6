using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Examples
{
	// An example of a simple menu
	// Attached to a disabled GameObject named OptionsMenu in the scene.
	// Wired up to the 'Magic' button on the main menu to turn it on.
	// Has a tilte, a background color and slider for you to set
	// The button then activates the AwesomeMenu with the set values.
	public class OptionsMenu : SimpleMenu<OptionsMenu>
	{
		public Slider Slider;

		public void OnMagicButtonPressed()
		{
			// The slider value is used directly as awesomeness, so the slider should span 0 to 1.
			AwesomeMenu.Show(Slider.value);
		}
	}
}
