/*
 * Holds an Image and a Sprite reference with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsButtonSwitcher : MonoBehaviour
{
    public Image MyImg;
    public Sprite Pc;
}
