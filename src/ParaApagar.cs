using UnityEngine;

/// <summary>
/// Runs in the editor, so ticking executar in the inspector lays out the children once.
/// </summary>
[ExecuteInEditMode]
public class ParaApagar : MonoBehaviour {

	public bool executar;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (executar) {
			// Cleared at once so the layout runs for a single frame only.
			executar = false;
			int number = transform.childCount;

			for (int i = 0; i < number; i++) {
				RectTransform mychild = transform.GetChild (i).GetComponent<RectTransform> ();

				// Stacks the children 85 units apart and keeps their x. For example, child 2 lands
				// at y = -170. Every child needs a RectTransform.
				mychild.anchoredPosition = new Vector2 (mychild.anchoredPosition.x, i * -85);
			}

		}
	}
}
