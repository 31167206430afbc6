/*
 * Repairs a player-driven vehicle that enters the shop. Entry records it and closes the entrance;
 * DoRepair runs two seconds later to play the audio and call VehicleDamage.Repair, and the
 * entrance reopens two seconds after that.
 */
using UnityEngine;

public class RepairShopController : MonoBehaviour
{

    private GameObject Vehicle;

    public Transform Entrance;

    bool isInside;

    AudioSource thisAudio;

    Animator thisAnimator;

    ChangeCharacter changeCharacter;
    void Start()
    {
        thisAudio = GetComponent<AudioSource>();

        thisAnimator = Entrance.GetComponent<Animator>();

        changeCharacter = FindObjectOfType<ChangeCharacter>();
    }

    void CloseEntrance()
    {
        thisAnimator.SetTrigger("Close");

        // Invoke looks methods up by name, so renaming DoRepair or OpenEntrance breaks these
        // timers without a compile error.
        Invoke("DoRepair", 2f);
    }
    void OpenEntrance()
    {
        thisAnimator.SetTrigger("Open");
        isInside = false;
    }

    void DoRepair()
    {
        // If the vehicle drove out before the timer fired, no repair happens and the entrance
        // reopens at once.
        if (!isInside)
        {
            OpenEntrance();
            return;
        }

        thisAudio.Play();
        Vehicle.GetComponent<EVP.VehicleDamage>().Repair();

        Invoke("OpenEntrance", 2f);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            if (other.GetComponent<VehicleFindScript>().PlayerInsideThisVehicle)
            {
                changeCharacter.EnableVehicle(this.gameObject);

                Vehicle = other.gameObject;

                isInside = true;

                CloseEntrance();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            if (other.GetComponent<VehicleFindScript>().PlayerInsideThisVehicle)
            {
                changeCharacter.EnableVehicle(Vehicle);
                Vehicle = null;
                isInside = false;
            }
        }
    }


}
