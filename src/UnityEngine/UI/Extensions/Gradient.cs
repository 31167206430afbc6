/*
 * Options for a UI gradient: its direction across the element and whether it is Global or Local.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft
    }

    public enum GradientMode
    {
        Global,
        Local
    }
}
