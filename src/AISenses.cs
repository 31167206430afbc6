/*
 * Gives an AI agent periodic sight and hearing checks against a target found by the "Player" tag,
 * and shares the result with every enabled instance. Update runs the checks once per randomised
 * interval. It tries sight first, then hearing, and otherwise reports the target as lost. The
 * broadcasts set awareness on every instance in the static active list and fire each one's
 * UnityEvent. Taking damage counts as hearing the target. OnEnable registers the instance in the
 * list and with HealthHandler, and OnDisable undoes both.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AIStateMachine))]
public class AISenses : MonoBehaviour
{
	[System.Serializable]
	public class Sight
	{
		public float range;
		public float fieldOfView;
		public string targetTag;

		/// <summary>
		/// Tests whether target lies inside a horizontal cone of fieldOfView degrees around
		/// forward, then raycasts toward it up to range. Returns true only when the first collider
		/// hit has targetTag, so anything in between blocks sight.
		/// </summary>
		public bool Look(Vector3 target, Vector3 origin, Vector3 forward)
		{
			Vector3 left = Quaternion.Euler(0, -fieldOfView / 2, 0) * forward;
			Vector3 right = Quaternion.Euler(0, fieldOfView / 2, 0) * forward;
			Vector3 direction = target - origin;
			if (IsBetweenVectors(direction, left, right))
			{
				Ray ray = new Ray(origin, direction);//raycast against the walls/obstacles
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, range, 33611520))
				{
					if (hit.collider.CompareTag(targetTag))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Example with forward (0,0,1) and a 90 degree view: left is (-0.71,0,0.71) and right is
		/// (0.71,0,0.71). Direction (0,0,1) gives cross y values of -0.71 and 0.71; the signs
		/// differ, so it is inside. Direction (1,0,0.5) gives -1.06 and -0.35; the signs match, so
		/// it is outside. The cross y uses only the x and z components.
		/// </summary>
		public static bool IsBetweenVectors(Vector3 direction, Vector3 left, Vector3 right)
		{
			//directions pointing away from the middle of the cone are rejected straight away
			if (Vector3.Dot(direction, left + right) > 0)
			{
				//the sign of the cross product's y tells on which side of each edge the direction lies
				float leftSign = Mathf.Sign(Vector3.Cross(direction, left).y);
				float rightSign = Mathf.Sign(Vector3.Cross(direction, right).y);
				return leftSign != rightSign; //the signs must be different
			}
			return false;
		}
	}

	[System.Serializable]
	public class Hearing
	{
		public float range;
		public LayerMask layerMask;
		public string targetTag;
		/// <summary>
		/// This buffer is shared by every Hearing instance, and OverlapSphereNonAlloc fills at most
		/// its 10 slots, so only that many nearby colliders are checked per call.
		/// </summary>
		static Collider[] colliders = new Collider[10];

		public bool Hear(Vector3 origin)
		{
			int hits = Physics.OverlapSphereNonAlloc(origin, range, colliders, layerMask);
			for (int i = 0; i < hits; i++)
			{
				if (colliders[i].CompareTag(targetTag))
				{
					return true;
				}
			}
			return false;
		}
	}

	public float awareness;
	public float updateInterval = 1.0f;
	public Sight sight;
	public Hearing hearing;
	public Transform root;
	public Vector3 forwardOffset;
	public Transform target;

	public UnityEvent onTargetSeen;
	public UnityEvent onTargetHeard;
	public UnityEvent onTargetLost;

	/// <summary>
	/// Built once in Awake, so changes to forwardOffset after that do not affect the look
	/// direction.
	/// </summary>
	Quaternion fwOffset;
	float shiftedUpdateInterval;
	float updateElapsed;
	/// <summary>
	/// Holds every enabled AISenses; the broadcasts walk this list, so one agent noticing the
	/// target alerts them all.
	/// </summary>
	static List<AISenses> active = new List<AISenses>();



	void Awake()
	{
		fwOffset = Quaternion.Euler(forwardOffset);
	}

	void OnEnable()
	{
		//reset this script when enabled (to avoid giant gaps or something)
		updateElapsed = 0;
		// Draws the interval within plus or minus 10 percent (1 s gives 0.9 to 1.1 s), so agents
		// enabled together drift onto different frames.
		shiftedUpdateInterval = Random.Range(updateInterval * 0.9f, updateInterval * 1.1f);

		active.Add(this);
		awareness = 0;

		GetComponent<HealthHandler>().OnDamageTaken += OnDamageTaken;
	}

	void OnDisable()
	{
		active.Remove(this);

		HealthHandler healthHandler = GetComponent<HealthHandler>();
		if (healthHandler != null)
		{
			healthHandler.OnDamageTaken -= OnDamageTaken;
		}
	}

	void Start()
	{
        target = GameObject.FindGameObjectWithTag("Player").transform;
	}

	void Update()
	{
        updateElapsed += Time.deltaTime;
        if (updateElapsed < shiftedUpdateInterval)
        {
            return;
        }
        // A new random interval is drawn after every check, not only on enable.
        shiftedUpdateInterval = Random.Range(updateInterval * 0.9f, updateInterval * 1.1f);
        updateElapsed = 0;

        Vector3 origin = root.position;
        if (sight.Look(target.position, origin, fwOffset * root.forward))
        {
            // Broadcasts only when awareness changes; since the broadcast sets every agent to 1,
            // the others skip their own broadcast on later checks.
            if (awareness != 1)
            {
                OnTargetSeen();
                Debug.DrawLine(origin, target.position, Color.green, 10.0f);
            }

        }
        else if (hearing.Hear(origin))
        {
            if (awareness != 1)
            {
                OnTargetHeard();
            }

        }
        else if (awareness != 0)
        {
            // Resets all agents, including ones that can still see the target; their next check
            // raises awareness again.
            OnTargetLost();

        }
	}

    private void OnDamageTaken(DamageSource damage)
    {
        OnTargetHeard();
    }

    void OnTargetSeen()
    {
        for (int i = 0; i < active.Count; i++)
        {
            active[i].awareness = 1;
            active[i].onTargetSeen.Invoke();
        }
    }

    void OnTargetHeard()
    {
        for (int i = 0; i < active.Count; i++)
        {
            active[i].awareness = 1;
            active[i].onTargetHeard.Invoke();
        }
    }

    void OnTargetLost()
    {
        for (int i = 0; i < active.Count; i++)
        {
            active[i].awareness = 0;
            active[i].onTargetLost.Invoke();
        }
    }
}
