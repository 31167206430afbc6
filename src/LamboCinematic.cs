using UnityEngine;
using System.Collections;


/// <summary>
/// Crash scene: drives the Lambo into the Mustang, explodes it, and then hands over to the player
/// and the fight scene.
/// </summary>
public class LamboCinematic : MonoBehaviour
{
    public Rigidbody myBody;
    bool lockanim;
    public Transform pointForce;
    public Transform Force2Point;
    public Transform GoToPoint;
    public float speed;
    public Transform[] WheelsLambo;
    public Transform[] WheelsMustang;

    public float WheelSpeed = 90;
    bool StopWheel;
    public Animation MustangAnim;
    public GameObject ParticleLambo;
    public GameObject ParticleMustang;
    public GameObject ExplosionParticle;
    public SkinnedMeshRenderer skin;
    public Material RustMat;
    public Rigidbody[] Parts;
    public Color LamboColor;
    public Color MustangColor;
    public SkinnedMeshRenderer Mustangskin;
    public GameObject OldMustang;
    public CinematicCarCrash cinematicCar;
    public CameraShake Shake;

    /// <summary>
    /// Makes each part non-kinematic and solid, and pushes it from just below or just left of its
    /// position at random.
    /// </summary>
    void ExplodeParts()
    {

        for (int i = 0; i < Parts.Length; i++)
        {
            // The upper bound is exclusive, so Rand is 0 or 1.
            int Rand = Random.Range(0, 2);

            Vector3 Point = Rand == 1 ? Vector3.up : Vector3.right;
            Parts[i].isKinematic = false;
            Parts[i].AddExplosionForce(100, Parts[i].transform.position - Point, 90, 45);
            Parts[i].GetComponent<BoxCollider>().isTrigger = false;

        }


    }

    void Start()
    {
        StartCoroutine(ForcedExplodeCar());
    }

    public void SetVehicleColors()
    {
        skin.material.SetColor("_Color", LamboColor);
        Mustangskin.material.SetColor("_Color", MustangColor);

    }

    /// <summary>
    /// Ensures the explosion happens 4 s after start even if no collision with a Car-tagged object
    /// comes first.
    /// </summary>
    IEnumerator ForcedExplodeCar()
    {
        
        yield return new WaitForSeconds(4);

        if (!LockedExplosion)
        {
            StartCoroutine(DoExplosion());
            LockedExplosion = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Car"))
        {
            if (!DoRot)
            {
                DoRot = true;
            }
            // LockedExplosion ensures that the explosion coroutine starts only once, from
            // whichever comes first.
            if (!LockedExplosion)
            {
                StartCoroutine(DoExplosion());
                LockedExplosion = true;
            }

        }
    }

    bool LockedExplosion;
    IEnumerator DoExplosion()
    {
        yield return new WaitForSeconds(1);
        Shake.ActivateCameraShake(0.35f, 0.6f);
        ExplosionParticle.transform.position = transform.position;
        ExplosionParticle.SetActive(true);
        skin.material = RustMat;
        ExplodeParts();

        lockanim = true;
    }
    bool DoRot;
    float TimerRot;
    void Update()
    {
        // Tilts the car at 100 degrees per second for about 0.15 s after impact, which is roughly
        // 15 degrees.
        if (DoRot)
        {
            TimerRot += Time.deltaTime;
            if (TimerRot > 0.15f)
            {
                DoRot = false;
            }

            transform.Rotate(0, 0, -100 * Time.deltaTime, Space.World);

        }

        if (!lockanim)
        {
            // Moves the car toward -X at speed until it is within 1 unit of GoToPoint.
            transform.position += -Vector3.right * Time.deltaTime * speed;

            if (Vector3.Distance(transform.position, GoToPoint.position) < 1)
            {

                lockanim = true;
            }

            // Applies the forces only in the frame when the car arrives; lockanim then stops this
            // block from running again.
            if (lockanim)
            {
                myBody.AddExplosionForce(500, pointForce.position, 95, 120);
                myBody.AddRelativeForce(Force2Point.up * 750);

            }

        }
        // Smoke stops once the squared speed is below 10, about 3.16 units per second.
        if (myBody.velocity.sqrMagnitude < 10)
        {
            ParticleLambo.SetActive(false);
        }


        if (!StopWheel)
        {
            for (int i = 0; i < WheelsLambo.Length; i++)
            {
                WheelsLambo[i].Rotate(-WheelSpeed * Time.deltaTime, 0, 0, Space.Self);
            }
        }

        if (MustangAnim.isPlaying)
        {

            for (int i = 0; i < WheelsMustang.Length; i++)
            {
                WheelsMustang[i].Rotate(-WheelSpeed * Time.deltaTime, 0, 0, Space.Self);
            }
        }

        else if (ParticleMustang.activeSelf)
        {

            ParticleMustang.SetActive(false);
            StopWheel = true;

            OldMustang.SetActive(false);

            GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 1000, 0.5f);
            // The crash has played out, so it is no longer offered to skip.
            GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(false);


            GTA2GameManager.instance.PlayerCharacter.SetActive(true);
            // Makes the cutscene's TrueMustang the player's car.
            if(GTA2GameManager.instance.PlayerCar == null || GTA2GameManager.instance.PlayerCar != cinematicCar.TrueMustang)
            {
                GTA2GameManager.instance.PlayerCar = cinematicCar.TrueMustang;
            }
            GTA2GameManager.instance.PlayerCar.SetActive(true);
            StartCoroutine(DelayExitCar());


        }

    }

    public CinematicPunch cinematicPunch;

    /// <summary>
    /// Spawns the enemy, has the player get out after 1 s, then starts the next scene 3 s later.
    /// </summary>
    IEnumerator DelayExitCar()
    {
        cinematicPunch.InstAsshole();
        yield return new WaitForSeconds(1);

        // The camera target for the current state is set to the player before the exit.
        cinematicCar.Targets[(int)cinematicCar.myState] = GTA2GameManager.instance.PlayerCharacter.transform;
        // The player may have got out of the car already.
        if (GTA2GameManager.instance.PlayerInsideVehicle)
        {
            GTA2GameManager.instance.ExitVehicle();
        }
        yield return new WaitForSeconds(3);
        cinematicCar.CameraTR.gameObject.SetActive(false);
        NextAnim.SetActive(true);
    }
    public GameObject NextAnim;
}
