/*
 * Keeps a list of targets inside this trigger and publishes the nearest one to the canvas
 * controller as the missile target, then moves the target marker to it. This runs on every frame
 * once half a second has passed. People and vehicles are always tracked; objects tagged
 * Destroyable are tracked only while a MilitaryHeist mission is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchForGroundTarget : MonoBehaviour
{

    private float timer;
    const float delay = 0.5f;
    List<Transform> ListOfTargets = new List<Transform>(); //Cars, Peds, Destroyable Obj


    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Person") || other.CompareTag("Vehicle"))
        {
            ListOfTargets.Add(other.transform);
        }
        else if (other.CompareTag("Destroyable"))
        {
            if (GlobalMissionsManager.IsMissionActive && GlobalMissionsManager.ActiveMissionType == GlobalMissionsManager.MissionType.MilitaryHeist)
                ListOfTargets.Add(other.transform);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Person") || other.CompareTag("Vehicle"))
        {
            ListOfTargets.Remove(other.transform);
        }
        else if (other.CompareTag("Destroyable"))
        {
            // Removal uses the same mission test, so a Destroyable that leaves while no heist is
            // active stays in the list.
            if (GlobalMissionsManager.IsMissionActive && GlobalMissionsManager.ActiveMissionType == GlobalMissionsManager.MissionType.MilitaryHeist)
                ListOfTargets.Remove(other.transform);

        }
    }

    // Update is called once per frame
    void Update()
    {
        // timer is never reset, so after the first 0.5 s the nearest target is recomputed on every
        // frame.
        timer += Time.deltaTime;

        if (timer > delay)
        {
            // Destroyed objects compare equal to null in Unity, so this drops targets destroyed
            // while inside the trigger.
            ListOfTargets.RemoveAll(t => t == null);
            GTA2GameManager.instance.canvasController.AquiredMissileTarget = GetClosestObj(ListOfTargets.ToArray());
        }

        if (GTA2GameManager.instance.canvasController.AquiredMissileTarget != null)
        {
            GTA2GameManager.instance.canvasController.targetMarker.targetPosition = GTA2GameManager.instance.canvasController.AquiredMissileTarget.position;
        }
        else
        {
            // Vector3.zero marks that there is no target.
            GTA2GameManager.instance.canvasController.targetMarker.targetPosition = Vector3.zero;
        }

    }

    private Transform GetClosestObj(Transform[] Targets)
    {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        for (int i = 0; i < Targets.Length; i++)
        {
            Vector3 diff = Targets[i].transform.position - transform.position;
            // Squared distance keeps the same ordering as distance without a square root; an empty
            // array leaves tMin null.
            float curDist = diff.sqrMagnitude;
            if (curDist < minDist)
            {
                minDist = curDist;
                tMin = Targets[i];
            }
        }
        if (tMin != null)
        {
            return tMin;
        }
        return null;
    }
}
