/*
 * Contract for objects that box selection marks selected or preselected, exposing their transform.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }
        Transform transform { get; }
    }
}
