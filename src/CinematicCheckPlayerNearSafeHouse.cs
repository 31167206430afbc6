using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// When the player reaches the trigger, hands control back, restores the world disabled for the
/// cutscenes and marks them done.
/// </summary>
public class CinematicCheckPlayerNearSafeHouse : MonoBehaviour
{
    public JetskiTutorial jet;
    public CinematicPunch punch;
    public CinematicSafeHouse safeHouse;
    public GameObject[] ToDestroy;
    public GameObject cinematicCity;
    public GameObject Tutorial;
    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {

            //comeca o tutorial

            GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(false);
            // The hider is added to the enter-vehicle prompt here and removed again by
            // CinematicSafeHouse.
            GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.AddComponent<PlatformObjectHider>();

            GTA2GameManager.instance.PlayerCharacter.GetComponent<ThirdPersonUserControl>().active = true;
            Destroy(GTA2GameManager.instance.canvasController.EnterVehicle.gameObject.GetComponent<BlinkUiImage>());
            GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, 0.8f);

            // The marker moves only if a telephone is found; otherwise it stays where it was.
            Telephone MyClosestTel = Telephone.GetClosestTo(ThirdPersonPlayerController.PlayerTransform.position);

            if (MyClosestTel != null)
            {
                ObjectiveMarker.SetTargetPosition(MyClosestTel.transform.position, true, true);
            }


            // Reactivates objects that CinematicSafeHouse and JetskiTutorial switched off for the
            // cutscenes.
            for (int i = 0; i < safeHouse.ToDisable.Length; i++)
            {
                safeHouse.ToDisable[i].SetActive(true);
            }

            for (int i = 0; i < jet.ToDisable.Length; i++)
            {
                jet.ToDisable[i].SetActive(true);
            }


            Destroy(punch.Asshole);
            for (int i = 0; i < ToDestroy.Length; i++)
            {
                Destroy(ToDestroy[i]);

            }
            Tutorial.SetActive(true);
            GTA2GameManager.instance.ChangePlayerWhileInGame();
            // Releases the objective lock that CinematicSafeHouse set.
            GlobalMissionsManager.LockChangeObjective = false;
            // Persists that the cutscenes have been completed.
            PlayerPrefs.SetInt("CinematicsDone", 1);
            GTA2GameManager.instance.AdjustCameraFarByQuality(false);

            // Destroying the trigger makes this run only once.
            Destroy(gameObject);
        }



    

}

    
}
