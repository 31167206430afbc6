/*
 * Deactivates a dead character's game object after a time limit or, once a minimum time has
 * passed, when it is far from the player. OnEnable resets the timers and every frame adds to
 * elapsed. Distance is checked only every DistanceCheckInterval seconds, using Chebyshev distance.
 */
using UnityEngine;

public class DeadAIState : MonoBehaviour
{
    private float DespawnTimeLimit = 7;

    public float DespawnMinTime = 30;
    public float DespawnDistance = 100;

    public float DistanceCheckInterval = 5;
    public float VisibilityCheckInterval = 1;


    private float elapsed;
    private float distElapsed;
    private float visElapsed;

    new private Transform transform;

    private void Awake()
    {
        transform = GetComponent<Transform>();
    }

    /// <summary>
    /// Because of this reset, an object deactivated by Despawn and then enabled again starts timing
    /// from zero.
    /// </summary>
    private void OnEnable()
    {
        elapsed = 0;
        distElapsed = 0;
        visElapsed = 0;
    }

    void Update()
    {        
        Debug.DrawLine(transform.position, transform.position + Vector3.up * 100, Color.red, 1);
        CheckTimeLimit();
        CheckDistance();
    }

    private void CheckTimeLimit()
    {
        elapsed += Time.deltaTime;

        if (elapsed >= DespawnTimeLimit)
        {
            Despawn();
        }
    }

    private void CheckDistance()
    {
        // Distance checks wait until elapsed reaches DespawnMinTime, and distElapsed starts
        // counting only after that.
        if (elapsed < DespawnMinTime)
            return;

        distElapsed += Time.deltaTime;

        if (distElapsed >= DistanceCheckInterval)
        {
            distElapsed = 0;

            if (MathfUtils.ChebyshevDistance(transform.position, ThirdPersonPlayerController.PlayerTransform.position) > DespawnDistance)
            {
                Despawn();
            }
        }
    }   

    private void CheckVisibility()
    {
        if (elapsed < DespawnMinTime)
            return;

        visElapsed += Time.deltaTime;

        if (visElapsed >= VisibilityCheckInterval)
        {
            visElapsed = 0;

            if (!MathfUtils.IsInFront(ViewModeManager.MainCameraTransform.forward, transform.position - ViewModeManager.MainCameraTransform.position, 90))
            {
                Despawn();
            }
        }
    }

    private void Despawn()
    {
        gameObject.SetActive(false);
    }
}
