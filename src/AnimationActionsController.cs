using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Controla las acciones de la animación y llama a un delegado en un tiempo determinado o al finalizar la animación
/// </summary>
[RequireComponent(typeof(Animator))]
public class AnimationActionsController : MonoBehaviour
{
	public Animator animator;

	bool trackedAction;
	bool actionRunning;

	bool oneShot; //If action is one shot we can revert it in future calls

	bool changeRequested; //We must change once

	bool actionStarted; //We have entered an action state, if we set the action as active, this flag start the true action

	float trackedTime;
	//Al llegar a un punto de la animación
	public delegate void OnTimeEvent();
	OnTimeEvent onTimeEvent;

    #region Delegates

    //Al finalizar la animación
    public delegate void OnActionEnded();
	OnActionEnded onActionEnded;

	public delegate void onPause(bool stopping);
	public onPause OnPause;


    #endregion

    public void Pause()
    {
        if (OnPause != null)
        {
			paused = !paused;
			OnPause(paused);
		}
    }

    #region Actions

    /// <summary>
    /// Index of the Animator layer whose weight is raised to 1 while an action plays and dropped to
    /// 0 when it ends.
    /// </summary>
    const int actionsLayer = 3; //The layer where the animations are running

	public enum Actions
    {
		//Melee
		AxeSwing = 1,
		Uppercut,

		UppercutTaken,

		DieForward,
		DieBackwards,
		RunOverFront,
		StumbleBackwards,
		Sitting,
		SittingOnGround,
		MessWithMail,
		DropTrash,
		DropKick,

		//Car Jacking
		EnterCar,
		DrivingIdle,
		Excited,
		ExitCar,
		ExitCarInMove,

		GetUpFront,
		
		OpenParachute,

		//Phone

		AnswerPhone,

		Swim,

		//C4
		ThrowGrenade,
		PlaceC4,

		MissedPunch,
		FightingIdle,
		StealthKill,
		StealthKillVictim
	}

	int inactiveHash;

	/// <summary>
	/// Start the current action.
	/// </summary>
	/// <param name="action">Action index.</param>
	public void StartAction(Actions action, bool oneshot = false)
	{
		// A call during a running action is ignored; ForceAction is the only way to interrupt.
		if(!actionRunning)
		{
            actionStarted = false;
            trackedAction = false;
			changeRequested = false;
            actionRunning = true;
			oneShot = oneshot;
			animator.SetInteger("ActionIndex", (int)action);
			onActionEnded = null;
            waitElapsed = 0;
			animator.SetLayerWeight(actionsLayer, 1f);
		}
	}

	/// <summary>
	/// Start the current action and call a delegate at the end.
	/// </summary>
	/// <param name="action">Action index.</param>
	/// <param name="onActionEnded">On action ended.</param>
	public void StartAction(Actions action, OnActionEnded onActionEnded, bool oneshot = false)
	{
		if(!actionRunning)
		{
            actionStarted = false;
            trackedAction = false;
			changeRequested = false;
            actionRunning = true;
			oneShot = oneshot;
			animator.SetInteger("ActionIndex", (int)action);
			this.onActionEnded = onActionEnded;
			waitElapsed = 0;
			animator.SetLayerWeight(actionsLayer, 1f);
		}
	}

	public void ForceAction(Actions action, bool oneshot = false)
    {
		// Jumping to the "Inactive" state first restarts the action layer even when an action is
		// mid-play.
		animator.Play(inactiveHash, actionsLayer);
        actionStarted = false;
        trackedAction = false;
		changeRequested = false;
		actionRunning = true;
		oneShot = oneshot;
		animator.SetInteger("ActionIndex", (int)action);
		onActionEnded = null;
		waitElapsed = 0;
		animator.SetLayerWeight(actionsLayer, 1f);
	}

	/// <summary>
	/// Start the action with the speed parameter.
	/// </summary>
	/// <param name="action">Action index.</param>
	/// <param name="speed">Speed.</param>
	public void StartAction(Actions action, float speed, bool oneshot = false)
	{
		if(!actionRunning)
		{
            actionStarted = false;
            trackedAction = false;
			changeRequested = false;
            actionRunning = true;
			oneShot = oneshot;
			animator.SetInteger("ActionIndex", (int)action);
			// The speed persists on the whole Animator until the action ends, where it is reset to
			// 1.
			animator.speed = speed;
			onActionEnded = null;
			waitElapsed = 0;
			animator.SetLayerWeight(actionsLayer, 1f);
		}
	}

	/// <summary>
	/// Start the action normalizedTime.
	/// </summary>
	/// <param name="action">Action index.</param>
	/// <param name="normalizedTime">Normalized time when to call the delegate.</param>
	/// <param name="onTimeEvent">On time event.</param>
	public void StartAction(Actions action, float normalizedTime, OnTimeEvent onTimeEvent, bool oneshot = false)
	{
		if(!actionRunning)
		{
            actionStarted = false;
            changeRequested = false;
            actionRunning = true;
			trackedAction = true;
			trackedTime = normalizedTime;
			oneShot = oneshot;
			animator.SetInteger("ActionIndex", (int)action);
			this.onTimeEvent = onTimeEvent;
			onActionEnded = null;
			waitElapsed = 0;
			animator.SetLayerWeight(actionsLayer, 1f);
		}
	}


	/// <summary>
	/// Start the action with a normalized time and call a delegate at the end.
	/// </summary>
	/// <param name="action">Action index.</param>
	/// <param name="normalizedTime">Normalized time when to call the delegate.</param>
	/// <param name="onTimeEvent">On time event.</param>
	/// <param name="onActionEnded">On action ended.</param>
	public void StartAction(Actions action, float normalizedTime, OnTimeEvent onTimeEvent, OnActionEnded onActionEnded, bool oneshot = false)
	{
		if(!actionRunning)
		{
            actionStarted = false;
            changeRequested = false;
            actionRunning = true;
			trackedAction = true;
			trackedTime = normalizedTime;
			oneShot = oneshot;
			animator.SetInteger("ActionIndex", (int)action);
			this.onTimeEvent = onTimeEvent;
			this.onActionEnded = onActionEnded;
			waitElapsed = 0;
			animator.SetLayerWeight(actionsLayer, 1f);
		}
	}

    #endregion

    #region StateLogic
    float waitElapsed;
	/// <summary>
	/// For the first half second, end detection is skipped, because "Action Time" may still read 0
	/// or the previous clip's value.
	/// </summary>
	float waitTime = .5f; //avoids instant state end detection

	void Update()
	{
		if (actionRunning)
		{
			// This condition is always false, since currentState cannot be both 4 and 0.
			if (health.IsPolice && aistate.currentState == 4 && aistate.currentState == 0)
				return;

			float normalizedTime = animator.GetFloat("Action Time");
			if (!actionStarted)
			{
				waitElapsed += Time.deltaTime;
				if (waitElapsed > waitTime)
					actionStarted = true;
			}
			else
			{
				// A positive state speed means forward play: end at 0 or at least .99; otherwise
				// reverse play ends at 1 or at most .01.
				if (animator.GetCurrentAnimatorStateInfo(actionsLayer).speed > 0f)
				{//normal or slow motion
					if (trackedAction && normalizedTime >= trackedTime)
					{
						// The timed callback fires once, at the first frame past trackedTime, not
						// exactly at it.
						onTimeEvent();
						trackedAction = false;
					}
					if (actionStarted)
					{
						if (normalizedTime == 0f || normalizedTime >= .99f)
						{
							actionRunning = false;
							animator.speed = 1f;
							if (onActionEnded != null)
								onActionEnded();
							// Only one-shot actions fade the layer out and reset ActionIndex;
							// others leave the final pose on the layer.
							if (oneShot && !changeRequested)
							{
								animator.SetLayerWeight(actionsLayer, 0f);
								changeRequested = true;
								animator.SetInteger("ActionIndex", 0);
							}
						}
					}
				}
				else
				{//reverse
					if (trackedAction && normalizedTime <= trackedTime)
					{
						onTimeEvent();
						trackedAction = false;
					}
					if (actionStarted)
					{
						if (normalizedTime == 1f || normalizedTime <= .01f)
						{
							actionRunning = false;
							animator.speed = 1f;
							if (onActionEnded != null)
								onActionEnded();
							if (oneShot && !changeRequested)
							{
								animator.SetLayerWeight(actionsLayer, 0f);
								changeRequested = true;
								animator.SetInteger("ActionIndex", 0);
							}
						}
					}
				}
			}
		}
	}

	public void StopAction()
    {
		animator.SetInteger("ActionIndex", 0);
		animator.Play(inactiveHash, actionsLayer);
		animator.SetLayerWeight(actionsLayer, 0f);
		actionRunning = false;
    }

    #endregion

    HealthHandler health;

	private void Awake()
	{
		Inicializar();
	}
	public void Inicializar()
    {
		// Initialized is never set in the code shown, so every call runs the lookups again.
		if (Initialized)
			return;

		if (animator == null)
			animator = GetComponent<Animator>();
		inactiveHash = Animator.StringToHash("Inactive");
		health = GetComponentInChildren<HealthHandler>();
		aistate = GetComponent<AIStateMachine>();
	}

	public void OnEnableScript()
    {
		animator.SetLayerWeight(actionsLayer, 0f);
	}

	bool paused = false;

	bool Initialized;


    AIStateMachine aistate;
}
