/*
 * Runs a state machine in which each state is a set of MonoBehaviours, enabled only while that
 * state is current, plus an event fired on entry. ChangeState disables the old set, records it in
 * lastState, fires onStateEntered, then enables the new set. UndoState steps back one change only,
 * so calling it twice returns to where it began.
 */
using UnityEngine;
using UnityEngine.Events;

public class AIStateMachine : MonoBehaviour
{
    [System.Serializable]
    public class AIState
    {
        public string editorLabel;
        public MonoBehaviour[] stateBehaviours;
        public UnityEvent onStateEntered;
    }

    public string machineName = "AIStateMachine";
    public int defaultState;
    public int currentState = -1;
    public int lastState = -1;
    public AIState[] states;

    public Transform transform;

    /// <summary>
    /// Set when the object itself stays active but a parent was deactivated, so the next OnEnable
    /// keeps the current state instead of resetting to defaultState.
    /// </summary>
    private bool fakeDisable;
    
    void Awake()
    {
        Setup();
        transform = GetComponent<Transform>();
    }

    void Update()
	{

    }

	void OnEnable()
    {
        if (!fakeDisable)
        {
            // On the first enable after Awake the default state is already current, so this
            // returns early and onStateEntered does not fire twice.
            ChangeState(defaultState);
            lastState = defaultState;
        }
        fakeDisable = false;
    }

    void OnDisable()
    {
        if (gameObject.activeSelf && !gameObject.activeInHierarchy)
        {
            fakeDisable = true;
        }
    }

    private void Setup()
    {
        //Disable all state components
        currentState = 0; //fake a state so that it can exit it
        // Each InitState disables the current set and enables the next, so after the loop only the
        // last state's behaviours are on; ChangeState then switches to the default.
        for (int i = 0; i < states.Length; i++)
        {
            InitState(i);
        }

        //reset back to default
        ChangeState(defaultState);
        lastState = defaultState;
    }

    private void InitState(int state)
    {
        for (int i = 0; i < states[currentState].stateBehaviours.Length; i++)
        {
            states[currentState].stateBehaviours[i].enabled = false;
        }
        lastState = currentState;
        currentState = state;
        for (int i = 0; i < states[currentState].stateBehaviours.Length; i++)
        {
            states[currentState].stateBehaviours[i].enabled = true;
        }
    }

    public void ChangeState(int state)
    {
        // Re-entering the current state does nothing, so its event does not fire again.
        if (state == currentState)
        {
            return;
        }

        if (currentState != -1 && currentState < states.Length)
        {
            for (int i = 0; i < states[currentState].stateBehaviours.Length; i++)
            {
                states[currentState].stateBehaviours[i].enabled = false;
            }
        }



        lastState = currentState;
        currentState = state;

        // An index past the end is still stored as current, but nothing is enabled or invoked.
        if (currentState < states.Length)
        {
            if (states[currentState].onStateEntered != null)
            {
                states[currentState].onStateEntered.Invoke();
            }
            for (int i = 0; i < states[currentState].stateBehaviours.Length; i++)
            {
                states[currentState].stateBehaviours[i].enabled = true;
            }
        }

    }

    public void UndoState()
    {
        ChangeState(lastState);
    }
}
