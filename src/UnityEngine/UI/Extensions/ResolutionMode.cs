/*
 * Resolution choice for drawing: None, per segment or per line.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    }
}
