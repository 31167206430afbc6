using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Animator))]
public class ThirdPersonCharacter : MonoBehaviour
{
    public enum SpineRotationMode
    {
        None = 0,
        XAxis,
        XAxisInverted,
        YAxis,
        YAxisInverted,
        ZAxis,
        ZAxisInverted,
    }

    [Header("Default Fields")]
    [SerializeField] float m_MovingTurnSpeed = 360;
    [SerializeField] float m_StationaryTurnSpeed = 180;
    [SerializeField] float m_JumpPower = 12f;
    [Range(1f, 4f)] [SerializeField] float m_GravityMultiplier = 2f;
    [SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    [SerializeField] float m_MoveSpeedMultiplier = 1f;
    [SerializeField] float m_GroundCheckDistance = 0.2f;

    [Header("Spine Rotation Fields")]
    public Transform spine0;
    public Transform spine1;
    public Transform spine2;
    public float spineRotation = 0f;
    public SpineRotationMode SpineRotationDirection = SpineRotationMode.None;

    [HideInInspector] public Rigidbody m_Rigidbody;
    [HideInInspector] public Animator m_Animator;
    [HideInInspector] public bool m_IsGrounded;
    float m_OrigGroundCheckDistance;
    const float k_Half = 0.5f;
    [HideInInspector] public float m_TurnAmount;
    float m_ForwardAmount;
    float m_LateralAmount;
    [HideInInspector] public Vector3 m_GroundNormal;
    float m_CapsuleHeight;
    Vector3 m_CapsuleCenter;
    [HideInInspector] public CapsuleCollider m_Capsule;
    bool m_Crouching;

    public ThirdPersonUserControl userControl;
    public bool checkGroundStatus = true;
    public bool NeedApplyExtraTurnRotation = false;

    public SmoothRotation smoothRot;
    public SmoothTranslation smoothTr;

    Transform transform;

    //Cache strings to hashes for performance
    int groundedHash;
    int groundedCombatHash;
    int inCombatHash;
    int forwardHash;
    int lateralHash;
    int turnHash;
    int crouchHash;
    int onGroundHash;
    int jumpHash;
    int jumpLegHash;

    bool Initialized = false;

    public bool LockFall = false;

    IDamageable damageable;

    [HideInInspector]
    public Vector3 groundPos;

    Vector3 backwardsForce = Vector3.zero;
    
    public bool active = true;

    const int groundLayerMask = (int)LayerMasks.PlayGround;
    
    //Initialize all
    public void Initialize()
    {
        if (Initialized)
            return;

        transform           = GetComponent<Transform>();
        m_Animator          = GetComponent<Animator>();
        m_Rigidbody         = GetComponent<Rigidbody>();
        m_Capsule           = GetComponent<CapsuleCollider>();
        userControl         = GetComponent<ThirdPersonUserControl>();
        smoothRot           = GetComponent<SmoothRotation>();
        smoothTr            = GetComponent<SmoothTranslation>();
        m_CapsuleHeight     = m_Capsule.height;
        m_CapsuleCenter     = m_Capsule.center;
        damageable = GetComponent(typeof(IDamageable)) as IDamageable;

        groundedHash        = Animator.StringToHash("Grounded");
        groundedCombatHash  = Animator.StringToHash("Combat Grounded");
        inCombatHash        = Animator.StringToHash("InCombat");
        forwardHash         = Animator.StringToHash("Forward");
        lateralHash         = Animator.StringToHash("Lateral");
        turnHash            = Animator.StringToHash("Turn");
        crouchHash          = Animator.StringToHash("Crouch");
        onGroundHash        = Animator.StringToHash("OnGround");
        jumpHash            = Animator.StringToHash("Jump");
        jumpLegHash         = Animator.StringToHash("JumpLeg");

        m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;

        m_OrigGroundCheckDistance = m_GroundCheckDistance;

        Initialized = true;
    }

    void Awake()
    {
        Initialize();
    }

    public void OnEnable()
    {
        CheckGroundStatus();
    }

    public void SetRigidbodyKinematic(bool kinematic)
    {
        m_Rigidbody.isKinematic = kinematic;
    }

    //Use this for motion specific movement: character rotates to new direction
    public void Move(Vector3 move, Vector3 turn, bool crouch, bool jump, bool inCombat = false)
    {

        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        move = transform.InverseTransformDirection(move);

        if (!m_IsGrounded)
        {
            CheckGroundStatus();
        }

        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        m_LateralAmount = move.x;
        m_ForwardAmount = move.z;

        if (NeedApplyExtraTurnRotation)
        {
            turn = Vector3.ProjectOnPlane(turn, m_GroundNormal);
            
            if(inCombat)
            {
                float m = Vector3.Dot(turn, transform.forward);
                m = Mathf.Clamp(m, -1f, 1f);

                m_TurnAmount = Mathf.Acos(m) * -Mathf.Sign(Vector3.Cross(turn, transform.forward).y);
                
                ApplyExtraTurnRotation();
            }
            else
            {
                m_TurnAmount = Mathf.Atan2(move.x, move.z);
                ApplyExtraTurnRotation();
            }

        }

        if (m_IsGrounded)
        {
            HandleGroundedMovement(crouch, jump);
        }
        else
        {
            HandleAirborneMovement();
        }

        UpdateAnimator(move, inCombat);
    }

    //Use this for motion specific movement: character rotates to new direction
    public void Move(Vector3 move, Vector3 turn, bool crouch, bool jump, out float forward, bool inCombat = false)
    {

        // convert the world relative moveInput vector into a local-relative
        // turn amount and forward amount required to head in the desired
        // direction.
        move = transform.InverseTransformDirection(move);

        if (!m_IsGrounded)
        {
            CheckGroundStatus();
        }

        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        m_LateralAmount = move.x;
        m_ForwardAmount = move.z;

        if (NeedApplyExtraTurnRotation)
        {
            turn = Vector3.ProjectOnPlane(turn, m_GroundNormal);
            if (inCombat)
            {
                float m = Vector3.Dot(turn, transform.forward);
                m = Mathf.Clamp(m, -1f, 1f);

                m_TurnAmount = Mathf.Acos(m) * -Mathf.Sign(Vector3.Cross(turn, transform.forward).y);

                ApplyExtraTurnRotation();
            }
            else
            {
                m_TurnAmount = Mathf.Atan2(move.x, move.z);
                ApplyExtraTurnRotation();
            }

        }

        if (m_IsGrounded)
        {
            HandleGroundedMovement(crouch, jump);
        }
        else
        {
            HandleAirborneMovement();
        }

        forward = m_ForwardAmount;

        UpdateAnimator(move, inCombat);
    }

    //Use this for motion specific movement: character rotates to new direction
    public void Move(Vector3 move, bool crouch, bool jump, bool inCombat = false)
    {
        move = transform.InverseTransformDirection(move);

        if (!m_IsGrounded)
        {
            CheckGroundStatus();
        }

        move = Vector3.ProjectOnPlane(move, m_GroundNormal);
        m_ForwardAmount = move.z;
        m_LateralAmount = 0f;

        if (NeedApplyExtraTurnRotation)
        {
            m_TurnAmount = Mathf.Atan2(move.x, move.z);
            ApplyExtraTurnRotation();
        }

        if (m_IsGrounded)
        {
            HandleGroundedMovement(crouch, jump);
        }
        else
        {
            HandleAirborneMovement();
        }

        UpdateAnimator(move, inCombat);
    }

    public void Stop()
    {
        m_TurnAmount = 0f;
        m_ForwardAmount = 0f;
        m_LateralAmount = 0f;

        m_Animator.SetFloat(forwardHash, 0);
        m_Animator.SetFloat(lateralHash, 0);
        m_Animator.SetFloat(turnHash, 0);

        UpdateAnimator();
        
    }

    public float MoveOnPlane(Vector3 move, Vector3 normal, Vector3 forward, int limit, bool crouch, bool inCombat)
    {
        move = transform.InverseTransformDirection(move);

        if (!m_IsGrounded)
        {
            CheckGroundStatus();
        }

        move = Vector3.ProjectOnPlane(move, m_GroundNormal);

        float lim = Mathf.Sign(Vector3.Dot(normal, Quaternion.LookRotation(forward)*move));

        if ((int)lim - limit == 0)
        {
            move.x = 0;
        }

        m_LateralAmount = move.x;

        HandleGroundedMovement(crouch, false);
        UpdateAnimator(move, inCombat);
        return m_LateralAmount;
    }

    void ScaleCapsuleForCrouching(bool crouch)
    {
        if (m_IsGrounded && crouch)
        {
            if (m_Crouching) return;
            m_Capsule.height = m_Capsule.height / 2f;
            m_Capsule.center = m_Capsule.center / 2f;
            m_Crouching = true;
        }
        else
        {
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
                return;
            }
            m_Capsule.height = m_CapsuleHeight;
            m_Capsule.center = m_CapsuleCenter;
            m_Crouching = false;
        }
    }

    void PreventStandingInLowHeadroom()
    {
        // prevent standing up in crouch-only zones
        if (!m_Crouching)
        {
            Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
            float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
            if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                m_Crouching = true;
            }
        }
    }

    void UpdateAnimator()
    {
        if (!enabled) return;

        m_Animator.SetFloat(forwardHash, m_ForwardAmount, 0.1f, Time.deltaTime);
        m_Animator.SetFloat(lateralHash, m_LateralAmount, 0.1f, Time.deltaTime);
        m_Animator.SetFloat(turnHash, m_TurnAmount, 0.1f, Time.deltaTime);
        m_Animator.SetBool(crouchHash, m_Crouching);
        m_Animator.SetBool(onGroundHash, m_IsGrounded);
        if (!m_IsGrounded)
        {
            m_Animator.SetFloat(jumpHash, m_Rigidbody.velocity.y);
        }
        
    }

    void UpdateAnimator(Vector3 move, bool inCombat)
    {
        if (!enabled) return;

        float delta = Time.deltaTime;
        
        if (m_Animator.runtimeAnimatorController == null) return;

        m_Animator.SetBool(inCombatHash, inCombat);

        m_Animator.SetFloat(forwardHash, m_ForwardAmount, 0.1f, delta);
        m_Animator.SetFloat(lateralHash, m_LateralAmount, 0.1f, delta);
        m_Animator.SetFloat(turnHash, m_TurnAmount, 0.1f, delta);
        m_Animator.SetBool(crouchHash, m_Crouching);
        m_Animator.SetBool(onGroundHash, m_IsGrounded);
        if (!m_IsGrounded)
        {
            m_Animator.SetFloat(jumpHash, m_Rigidbody.velocity.y);
        }
        //calculate which leg is behind, so as to leave that leg trailing in the jump animation
        // (This code is reliant on the specific run cycle offset in our animations,
        // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
        float runCycle = Mathf.Repeat(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
        float jumpLeg = (runCycle < 0.5f ? 1 : -1) * m_ForwardAmount;

        if (m_IsGrounded)
        {
            m_Animator.SetFloat(jumpLegHash, jumpLeg);
        }

    }

    void HandleAirborneMovement()
    {
        // apply extra gravity from multiplier:
        Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        m_Rigidbody.AddForce(extraGravityForce);
        float velocityY = m_Rigidbody.velocity.y;
        if (Mathf.Abs(velocityY) < 0.05)
        {
            backwardsForce = Vector3.Lerp(backwardsForce, -transform.forward, Time.deltaTime*0.5f);
            m_Rigidbody.AddForce(backwardsForce, ForceMode.VelocityChange);
        }
        m_Animator.SetFloat("VerticalSpeed", -velocityY);

        m_GroundCheckDistance = velocityY < 0 ? m_OrigGroundCheckDistance : 0.01f;
    }

    void HandleGroundedMovement(bool crouch, bool jump)
    {
        if (m_Animator.runtimeAnimatorController == null) return;


        AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
        int hash = info.shortNameHash;
        m_Animator.SetFloat("VerticalSpeed", 0f);
        backwardsForce = Vector3.zero;

        // check whether conditions are right to allow a jump:
        if (jump && !crouch)
        {
            if (hash == groundedHash || hash == groundedCombatHash)
            {
                // jump!
                m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, m_JumpPower, m_Rigidbody.velocity.z);
                m_IsGrounded = false;
                m_Animator.applyRootMotion = false;
                m_GroundCheckDistance = m_OrigGroundCheckDistance;
            }
            
        }
        
    }

    public void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        if (m_IsGrounded)
        {
            float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
            m_Rigidbody.MoveRotation(m_Rigidbody.rotation * Quaternion.AngleAxis(m_TurnAmount * turnSpeed * Time.deltaTime, Vector3.up));
        }
    }

    public void ForceExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        
            float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
            m_Rigidbody.MoveRotation(m_Rigidbody.rotation * Quaternion.AngleAxis(m_TurnAmount * turnSpeed * Time.deltaTime, Vector3.up));
        
    }

    public void OnAnimatorMove()
    {
        if (active)
        {
            // we implement this function to override the default root motion.
            // this allows us to modify the positional speed before it's applied.
            if(m_IsGrounded && Time.deltaTime > 0f)
            {
                Vector3 vel = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;
                vel.y = m_Rigidbody.velocity.y;

                if(vel.y < -0.8f)
                {
                    CheckGroundStatus();
                }

                m_Rigidbody.velocity = vel;
            }

        }

    }

    public void CheckGroundStatus()
    {
        if (checkGroundStatus)
        {
#if UNITY_EDITOR
            // helper to visualise the ground check ray in the scene view
            Debug.DrawLine(transform.position + (Vector3.up * 0.1f), transform.position + (Vector3.up * 0.1f) + (Vector3.down * m_GroundCheckDistance));
#endif
            // 0.1f is a small offset to start the ray from inside the character
            // it is also good to note that the transform position in the sample assets is at the base of the character
            RaycastHit hitInfo;
            if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance, groundLayerMask))
            {
                m_GroundNormal = hitInfo.normal;
                m_IsGrounded = true;

                m_Animator.applyRootMotion = true;
                groundPos = hitInfo.point;

                float vs = m_Animator.GetFloat("VerticalSpeed");

                if (!LockFall && vs > 20f && damageable != null &&
                    !TeleportToLocal.IsTeleporting && !GTA2GameManager.instance.UsingParachute)
                {
                    DamageSource damageSource = new DamageSource();
                    damageSource.power = (vs - 15f) * 3f;
                    damageable.TakeDamage(damageSource);
                }

            }
            else
            {
                m_IsGrounded = false;
                m_GroundNormal = Vector3.up;
                m_Animator.applyRootMotion = false;
                groundPos = new Vector3(transform.position.x, 0f, transform.position.z); //Do not change this
            }
        }
        else
        {
            m_IsGrounded = true;
            m_GroundNormal = Vector3.up;
            m_Animator.applyRootMotion = true;
            groundPos = new Vector3(transform.position.x, 0f, transform.position.z);
        }
    }

    void SetSpineRotation(Transform spine)
    {
        switch (SpineRotationDirection)
        {
            case SpineRotationMode.XAxis:
                spine.Rotate(spineRotation, 0, 0, Space.Self);
                break;
            case SpineRotationMode.XAxisInverted:
                spine.Rotate(-spineRotation, 0, 0, Space.Self);
                break;
            case SpineRotationMode.YAxis:
                spine.Rotate(0, spineRotation, 0, Space.Self);
                break;
            case SpineRotationMode.YAxisInverted:
                spine.Rotate(0, -spineRotation, 0, Space.Self);
                break;
            case SpineRotationMode.ZAxis:
                spine.Rotate(0, 0, spineRotation, Space.Self);
                break;
            case SpineRotationMode.ZAxisInverted:
                spine.Rotate(0, 0, -spineRotation, Space.Self);
                break;
        }
    }

    void LateUpdate()
    {
        SetSpineRotation(spine0);
        SetSpineRotation(spine1);
        SetSpineRotation(spine2);
    }

    public bool CompareDirection(Vector3 direction, Vector3 normal, float maxAngle)
    {
        float angle = Vector3.Dot(normal, direction);
        return angle >= Mathf.Cos(maxAngle);
        
    }
}
