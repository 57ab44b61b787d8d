/*
 * Feeds the player's Animator each frame. Update decays the Speed parameter when there is no
 * input, sets a signed turn angle, pulls the player toward target during the stealth attack, and,
 * with a gun, sets the velX/velY blend values and caches the hand aim poses. OnAnimatorIK then
 * applies those cached poses and a camera-based look-at. External calls such as Move, Throw and
 * EndThrow change the speed and IK weights. rightHandWeightRotationAim also works as a throw flag:
 * Throw sets it to 0, and EndThrow or Update set it back to 1.
 */
using UnityEngine;
using UnityEngine.AI;

public class PlayerAnimator : MonoBehaviour
{
    #region  Animation
    public static PlayerAnimator instance;
    [HideInInspector]
    public Animator _animator;
    CharacterController _characterController;

    PlayerController playerController;
    [HideInInspector]
    public bool attack;
    bool dragBody, throwGrenade;

    [SerializeField]
    private AudioSource footstep;

    public Transform target;
    float maxSpeed, lastSpeed, speed;
    Vector3 posHaveGun;
    [SerializeField] Transform lookAt;
    float angular;

    [Space(10)]

    [Header("AIM")]
    public Transform aimLeft;
    public Transform aimRight;
    [SerializeField]
    Transform throwGrenadeLeftHand;

    Transform aimPivot;
    Transform lerpAimPivot;

    Vector3 posAimRight;
    Vector3 posAimLeft;
    Quaternion rotAimRight;
    Quaternion rotAimLeft;

    bool limit;

    public Transform leftHand;
    public Transform rightHand;
    Vector3 pos;

    #endregion

    [SerializeField]
    float time = 1;
    [SerializeField]
    float startNorTime = 0.141f;
    [SerializeField]
    float lerpAnimation = 1;

    [Range(0, 1)]
    public float rightHandWeightPositionAim = 1;
    [Range(0, 1)]
    public float rightHandWeightRotationAim = 1;
    [Space(10)]
    [Range(0, 1)]
    public float leftHandWeightPositionAim = 1;
    [Range(0, 1)]
    public float leftHandWeightRotationAim = 1;

    [Space(10)]
    [Header("Body")]
    [Range(0, 1)]
    public float lookAtWeight = 1;
    [Range(0, 1)]
    public float bodyWeight = 0.3f;
    [Range(0, 1)]
    public float headWeight = 0.6f;
    [Range(0, 1)]
    public float calmpWeight = 0.6f;

    private void Awake()
    {
        instance = this;
        _animator = GetComponent<Animator>();
        _characterController = GetComponent<CharacterController>();
        playerController = GetComponent<PlayerController>();
        // aimPivot is aimRight's parent, so rotating the pivot in Update moves the right-hand aim
        // target with it.
        aimPivot = aimRight.transform.parent;
        // Creates a "LerpAim" object beside aimPivot with the same local position and rotation.
        lerpAimPivot = new GameObject("LerpAim").transform;
        lerpAimPivot.SetParent(aimPivot.transform.parent);
        lerpAimPivot.localPosition = aimPivot.localPosition;
        lerpAimPivot.localRotation = aimPivot.localRotation;
    }

    public enum StateAnimation
    {
        Idle,
        Walk,
        Run,
        Throw,
        Attack
    }

    void Update()
    {
        
        if (_animator.speed > 0)
        {
            if (Joystik.InputJoystik(false) == Vector3.zero && lastSpeed > 0)
            {
                // Both speed and lastSpeed drop at 5 per second. From 1, a tenth of a second gives
                // 0.5. Only Move raises speed again.
                speed = lastSpeed -= Time.deltaTime * 5;
            }

            if (speed < 0)
            {
                speed = 0;
            }

            if (Joystik.InputJoystik(false) != Vector3.zero)
            {
                lookAt.rotation = Quaternion.LookRotation(Joystik.InputJoystik(false));
                // Signed yaw from the body's facing to the input direction: positive for a turn to
                // the right, negative for the left.
                angular = AngleEuler(transform.forward, lookAt.forward);
            }
            else
            {
                angular = 0;
            }

            _animator.SetFloat("Speed", speed);
            _animator.SetFloat("AngularVelocity", angular);

            lastSpeed = speed;


            if (target != null && State() == StateAnimation.Attack)
            {
                // The lerp factor is deltaTime times the "follow" parameter times 100. With follow
                // at 0.1 and a 0.016 s frame, the player closes 16% of the gap per frame. With
                // follow at 0 the player holds still.
                transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * (_animator.GetFloat("follow") * 100));
                transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Time.deltaTime * (_animator.GetFloat("follow") * 100));
            }

            if (playerController.haveGun)
            {
                posHaveGun = Joystik.VectorMove();
                // The third argument is the damp time, so velX and velY ease toward their targets.
                // They are clamped to ±0.5 while limitSpeed is set, and go to 0 when there is no
                // input.
                _animator.SetFloat("velX", Joystik.InputJoystik(false) != Vector3.zero ? (playerController.limitSpeed ? Mathf.Clamp(posHaveGun.x, -0.5f, 0.5f) : posHaveGun.x) : 0, lerpAnimation, Time.deltaTime);
                _animator.SetFloat("velY", Joystik.InputJoystik(false) != Vector3.zero ? (playerController.limitSpeed ? Mathf.Clamp(posHaveGun.z, -0.5f, 0.5f) : posHaveGun.z) : 0, lerpAnimation, Time.deltaTime);

                if (FallowCamera.instance.target == PlayerController.instance.transform)
                {
                    // The aim pivot points 0.65 units above the camera's forward marker, along its
                    // up axis. OnAnimatorIK uses the same point for the look-at.
                    aimPivot.LookAt(FallowCamera.instance.forwardCamera.position + FallowCamera.instance.forwardCamera.up * 0.65f);
                }

                posAimRight = aimRight.position;
                rotAimRight = aimRight.rotation;
                // During a throw the right rotation weight is 0. The left hand is then held at
                // throwGrenadeLeftHand, which Throw placed where the left hand was.
                posAimLeft = rightHandWeightRotationAim == 1 ? aimLeft.position : throwGrenadeLeftHand.position;
                rotAimLeft = aimLeft.rotation;

                // The flag is cleared once the Throw state is reached. Only after that state ends
                // is the right rotation weight restored, so the throw animation is not overridden
                // by aim IK.
                if (throwGrenade && State() == StateAnimation.Throw)
                {
                    throwGrenade = false;
                }

                if (rightHandWeightRotationAim == 0 && !throwGrenade && State() != StateAnimation.Throw)
                {
                    rightHandWeightRotationAim = 1;
                }
            }
        }
    }

    public StateAnimation State()
    {
        //get state animation

        StateAnimation state = StateAnimation.Idle;

        // Reads layer 1 only. Later checks override earlier ones, and any unmatched state reports
        // Idle.
        if (_animator.GetCurrentAnimatorStateInfo(1).IsName("Idle"))
        {
            state = StateAnimation.Idle;
        }

        if (_animator.GetCurrentAnimatorStateInfo(1).IsName("Throw_without_gun") ||
        _animator.GetCurrentAnimatorStateInfo(1).IsName("throw"))
        {
            state = StateAnimation.Throw;
        }

        if (_animator.GetCurrentAnimatorStateInfo(1).IsName("stealth_attack"))
        {
            state = StateAnimation.Attack;
        }

        return state;
    }


    #region Side Call Animation

    public void Move()
    {
        speed = Joystik.Speed(false, 1);

        if (playerController.limitSpeed)
        {
            // The cap eases toward 0.5 at a rate of 3 per second. From 1 with a 0.016 s frame it
            // becomes about 0.976. Without limitSpeed it snaps back to 1.
            maxSpeed = Mathf.Lerp(maxSpeed, 0.5f, Time.deltaTime * 3);

            if (speed > maxSpeed)
            {
                speed = maxSpeed;
            }

        }
        else
        {
            maxSpeed = 1;
        }

    }

    public void SetSpeed()
    {
        _animator.SetFloat("Speed", 0);
    }

    public void Attack(int type)
    {
        // Skips the trigger while already in stealth_attack, so a second trigger is not queued.
        if (State() != StateAnimation.Attack)
        {
            _animator.SetTrigger("Attack");
        }
    }

    public void DragBody(bool _drag)
    {
    }

    public void Throw(int type)
    {
        
        _animator.SetTrigger("Throw");

        rightHandWeightRotationAim = 0;
        // throwGrenade is set only when holding a gun; it keeps Update from restoring the aim
        // weight too early.
        throwGrenade = playerController.haveGun;
        
        if (playerController.playerGun != null && type == 0)
        {
            // With type 0, the gun moves to the left hand, and the left IK target is pinned at
            // that hand's current position.
            throwGrenadeLeftHand.position = leftHand.position;
            playerController.playerGun.transform.SetParent(leftHand);
        }


    }

    public void EndThrow()
    {
        throwGrenade = false;
        rightHandWeightRotationAim = 1;
        leftHandWeightPositionAim = 1;
        // Returns the gun to the right hand with zero local offset and rotation.
        playerController.playerGun.transform.SetParent(rightHand);
        playerController.playerGun.transform.localPosition = Vector3.zero;
        playerController.playerGun.transform.localRotation = Quaternion.identity;
    }

    public void Footstep()
    {
        // A step event that fires while the clip is still playing does not restart it.
        if (!footstep.isPlaying)
        {
            footstep.Play();
        }
    }

    public void SetWalking(bool value)
    {
        // The argument is inverted: true clears StealthWalk.
        _animator.SetBool("StealthWalk", !value);
    }

    #endregion

    #region Limit Rotation IK
    void OnAnimatorIK()
    {
        if (playerController.haveGun)
        {
            if (FallowCamera.instance.target == PlayerController.instance.transform)
            {
                // pos changes only while the camera follows this player; otherwise the last
                // look-at point is kept.
                pos = FallowCamera.instance.forwardCamera.position + FallowCamera.instance.forwardCamera.up * 0.65f;
            }

            // Arguments are overall, body, head, eye (fixed at 1) and clamp weights.
            _animator.SetLookAtWeight(lookAtWeight, bodyWeight, headWeight, 1, calmpWeight);
            _animator.SetLookAtPosition(pos);


            _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandWeightPositionAim);
            _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandWeightRotationAim);

            if (aimLeft != null)
            {
                // Applies poses cached in Update, so IK lags the aim targets by the order of
                // Update and the IK pass.
                _animator.SetIKPosition(AvatarIKGoal.LeftHand, posAimLeft);
                _animator.SetIKRotation(AvatarIKGoal.LeftHand, rotAimLeft);
            }

            _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandWeightPositionAim);
            _animator.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandWeightRotationAim);

            //Right Hand
            if (aimRight != null)
            {
                _animator.SetIKPosition(AvatarIKGoal.RightHand, posAimRight);
                _animator.SetIKRotation(AvatarIKGoal.RightHand, rotAimRight);
            }


        }
    }


    #endregion

    #region Angle Rotation

    public float AngleEuler(Vector3 vectorA, Vector3 vectorB)
    {
        // Vector3.Angle is unsigned, from 0 to 180. The sign of the cross product's y gives the
        // side: forward to right gives +90, forward to left gives -90.
        float delta = Vector3.Angle(vectorA, vectorB);

        if (Vector3.Cross(vectorA, vectorB).y < 0)
            delta = -delta;

        return delta;
    }

    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        // Atan2 of the triple product and the dot product gives a result from -180 to 180. Both
        // terms scale with the vector lengths, so the inputs need not be normalized. Forward to
        // right about up gives atan2(1, 0), which is 90.
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    #endregion
}
