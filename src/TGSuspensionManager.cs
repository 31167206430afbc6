/*
 * Moves a wheel's dummy and suspension transforms to follow the ground, using a downward raycast
 * from above the wheel every frame. Initialize must be called first: it sets the layer, measures
 * the wheel-to-suspension height, and sizes the ray from the wheel radius.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGSuspensionManager : MonoBehaviour {
	
	RaycastHit hit;
	public TGNovaWheel novaWheel;
	public LayerMask layerMask;
	float OffsetY = 0f;
	private float MaximumSuspMove;
	bool Initialized;
	Vector3 RayPoint;
	public void Initialize () {
		int layer = LayerMask.NameToLayer("Aircraft");
		gameObject.layer = layer;
		OffsetY = Mathf.Abs(novaWheel.transform.position.y - novaWheel.suspensao.position.y);
		// Example: radius 0.5 gives 0.825, and 1.2375 on a jet's rear wheels; the ray starts that
		// far above and reaches twice that.
		MaximumSuspMove = novaWheel.radius * 1.65f;
		if (!novaWheel.isFrontWheel && TGAircraft.aircraft.aircraftInfo.aircraftType == TGAircraftBuilder.AircraftPadrao.Jato) {
			MaximumSuspMove *= 1.5f;
		}
		RayPoint = new Vector3 (0, MaximumSuspMove, 0);
		Initialized = true;
	}
	void Update () {
		if (!Initialized) {
			return;
		}
		if (novaWheel == null || novaWheel.dummie == null || novaWheel.suspensao == null) {
			return;
		}
		if ( Physics.Raycast (transform.position + RayPoint, -transform.up, out hit, MaximumSuspMove * 2f, layerMask)) {
			// Shifts the dummy along its up axis by the gap between its y and the hit height plus
			// radius plus offset; the result is exact when up is vertical.
			novaWheel.dummie.position -= novaWheel.dummie.up * (novaWheel.dummie.position.y - (hit.point.y + novaWheel.radius + OffsetY));
			novaWheel.suspensao.position = novaWheel.dummie.position;
		} else {
			// With no ground hit, the dummy goes back to the suspension position.
			novaWheel.dummie.position = novaWheel.suspensao.position;
		}
	}
}
