/*
 * While the player is on foot and the nitro input is nonzero, pushes the rigidbody each frame in a
 * direction steered by horizontal input. The push is either a velocity change or an acceleration,
 * and only while speed is below 50.
 */
using UnityEngine;

public class PeopleNitro : MonoBehaviour {

	public enum Mode {
		Acceleration,
		Impulse
	}

	public Mode mode;
	public float value = 10;
	private Rigidbody m_rigidbody;

	public KeyCode key = KeyCode.N;

	private float maxVelocity = 50.0f;

	void Start () {
		m_rigidbody = GetComponent<Rigidbody>();
	}

	void Update () {
		if(!GTA2GameManager.instance.PlayerInsideVehicle&&InputController.GetAxis(InputAxis.Nitro) != 0)
		{
			DoNitro();
		}
	}

	private void DoNitro()
	{
		switch(mode)
		{

		case Mode.Impulse: 
			if(m_rigidbody.velocity.magnitude < maxVelocity)
			{
					// Turns forward by 90 degrees times the horizontal input, so 0 gives forward,
					// 1 gives right and 0.5 gives 45 degrees; the force is applied relative to the
					// body.
					Vector3 offset = (Quaternion.Euler(0, 90 * InputController.GetAxis(InputAxis.Horizontal), 0) * Vector3.forward);
					m_rigidbody.AddRelativeForce(offset * value, ForceMode.VelocityChange );
			}
			break;

		case Mode.Acceleration:
			if(m_rigidbody.velocity.magnitude < maxVelocity)
			{
					Vector3 offset = (Quaternion.Euler(0, 90 * InputController.GetAxis(InputAxis.Horizontal), 0) * Vector3.forward);
					m_rigidbody.AddRelativeForce( offset * value, ForceMode.Acceleration );
			}
			break;

		}

	}

}
