/*
 * Switches between camera modes, each a bundle of a culling mask, behaviours to enable, an event
 * and cycle or lock flags. Awake disables every mode's behaviours and caches each mode's first
 * behaviour as its IViewMode setup. One frame after Start it enters mode 1. A change disables the
 * old mode's behaviours, applies the new mask, enables the new behaviours and calls Setup with the
 * current target and camera. It then records the previous mode and raises OnModeChanged. Assigning
 * MainCamera or Target re-runs the active mode's Setup, and LateUpdate searches for a camera again
 * whenever the current one is gone or disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

//manages camera position and all referenced behaviours
public class ViewModeManager : MonoBehaviour
{
	/// <summary>
	/// Implemented by a mode's first behaviour; Setup runs when the mode is entered and again
	/// whenever the target or camera changes.
	/// </summary>
	public interface IViewMode
    {
		void Setup(Transform target, Transform camera);
	}
	[System.Serializable]
	public class ViewMode
	{
		public LayerMask cullingMask;
		public Transform target;
		public MonoBehaviour[] behaviours;
		public UnityEvent onModeEnabled;
		public bool inCycle;
		public bool isLocked;

		[HideInInspector]
		public IViewMode setup;
	}

	/// <summary>
	/// Modes are looked up by casting this enum to an index, so viewModes must list modes in this
	/// order.
	/// </summary>
	public enum ViewModeType
    {
		FirstPersonView,
		ThirdPersonView,
		ActionView,
		VehicleView,
		Inactive,
		MenuStore, LockAim, StealthKillCam,
	}

	public ViewMode[] viewModes = new ViewMode[0];

	public ViewModeType defaultMode;

	/// <summary>
	/// The mode left by the last change; -1 until a second mode has been entered.
	/// </summary>
	public int lastMode = -1;
	private int activeMode = -1;

	[SerializeField]
	private Camera mainCamera;

	private Transform mainCamTransform;
	private Transform target;

    public static ViewModeManager instance;

    #region Properties
    static public Camera MainCamera
	{
		get { return instance.mainCamera; }
		set {
			// Only a different camera triggers the update, which re-runs the active mode's Setup
			// with the new transform.
			if(value != instance.mainCamera)
            {
				instance.mainCamera = value;
				instance.mainCamTransform = instance.mainCamera.transform;
				instance.UpdateMode();
            }
			}
	}
	static public Transform MainCameraTransform
    {
		get { return instance.mainCamTransform; }
		private set { }
    }
	static public Transform Target
    {
		get { return instance.target; }
		set
        {
			if (value !=instance.target)
            {
				instance.target = value;
				instance.UpdateMode();
			}
        }
    }
    void UpdateMode()
    {
		// Does nothing until a mode is active or when that mode has no setup.
		if(activeMode >= 0 && activeMode < viewModes.Length && viewModes[activeMode].setup != null)
        {
			viewModes[activeMode].setup.Setup(Target, mainCamTransform);
        }
    }
	static public int ActiveMode
    {
		get { return instance.activeMode; }
		private set { }
    }
    #endregion

	public void Reset()
	{
		instance = this;
		//if we don't have an assigned camera we use the main camera
		if (MainCamera == null || !MainCamera.isActiveAndEnabled)
			FindCam();
	}

	public delegate void onModeChanged(ViewModeType newMode, ViewModeType prevMode);
	public static onModeChanged OnModeChanged;

	void Awake()
	{
		// Set before FindCam because the MainCamera setter goes through instance.
		instance = this;
		//we disable all mode behaviours at startup
		for (int i = 0; i < viewModes.Length; i++)
		{
			// Every mode starts disabled so that after the first change only the active mode's
			// behaviours run.
			for (int j = 0; j < viewModes[i].behaviours.Length; j++)
			{
				viewModes[i].behaviours[j].enabled = false;
			}
		}
		for (int i = 0; i < viewModes.Length; i++)
		{
			if (viewModes[i].behaviours.Length > 0 && viewModes[i].behaviours[0] is IViewMode)
            {
				viewModes[i].setup = viewModes[i].behaviours[0] as IViewMode;
            }
		}
		
		FindCam();
	}

	void Start()
	{
		StartCoroutine(FirstFrame());
	}

	void LateUpdate()
	{
		if (MainCamera == null || !MainCamera.isActiveAndEnabled)
        {
			FindCam();

		}
	}

	IEnumerator FirstFrame()
	{
		// Waits one frame, then enters index 1, ThirdPersonView in enum order.
		yield return null;
		ChangeMode(1);
	}

	public static void LockMode(ViewModeType mode)
    {
		instance.lockMode((int)mode);
	}
	public void lockMode(int mode)
    {
		if (mode >= 0 && mode < viewModes.Length)
		{
			// A locked mode cannot be entered through _changeMode, but locking the active mode
			// does not leave it.
			viewModes[mode].isLocked = true;
		}
	}

	public static void UnlockMode(ViewModeType mode)
    {
		instance.unlockMode((int)mode);
	}
	public void unlockMode(int mode)
    {
		if (mode >= 0 && mode < viewModes.Length)
		{
			viewModes[mode].isLocked = false;
		}
	}

	public static void UndoMode()
    {
		instance._undoMode();
    }
	public void _undoMode()
    {
		// Undo swaps back and forth: after 1 → 3, lastMode is 1; undo enters 1 and lastMode
		// becomes 3.
		if(lastMode >= 0)
        {
			_changeMode(lastMode);
        }
    }

	public static void ChangeMode(ViewModeType mode)
    {
		ChangeMode((int)mode);
	}

	public static void ChangeMode(int mode)
    {
		instance._changeMode(mode);
	}

	public int _changeMode(int mode)
    {
		// Changes only to a different, unlocked mode below the array length; the active mode is
		// returned either way, so callers can tell whether it changed.
		if (mode != activeMode && mode < viewModes.Length && !viewModes[mode].isLocked)
		{
			if(activeMode >= 0)
            {
				for (int i = 0; i < viewModes[activeMode].behaviours.Length; i++)
				{
					viewModes[activeMode].behaviours[i].enabled = false;
				}
			}

			MainCamera.cullingMask = viewModes[mode].cullingMask;
			for (int i = 0; i < viewModes[mode].behaviours.Length; i++)
			{
				viewModes[mode].behaviours[i].enabled = true;
			}

            if (viewModes[mode].setup != null)
            {
				viewModes[mode].setup.Setup(Target, mainCamTransform);
			}
            if (viewModes[mode].onModeEnabled != null)
            {
				viewModes[mode].onModeEnabled.Invoke();
			}

			lastMode = activeMode;
			activeMode = mode;

            if (OnModeChanged != null)
            {
				// On the first change prevMode is -1 cast to ViewModeType, which matches no named
				// member.
				OnModeChanged((ViewModeType)activeMode, (ViewModeType)lastMode);
            }
		}

		return activeMode;
	}

	public static int CycleMode()
    {
		return instance._cycleMode();
    }

	public int _cycleMode()
	{
		// With four modes, active 1 and only mode 0 in the cycle, the search tries 2, then 3, then
		// 0 and changes to 0.
		int mode = (activeMode + 1) % viewModes.Length;
		//we are optimistic here and assume at least one view mode in the cycle
		for (int i = 0; !viewModes[mode].inCycle && i < viewModes.Length; i++, mode = (mode + 1) % viewModes.Length) ;

		return _changeMode(mode);
	}

	void FindCam()
	{
        // Takes the first active object tagged MainCamera with an enabled Camera, assigned through
        // the property so the active mode is set up again.
        GameObject[] camObjs = GameObject.FindGameObjectsWithTag("MainCamera");
		for(int i = 0; i < camObjs.Length; i++)
        {
            if (camObjs[i].activeSelf)
            {
				Camera cam = camObjs[i].GetComponent<Camera>();
				if (cam != null && cam.isActiveAndEnabled)
				{
					MainCamera = cam;
					return;
				}
            }
        }
        // Cleared so LateUpdate keeps searching on later frames.
        mainCamera = null;
		mainCamTransform = null;
	}

	void FindPlayer()
    {
		// Without a break the last active Player-tagged object wins; the field is set directly, so
		// no Setup runs.
		GameObject[] playerObjs = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < playerObjs.Length; i++)
        {
            if (playerObjs[i].activeSelf)
            {
				target = playerObjs[i].transform;
            }
        }
    }
}
