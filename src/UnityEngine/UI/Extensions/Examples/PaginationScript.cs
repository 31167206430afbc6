/*
 * On a click, sends the assigned horizontal scroll snap to the screen index in Page, doing nothing
 * if none is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace UnityEngine.UI.Extensions.Examples
{
    public class PaginationScript : MonoBehaviour, IPointerClickHandler
    {
        public HorizontalScrollSnap hss;
        public int Page;
        public void OnPointerClick(PointerEventData eventData)
        {
            if (hss != null)
            {
                hss.GoToScreen(Page);
            }
        }
    }
}
