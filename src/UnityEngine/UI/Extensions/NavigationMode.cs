/*
 * Two navigation modes, Auto or Manual, implicitly numbered zero and one.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public enum NavigationMode
    {
        Auto,
        Manual
    }

}
