/*
 * Plays an animation on an attached person according to a chosen action type. playAction stores
 * the type, stops the person's current action and calls Actions, which starts the animation
 * matching MyWayAction and hands itself to StartAction as the callback.
 */
using UnityEngine;

public class ManualPedestrianWayPoint : MonoBehaviour
{
    public enum WayPointActionType
    {
        TalkingOnPhone,
        TalkingWithPeople,
        Walking,
        SitedOnBench,
        SitedOnTree,
        PostBox,
        ThrowingTrash,
        Shooting,
        Scared
    }

    /// <summary>
    /// Actions reads this field rather than a parameter, so the value set when Actions runs decides
    /// the animation.
    /// </summary>
    public WayPointActionType MyWayAction;
    public AnimationActionsController AttachedPerson;

    private void OnEnable()
    {
    }

    /// <summary>
    /// AttachedPerson must be set before this call; the previous action is stopped before the new
    /// one starts.
    /// </summary>
    public void playAction(WayPointActionType actionType)
    {
        MyWayAction = actionType;
        AttachedPerson.StopAction();
        Actions();
    }

    void Actions()
    {
        switch (this.MyWayAction) {
			case WayPointActionType.TalkingOnPhone:

				AttachedPerson.StartAction (AnimationActionsController.Actions.AnswerPhone, Actions, false);

				break;
			case WayPointActionType.TalkingWithPeople:
				AttachedPerson.StartAction (AnimationActionsController.Actions.Excited, Actions, false);

				break;
			// Walking and Shooting start no animation, so for these types only StopAction has run
			// after playAction.
			case WayPointActionType.Walking:
				break;
			case WayPointActionType.SitedOnBench:
				AttachedPerson.StartAction (AnimationActionsController.Actions.Sitting, Actions, false);
				break;
			case WayPointActionType.SitedOnTree:
				AttachedPerson.StartAction (AnimationActionsController.Actions.SittingOnGround, Actions, false);
				break;
			case WayPointActionType.PostBox:
				AttachedPerson.StartAction (AnimationActionsController.Actions.MessWithMail, Actions, false);
				break;
			case WayPointActionType.ThrowingTrash:
				AttachedPerson.StartAction (AnimationActionsController.Actions.DropTrash, Actions, false);

				break;
			case WayPointActionType.Shooting:
				break;
			case WayPointActionType.Scared:
				AttachedPerson.StartAction (AnimationActionsController.Actions.DrivingIdle, Actions, false);

				break;
        }
    }

}
