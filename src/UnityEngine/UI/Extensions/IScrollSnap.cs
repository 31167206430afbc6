/*
 * Paged scroll snap contract: change or read the current page, toggle lerping, start a screen
 * change.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    interface IScrollSnap
    {
        void ChangePage(int page);

        void SetLerp(bool value);

        int CurrentPage();

        void StartScreenChange();
    }
}
