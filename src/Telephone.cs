/*
 * Offers missions from ringing telephones. Each enabled instance sits in a static list searched by
 * GetClosestTo. A player entering the trigger while no mission or the main mission is active
 * starts the ring, and Update opens the mission offer once the player is on foot within 2 units.
 * MessageShowed keeps it from reopening until the player leaves the trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using static GlobalMissionsManager;

public class Telephone : MonoBehaviour
{

    bool Triggered;

    AudioSource MyAudio;

    bool MessageShowed;

    static List<Telephone> telephones = new List<Telephone>();

    private void OnEnable()
    {
        telephones.Add(this);
    }

    private void OnDisable()
    {
        telephones.Remove(this);

        // Removes the mission-screen entry that OpenMissionBox adds.
        GTA2GameManager.instance.OpenedObjects.Remove((int)GTA2GameManager.OpenableObjects.AvailableMissionScreen);
    }

    void Start()
    {
        MyAudio = GetComponent<AudioSource>();
        MyAudio.enabled = false;
    }

    void Update()
    {
        if (Triggered)
        {
            if (!GlobalMissionsManager.IsMissionActive || GlobalMissionsManager.MainMissionActive)
            {
                if (!MessageShowed && !GTA2GameManager.instance.PlayerInsideVehicle && MathfUtils.ChebyshevDistance(ThirdPersonPlayerController.PlayerTransform.position, transform.position) < 2f)
                {
                    OpenMissionBox();
                }
            }

        }
    }

    /// <summary>
    /// Returns the nearest telephone by MathfUtils.ChebyshevDistance, keeping the earlier entry on
    /// a tie, or null when none is enabled.
    /// </summary>
    public static Telephone GetClosestTo(Vector3 position)
    {
        float distance = float.PositiveInfinity;
        int closest = -1;
        for (int i = 0; i < telephones.Count; i++)
        {
            float dist = MathfUtils.ChebyshevDistance(telephones[i].transform.position, position);
            if (dist < distance)
            {
                distance = dist;
                closest = i;
            }
        }
        if(closest == -1)
        {
            return null;
        }
        return telephones[closest];
    }

    void OpenMissionBox()
    {
        // Set before the lookup, so when no mission is returned the phone keeps ringing but Update
        // does not retry until the player leaves.
        MessageShowed = true;

        int missionID = GlobalMissionsManager.GetNextRandomMissionByType();

        if (missionID > -1)
        {
            MissionStartScreen.Show(GlobalMissionsManager.GetMission(missionID));
            MyAudio.Stop();
            MyAudio.enabled = false;
            GTA2GameManager.instance.OpenedObjects.Add((int)GTA2GameManager.OpenableObjects.AvailableMissionScreen);
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (!GlobalMissionsManager.IsMissionActive || GlobalMissionsManager.MainMissionActive)
        {
            if (other.CompareTag("Player"))
            {
                Triggered = true;
                MyAudio.enabled = true;
                MyAudio.Play();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Triggered = false;
            MyAudio.Stop();
            MyAudio.enabled = false;
            MessageShowed = false;
        }
    }
}
