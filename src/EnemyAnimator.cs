/*
 * Drives an enemy's Animator from gameplay calls: other components push speed, distance to target,
 * turn angles, gun state and fire or smash requests, which become animator parameters and
 * triggers. The flags rotate, rotateAim, fire and smash let a request set its trigger once and
 * then block repeats until EndRotate, EndFire, FireGun or the smash handlers re-arm them. Each
 * Update, while lookAtObj is set, the aim pivot is turned toward it, the yaw offset goes through
 * AngleAim, and the aim hand poses and IK weights are cached and ramped. OnAnimatorIK then applies
 * those cached values, and StateAnimation maps the current base-layer state name back to the State
 * enum.
 */
using UnityEngine;
public class EnemyAnimator : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Filled in Awake from the Animator on this GameObject; every other method assumes it is
    /// present.
    /// </summary>
    [HideInInspector]
	public Animator _animator;
    private EnemyController enemyController;
    private AI ai;

    [HideInInspector]
    public float speedEnemy;
    private AudioSource sound;

    /// <summary>
    /// Seconds spent in a row in the IdleAim state; Update resets it whenever another state is
    /// current.
    /// </summary>
    private float timerIdleAim;

    [HideInInspector]
    public bool fire = false;
    private bool defaultSpeed = true;

    /// <summary>
    /// Re-arm flag for Angle: once a turn trigger is set it stays false until EndRotate, FireGun,
    /// Smash or SmashBox sets it back to true.
    /// </summary>
    [HideInInspector]
    public bool rotate = true;
    /// <summary>
    /// Same gate for AngleAim, reset only by EndRotate.
    /// </summary>
    private bool rotateAim = true;
    /// <summary>
    /// True from SmashGun until Smash, SmashBox or EndRotate clears it, so a second SmashGun call
    /// does nothing meanwhile.
    /// </summary>
    private bool smash = false;
    private bool inspecting;
    /// <summary>
    /// Set when AngleAim starts an aim turn, so the AngleStop trigger is sent only once the angle
    /// has come back inside the dead zone.
    /// </summary>
    private bool stopRotation;
    private float angle;

    public bool gun = true;

    /// <summary>
    /// Countdown that keeps the look-at and aim IK active in OnAnimatorIK; Update sets it to 0.6
    /// while a target is tracked and lowers it afterwards.
    /// </summary>
    private float targetTimer = -1f;
    [Range(0, 1)]
    public float leftHandWeightPosition = 1;
    [Range(0, 1)]
    public float leftHandWeightRotation = 1;

    public Transform lookAtObj;
    private Vector3 pos;

    [SerializeField]
    private Transform aimLeft;
    [SerializeField]
    private Transform aimRight;
    /// <summary>
    /// Parent of aimRight, turned toward the target each frame to measure the yaw offset.
    /// </summary>
    private Transform aimPivot;
    private Transform head;

    /// <summary>
    /// Hand poses copied in Update and read in OnAnimatorIK, so the IK pass uses the pose captured
    /// that frame.
    /// </summary>
    private Vector3 posAimRight;
    private Vector3 posAimLeft;
    private Quaternion rotAimRight;

    private Quaternion rotAimLeft;

    /// <summary>
    /// Dead zone for aim turns in degrees: AngleAim sends no turn trigger while the angle stays
    /// strictly between leftDegress and rightDegress.
    /// </summary>
    [Space(10)]
    [Header("AIM")]
    [SerializeField]
    private float leftDegress = -10;
    [SerializeField]
    private float rightDegress = 15;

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
    /// <summary>
    /// Rate per second at which Update raises or lowers the look-at and aim IK weights.
    /// </summary>
    [SerializeField]
    private float speedWeight = 1;
    [SerializeField]
    private float speedLayer = 1;

    [Space(20)]
    [SerializeField]
    private float speedAnimator;

    [Space(10)]
    [Header("Limit rotation body")]
    [SerializeField]
    private float leftLimit = -50;
    [SerializeField]
    private float rightLimit = 50;

    /// <summary>
    /// Result of StateAnimation; None means the base-layer state matched none of the names it
    /// checks.
    /// </summary>
    public enum State
    {
        None,
        Idle,
        Smash,
        Rotate,
        IdleAim,
        Fire
    }

    #endregion

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        enemyController = GetComponent<EnemyController>();
        sound = GetComponent<AudioSource>();
        ai = GetComponent<AI>();

        // aimRight must be assigned in the Inspector, because its parent is used as the pivot for
        // all aim measurements.
        aimPivot = aimRight.transform.parent;
        head = _animator.GetBoneTransform(HumanBodyBones.Head);
    }

    /// <summary>
    /// Idle variation loop: each run waits, may set Idle_random, schedules its reset and starts a
    /// fresh copy of itself, so it repeats for the object's lifetime.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(Random.Range(10f, 30f));

        // The integer Random.Range excludes its upper bound, so the result is 2 or 3 when the
        // tutorial check passes and 1, 2 or 3 otherwise.
        var anim = Random.Range(TutorialGame.Tutorial.Check() ? 2 : 1, 4);

        // The variation is only requested while the base layer is in Idle; otherwise this cycle is
        // skipped and the next waits again.
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        { 
            _animator.SetInteger("Idle_random", anim);
        }

        // Clears Idle_random one second later so the variation plays once instead of being
        // re-entered.
        StartCoroutine(NextIdleOff());
        StartCoroutine(Start());
    }

    private System.Collections.IEnumerator NextIdleOff()
    {
        yield return new WaitForSeconds(1);
        _animator.SetInteger("Idle_random", 0);
    }

    public void SetGunAnim(bool value)
    {
        _animator.SetBool("HaveGun", value);
        gun = value;

        // Layer 1 is fully on with a gun and off without one.
        _animator.SetLayerWeight(1, gun ? 1 : 0);
    }

    public void SetSpeedAnimator(bool value)
    {
        defaultSpeed = value;
    }

    public void SetTypeGun(int value)
    {
        _animator.SetInteger("TypeGun", value);
    }

    /// <summary>
    /// Feeds DistanceTarget and switches the NavMesh agent's acceleration: 12 gives 250 and 9.5
    /// gives 100, the threshold being 10 inclusive.
    /// </summary>
    public void DistanceToTarget(float value)
    {
        _animator.SetFloat("DistanceTarget", value);
        ai.agent.acceleration = value >= 10 ? 250 : 100;
    }

    /// <summary>
    /// Enters the aiming idle, switches the controller to its rifle walk and re-arms every turn
    /// flag.
    /// </summary>
    public void IdleAim()
    {
        _animator.SetTrigger("IdleAim");
        enemyController.SetWalkAimRiffle();

        EndRotate();
    }

    /// <summary>
    /// Sends one body-turn trigger per armed cycle, chosen by the sign and size of the angle.
    /// </summary>
    public void Angle(float angle)
    {
        if (rotate)
        {
            if (gun)
            {
                // With a gun, a 70 degree split picks the turn: -40 gives Left_45, -80 gives
                // Left_90, 50 gives Right_45 and 100 gives Right_90; zero counts as left.
                if (angle <= 0)
                {
                    _animator.SetTrigger(angle > -70 ? "Left_45" : "Left_90");

                }
                else if (angle > 0)
                {
                    _animator.SetTrigger(angle <= 70 ? "Right_45" : "Right_90");
                }
            }
            else
            {
                // Without a gun only the 90 degree turns exist, whatever the size of the angle.
                if (angle <= 0)
                {
                    _animator.SetTrigger("Left_90");

                }
                else if (angle > 0)
                {
                    _animator.SetTrigger("Right_90");
                }
            }
            rotate = false;
        }
    }

    /// <summary>
    /// Aim turns fire once per armed cycle when the angle leaves the dead zone, and AngleStop is
    /// sent when it comes back.
    /// </summary>
    public void AngleAim(float angle)
    {
        if (rotateAim)
        {
            if (angle <= leftDegress)
            {
                // With the default leftDegress of -10 this means the angle is above -20: -15 gives
                // Left_45_aim, while -30 gives Left_90.
                if (angle > leftDegress + 10 * -1)
                {
                    _animator.SetTrigger("Left_45_aim");
                }
                else
                {
                    _animator.SetTrigger("Left_90");
                }
                stopRotation = true;
                rotateAim = false;
            }

            if (angle >= rightDegress)
            {
                // With the default rightDegress of 15: 20 gives Right_45_aim and 30 gives
                // Right_90.
                if (angle < rightDegress + 10)
                {
                    _animator.SetTrigger("Right_45_aim");
                }
                else
                {
                    _animator.SetTrigger("Right_90");
                }

                stopRotation = true;
                rotateAim = false;
            }
        }

        // Both bounds are exclusive, so an angle exactly at leftDegress or rightDegress does not
        // stop the turn.
        if (angle > leftDegress && angle < rightDegress && stopRotation)
        {
            _animator.SetTrigger("AngleStop");
            EndRotate();

            stopRotation = false;
        }

        // The raw angle is written every call, whether or not a trigger was sent.
        _animator.SetFloat("Angle", angle);
    }

    public void EndRotate()
    {
        rotate = true;
        rotateAim = true;
        smash = false;
    }

    /// <summary>
    /// Only the first call sets the trigger; later calls do nothing until EndFire, Smash or
    /// SmashBox clears fire.
    /// </summary>
    public void Fire()
    {
        if (!fire)
        {
            SetSpeedAnimator(false);
            _animator.SetTrigger("Fire");
            fire = true;
        }
    }

    public void FireBigEnemy()
    {
        _animator.SetTrigger("Fire");
    }

    public void EndFire()
    {
        fire = false;
    }

    /// <summary>
    /// Pushes speed and the Walk flag to the animator: without a gun Walk follows the absence of an
    /// alarm; with a gun it follows the absence of an AI action in the Game and TestBase modes and
    /// is forced on in every other mode.
    /// </summary>
    public void _Update()
    {
        _animator.SetFloat("Speed", speedEnemy);

        if (!gun)
        {
            _animator.SetBool("Walk", !ai.alarm);
        }
        else
        {
            if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
            {
                _animator.SetBool("Walk", !ai.action);
            }
            else
            {
                _animator.SetBool("Walk", true);
            }
        }
        // Copies the live animator speed into the serialized field.
        speedAnimator = _animator.speed;
    }
    void Update()
    {
        // After more than five seconds in IdleAim the enemy is sent back to Idle and its turn
        // flags are re-armed.
        if (StateAnimation() == State.IdleAim)
        {
            timerIdleAim += Time.deltaTime;

            if (timerIdleAim > 5 && StateAnimation() != State.Smash)
            {
                _animator.SetTrigger("Idle");
                EndRotate();
                timerIdleAim = 0;
            }
        }
        else
        {
            timerIdleAim = 0;
        }

        #region LateUpdate
        // Tracking branch: measure the yaw to the target, drive aim turns and ramp the IK weights
        // up.
        if (lookAtObj != null)
        {
            // Aims one unit above the target's pivot along its up axis.
            aimPivot.LookAt(lookAtObj.position + lookAtObj.up * 1);
            // Yaw offset between the body's forward and the pivot's forward, passed to AngleAim in
            // degrees.
            angle = ai.AngleEuler(transform.forward, aimPivot.forward);

            AngleAim(angle);

            posAimRight = aimRight.position;
            rotAimRight = aimRight.rotation;
            posAimLeft = aimLeft.position;
            rotAimLeft = aimLeft.rotation;

            // The look-at weight rises toward 0.5 and is then held there, so a default of 1 drops
            // to 0.5 on the first tracking frame; at speedWeight 1 it climbs from 0 to 0.5 in
            // about half a second.
            if (lookAtWeight < 1 / 2f)
            {
                lookAtWeight += Time.deltaTime * speedWeight;
            }
            else
            {
                lookAtWeight = 1 / 2f;
            }

            // The right-hand rotation weight ramps to 1 and drives the other aim hand weights in
            // the next line, so all four move together.
            if (rightHandWeightRotationAim < 1)
            {
                rightHandWeightRotationAim += Time.deltaTime * speedWeight;
            }
            else
            {
                rightHandWeightRotationAim = 1;
            }

            rightHandWeightPositionAim = leftHandWeightPositionAim = leftHandWeightRotationAim = rightHandWeightRotationAim;
            leftHandWeightRotation = leftHandWeightPosition;

            // Refreshed every tracking frame, so the IK stays on for 0.6 seconds after lookAtObj
            // is cleared.
            targetTimer = 0.6f;
        }
        else
        {
            // Without lookAtObj, the timer and look-at weight only decay when no target is seen or
            // the seen target is closer than 2 units; a seen target farther away leaves both
            // unchanged.
            if (ai.sawTarget)
            {
                if (Vector3.Distance(transform.position, ai.targetPosition) < 2f)
                {
                    targetTimer -= Time.deltaTime;

                    if (lookAtWeight > 0)
                    {
                        lookAtWeight -= Time.deltaTime * speedWeight;
                    }
                    else
                    {
                        lookAtWeight = 0;
                    }
                }
            }
            else
            {
                targetTimer -= Time.deltaTime;

                if (lookAtWeight > 0)
                {
                    lookAtWeight -= Time.deltaTime * speedWeight;
                }
                else
                {
                    lookAtWeight = 0;
                }
            }

            // Aim weights fade to zero, and the right-hand pose keeps being copied during the fade
            // so the hand follows aimRight until the weight is gone.
            if (rightHandWeightRotationAim > 0)
            {
                rightHandWeightRotationAim -= Time.deltaTime * speedWeight;
                posAimRight = aimRight.position;
                rotAimRight = aimRight.rotation;
            }
            else
            {
                rightHandWeightRotationAim = 0;
            }

            rightHandWeightPositionAim = leftHandWeightPositionAim = leftHandWeightRotationAim = rightHandWeightRotationAim;
            leftHandWeightRotation = leftHandWeightPosition;
        }

        #endregion
    }



    public void RandomTurn()
    {
    }
    public void SetSoundFind(bool value)
    {
    }

    public void WalkRiffle(string _nameValue = "WalkR")
    {

    }

    public void RunRiffle()
    {
    }

    public void SetRunRiffle()
    {
    }

    public void IdleAfterRun()
    {
    }

    public int CurrentAnim()
    {
        return 0;
    }

    /// <summary>
    /// Turning off the Animator stops the IK callback and turning off this component stops Update.
    /// </summary>
    public void DisabledAnimator()
    {
        _animator.enabled = false;
        this.enabled = false;
    }

    /// <summary>
    /// Only an unarmed enemy that is not already smashing starts a smash, turning to face pos
    /// first.
    /// </summary>
    public void SmashGun(Vector3 pos)
    {
        if (!smash && !gun)
        {
            _animator.SetTrigger("Smash");

            var aim = pos - transform.position;

            transform.rotation = Quaternion.LookRotation(aim);
            // Keeps only the yaw, so a target above or below does not tilt the body.
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);

            smash = true;
            SetSpeedAnimator(true);
        }
    }

    /// <summary>
    /// Plays the attack sound and deals 3 damage only when the player is within 1 unit and is this
    /// AI's target, then clears smash, fire and rotate so new requests are accepted.
    /// </summary>
    public void Smash()
    {
        AudioManager.Play("AttackBack");

        if (Vector3.Distance(transform.position, PlayerController.instance.transform.position) <= 1 && GetComponent<AI>().target == PlayerController.instance.transform)
        {
            PlayerController.instance.PlayerLive(3);
        }
        smash = false;
        fire = false;
        rotate = true;
    }

    /// <summary>
    /// Same as Smash except that the damage comes from value.
    /// </summary>
    public void SmashBox(float value)
    {
        AudioManager.Play("AttackBack");

        if (Vector3.Distance(transform.position, PlayerController.instance.transform.position) <= 1 && GetComponent<AI>().target == PlayerController.instance.transform)
        {
            PlayerController.instance.PlayerLive(value);
        }

        smash = false;
        fire = false;
        rotate = true;
    }

    /// <summary>
    /// Fires through the controller and re-arms body turns.
    /// </summary>
    public void FireGun()
    {
        enemyController.FireFromGun();
        rotate = true;
    }

    /// <summary>
    /// Each check below overwrites the result, so when several names could match, the last matching
    /// check wins, with Fire checked last.
    /// </summary>
    public State StateAnimation()
    {
        State state = State.None;

        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            state = State.Idle;
        }

        if (
            _animator.GetCurrentAnimatorStateInfo(0).IsName("left_45") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("right_45") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("right_90") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("left_90") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("Right_90_without_gun") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("Left_90_without_gun")
        )
        {
            state = State.Rotate;
        }

        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("boxing") || _animator.GetCurrentAnimatorStateInfo(0).IsName("Smash"))
        {
            state = State.Smash;
        }

        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("IdleAim"))
        {
            state = State.IdleAim;
        }

        if(_animator.GetCurrentAnimatorStateInfo(0).IsName("Shotgun") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("Riffle") ||
            _animator.GetCurrentAnimatorStateInfo(0).IsName("Fire"))
        {
            state = State.Fire;
        }

        return state;
    }


    public void Footstep(float value)
    {
        sound.Play();
    }

    /// <summary>
    /// Starts the back-fall death: disables the upper layer, the collider, the NavMesh agent and
    /// the AI, then alerts nearby enemies.
    /// </summary>
    public void DeadBack()
    {
        _animator.SetTrigger("DeadBack");
        _animator.SetLayerWeight(1, 0);

        transform.GetComponent<CapsuleCollider>().enabled = false;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;

        ai.enabled = false;

        // Each non-null enemy within 4 units gets FindSound called with this position.
        for (int i = 0; i < GameControllInLevel.instance.enemyController.Count; i++)
        {
            if (GameControllInLevel.instance.enemyController[i]!= null && Vector3.Distance(GameControllInLevel.instance.enemyController[i].transform.position, transform.position) < 4)
            {
                if (GameControllInLevel.instance.enemyController[i] != this)
                    GameControllInLevel.instance.enemyController[i].ai.FindSound(transform.position);
            }
        }

        // Records the kill in the level score and in the DeadEnemy quest counter.
        ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.DeadEnemy, false);
        Quest.Set(TypeQuest.Type.DeadEnemy, 1);
    }

    
    /// <summary>
    /// A value of 0 only disables the controller and the AI; 1 marks the death as from behind and
    /// calls Dead; any other value does nothing.
    /// </summary>
    public void DeadFromBack(int value)
    {
        if (value == 0)
        {
            enemyController.enabled = false;
            ai.enabled = false;
        }

        if (value == 1)
        {
            enemyController.deadForBack = true;
            enemyController.Dead();
        }
    }

    /// <summary>
    /// Applies the values Update prepared: full look-at and hand IK while targetTimer is positive,
    /// then a reduced pass once it has run out.
    /// </summary>
    void OnAnimatorIK()
    {
        if (targetTimer > 0)
        {
            if (lookAtObj != null)
            {
                // pos keeps its last value when lookAtObj is null, so the head keeps facing the
                // last point during the 0.6 second fade.
                pos = lookAtObj.position;

                // For the player the look point is raised one unit along the player's up axis.
                if(lookAtObj == PlayerController.instance.transform)
                {
                    pos = lookAtObj.position + lookAtObj.up * 1f;
                }
            }

            _animator.SetLookAtWeight(lookAtWeight, bodyWeight, headWeight, 1f, calmpWeight);
            _animator.SetLookAtPosition(pos);

            if (gun)
            {
                _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandWeightPositionAim);
                _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandWeightRotationAim);

                _animator.SetIKPositionWeight(AvatarIKGoal.RightHand, rightHandWeightPositionAim);
                _animator.SetIKRotationWeight(AvatarIKGoal.RightHand, rightHandWeightRotationAim);

                // The left hand follows the controller's ikLeftHand and the right hand follows the
                // aim pose cached in Update.
                if (enemyController.ikLeftHand != null)
                {
                    _animator.SetIKPosition(AvatarIKGoal.LeftHand, enemyController.ikLeftHand.position);
                    _animator.SetIKRotation(AvatarIKGoal.LeftHand, enemyController.ikLeftHand.rotation);
                }

                if (aimRight != null)
                {
                    _animator.SetIKPosition(AvatarIKGoal.RightHand, posAimRight);
                    _animator.SetIKRotation(AvatarIKGoal.RightHand, rotAimRight);
                }
            }
            else
            {
                // Unarmed enemies turn only the head, with body weight 0 and head weight 1.
                _animator.SetLookAtWeight(lookAtWeight, 0f, 1f, 1f, calmpWeight);
                _animator.SetLookAtPosition(pos);
            }
        }
        else
        {
            // No look-at position is set in this branch, and only the left hand gets IK, using the
            // non-aim weights.
            _animator.SetLookAtWeight(lookAtWeight, bodyWeight, headWeight, 1f, calmpWeight);

            if (gun)
            {
                _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, leftHandWeightPosition);
                _animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, leftHandWeightRotation);

                if (enemyController.ikLeftHand != null)
                {
                    _animator.SetIKPosition(AvatarIKGoal.LeftHand, enemyController.ikLeftHand.position);
                    _animator.SetIKRotation(AvatarIKGoal.LeftHand, enemyController.ikLeftHand.rotation);
                }
            }
        }
    }
}
