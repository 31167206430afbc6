/*
 * Keeps the player's parked car between sessions through PlayerPrefs. A car driven in by the
 * player closes the entrance and is remembered; when the player then walks out on foot, its name
 * and body and glass colours are saved. When the player arrives on foot with no car here, the
 * saved name is loaded from Resources under PlayableVehicles/ and the stored colours are applied.
 * Driving a car out overwrites the saved name and reopens the entrance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerGarage : MonoBehaviour
{
    /// <summary>
    /// Set when a car is parked or restored; cleared only when the player drives a car out.
    /// </summary>
    public bool carIsHere;

    public Transform Entrance;

    private GameObject Vehicle; //Garage has a vehicle the current player vehcicle

    /// <summary>
    /// True while the parked car sits here awaiting the player's exit on foot; the on-foot entry
    /// branch is skipped while it holds.
    /// </summary>
    private bool isInside;

    private Animator thisAnimator;

    void Start()
    {
        thisAnimator = Entrance.GetComponent<Animator>();
    }

    void CloseEntrance()
    {
        thisAnimator.SetTrigger("Close");
    }
    void OpenEntrance()
    {
        thisAnimator.SetTrigger("Open");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            if (other.GetComponent<VehicleFindScript>().PlayerInsideThisVehicle)
            {
                CloseEntrance();
                Vehicle = other.gameObject;
                isInside = true;
                carIsHere = true;
            }
        }
        else if (other.CompareTag("Player") && !isInside)
        {
            if (!carIsHere)
            {
                string LastCarSaved = PlayerPrefs.GetString("CarSaved");
                if (!string.IsNullOrEmpty(LastCarSaved))
                {
                    // Arriving on foot, the saved car is brought back from its prefab.
                    if (Vehicle == null)
                    {
                        // An existing Vehicle reference is reused and only recoloured, so a second
                        // restore does not spawn a copy.
                        Vehicle = Instantiate(Resources.Load<GameObject>("PlayableVehicles/" + LastCarSaved), transform.position, transform.rotation);
                    }
                    // Three-argument Color leaves alpha at 1; the keys match those written on the
                    // on-foot exit.
                    Color ColorCar = new Color(PlayerPrefs.GetFloat("ColorCarR"), PlayerPrefs.GetFloat("ColorCarG"), PlayerPrefs.GetFloat("ColorCarB"));
                    Vehicle.GetComponent<EVP.VehicleDamage>().CarRenderers.material.SetColor("_Color", ColorCar);
                    Color ColorGlass = new Color(PlayerPrefs.GetFloat("ColorGlassR"), PlayerPrefs.GetFloat("ColorGlassG"), PlayerPrefs.GetFloat("ColorGlassB"));
                    Vehicle.GetComponent<EVP.VehicleDamage>().GlassRenderer.material.SetColor("_GlassColor", ColorGlass);

                    carIsHere = true;
                    isInside = true;
                }

            }

            // Runs whether or not a car was restored.
            CloseEntrance();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Vehicle"))
        {
            if (other.GetComponent<VehicleFindScript>().PlayerInsideThisVehicle)
            {
                Vehicle = null;
                isInside = false;
                PlayerPrefs.SetString("CarSaved", null);
                carIsHere = false;
                OpenEntrance();
            }
        }
        else if (other.CompareTag("Player"))
        {
            if (isInside)
            {
                // Saved only on the on-foot exit that follows a parked car; PlayerPrefs.Save then
                // writes the keys out.
                PlayerPrefs.SetString("CarSaved", Vehicle.GetComponent<VehicleFindScript>().Name);
                Color ColorCar = Vehicle.GetComponent<EVP.VehicleDamage>().CarRenderers.material.GetColor("_Color");
                PlayerPrefs.SetFloat("ColorCarR", ColorCar.r);
                PlayerPrefs.SetFloat("ColorCarG", ColorCar.g);
                PlayerPrefs.SetFloat("ColorCarB", ColorCar.b);
                Color ColorGlass = Vehicle.GetComponent<EVP.VehicleDamage>().GlassRenderer.material.GetColor("_GlassColor");
                PlayerPrefs.SetFloat("ColorGlassR", ColorGlass.r);
                PlayerPrefs.SetFloat("ColorGlassG", ColorGlass.g);
                PlayerPrefs.SetFloat("ColorGlassB", ColorGlass.b);
                PlayerPrefs.Save();
                isInside = false;
                OpenEntrance();
            }
            else
            {
                OpenEntrance();
                isInside = false;
            }
        }
    }
}
