using UnityEngine;

public class TGNovaWheel : MonoBehaviour
{
	public Transform suspensao;
	public Transform dummie;
	public float radius;
	public bool isFrontWheel;
	public bool isGrounded;
	public LayerMask layerMask = (int)LayerMasks.City;

	void FixedUpdate()
	{
		// The wheel touches the ground while ground lies within its radius, plus a tenth for
		// the suspension's play, below its centre.
		isGrounded = Physics.Raycast(transform.position, -transform.up, radius * 1.1f, layerMask);
	}
}
