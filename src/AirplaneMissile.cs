/*
 * Flies a pooled missile either straight along its facing or, once given a target, along a curved
 * path onto that target, and replaces it with a pooled explosion on contact. The missile starts
 * moving one frame after enabling, when its launch velocity is read from its current facing. It
 * switches itself off after five seconds unless it collides first. The guided path is used only
 * after SetTarget has supplied a transform.
 */
using UnityEngine;
using System.Collections;

public class AirplaneMissile : MonoBehaviour
{
    public PooledObjectType explosion;
    public float speed;

    Transform transform;
    Vector3 forward;


    AudioSource myAudio;

    Vector3 SpawnedPos;
    Transform target;

    public AnimationCurve MissileCurve;

    float Value;

    const float MaxTime = 2;

    const float LookSpeed = 0.3f;

    Vector3 direction;
    Quaternion toRotation;

    bool PosUpdated;

    /// <summary>
    /// Starting Value at -0.2 gives 0.2 s of straight flight before homing begins. Clearing
    /// PosUpdated makes the next homing frame record a fresh start point.
    /// </summary>
    public void SetTarget(Transform TgPos)
    {
        Value = -0.2f;
        PosUpdated = false;
        target = TgPos;
    }

    void Awake()
    {
        transform = GetComponent<Transform>();
        myAudio = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        StartCoroutine(FirstFrame());
    }

    void OnDisable()
    {
        forward = Vector3.zero;
    }

    IEnumerator FirstFrame()
    {
        // Waiting one frame means the rotation set by whoever enabled the missile is the one the
        // velocity is taken from.
        yield return null;

        myAudio.Play();
        forward = transform.forward * speed;
        StartCoroutine(TurnOff(new WaitForSeconds(5)));
    }

    IEnumerator TurnOff(WaitForSeconds time)
    {
        yield return time;

        gameObject.SetActive(false);
    }

    GameObject explosionTform;

    void Update()
    {

        if (target == null)
        {
            transform.Translate(forward * Time.deltaTime, Space.World);
        }
        else
        {
           
            Value += Time.deltaTime;

            if (Value < 0)
            {
                transform.Translate(forward * Time.deltaTime, Space.World);
            }
            else
            {
                if (!PosUpdated)
                {
                    SpawnedPos = transform.position;
                    PosUpdated = true;
                }
                // Position is interpolated from the recorded start to the target's current
                // position, so speed plays no part here. For example, at Value 1 the curve is
                // sampled at 1 / 2 = 0.5.
                transform.position = Vector3.Lerp(SpawnedPos, target.position, MissileCurve.Evaluate(Value / MaxTime));
                transform.LookAt(target.position);
            }
           
            
           
        }
    }

    void OnCollisionEnter()
    {
        explosionTform = PoolingManager.Instantiate(PooledObjectType.Explosion);

        if (explosionTform != null)
        {
            explosionTform.transform.position = transform.position;
        }

        gameObject.SetActive(false);
    }
}
