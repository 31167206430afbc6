// Stand-in for EVP (a vehicle physics asset): VehicleController drives its Rigidbody from the inputs (speed along its forward, bicycle-model steering, brakes) and reports impacts; no tyre or suspension model.
using UnityEngine;

namespace EVP
{
	[RequireComponent(typeof(Rigidbody))]
	public class VehicleController : MonoBehaviour
	{
		public delegate void OnImpact();

		public Wheel[] wheels = new Wheel[0];

		public float maxSpeedForward = 30f;
		public float maxSpeedReverse = 8f;
		public float acceleration = 8f;
		public float brakeDeceleration = 12f;
		public float handbrakeDeceleration = 8f;
		public float coastDeceleration = 1f;
		public float maxSteerAngle = 35f;
		public float wheelbase = 2.5f;
		public float maxLateralAcceleration = 9f;
		public float hardImpactSpeed = 5f;

		public float throttleInput;
		public float brakeInput;
		public float steerInput;
		public float handbrakeInput;

		public bool processContacts;
		public OnImpact onImpact;

		public Vector3 coMPosition;
		public Vector3 localImpactPosition;
		public Vector3 localImpactVelocity;
		public bool isHardImpact;
		public GameObject CurrentCollision;
		public Vector3 newhitpoint;
		public Vector3 CollisionRot;

		public VehicleLightManager vehicleLightManager;
		public VehicleFindScript vehiclefindScript;

		[HideInInspector]
		public Transform cachedTransform;
		[HideInInspector]
		public Rigidbody m_rigidbody;

		public float speed
		{
			get { return Vector3.Dot(m_rigidbody.velocity, cachedTransform.forward); }
		}

		void Awake()
		{
			cachedTransform = transform;
			m_rigidbody = GetComponent<Rigidbody>();
			coMPosition = m_rigidbody.centerOfMass;
			vehiclefindScript = GetComponent<VehicleFindScript>();
			vehicleLightManager = GetComponentInChildren<VehicleLightManager>();
		}

		void FixedUpdate()
		{
			// A kinematic body takes no drive, as in Unity.
			if (m_rigidbody.isKinematic)
				return;

			float dt = Time.fixedDeltaTime;
			float v = speed;

			v += throttleInput * acceleration * dt;
			float slowing = brakeInput * brakeDeceleration + handbrakeInput * handbrakeDeceleration;
			if (throttleInput == 0f)
				slowing += coastDeceleration;
			v = Mathf.MoveTowards(v, 0f, slowing * dt);
			v = Mathf.Clamp(v, -maxSpeedReverse, maxSpeedForward);

			// Bicycle model: yaw rate = v * tan(steer) / wheelbase, capped by the grip (lateral
			// acceleration / speed), so the same steer turns less at speed.
			float yawRate = v * Mathf.Tan(steerInput * maxSteerAngle * Mathf.Deg2Rad) / wheelbase;
			float maxYawRate = maxLateralAcceleration / Mathf.Max(Mathf.Abs(v), 1f);
			yawRate = Mathf.Clamp(yawRate, -maxYawRate, maxYawRate);
			cachedTransform.Rotate(0f, yawRate * Mathf.Rad2Deg * dt, 0f);

			// The grip takes away sideways motion; motion along the vehicle's up (falling) is kept.
			m_rigidbody.velocity = cachedTransform.forward * v + cachedTransform.up * Vector3.Dot(m_rigidbody.velocity, cachedTransform.up);
		}

		void OnCollisionEnter(Collision collision)
		{
			if (!processContacts)
				return;

			ContactPoint contact = collision.contacts[0];
			localImpactPosition = cachedTransform.InverseTransformPoint(contact.point);
			localImpactVelocity = cachedTransform.InverseTransformDirection(collision.relativeVelocity);
			// Hard: the speed along the contact normal is above the threshold; a scrape is not.
			isHardImpact = Mathf.Abs(Vector3.Dot(collision.relativeVelocity, contact.normal)) > hardImpactSpeed;
			CurrentCollision = collision.gameObject;
			newhitpoint = contact.point;
			CollisionRot = Quaternion.LookRotation(contact.normal).eulerAngles;
			if (onImpact != null)
				onImpact();
		}
	}
}
