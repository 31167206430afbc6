/*
 * Moves a detachable car part's damage animation by hand. Initialize picks the AnimationState
 * named after partCategory and freezes it at speed 0. FixedUpdate then steps that state's time up
 * or down each physics step, depending on whether the part moved less or more than in the step
 * before, and may close the part at random once it settles at 0. A timed AnimationPlay call takes
 * over instead, lerping the normalized time in Update while FixedUpdate waits. ClosePart reads
 * VehicleDamage's part arrays at one shared index.
 */
using UnityEngine;

public class DamageAnimationManager : MonoBehaviour {

    [HideInInspector]
    public Animation thisAnim;
    public PartCategory partCategory;

    public EVP.VehicleController vehicleController;

    [HideInInspector]
    public AnimationState animState;

    private Transform thisTransform;
    private Vector3 LastPos;
    private float LastDistance;
    private float currentDistance;
    [HideInInspector]
    public bool Opened;
    int CloseCount;

    int OpenedTimes;
    private EVP.VehicleDamage vehicleDamage;

    private bool playingOpeningAnimation;
    private float openingAnimElapsed;
    private float openingAnimDuration;
    private float targetTime = 1;
    private float originTime;

    private bool wasActive;


    /// <summary>
    /// Needs vehicleController set and an Animation component on this object; FixedUpdate calls it
    /// while thisTransform is still null.
    /// </summary>
    public void Initialize()
    {
        thisAnim = GetComponent<Animation>();
        thisAnim.cullingType = AnimationCullingType.AlwaysAnimate;
        thisTransform = GetComponent<Transform>();
        vehicleDamage = vehicleController.GetComponent<EVP.VehicleDamage>();
        LastPos = thisTransform.position;
        LastDistance = 0;

        if (partCategory == PartCategory.LeftDoor)
        {
            animState = thisAnim["LeftDoor"];
        }
        else if (partCategory == PartCategory.RightDoor)
        {
            animState = thisAnim["RightDoor"];
        }
        else if (partCategory == PartCategory.Hood)
        {
            animState = thisAnim["Hood"];
        }
        else if (partCategory == PartCategory.BagDoor)
        {
            animState = thisAnim["BagDoor"];
        }
        else if (partCategory == PartCategory.ParachoqueF)
        {
            animState = thisAnim["ParachoqueF"];
        }
        else if (partCategory == PartCategory.ParachoqueR)
        {
            animState = thisAnim["ParachoqueR"];
        }
        else if (partCategory == PartCategory.LeftDoorBack)
        {
            animState = thisAnim["LeftDoorBack"];
        }
        else if (partCategory == PartCategory.RightDoorBack)
        {
            animState = thisAnim["RightDoorBack"];
        }

        // Playing and then setting speed to 0 keeps the state active but frozen, so only code that
        // sets its time moves the part.
        thisAnim.Play();
        animState.speed = 0;

    }

    public void Repair()
    {
        SetAnimStateToZero();
        ClosePart();

    }

    public void AnimationPlay()
    {
        thisAnim.enabled = true;
        Opened = true;
        // Counts opens; at 3 or more, the random close in FixedUpdate no longer fires.
        OpenedTimes++;
        thisAnim.Play();
    }

    public void SetAnimStateToZero()
    {
        //Sets the state of the animation to 0 on a normalized scale

        thisAnim.enabled = false;
        OpenedTimes = 0;
        animState.time = 0;

    }

    public void ClosePart()
    {
        CloseCount = 0;
        // Restores the first jointed part whose manager shares this category: it clears the joint
        // flag and puts the part back at its saved local position and rotation. PartsWithJoint,
        // damageAnimationManager, DropParts, SavedPos and SavedRot are all indexed by the same i.
        for (int i = 0; i < vehicleDamage.PartsWithJoint.Length; i++)
        {
            if (vehicleDamage.PartsWithJoint[i])
            {
                if (vehicleDamage.damageAnimationManager[i].partCategory == partCategory)
                {
                    vehicleDamage.PartsWithJoint[i] = false;
                    vehicleDamage.DropParts[i].transform.localPosition = vehicleDamage.SavedPos[i];
                    vehicleDamage.DropParts[i].transform.localRotation = vehicleDamage.SavedRot[i];
                    break;
                }
            }
        }
        Opened = false;
        // Disabling stops both Update and FixedUpdate until the component is enabled again.
        enabled = false;

    }
    public void AnimationPlay(float time, bool inverted = false)
    {
        // Remembers the enabled state so the component returns to it when the timed animation
        // ends.
        wasActive = enabled;

        playingOpeningAnimation = true;
        openingAnimDuration = time;
        openingAnimElapsed = 0;


        enabled = true;
        if (inverted)
        {
            originTime = 1;
            targetTime = 0;
        }
        else
        {
            originTime = 0;
            targetTime = 1;
        }
    }

    private void Update()
    {
        if (playingOpeningAnimation)
        {
            openingAnimElapsed += Time.deltaTime;

            // Lerp clamps the fraction to the range 0 to 1. Example: a duration of 0.5 s with 0.25
            // s elapsed gives normalizedTime 0.5; when inverted, it runs from 1 to 0.
            animState.normalizedTime = Mathf.Lerp(originTime, targetTime, (openingAnimElapsed / openingAnimDuration));

            if (openingAnimElapsed >= openingAnimDuration)
            {
                playingOpeningAnimation = false;

                if (!wasActive)
                {
                    enabled = false;
                }

            }
        }
    }

    void FixedUpdate()
    {
        // The timed animation takes priority; motion-driven stepping pauses while it runs.
        if (playingOpeningAnimation)
            return;

        if (thisTransform == null)
        {
            Initialize();
        }


        // Squared distance the part moved since the previous physics step.
        currentDistance = (thisTransform.position - LastPos).sqrMagnitude;

        
        // Moving less than in the last step pushes time one way and moving more pushes it the
        // other; hood and bumpers use the opposite sign. The step is deltaTime × (2 + 2 ×
        // distance), e.g. 0.02 × (2 + 2 × 0.01) = 0.0404, and Clamp01 keeps time between 0 and 1.
        if (currentDistance < LastDistance)
        {
            if (partCategory == PartCategory.Hood || partCategory == PartCategory.ParachoqueF || partCategory == PartCategory.ParachoqueR)  //These parts rotate the other way
            {
                animState.time = Mathf.Clamp01(animState.time - Time.deltaTime * (2 + (currentDistance * 2)));
            }
            else
            {
                animState.time = Mathf.Clamp01(animState.time + Time.deltaTime * (2 + (currentDistance * 2)));
            }
        }
        else
        {
            if (partCategory == PartCategory.Hood || partCategory == PartCategory.ParachoqueF || partCategory == PartCategory.ParachoqueR)
            {
                animState.time = Mathf.Clamp01(animState.time + Time.deltaTime * (2 + (currentDistance * 2)));
            }
            else
            {
                animState.time = Mathf.Clamp01(animState.time - Time.deltaTime * (2 + (currentDistance * 2)));
            }
        }

        if(animState.time == 0 && Opened && OpenedTimes < 3) // If the animation state returns to 0 because of the forces, than lets close it
        {
            // Range(0, 20) yields 0 to 19, so each step has a 1 in 20 chance. The tenth hit closes
            // the part, about 200 steps at rest on average, and ClosePart resets CloseCount.
            if (Random.Range(0, 20) == 2)
            {
                CloseCount++;
                if (CloseCount == 10)
                {
                    ClosePart();
                }
            }
        }

        LastPos = thisTransform.position;
        LastDistance = currentDistance;
    }
}
