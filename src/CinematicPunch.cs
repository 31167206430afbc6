using UnityEngine;
using System.Collections;

/// <summary>
/// Street-fight scene: moves the camera along a curve, holds the player facing the enemy, and waits
/// for the player's punch.
/// </summary>
public class CinematicPunch : MonoBehaviour
{
    public enum TextTypes
    {
        Male, Female, NPC, None,
    }
   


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

    public GameObject NextAnim;

    ThirdPersonUserControl playerThirdPerson;
    public GameObject Asshole;
    public Transform assholepoint;
    public CinematicCarCrash cinematiccar;
    public Transform PunchTR;
    public Transform LastParentPunch;
    public Transform DesiredParentPunch;
    public Transform PlayerPoint;
    bool Punched;
    public AudioSource Myaudio;
    public AudioClip[] audios;
    public float timeMult = 1;
    bool Lookt;
    void Start()
    {
        cinematiccar.TrueMustang.GetComponent<Rigidbody>().isKinematic = true;


        StartCoroutine(TextDisplays());
        playerThirdPerson = GTA2GameManager.instance.PlayerCharacter.GetComponent<ThirdPersonUserControl>();
       


    }

    /// <summary>
    /// Spawns the enemy from the pool at assholepoint in a fighting idle and turns the player to
    /// face it.
    /// </summary>
    public void InstAsshole()
    {
        Asshole = PoolingManager.Instantiate(PooledObjectType.Enemy);

        // State 5 of the enemy's AIStateMachine is set here before the enemy is positioned.
        Asshole.GetComponent<AIStateMachine>().ChangeState((int)AIStateMachineStates.None);

        Asshole.transform.position = assholepoint.position;
        Asshole.transform.rotation = assholepoint.rotation;

        Asshole.GetComponent<AnimationActionsController>().StartAction(AnimationActionsController.Actions.FightingIdle, false);

        GTA2GameManager.instance.PlayerCharacter.transform.LookAt(Asshole.transform.position);

    }

    /// <summary>
    /// Work runs in LateUpdate so the camera and player placement override changes made earlier in
    /// the frame.
    /// </summary>
    void LateUpdate()
    {

        if (!DoneFirst)
        {
            // Once the line is shown, the player is pinned to PlayerPoint facing the enemy, with
            // movement input cleared every frame.
            if (Lookt)
            {

                // Needs Asshole to exist, so InstAsshole must have run first.
                GTA2GameManager.instance.PlayerCharacter.transform.position = PlayerPoint.position;
                GTA2GameManager.instance.PlayerCharacter.transform.LookAt(Asshole.transform.position);

                InputController.SetAxis(InputAxis.Horizontal, 0, false);
                InputController.SetAxis(InputAxis.Vertical, 0, false);
            }

            TimerAnim += Time.deltaTime * timeMult;

            cameraTR.position = Vector3.Lerp(p1.position, p2.position, animCurve.Evaluate(TimerAnim));

            cameraTR.LookAt(target.position);

        }

        if (Input.GetKeyDown("f"))
        {
            GTA2GameManager.instance.PlayerCharacter.GetComponent<ThirdPersonUserControl>().OnMeleePressed();
        }
        // The first melee action by the player counts as the punch; Punched keeps the ending
        // sequence from starting twice.
        if (!Punched)
        {
            if (playerThirdPerson.actionRunning)
            {
                Asshole.GetComponent<Animator>().SetInteger("Action", 0);
                // The camera now follows the enemy's spine while the ending runs.
                target = Asshole.GetComponent<ThirdPersonCharacter>().spine0;
                PunchTR.SetParent(LastParentPunch, true);
                Destroy(PunchTR.GetComponent<BlinkUiImage>());

                StartCoroutine(DelayEndAnim());
                Punched = true;
                // Clears notoriety that the punch would otherwise raise.
                NotorietyManager.ReduceNotoriety(100000);
            }
        }
        
    }
    /// <summary>
    /// Gives the punch 5 seconds to play out before handing over to NextAnim and hiding the
    /// car-crash scene and this object.
    /// </summary>
    IEnumerator DelayEndAnim()
    {
        yield return new WaitForSeconds(5);
        DoneFirst = true;
        NextAnim.SetActive(true);
        cinematiccar.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);

    }

    /// <summary>
    /// After 1.5 s shows the NPC line; after 5 more seconds clears it and makes the punch button
    /// blink.
    /// </summary>
    IEnumerator TextDisplays()
    {
        yield return new WaitForSeconds(1.5f);
        DisplayText(TextTypes.NPC, "Finish him!");
        Lookt = true;

        yield return new WaitForSeconds(5);
        DisplayText(TextTypes.None, string.Empty);

        PunchTR.SetParent(DesiredParentPunch, true);
        PunchTR.gameObject.AddComponent<BlinkUiImage>();

        GTA2GameManager.instance.PlayerCharacter.GetComponent<Animator>().Rebind();
        GTA2GameManager.instance.canvasController.SkipCinematicButton.SetActive(false);

        for (int i = 0; i < cinematiccar.ToDisable.Length; i++)
        {
            if(i != 0 && i != 2)
            {
                cinematiccar.ToDisable[i].SetActive(false);
            }
           
        }


    }

    /// <summary>
    /// Clears all three subtitle fields, then fills only the one for the speaker; None leaves all
    /// of them empty.
    /// </summary>
    public void DisplayText(TextTypes textType, string SentText)
    {
        MaleText.text = string.Empty;
        FemaleText.text = string.Empty;
        NpcText.text = string.Empty;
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




}
