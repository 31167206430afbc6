/*
 * Plays a short knock-back on a pedestrian. StartKnock runs the run-over action and slides the
 * object up and forward by FlyDir over one second. ResetAction then waits one second, returns the
 * object to the saved height, undoes the AI state and replays the last action. RestoreMovement
 * runs the get-up action and the same reset, but only while the object is alive.
 */
using System.Collections;
using UnityEngine;

public class AIAnimatedKnockableObject : MonoBehaviour
{
    HealthHandler health;
    PedestrianActionsController pedestrianAction;
    AIStateMachine aiState;
    SmoothTranslation smoothTr;

    Vector3 FlyDir = new Vector3(0f, 0.8f, 1f);
    Vector3 savedPos;
    readonly WaitForSeconds wait1 = new WaitForSeconds(1f);

    private void Awake()
    {
        health = GetComponent<HealthHandler>();
        pedestrianAction = GetComponent<PedestrianActionsController>();
        aiState = GetComponent<AIStateMachine>();
        smoothTr = GetComponent<SmoothTranslation>();
    }


    public void StartKnock()
    {
        pedestrianAction.StartAction(PedestrianActionsController.PedestrianActions.RunOverFront, 0f);
        savedPos = transform.position;
        smoothTr.MoveTo(savedPos + FlyDir, 1f);
        StartCoroutine(ResetAction());
    }

    public void RestoreMovement()
    {
        if (health.IsAlive)
        {
            pedestrianAction.StartAction(PedestrianActionsController.PedestrianActions.GetUpKnockdown, 0f);
            StartCoroutine(ResetAction());
        }
    }

    IEnumerator ResetAction()
    {
        yield return wait1;
        // Only the height is restored; x and z stay where the slide left them.
        smoothTr.MoveTo(new Vector3(transform.position.x, savedPos.y, transform.position.z), 1f);
        aiState.UndoState();
        pedestrianAction.StartAction(pedestrianAction.LastAction, 0f);
    }
}
