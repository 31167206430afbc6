/*
 * Enables the linked Elevator while a collider tagged MainCamera is inside this trigger, and
 * disables it again on exit.
 */
using UnityEngine;

public class ElevatorActivator : MonoBehaviour
{
    public Elevator elevator;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MainCamera"))
        {
            elevator.enabled = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("MainCamera"))
        {
            elevator.enabled = false;
        }
    }
}
