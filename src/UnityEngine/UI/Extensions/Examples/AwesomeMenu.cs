using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions.Examples
{
	// A simple menu to illustrate the very basics of how our menu management system works.
	// The simplest type of menus, a subclass of Menu<AwesomeMenu>. Each simple menu defines its
	// own Instance and Show method with a specialized signature.
	public class AwesomeMenu : Menu<AwesomeMenu>
	{
		public Image Background;
		public Text Title;

		public static void Show(float awesomeness)
		{
			// Opens the menu first, then sets its colour and title.
			Open();
			// Each channel scales with awesomeness, which is meant to be 0 to 1. For example, 0.5
			// gives (64, 98, 17).
			Instance.Background.color = new Color32((byte)(129f * awesomeness), (byte)(197f * awesomeness), (byte)(34f * awesomeness), 255);
			// P formats the fraction as a percentage, so 0.5 reads as 50 percent, using the
			// current culture.
			Instance.Title.text = string.Format("This menu is {0:P} awesome", awesomeness);
		}

		public static void Hide()
		{
			Close();
		}
	}
}
