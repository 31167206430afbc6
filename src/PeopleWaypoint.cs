/*
 * Marks a scene object with one PeopleAction value chosen in the Inspector.
 */
using UnityEngine;

public class PeopleWaypoint : MonoBehaviour
{
    public enum PeopleAction
    {
        branch, onePeopleIdle, walking, twoPeopleTalking, treePeopleTalking, fourPeopleTaking,
        NotDefined
    }
    public PeopleAction actionType;
}
