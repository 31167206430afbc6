using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{


		public float xSens; //sensitivity on x axis
		public float ySens; // sensitivity on y axis



		private Collider currentCollider; //the collider that the cursor enters

		void Update()
		{
			//This section controls the position of the UI element in VR.
			Vector3 pos;
            pos.x = Input.mousePosition.x * xSens;
            // The -1 is applied after scaling, so it shifts the cursor a fixed amount regardless
            // of ySens.
            pos.y = Input.mousePosition.y * ySens - 1;
            // Keeps the current depth so only x and y follow the mouse.
            pos.z = transform.position.z;
            transform.position = pos; //position the cursor
			VRInputModule.cursorPosition = transform.position;

			//This section checks for if the cursor is clicked, and if so will call submit. 
			if(Input.GetMouseButtonDown(0))
			{
				if (currentCollider)
				{
                    VRInputModule.PointerSubmit(currentCollider.gameObject);
                }
            }
        }

		void OnTriggerEnter(Collider other) //this function calls when the cursor is in range of a UI element. 
		{
			VRInputModule.PointerEnter(other.gameObject);
			// Only the most recently entered collider is kept; a click submits to that one.
			currentCollider = other;
		}

		void OnTriggerExit (Collider other) //this function calls when the cursor is no longer in range of a UI element
		{
			VRInputModule.PointerExit (other.gameObject);
			// Leaving any collider clears it, even if another is still inside the cursor.
			currentCollider = null;
		}
	}
}
