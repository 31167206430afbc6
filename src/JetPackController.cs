/*
 * Flies a jetpack. Start registers it with the game manager, copies the player's velocity and
 * calls EnterJetPack. FixedUpdate reads input: forward tilts it and pushes forward and up, back
 * pushes backward unless Parachute is set, and sideways turns it at 100 degrees per second. With
 * Parachute set, the canopy grows along OpenCurve and a downward ray checks for ground. On landing
 * it calls ExitJetPack once, blocks input, destroys itself 15 seconds later and pitches until it
 * disables itself.
 */
using UnityEngine;

public class JetPackController : MonoBehaviour
{

    Rigidbody MyBody;
    Transform myTransform;
    public float ForwardSpeed = 2;
    public float UpSpeed = 2;

    Vector3 DesiredFrontRot;
    Vector3 DesiredBackRot;

    public bool Parachute = false;
    public Transform ParachuteObj;
    bool BlockActions=false;

    bool Opened;
    float OpenValue;
    public AnimationCurve OpenCurve;
    float CurveReturn;

    bool PlayerLeave = false;

	void Start ()
    {
        MyBody = GetComponent<Rigidbody>();
        myTransform = GetComponent<Transform>();
        // These are pitch targets of 10 degrees each way from the starting pose; y and z are
        // rewritten before use, so only the pitch stays fixed.
        DesiredFrontRot = myTransform.localEulerAngles;
        DesiredFrontRot.x += 10;
        DesiredBackRot = myTransform.localEulerAngles;
        DesiredBackRot.x -= 10;
        GTA2GameManager.instance.JetPack = gameObject;
        MyBody.velocity = GTA2GameManager.instance.PlayerCharacter.GetComponent<Rigidbody>().velocity;
        GTA2GameManager.instance.EnterJetPack();
    }
	
	void FixedUpdate ()
    {
        if (!BlockActions)
        {
            if (InputController.GetAxis(InputAxis.Vertical) > .1f)
            {
                DesiredFrontRot.y = myTransform.localEulerAngles.y;
                DesiredFrontRot.z = 0;
                myTransform.localEulerAngles = DesiredFrontRot;
                MoveJet(myTransform.forward * ForwardSpeed + myTransform.up * UpSpeed);
            }
            if (InputController.GetAxis(InputAxis.Vertical) < -.1f)
            {
                if (!Parachute)
                {
                    DesiredBackRot.y = myTransform.localEulerAngles.y;
                    DesiredBackRot.z = 0;
                    myTransform.localEulerAngles = DesiredBackRot;
                    MoveJet(-myTransform.forward * ForwardSpeed);
                }
            }

            if (InputController.GetAxis(InputAxis.Horizontal) > .1f)
            {
                myTransform.Rotate(0, 100 * Time.deltaTime, 0, Space.Self);
                MoveJet(myTransform.forward);
            }
            if (InputController.GetAxis(InputAxis.Horizontal) < -.1f)
            {
                myTransform.Rotate(0, -100 * Time.deltaTime, 0, Space.Self);
                MoveJet(myTransform.forward);
            }           
        }
        if (Parachute)
        {
            ParachuteFunction();
        }

    }

    void MoveJet(Vector3 Dir)
    {
        if (!Parachute)
        {
            MyBody.velocity += Dir;
            // Dividing by 1.25 after adding acts as drag, so steady velocity is where v = (v +
            // Dir) / 1.25, that is v = 4·Dir. With both speeds at 2, holding forward tends toward
            // 8 forward and 8 up, ignoring gravity and collisions.
            MyBody.velocity /= 1.25f;
        }
        else
        {
            // In parachute mode a seventh of Dir is added each step, with no damping.
            MyBody.velocity += Dir/7;
        }
    }
    
    const float MaxAltitudeRaycast = 3;
    Ray ray = new Ray();
    Vector3 RayOriginHeight = new Vector3(0, .3f, 0);

    void ParachuteFunction()
    {
        if (!Opened)
        {
            // OpenValue grows 1.5 per second, so the curve's 0 to 1 range is covered in about two
            // thirds of a second; the canopy is scaled evenly by the curve value.
            OpenValue += Time.deltaTime * 1.5f;
            CurveReturn = OpenCurve.Evaluate(OpenValue);
            ParachuteObj.localScale = new Vector3(CurveReturn, CurveReturn, CurveReturn);
            if (OpenValue >= 1)
            {
                Opened = false;
            }

        }
        CheckGround();
        if (grounded)
        {
            if (!PlayerLeave)
            {
                GTA2GameManager.instance.ExitJetPack();
                BlockActions = true;
                PlayerLeave = true;
                gameObject.AddComponent<onlyDestroyAfterSeconds>().time=15;
			}
            myTransform.Rotate(-30 * Time.deltaTime, 0, 0, Space.Self);
            // DeltaAngle maps eulerAngles.x (0 to 360) into -180 to 180, so 300 reads as -60; the
            // jetpack disables itself once the value drops below -70.
            if (Mathf.DeltaAngle(0, myTransform.eulerAngles.x) < -70)
            {
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Bit mask for layers 0, 4, 8 and 12.
    /// </summary>
    LayerMask collisionLayers = (1 << 0 | 1 << 4 | 1 << 8 | 1 << 12);

    bool grounded;

    void CheckGround()
    {
        // The ray starts 0.3 above the pivot and points along the jetpack's own down, so tilting
        // changes where ground is sought within 3 units.
        ray.origin = transform.position + RayOriginHeight;
        ray.direction = -myTransform.up;
        if (Physics.Raycast(ray,MaxAltitudeRaycast,collisionLayers))
        {
            grounded = true;
        }
        else
        {
            grounded = false;
        }
    }

}
