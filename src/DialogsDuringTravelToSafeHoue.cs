using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.Audio;

/// <summary>
/// Added to the car at the end of the safe-house scene; holds the car in place until the player
/// enters it, then plays the dialogue for the drive.
/// </summary>
public class DialogsDuringTravelToSafeHoue : MonoBehaviour
{
    private VehicleFindScript vehicleFind;
    CinematicSafeHouse CinematicSafeHouse;
    bool StopUpdate;
    WaitForSeconds wait4 = new WaitForSeconds(4);
    AudioSource MyAudio;
    bool FirstEntry;
    void Awake()
    {
        vehicleFind = GetComponent<VehicleFindScript>();
        // Needs a CinematicSafeHouse object in the scene, since its subtitles and audios are
        // reused.
        CinematicSafeHouse = FindObjectOfType<CinematicSafeHouse>();

        MyAudio = gameObject.AddComponent<AudioSource>();
        MyAudio.dopplerLevel = 0;
        MyAudio.playOnAwake = false;
    }
    void Update()
    {
        if (StopUpdate)
        {
            return;
        }


        // Runs only once: StopUpdate stops all later checks after the first time the player
        // enters.
        if (vehicleFind.PlayerInsideThisVehicle)
        {
            FirstEntry = true;
            PlayerPrefs.SetInt("CinematicsDone", 1);
            StopUpdate = true;

            StartCoroutine(Dialogs());

        }
        else if (!FirstEntry && GTA2GameManager.instance.PlayerCar != null)
        {
            // Until the first entry, the player's car is pinned to the spawn point every frame.
            GTA2GameManager.instance.PlayerCar.transform.position = CinematicSafeHouse.cinematiccar.TrueMustangSpawnPoint.position;
            GTA2GameManager.instance.PlayerCar.transform.rotation = CinematicSafeHouse.cinematiccar.TrueMustangSpawnPoint.rotation;
        }


    }

    IEnumerator Dialogs()
    {
        yield return wait4;
        // Frees the rigidbody constraints again after a 4 s wait.
        GTA2GameManager.instance.PlayerCar.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        yield return new WaitForSeconds(5);
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.Female, "Dad, i was worried about you, why don’t we leave Rock City?");
        MyAudio.PlayOneShot(CinematicSafeHouse.audios[3]);
        yield return wait4;
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.Male, "I can’t leave!");
        MyAudio.PlayOneShot(CinematicSafeHouse.audios[4]);
        yield return new WaitForSeconds(1.5f);
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.Male, "This is my city and I need to take care of this.");
        MyAudio.PlayOneShot(CinematicSafeHouse.audios[5]);
        yield return wait4;
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.Male, "You should go back to your mother, Rock City is no place for you.");
        MyAudio.PlayOneShot(CinematicSafeHouse.audios[6]);

        yield return wait4;
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.Female, "No! I’m going to help you, no matter what!");
        MyAudio.PlayOneShot(CinematicSafeHouse.audios[7]);

        yield return wait4;
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.Male, "...");
        yield return wait4;
        CinematicSafeHouse.DisplayText(CinematicSafeHouse.TextTypes.None, string.Empty);





    }



}
