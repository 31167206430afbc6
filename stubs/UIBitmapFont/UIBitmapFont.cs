// Stand-in for UIBitmapFont (a bitmap-font UI text asset): keeps its text; draws nothing.
using UnityEngine;

public class UIBitmapFont : MonoBehaviour
{
	public string text;
}
