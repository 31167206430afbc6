/*
 * Walks the first-shot character through Waypoints at Speed. Near the end of the path it fades,
 * switches CinematicCarCrash to its second shot and deactivates itself.
 */
using UnityEngine;

public class CinematicWayPointFollower : MonoBehaviour {
    public Transform[] Waypoints;
    int currentWay;
    public float Speed;
    bool Doing;
    public CinematicActionsController cinAction;
    public GameObject particle;
    public Animator GirlAnimator;
    public CinematicCarCrash cinematicCar;
    bool LockFade;

    void Start() {
        Doing = true;
        cinAction.DoAction(CinematicActionsController.CinematicActions.Running);
    }
    // Update is called once per frame
    void Update() {
        if (Doing) {
            Vector3 RelativePos = Waypoints[currentWay].position - transform.position;
            transform.position += RelativePos.normalized * Speed * Time.deltaTime;
            // y is zeroed only after moving, so the character still climbs or drops but turns only
            // around the vertical axis.
            RelativePos.y = 0;
            transform.rotation = Quaternion.LookRotation(RelativePos);
            if (Vector3.Distance(transform.position, Waypoints[currentWay].position) < .3f) {
                currentWay++;
                // With five waypoints, reaching index 2 makes currentWay 3 and starts the fade.
                // Reaching index 3 makes it 4, which switches the cutscene and turns this object
                // off, so index 4 is never walked to.
                if (!LockFade && currentWay > Waypoints.Length - 3) {
                    GTA2GameManager.instance.canvasController.fadeInOut.EnableFade(true, false, true, 5, .5f);
                    LockFade = true;
                }
                if (LockFade && currentWay > Waypoints.Length - 2) {
                    cinematicCar.myState = CinematicCarCrash.Cinematic.Second;
                    cinematicCar.SetTakeConfig();
                    this.gameObject.SetActive(false);
                }
                if (currentWay > Waypoints.Length - 1) {
                    Doing = false;
                    particle.SetActive(false);
                }
            }
        }
    }
}
