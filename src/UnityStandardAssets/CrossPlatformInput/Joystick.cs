using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// On-screen joystick. Pressing or dragging moves the knob from its start point, clamped to
    /// MovementRange on each enabled axis, and writes the offset to InputController's axes as
    /// values in -1..1. Releasing returns the knob and sends zeros, and disabling also zeroes both
    /// axes. The knob is faint when idle and opaque while held.
    /// </summary>
    public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {

        public enum AxisOption    {
            Both, 
            OnlyHorizontal, 
            OnlyVertical    
        }

        public int MovementRange = 100;

        // Options for which axes to use
        public AxisOption axesToUse = AxisOption.Both;   
      
        public InputAxis horizontalAxis;  
        public InputAxis verticalAxis = InputAxis.Vertical;      

        private Vector3 m_StartPos;
        private Vector3 m_InitialPos;
        private bool m_UseX;
        private bool m_UseY;

        public Transform JoystickTransform;
        private Color DisabledColor;
        private Color EnabledColor;
        private Image JoystickColor;
        private bool LockFirstRun = true;
        private Vector3 JoystickAnchoredPos;

        void Awake()
        {            
            // The knob's starting position is fixed here and serves as the centre for every later
            // drag.
            m_StartPos = JoystickTransform.position;
            m_InitialPos = m_StartPos;
            JoystickColor = JoystickTransform.GetComponent<Image>();
            EnabledColor = new Color(1, 1, 1, 1);
            DisabledColor = new Color(1, 1, 1, 0.35f);
            JoystickColor.color = DisabledColor;

            m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
            m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);
            JoystickAnchoredPos = JoystickTransform.GetComponent<RectTransform>().anchoredPosition;
        }

        private void OnEnable()
        {
            // Skipped on the first enable, so the recorded anchored position is reapplied only
            // after the object has been disabled once.
            if (!LockFirstRun) {
                JoystickTransform.GetComponent<RectTransform>().anchoredPosition = JoystickAnchoredPos;
            }
        }

        private void OnDisable()
        {
            LockFirstRun = false;
            InputController.SetAxis(horizontalAxis, 0, false);
            InputController.SetAxis(verticalAxis, 0, false);
        }

        private void UpdateVirtualAxes(Vector3 value)

        {
            // Offset is start minus knob, so y is flipped here and x is negated when sent; both
            // are then scaled to -1..1. With range 100, a knob 50 right and 100 up gives
            // horizontal 0.5 and vertical 1.
            var delta = m_StartPos - value;
            delta.y = -delta.y;
            delta /= MovementRange;
            
            if (m_UseX) {
                InputController.SetAxis(horizontalAxis, -(delta.x), true);
            }

            if (m_UseY) {
                InputController.SetAxis(verticalAxis, delta.y, true);
            }
        }

        public void OnDrag(PointerEventData data)
        {
            FunctionOnDrag(data);
        }

        private void FunctionOnDrag(PointerEventData data)
        {
               
            Vector3 newPos = Vector3.zero;

            if (m_UseX) {
                // Truncated to whole pixels and clamped per axis, so the knob moves within a
                // square, not a circle; an unused axis stays at the start.
                int delta = (int) (data.position.x - m_StartPos.x);
                delta = Mathf.Clamp(delta, - MovementRange, MovementRange);
                newPos.x = delta;    
            }

            if (m_UseY) {
                int delta = (int) (data.position.y - m_StartPos.y);
                delta = Mathf.Clamp(delta, -MovementRange, MovementRange);
                newPos.y = delta;
            }
            JoystickTransform.position = new Vector3(m_StartPos.x + newPos.x, m_StartPos.y + newPos.y, m_StartPos.z + newPos.z);
            UpdateVirtualAxes(JoystickTransform.position);
        }

        public void OnPointerUp(PointerEventData data)
        {
            JoystickTransform.position = m_InitialPos;
            JoystickColor.color = DisabledColor;
            // Sending the start point gives zero offset, so both axes read 0.
            UpdateVirtualAxes(m_StartPos);

        }


        public void OnPointerDown(PointerEventData data) {
            JoystickColor.color = EnabledColor;
            FunctionOnDrag(data);
     
        }
    }
}
