/*
 * Walks a character around a closed loop of points. Setting Route places it on the first point and
 * aims it at the second. Update steers through ThirdPersonCharacter until the character is within
 * 1 of the target, then NextPosition advances to the next point, wrapping to point 0 after the
 * last. Pause events from AnimationActionsController stop steering, and OnEnable clears the pause
 * flag.
 */
using UnityEngine;

public class AIPatrol : MonoBehaviour
{
    [SerializeField]
	private PatrolRoute route;
	public Vector3 direction;
	public Vector3 desiredPosition;

	private const float directionUptInterval = 2f;
	private float directionUptElapsed;
	private int currentPosition;
	private ThirdPersonCharacter tpChar;
	private Transform transform;
	private bool paused;

	public PatrolRoute Route
	{
		get
		{
			return this.route;
		}
		set
		{
			this.route = value;
			// Index 1 is the first target because the character is placed on point 0 below; a
			// route needs at least two points for this index to exist.
			this.currentPosition = 1;
			this.transform.position = this.route.points [0];
			this.desiredPosition = this.route.points [this.currentPosition];
			this.direction = (this.desiredPosition - this.transform.position).normalized;
		}
	}

	private void Awake()
	{
		this.tpChar = base.GetComponent<ThirdPersonCharacter>();
		this.transform = base.GetComponent<Transform>();
	}

	private void OnEnable()
	{
		this.paused = false;
		base.GetComponent<AnimationActionsController>().OnPause += new AnimationActionsController.onPause(this.OnPause);
	}

	private void OnDisable()
	{
		base.GetComponent<AnimationActionsController>().OnPause -= new AnimationActionsController.onPause(this.OnPause);
	}

	private void Update()
	{
		if (this.paused)
		{
			return;
		}
		if (Cover.ManhatanDistance(this.transform.position, this.desiredPosition) < 1f)
		{
			this.NextPosition();
		}
		else
		{
			// The timer is cleared only in NextPosition, so after 2 s on one leg the direction is
			// recomputed on every frame.
			this.directionUptElapsed += Time.deltaTime;
			if (this.directionUptElapsed >= 2f)
			{
				this.direction = (this.desiredPosition - this.transform.position).normalized;
			}
			// Halving the unit direction passes a move of length 0.5.
			this.tpChar.Move(this.direction / 2f, false, false, false);
		}
	}

	public void OnPause(bool stopping)
	{
		this.paused = stopping;
	}

	public void NextPosition()
	{
		this.directionUptElapsed = 0f;
		// With four points, index 3 becomes (3 + 1) % 4 = 0, which closes the loop.
		this.currentPosition = (this.currentPosition + 1) % this.route.points.Length;
		this.desiredPosition = this.route.points [this.currentPosition];
		this.direction = (this.desiredPosition - this.transform.position).normalized;
	}

	[ContextMenu("Trace Positions")]
	public void TracePositions()
	{
		// Draws a marker and a segment for each point except the last, then the last marker and
		// the closing segment back to point 0, each visible for 5 s.
		for (int i = 0; i < this.route.points.Length - 1; i++)
		{
			Debug.DrawLine(this.route.points [i], this.route.points [i] + Vector3.up, Color.yellow, 5f);
			Debug.DrawLine(this.route.points [i], this.route.points [i + 1], Color.blue, 5f);
		}
		if (this.route.points.Length > 1)
		{
			Debug.DrawLine(this.route.points [this.route.points.Length - 1], this.route.points [this.route.points.Length - 1] + Vector3.up, Color.yellow, 5f);
			Debug.DrawLine(this.route.points [this.route.points.Length - 1], this.route.points [0], Color.blue, 5f);
		}
	}

	[System.Serializable]
	public class PatrolRoute
	{
		public string editorLabel;

		public Color editorColor;

		public Vector3[] points;

		public CoverSurface designatedCover;
	}
}
