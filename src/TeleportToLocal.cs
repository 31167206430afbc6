/*
 * Acts as a teleport pad. While a Player-tagged collider is inside its trigger, the pad spins.
 * Once the player is under 5 units away by MathfUtils.ChebyshevDistance, it moves the player's car
 * (if the player is driving) or the character. Over Delay seconds the height runs from the pad's
 * start height to Y along YCurve, and then the body's velocity is zeroed. The public static
 * IsTeleporting stays true for the whole move.
 */
using UnityEngine;

public class TeleportToLocal : MonoBehaviour {

	public Transform LocalToTeleport;
	private Transform MyTransform;
	public float Delay = 3.0f;

	private bool Triggered;

	private const float RotSpeed = 20;

	public AnimationCurve curve;
	public Transform EndPos;
	private Vector3 MyStartPos;
	public static bool IsTeleporting = false;

	public float Y;
	private float Timer;
	private bool StartAnim;
	private Transform UsedTransform;
	public AnimationCurve YCurve;

	void Start () {
		MyTransform = GetComponent<Transform>();
		MyStartPos = MyTransform.position;
	}


	void OnTriggerEnter(Collider other){
		if (other.CompareTag ("Player")) {
			Triggered = true;
		}
	}
		
	void OnTriggerExit(Collider other){
		if (other.CompareTag ("Player")) {

			Triggered = false;
		}
	}


	void Update () {
		if (Triggered) {
			MyTransform.Rotate(0f, RotSpeed * Time.deltaTime, 0f, Space.Self);
			if(MathfUtils.ChebyshevDistance(ThirdPersonPlayerController.PlayerTransform.position,MyTransform.position) < 5){
                // Chooses the car when the player is inside a vehicle, otherwise the character.
                UsedTransform = GTA2GameManager.instance.PlayerInsideVehicle ? GTA2GameManager.instance.PlayerCar.transform : GTA2GameManager.instance.PlayerCharacter.transform;
                Triggered = false;
				StartAnim = true;
				IsTeleporting = true;
			}
		}
		if (StartAnim) {
			AnimCurve ();
		}
	}

	private void AnimCurve(){
		Timer += Time.deltaTime;
		UsedTransform.position =  Vector3.Lerp(MyStartPos, EndPos.position, curve.Evaluate(Timer/Delay));
		// This assignment sets the final position: x and z follow the player transform, and y
		// comes from YCurve.
		UsedTransform.position = new Vector3(ThirdPersonPlayerController.PlayerTransform.position.x,Mathf.Lerp (MyStartPos.y, Y, YCurve.Evaluate(Timer/Delay)),ThirdPersonPlayerController.PlayerTransform.position.z);
		if (Timer > Delay) {
			// UsedTransform needs a Rigidbody component.
			UsedTransform.GetComponent<Rigidbody>().velocity = Vector3.zero;
			StartAnim = false;
			Timer = 0;
			IsTeleporting = false;
		}
	}
}
