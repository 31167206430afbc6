/*
 * Runs the jetski ring course and then the handover to the next scene. Start spawns the jetski at
 * SpawnP, seats the player on it and aims the objective marker at the first ring, and UpdateRing
 * steps through Rings. After the last ring, Update slows time almost to a stop and moves the
 * player out to the safe house. It then switches to the second character and activates
 * NextCinematic.
 */
using System.Collections;
using UnityEngine;

public class JetskiTutorial : MonoBehaviour {
    public GameObject Jetski;
    public Transform SpawnP;
    public Transform finalPositionJetski;
    public GameObject[] Rings;
    public int CurrentRing;
    public GameObject NextCinematic;
    private bool Done;
    private bool StartCam;
    private float TimeCam;

    public AnimationCurve CamCurve;

    public GameObject[] ToDisable;

    // Use this for initialization
    void Start () {
        GTA2GameManager.instance.cameraMain.GetComponent<AudioListener>().enabled = true;
        GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000.0f, 0.3f);
        Jetski = Instantiate(Resources.Load<GameObject>("PlayableVehicles/JetSki"), SpawnP.position, SpawnP.rotation);
        GTA2GameManager.instance.PlayerCharacter.transform.position = SpawnP.position;
        // The cinematic before switches the player back on as it hands over; OnEnterVehicle measures from him.
        ThirdPersonPlayerController.FindPlayer();

        // Clearing the list first makes the new jetski the only candidate OnEnterVehicle can
        // choose.
        GTA2GameManager.instance.nearestCar.NearestCars.Clear();
        GTA2GameManager.instance.nearestCar.NearestCars.Add(Jetski.transform);
        GTA2GameManager.instance.OnEnterVehicle();


        ObjectiveMarker.SetTargetPosition(Rings[CurrentRing].transform.position, true, false);

        // Disabler switches the ToDisable objects off after 5 seconds of scaled time.
        StartCoroutine(Disabler());
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(false);
    }

    IEnumerator Disabler() {
        yield return new WaitForSeconds(5);
        for (int i = 0; i < ToDisable.Length; i++) {
            ToDisable[i].SetActive(false);
        }
    }

    public void UpdateRing() {
        Rings[CurrentRing].SetActive(false);
        CurrentRing++;
        // Passing the last ring sets Done instead of showing another. With three rings, the third
        // call moves CurrentRing from 2 to 3, which is past Length - 1 = 2, so Done is set and no
        // ring is shown.
        if (CurrentRing > Rings.Length - 1) {
            Done = true;
        } else {
            Rings[CurrentRing].SetActive(true);
            ObjectiveMarker.SetTargetPosition(Rings[CurrentRing].transform.position, true, false);
        }
    }

    void Update() {
        if (Done) {
            // Time.deltaTime itself shrinks as timeScale falls, so the slowdown eases off. Once
            // timeScale is under 0.01, Cam is disabled, the marker is hidden and StartCam begins.
            Time.timeScale -= Time.deltaTime * 10.0f;
            if (Time.timeScale < 0.01f) {
                Done = false;
                StartCam = true;
                GTA2GameManager.instance.Cam.enabled = false;
                ObjectiveMarker.Hide();
            }
        }
        if (StartCam) {
            // Unscaled time is needed here because timeScale is now near zero. The factor of 5
            // makes this wait about 0.2 real seconds.
            TimeCam += Time.unscaledDeltaTime * 5.0f;
            if (TimeCam > 1.0f) {
                // If the player is still riding, he is detached and placed at the safe-house point
                // before the jetski is hidden and the player character is switched.
                if (GTA2GameManager.instance.PlayerInsideVehicle) {
                    GTA2GameManager.instance.PlayerInsideVehicle = false;
                    GTA2GameManager.instance.PlayerCarVehicleFind = null;
                    GTA2GameManager.instance.PlayerCharacter.transform.parent = null;
                    GTA2GameManager.instance.PlayerCharacter.transform.position = GTA2GameManager.instance.SafeHousePlayerPos.position;
                    GTA2GameManager.instance.PlayerCharacter.transform.rotation = GTA2GameManager.instance.SafeHousePlayerPos.rotation;
                    GTA2GameManager.instance.PlayerCar.SetActive(false);
                    GTA2GameManager.instance.PlayerCar = null;
                }
                GTA2GameManager.instance.UsingPlayer2 = true;
                GTA2GameManager.instance.ChangePlayerWhileInGame();
                StartCam = false;
                GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, false, 1000.0f, 1.0f);
                NextCinematic.SetActive(true);
                // Disabling this object stops Update, so the handover runs only once.
                gameObject.SetActive(false);
            }
        }
    }

    void SmoothLook(Vector3 newDirection) {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(newDirection), Time.deltaTime);
    }
}
