using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Scene where the player meets Isabella, with voiced lines; it ends by sending the player to the
/// car and marking the safe house. It can be skipped.
/// </summary>
public class CinematicSafeHouse : MonoBehaviour, ISkipManager
{
    public enum TextTypes
    {
        Male, Female, NPC, None,
    }
    public Transform SafeHouseDestination;
    public TMPro.TextMeshProUGUI FemaleText;
    public TMPro.TextMeshProUGUI MaleText;
    public TMPro.TextMeshProUGUI NpcText;

    public Transform p1;
    public Transform p2;
    public Transform target;
    public AnimationCurve animCurve;
    float TimerAnim;
    public Transform cameraTR;
    bool DoneFirst;
    public CinematicCarCrash cinematiccar;
    public GameObject LastPoint;
    public GameObject[] ToDisable;
    public AudioSource MyAudio;
    public AudioClip[] audios;
    public float timeMult = 1;
    void Start()
    {
        // The skip button is shown only for this scene; both the normal end and SkipCinematic hide
        // it again.
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(true);
        StartCoroutine(TextDisplays());
    }


    void LateUpdate()
    {

        if (!DoneFirst)
        {


            TimerAnim += Time.deltaTime * timeMult;

            cameraTR.position = Vector3.Lerp(p1.position, p2.position, animCurve.Evaluate(TimerAnim));

            cameraTR.LookAt(target.position);

        }

    }
    IEnumerator TextDisplays()
    {
        yield return new WaitForSeconds(1f);
        DisplayText(TextTypes.Male, "Isabella? What are you doing here?");
        // audios needs at least 8 clips: 0 to 2 are used here and 3 to 7 in
        // DialogsDuringTravelToSafeHoue.
        MyAudio.PlayOneShot(audios[0]);
        yield return new WaitForSeconds(3);
        DisplayText(TextTypes.Female, "I'm here to see if you are ok!");
        MyAudio.PlayOneShot(audios[1]);
        yield return new WaitForSeconds(3);
        DisplayText(TextTypes.Male, "We can’t talk now, lets move! come on!");
        MyAudio.PlayOneShot(audios[2]);

        for (int i = 0; i < ToDisable.Length; i++)
        {
            ToDisable[i].SetActive(false);
        }

        // Locks the objective so that it stays on the safe house until
        // CinematicCheckPlayerNearSafeHouse unlocks it.
        GlobalMissionsManager.LockChangeObjective = true;
        ObjectiveMarker.SetTargetPosition(SafeHouseDestination.position, true, true);

        yield return new WaitForSeconds(3);
        DisplayText(TextTypes.None, string.Empty);

        DoneFirst = true;

        // Undoes the hider added during the fight scene so the enter-vehicle prompt can appear.
        Destroy(GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.GetComponent<PlatformObjectHider>());

        for (int i = 0; i < cinematiccar.ToDisable.Length; i++)
        {
            cinematiccar.ToDisable[i].SetActive(true);
        }
        // Element 1 is switched off again after the car-crash objects are restored; ToDisable
        // needs at least 2 entries.
        ToDisable[1].SetActive(false);


        GTA2GameManager.instance.PlayerCharacter.transform.LookAt(cinematiccar.TrueMustang.transform.position);
        // Switching to Inactive before ThirdPersonView makes the third-person mode start up again
        // from scratch.
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.Inactive);
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
        GTA2GameManager.instance.PlayerCharacter.GetComponent<ThirdPersonUserControl>().active =  false;
        // This component keeps the car at its spawn point until the player gets in and then plays
        // the in-car dialogue.
        cinematiccar.TrueMustang.AddComponent<DialogsDuringTravelToSafeHoue>();

        // Frees the car's rigidbody so it can be driven.
        cinematiccar.TrueMustang.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;


        LastPoint.SetActive(true);
        // Deactivating this object ends LateUpdate and the coroutine, so the lines below run in
        // the same frame as the last statements of the scene.
        gameObject.SetActive(false);
        GTA2GameManager.instance.cameraMain.GetComponent<AudioListener>().enabled = true;

        GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.AddComponent<BlinkUiImage>();
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(false);

    }

    public void DisplayText(TextTypes textType, string SentText)
    {
        MaleText.text = string.Empty;
        FemaleText.text = string.Empty;
        NpcText.text = string.Empty;
        StopCoroutine(TextDisplays());
        // Stops any line still playing on MyAudio before the next line's text is shown.
        MyAudio.Stop();
        switch (textType)
        {
            case TextTypes.Male:
                MaleText.text = SentText;
                break;
            case TextTypes.Female:
                FemaleText.text = SentText;

                break;
            case TextTypes.NPC:
                NpcText.text = SentText;
                break;

        }
    }

    /// <summary>
    /// Brings the game to the same end state as the last part of TextDisplays, without the dialogue
    /// and waits.
    /// </summary>
    public void SkipCinematic()
    {
        MaleText.text = string.Empty;
        FemaleText.text = string.Empty;
        NpcText.text = string.Empty;

        for (int i = 0; i < ToDisable.Length; i++)
        {
            ToDisable[i].SetActive(false);
        }

        GlobalMissionsManager.LockChangeObjective = true;
        ObjectiveMarker.SetTargetPosition(SafeHouseDestination.position, true, true);

        DoneFirst = true;

        for (int i = 0; i < cinematiccar.ToDisable.Length; i++)
        {
            cinematiccar.ToDisable[i].SetActive(true);
        }
        ToDisable[1].SetActive(false);
        GTA2GameManager.instance.PlayerCharacter.transform.LookAt(cinematiccar.TrueMustang.transform.position);
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.Inactive);
        ViewModeManager.ChangeMode(ViewModeManager.ViewModeType.ThirdPersonView);
        GTA2GameManager.instance.PlayerCharacter.GetComponent<ThirdPersonUserControl>().active = false;
        cinematiccar.TrueMustang.AddComponent<DialogsDuringTravelToSafeHoue>();
        cinematiccar.TrueMustang.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        LastPoint.SetActive(true);
        gameObject.SetActive(false);
        GTA2GameManager.instance.cameraMain.GetComponent<AudioListener>().enabled = true;
        Destroy(GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.GetComponent<PlatformObjectHider>());
        // Unlike the normal ending, it also explicitly enables and shows the prompt.
        GTA2GameManager.instance.canvasController.EnterVehicle.enabled = true;
        GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.SetActive(true);
        GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.AddComponent<BlinkUiImage>();
    }


}
