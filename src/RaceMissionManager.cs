/*
 * Runs checkpoint races. Enabling it points the objective arrow and marker at the selected race's
 * start, and PositionPlayerAndStartRace freezes and teleports the player's car and calls
 * StartRace. StartRace places the first pooled ring and begins the Largada countdown, which
 * releases the car and starts the timer. Each RingRace contact calls RingPassed to advance
 * CurrentRing until the last ring completes the race, and leaving the vehicle while timing fails
 * the mission. Editor context-menu tools bake ring transforms into arrays and estimate medal
 * times.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class RaceMissionManager : MonoBehaviour
{
    /// <summary>
    /// Per-race data. The Transform fields are used for authoring; ConvertRings copies them into
    /// StartPos, StartRot, RaceRingsPos and RaceRingsRot, which the runtime code reads.
    /// </summary>
    [System.Serializable]
    public struct Races {
        public int raceIndex;
        public Transform StartPointTR;
        public Vector3 StartPos;
        public Vector3 StartRot;
        public Transform[] RaceRingsPoint;
        public Vector3[] RaceRingsPos;
        public Quaternion[] RaceRingsRot;
        public int NumberOfRings;
        public float RaceTimeGold;
        public float RaceTimeSilver;
        public float RaceTimeBronze;
    }

    public Races[] races;

    [HideInInspector]
    public int CurrentRing;
    private int PreviousRing;


    [Header("Selected Race")]
    public int CurrentRaceIndex;
    GameObject SpawnedRing;
    float CurrentRaceTime;
    public AudioSource audioSource;
    bool RaceStarted;

    WaitForSeconds wait1 = new WaitForSeconds(1);

    /// <summary>
    /// Set in Awake and used by the static RingPassed and PositionPlayerAndStartRace; the last
    /// instance to awaken wins.
    /// </summary>
    static RaceMissionManager instance;

    public GameObject ObjectiveArrow;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Disabling abandons the race: failure is flagged, the timer stops, and the race text, current
    /// ring and arrow are hidden.
    /// </summary>
    void OnDisable() {
        MissionsFailed = true;
        RaceStarted = false;
        	GTA2GameManager.instance.canvasController.RaceText.gameObject.SetActive(false);
        if (SpawnedRing != null) {
            SpawnedRing.SetActive(false);
        }
        ObjectiveArrow.SetActive(false);
    }

    void OnEnable() {
        ObjectiveArrow.transform.position = races[CurrentRaceIndex].StartPos;
        ObjectiveMarker.SetTargetPosition(races[CurrentRaceIndex].StartPos, true, true);
        ObjectiveArrow.SetActive(true);
    }

    public static void RingPassed() {
        instance.CurrentRing++;
        instance.SetRingActive();
    }

    /// <summary>
    /// The car is made kinematic only if the player is in it, which holds it still during the
    /// countdown; Largada undoes this at Go.
    /// </summary>
    public static void PositionPlayerAndStartRace() {
        if (GTA2GameManager.instance.PlayerInsideVehicle) {
            GTA2GameManager.instance.PlayerCarVehicleFind.ThisBody.isKinematic = true;
        }
        GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, 0.8f);
        GTA2GameManager.instance.PlayerCar.transform.position = instance.races[instance.CurrentRaceIndex].StartPos;
        GTA2GameManager.instance.PlayerCar.transform.eulerAngles = instance.races[instance.CurrentRaceIndex].StartRot;
        instance.StartRace();
    }

    /// <summary>
    /// Countdown with one wait1 between steps: the text appears, the audio plays with 3 in red,
    /// then 2 in yellow, 1 in green and Go in white. At Go the car is released and RaceStarted
    /// turns on, so time counts only from Go. One wait later the text is cleared and hidden.
    /// </summary>
    IEnumerator Largada() {
        GTA2GameManager.instance.canvasController.LargadaText.gameObject.SetActive(true);
        yield return wait1;
        
        audioSource.Play();
        GTA2GameManager.instance.canvasController.LargadaText.color = Color.red;
        GTA2GameManager.instance.canvasController.LargadaText.text = "3";
        yield return wait1;

        GTA2GameManager.instance.canvasController.LargadaText.color = Color.yellow;
        GTA2GameManager.instance.canvasController.LargadaText.text = "2";

        yield return wait1;

        GTA2GameManager.instance.canvasController.LargadaText.color = Color.green;
        GTA2GameManager.instance.canvasController.LargadaText.text = "1";
        yield return wait1;

        GTA2GameManager.instance.canvasController.LargadaText.color = Color.white;
        GTA2GameManager.instance.canvasController.LargadaText.text = "Go";
        if (GTA2GameManager.instance.PlayerInsideVehicle) {
            GTA2GameManager.instance.PlayerCarVehicleFind.ThisBody.isKinematic = false;
        }
        RaceStarted = true;
        yield return wait1;

        GTA2GameManager.instance.canvasController.LargadaText.text = string.Empty;

        GTA2GameManager.instance.canvasController.LargadaText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the timer and ring index and places ring 0. RaceStarted stays false until Largada
    /// reaches Go, so Update neither times the race nor checks the vehicle during the countdown.
    /// </summary>
    void StartRace() {
        StartCoroutine(Largada());
        MissionsFailed = false;
        GTA2GameManager.instance.canvasController.RaceText.gameObject.SetActive(true);
        GTA2GameManager.instance.canvasController.RaceText.text = string.Empty;
        CurrentRaceTime = 0;
        CurrentRing = 0;
        SpawnedRing = PoolingManager.Instantiate(PooledObjectType.RingRace);
        SpawnedRing.transform.position = races[CurrentRaceIndex].RaceRingsPos[CurrentRing];
        SpawnedRing.transform.rotation = races[CurrentRaceIndex].RaceRingsRot[CurrentRing];
        ObjectiveMarker.SetTargetPosition(races[CurrentRaceIndex].RaceRingsPos[CurrentRing], true, true);
    }

    string minutes;
    string seconds;
    bool MissionsFailed;

    /// <summary>
    /// For example, 125.7 s gives Floor(2.095) = 2 minutes and Floor(5.7) = 5 seconds, shown as
    /// 02:05.
    /// </summary>
    void Update() {
        if (RaceStarted) {
            CurrentRaceTime += Time.deltaTime;
            minutes = Mathf.Floor(CurrentRaceTime / 60).ToString("00");
            seconds = Mathf.Floor(CurrentRaceTime % 60).ToString("00");
            GTA2GameManager.instance.canvasController.RaceText.text = (minutes + ":" + seconds);
            // Leaving the vehicle after Go fails the mission.
            if (!MissionsFailed) {
                if (!GTA2GameManager.instance.PlayerInsideVehicle) {
                    MissionFailed();
                }
            }
        }
    }

    public GlobalMissionsManager globalMissionmanager;

    void MissionFailed() {
        GlobalMissionsManager.FailMission();
    }

    /// <summary>
    /// Called after CurrentRing is incremented. Rings are indexed 0..NumberOfRings-1, so with 5
    /// rings, passing ring 4 makes CurrentRing 5 and completes the race. Otherwise a pooled ring is
    /// placed at the next baked position and the marker moves there.
    /// </summary>
    public void SetRingActive() {
        if (CurrentRing >= races[CurrentRaceIndex].NumberOfRings) {
            RaceStarted = false;
            RaceCompleted();
        }
        else {
            SpawnedRing = PoolingManager.Instantiate(PooledObjectType.RingRace);
            SpawnedRing.transform.position = races[CurrentRaceIndex].RaceRingsPos[CurrentRing];
            SpawnedRing.transform.rotation = races[CurrentRaceIndex].RaceRingsRot[CurrentRing];
            ObjectiveMarker.SetTargetPosition(races[CurrentRaceIndex].RaceRingsPos[CurrentRing], true, true);
        }
    }

    /// <summary>
    /// Reports the final elapsed time to GlobalMissionsManager.
    /// </summary>
    void RaceCompleted() {
        GTA2GameManager.instance.canvasController.RaceText.gameObject.SetActive(false);
        GlobalMissionsManager.WinMission(CurrentRaceTime);
    }

    /// <summary>
    /// Estimates medal times from the path through the rings only, without the start point. The
    /// summed distance between consecutive ring positions is divided by 1000 and by 115, 95 or 80,
    /// then multiplied by 3600. For example, 2300 gives 2.3, so gold is 2.3/115×3600 = 72, silver
    /// about 87.2 and bronze 103.5. Needs RaceRingsPos baked by ConvertRings.
    /// </summary>
    [ContextMenu("CalculateRaceTime")]
    public void CalculateRaceTime() {
        for (int i = 0; i < races.Length; i++) {
            races[i].RaceTimeGold = 0;
            races[i].RaceTimeSilver = 0;
            races[i].RaceTimeBronze = 0;
            float TotalDistance = 0;
            // The last ring has no successor, so the loop stops there; fewer than two rings give a
            // total of 0.
            for (int j = 0; j < races[i].NumberOfRings; j++) {
                if (j + 1 < races[i].NumberOfRings) {
                    TotalDistance += Vector3.Distance(races[i].RaceRingsPos[j], races[i].RaceRingsPos[j + 1]);
                }
                else {
                    break;
                }
            }
            TotalDistance = TotalDistance / 1000;
            races[i].RaceTimeGold = TotalDistance;
            races[i].RaceTimeSilver = TotalDistance;
            races[i].RaceTimeBronze = TotalDistance;
            races[i].RaceTimeGold = (races[i].RaceTimeGold / 115) * 3600;
            races[i].RaceTimeSilver = (races[i].RaceTimeSilver / 95) * 3600;
            races[i].RaceTimeBronze = (races[i].RaceTimeBronze / 80) * 3600;
        }
    }
    [ContextMenu("StartRace")]
    public void StartRaceEditor() {
        StartRace();
    }
    /// <summary>
    /// Bakes each race whose StartPointTR is still set: it records the index and ring count, copies
    /// ring positions and rotations, then destroys the start marker. A second pass destroys every
    /// race's ring Transforms and empties RaceRingsPoint, so running it again changes nothing.
    /// </summary>
    [ContextMenu("ConvertRings")]
    public void ConvertRings() {
        for (int i = 0; i < races.Length; i++) {
            if (races[i].StartPointTR != null) {
                races[i].raceIndex = i;
                races[i].NumberOfRings = races[i].RaceRingsPoint.Length;
                races[i].RaceRingsPos = new Vector3[races[i].RaceRingsPoint.Length];
                races[i].RaceRingsRot = new Quaternion[races[i].RaceRingsPoint.Length];
                races[i].StartPos = races[i].StartPointTR.position;
                races[i].StartRot = races[i].StartPointTR.eulerAngles;
                DestroyImmediate(races[i].StartPointTR.gameObject);
                races[i].StartPointTR = null;
                for (int j = 0; j < races[i].NumberOfRings; j++) {
                    races[i].RaceRingsPos[j] = races[i].RaceRingsPoint[j].position;
                    races[i].RaceRingsRot[j] = races[i].RaceRingsPoint[j].rotation;
                }
            }
        }
        // Runs for every race, including those skipped above, whose baked arrays are left as they
        // were.
        for (int i = 0; i < races.Length; i++) {
            for (int j = 0; j < races[i].RaceRingsPoint.Length; j++) {
                DestroyImmediate(races[i].RaceRingsPoint[j].gameObject);
            }
            races[i].RaceRingsPoint = new Transform[0];
        }
    }
}
