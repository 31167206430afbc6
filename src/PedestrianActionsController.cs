/*
 * Controls a pooled pedestrian's appearance and animation. Renew resets health, chooses the
 * starting AI state and gives the material a random opaque colour. StartAction plays the animator
 * state whose hash equals the enum value and records it in LastAction.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PedestrianActionsController : MonoBehaviour
{
    public enum PedestrianActions
    {
        /// <summary>
        /// Each value is passed directly to Animator.Play or CrossFade as a state hash, so it must
        /// match a state on the Animator's base layer.
        /// </summary>
        Idle = 2081823275,
        HappyIdle = -774336521,
        LookingAround = 618017583,
        StandingIdle = 1590449116,
        Yelling = 830766457,
        HotWeather = -1704677261,
        LookingNails = 410871999,
        TalkingWhat = 999476205,
        TalkingCellphone = 239060615,
        PoitingForward = 1392886370,
        LookingAlone = -472331505,
        LookOverShoulder = -1584996784,
        IdleBench = -1191740408,
        Happy = 2133634253,
        Walk = 765711723,
        RunOverFront = -1467961875,
        GetUpKnockdown = -1560358154,
        StumbleBackwards = -1691813462,
        DieForward = 2049350626,
        DieBack = -1550116176,
        UppercutVictim = 2065038093,
        Scared = 1676722332,
        StealthKillVictim = 203841851
    }


    public Animator animator;
    public PedestrianActions LastAction;
    public PedestrianPoolObject pedestrianPool;
    public AIStateMachine aiStateMachine;
    public HealthHandler healthHandler;
    public AudioSource myAudio;
    private Material Mymat;

    private void Awake()
    {
        pedestrianPool = GetComponent<PedestrianPoolObject>();
        aiStateMachine = GetComponent<AIStateMachine>();
        healthHandler = GetComponentInChildren<HealthHandler>();
        myAudio = GetComponent<AudioSource>();
        // Reading .material gives this renderer its own material instance, so colour changes
        // affect only this pedestrian.
        Mymat = GetComponentInChildren<SkinnedMeshRenderer>().material;
    }

    public void Renew()
    {
        healthHandler.Renew();
        // Cop variants restart in the police walking state; everyone else restarts in the
        // pedestrian walking state.
        if (!healthHandler.isNotAGoodCop)
            aiStateMachine.ChangeState((int)PedestrianAIStates.Walking);
        else
            aiStateMachine.ChangeState((int)PoliceBehaviourStates.Walking);
        
        Mymat.SetColor("_Color", new Color(UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f),1));

    }

    public void ChangeColor(Color newcolor)
    {
        Mymat.SetColor("_Color", newcolor);
    }

    public void StartAction(PedestrianActions action, float normalizedTime = 0f)
    {
        // Scared is not recorded, so LastAction keeps whichever action was playing before the
        // scare.
        if(action != PedestrianActions.Scared)
            LastAction = action;
        animator.Play((int) action, 0, normalizedTime);
    }
    
    public void StartAction(PedestrianActions action, float normalizedTime, float transitionDuration)
    {
        if(action != PedestrianActions.Scared)
            LastAction = action;
        // Blends into the state over transitionDuration instead of switching instantly; both
        // overloads use layer 0.
        animator.CrossFade((int) action, transitionDuration, 0, normalizedTime);
    }
}
