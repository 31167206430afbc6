/*
 * Opens a garage door for a player who drives in, then freezes and recolours their car. Every
 * enabled garage registers in a static list that GetClosestTo scans. Entering the trigger in a
 * vehicle starts the door opening. Once the player is within 3 units, Update either wins the
 * mission or fades the screen, freezes the car and pulls the camera back. It then starts
 * DelayOpenDoor, which after four seconds recolours the car, returns control and reopens the door.
 * OpenDoor and CloseDoor run every frame and share DoorValue, so opening and closing pick up from
 * wherever the door is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controla la puerta del garage en el juego, esta si reacciona a que esta el jugador en un vehículo dentro.
/// </summary>
public class Garage : MonoBehaviour
{

    /// <summary>
    /// Each garage adds itself in OnEnable and removes itself in OnDisable, so GetClosestTo only
    /// sees enabled garages.
    /// </summary>
    private static List<Garage> garages = new List<Garage>();

    public bool Triggered = false;
    public Transform Door;
    public AnimationCurve Curve;

    private AudioSource MyAudio;

    /// <summary>
    /// The door slides between these two local positions, which differ only in z; Curve applied to
    /// DoorValue picks the point between them.
    /// </summary>
    Vector3 OpenedLocalPos = new Vector3(4.559623f, 0.251475f, -0.23f);
    Vector3 ClosedLocalPos = new Vector3(4.559623f, 0.251475f, -4.358317f);
    private Vector3 CamPivotStartPos;

    bool Open = false;
    bool Close = false;
    /// <summary>
    /// Shared progress of both door steps: OpenDoor raises it and CloseDoor lowers it, so a close
    /// started halfway through opening runs back from the current point.
    /// </summary>
    float DoorValue = 0;

    /// <summary>
    /// Static, so one setting decides for every garage whether reaching it wins mission 0 or only
    /// fades the screen.
    /// </summary>
    public static bool FinishMissionOnClear = false;

    private void OnEnable()
    {
        garages.Add(this);
    }
    private void OnDisable()
    {
        garages.Remove(this);
    }

    void Start()
    {
        MyAudio = GetComponent<AudioSource>();
        MyAudio.enabled = false;
    }
    protected void OnTriggerEnter(Collider other)
    {
        if(GTA2GameManager.instance.PlayerInsideVehicle && other.CompareTag("Player"))
        {
            Triggered = true;
            Close = false;
            Open = true;
            // Saved so OnTriggerExit can put the pivot back after Update has shifted it.
            CamPivotStartPos = GTA2GameManager.instance.Cam.Pivot.localPosition;
        }
    }
    protected void OnTriggerExit(Collider other)
    {
        if (GTA2GameManager.instance.PlayerInsideVehicle && other.CompareTag("Player"))
        {
            Triggered = false;
            Open = false;
            Close = true;
            MyAudio.enabled = false;
            GTA2GameManager.instance.Cam.Pivot.localPosition = CamPivotStartPos;
        }
    }
    /// <summary>
    /// Runs four seconds after the player reaches the garage: gives the car a random colour, undoes
    /// the input and kinematic freeze set in Update, and reopens the door.
    /// </summary>
    private IEnumerator DelayOpenDoor()
    {
        yield return new WaitForSeconds(4);

        GTA2GameManager.instance.PlayerCarVehicleFind.vehicleDamage.CarRenderers.material.SetColor("_Color", new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)));
        GTA2GameManager.instance.PlayerCar.GetComponent<EVP.VehicleStandardInput>().enabled = true;
        GTA2GameManager.instance.PlayerCarVehicleFind.ThisBody.isKinematic = false;
        Open = true;
        GTA2GameManager.instance.canvasController.scaleUI.StartScale(false);
    }
    // Update is called once per frame
    void Update()
    {
        if (Triggered)
        {
            if (GTA2GameManager.instance.PlayerCar == null) return;
            // The sequence waits until the player is within 3 units of the garage by
            // ChebyshevDistance, not merely inside the trigger.
            if (MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) < 3)
            {
                if (FinishMissionOnClear)
                {
                    GlobalMissionsManager.WinMission(0);
                }
                else
                {
                    GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, .5f, .2f);
                }
                MyAudio.enabled = true;
                MyAudio.Play();
                // Input off and a kinematic body keep the car still while the screen fades and the
                // coroutine waits.
                GTA2GameManager.instance.PlayerCar.GetComponent<EVP.VehicleStandardInput>().enabled = false;
                GTA2GameManager.instance.PlayerCarVehicleFind.ThisBody.isKinematic = true;
                // Moves the pivot 12 units back and 3 up along its own axes; leaving the trigger
                // restores the local position saved on entry.
                GTA2GameManager.instance.Cam.Pivot.position -= GTA2GameManager.instance.Cam.Pivot.forward * 12f;
                GTA2GameManager.instance.Cam.Pivot.position += GTA2GameManager.instance.Cam.Pivot.up * 3f;
                StartCoroutine(DelayOpenDoor());
                // Cleared so the sequence runs once per entry; Close starts the door shutting
                // behind the car.
                Triggered = false;
                NotorietyManager.ReduceNotoriety(10000);
                Close = true;
                GTA2GameManager.instance.canvasController.scaleUI.StartScale(true);
            }
        }
        // Both steps run every frame whether or not the garage was triggered, so a door that is
        // moving keeps moving.
        OpenDoor();
        CloseDoor();
    }
    void OpenDoor()
    {
        if (Open)
        {
            // Half of deltaTime per frame makes a full sweep take about two seconds: at 60 fps
            // each frame adds about 0.0083, and DoorValue passes 0.99 after roughly 119 frames.
            DoorValue += Time.deltaTime / 2;
            Door.localPosition = Vector3.Lerp(ClosedLocalPos, OpenedLocalPos, Curve.Evaluate(DoorValue));
            // DoorValue is not clamped, so it can stop slightly above 0.99 and that value is what
            // Curve reads next time.
            if (DoorValue > .99f)
            {
                Open = false;
            }
        }
    }
    void CloseDoor()
    {
        if (Close)
        {
            DoorValue -= Time.deltaTime / 2;
            Door.localPosition = Vector3.Lerp(ClosedLocalPos, OpenedLocalPos, Curve.Evaluate(DoorValue));
            if (DoorValue < .01f)
            {
                Close = false;
            }
        }
    }
    /// <summary>
    /// Returns the enabled garage nearest to the position, or null when none is enabled; on equal
    /// distances the lower index wins because only a strictly smaller distance replaces the
    /// candidate.
    /// </summary>
    public static Garage GetClosestTo(Vector3 position)
    {
        float dist = Mathf.Infinity;
        int candidate = -1;
        for (int i = 0; i < garages.Count; i++)
        {
            float d = MathfUtils.ChebyshevDistance(garages[i].transform.position, position);
            if (d < dist)
            {
                dist = d;
                candidate = i;
            }
        }

        if (candidate == -1)
        {
            return null;
        }
        else
        {
            return garages[candidate];
        }
    }
}
