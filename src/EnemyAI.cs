/*
 * Drives one enemy's sight, hearing and alarm reactions on a NavMesh. Each _Update pass handles
 * patrol wandering and arrival at a sound point. It then tests the nearer, then the farther, of
 * the player's fire target and the drone against view length, view cone and an obstacle linecast,
 * and turns each result into a SeePlayer call. A Fire result stops and shoots and alerts nearby
 * enemies through FindAlarm, while a Find result walks to a last-known position. Shared flags such
 * as alarm, fire, see, fireEverySecond, findAfterFire, viewZone, rotationFind and soundFind carry
 * the state between frames, methods and other EnemyAI instances. Grenade sounds enter through
 * FindSound and are resolved in _LateUpdate, and reaching a search point starts the ViewZone
 * look-around, which can hand the enemy back to random patrol.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Expects a NavMeshAgent, EnemyController and EnemyAnimator on the same GameObject, fetched in
/// Awake; its per-frame work runs from the TiminigUpdate events, not Unity's own Update.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    /// <summary>
    /// Gates PrintDebug, Stop's print and several DrawLine calls; Awake forces it off outside the
    /// editor.
    /// </summary>
    public bool debug;
    [HideInInspector]
    [Tooltip("Сбрасываем текущий путь")]
    public bool stopPath; 

    [Tooltip("Если игрок попал в зону видимости")]
    [HideInInspector]
    public bool debugFire = true;
    [Tooltip("Когда пришли в точку после огня, после как игрок скрылся")]
    [HideInInspector]
    public bool debugPointFindAfterFire = true;
    [Tooltip("Вращение за целью при стрельбе")]
    [HideInInspector]
    public bool debugRotationTarget = true;
    [Tooltip("Выбор следующей точки при поиске и тревоге")]
    [HideInInspector]
    public bool debugRandomPointFind = true;

    EnemyController controller;
    EnemyAnimator animator;
    [HideInInspector]
    public NavMeshAgent agent;

    /// <summary>
    /// obstacleMask decides what blocks sight in every Linecast, enemyMask selects the colliders
    /// FindAlarm scans for other enemies, and grenadeMask is what the grenade ray in _LateUpdate
    /// can hit.
    /// </summary>
    [SerializeField]
    public LayerMask obstacleMask;
    [SerializeField]
    public LayerMask enemyMask;
    [SerializeField]
    public LayerMask enemyCollider;
    [SerializeField]
    public LayerMask grenadeMask;

    /// <summary>
    /// Slot 0 holds the player's fire target and slot 1 the drone, filled in Start; GetClosest and
    /// GetFurther choose only among non-null, active entries, so with no drone both return the
    /// player.
    /// </summary>
    private Transform[] target = new Transform[2];
    /// <summary>
    /// Last destination set through SetDestination or RandomPosition; _Update measures the distance
    /// to it to detect arrival.
    /// </summary>
    private Vector3 targetPosition;
    /// <summary>
    /// Copy of targetPosition taken when an alarm wander point is reached, so one arrival triggers
    /// only one new RandomPosition.
    /// </summary>
    private Vector3 randomPos;
    /// <summary>
    /// Where the grenade was heard; _LateUpdate tests sight toward it.
    /// </summary>
    private Vector3 soundPos;
    /// <summary>
    /// Facing stored by FindSound, which _LateUpdate lerps back to once BackRotationSound sets
    /// rotationSound.
    /// </summary>
    private Quaternion lastRotation;

    private SeePlayerType seePlayerType;
    /// <summary>
    /// Arms the Fire branch of SeePlayer: a sighting with fire set starts the shooting sequence and
    /// clears it, so later sightings in the same encounter don't restart it; Find, ViewZone,
    /// SoundWave, FindAlarm and animation state 1 re-arm it.
    /// </summary>
    private bool fire = true;
    /// <summary>
    /// Cleared at the start of each sight pass and set by any Fire sighting in it; ViewZone,
    /// FindSound, WaveSoundPosition, SoundWave and other enemies' FindAlarm read it as currently
    /// engaging.
    /// </summary>
    private bool fireEverySecond;
    /// <summary>
    /// Permits one Find response: set by firing, smashing, sound handling or SoundWave, and cleared
    /// when SeePlayer's Find branch runs, so repeated Find calls while sight is lost only reroute
    /// once.
    /// </summary>
    private bool see;
    /// <summary>
    /// Set by firing, smashing, FindAlarm and Alarm; while true, patrol wandering and CheckForDead
    /// are skipped and arrivals pick random search points instead.
    /// </summary>
    private bool alarm;
    /// <summary>
    /// Allows CheckAfterFind to start ViewZone; ViewZone clears it while running and restores it at
    /// its normal end.
    /// </summary>
    private bool viewZone = true;
    /// <summary>
    /// Set when the enemy is sent to a last-known position; CheckAfterFind clears it on arrival,
    /// and ViewZone resumes patrol only if it is still clear.
    /// </summary>
    private bool findAfterFire;
    /// <summary>
    /// Marks an active search: it blocks alarm wandering and lets CheckAfterFind start ViewZone.
    /// </summary>
    private bool rotationFind;

    /// <summary>
    /// Heading to a sound that sight couldn't confirm; suppresses patrol wandering until the enemy
    /// arrives within 1.8 units.
    /// </summary>
    private bool soundFind;
    /// <summary>
    /// A grenade sound waiting to be resolved in _LateUpdate.
    /// </summary>
    private bool soundGrenade;
    /// <summary>
    /// True during the 2-second window in BackRotationSound, while _LateUpdate turns back toward
    /// lastRotation.
    /// </summary>
    private bool rotationSound;

    [HideInInspector]
    public bool smashEverySecond;
    //Запущенный осмотр зоны
    private Coroutine viewZoneRoutine;

    /// <summary>
    /// Fire starts shooting and alerts neighbours; Find sends the agent toward a position.
    /// </summary>
    public enum SeePlayerType
    {
        Fire,
        Find
    }

    /// <summary>
    /// Subscribes to TiminigUpdate's static events; OnDisable removes the same handlers so a
    /// disabled enemy stops receiving them.
    /// </summary>
    private void OnEnable()
    {
        TiminigUpdate.myUpdate += _Update;
        TiminigUpdate.myLateUpdate += _LateUpdate;
    }
    private void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
        TiminigUpdate.myLateUpdate -= _LateUpdate;
    }

    /// <summary>
    /// Outside the editor debug output is forced off and the debug* behaviour toggles forced on, so
    /// inspector settings made for testing cannot disable sight or rotation in a build.
    /// </summary>
    public void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.updateRotation = true;
        controller = GetComponent<EnemyController>();
        animator = GetComponent<EnemyAnimator>();
        if (!Application.isEditor)
        {
            debug = false;
            debugFire = true;
            debugPointFindAfterFire = true;
            debugRotationTarget = true;
            debugRandomPointFind = true;
        }
    }
    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. Targets are captured at once, the agent is
    /// configured after the frame ends, and it is only enabled, with patrol set, one second later;
    /// until then Stop skips ResetPath.
    /// </summary>
    public IEnumerator Start()
    {
        // PlayerController.instance must exist here; a missing drone leaves slot 1 null, which
        // GetClosest and GetFurther skip.
        target[0] = PlayerController.instance.targetFire;
        if (DroneController.instance != null)
        { target[1] = DroneController.instance.transform; }

        yield return new WaitForEndOfFrame();
        agent.acceleration = 100;
        agent.updateRotation = true;

        yield return new WaitForSeconds(1);
        agent.enabled = true;
        controller.SetPatrol();

    }

    /// <summary>
    /// Three stages: patrol and sound-arrival handling, then the sight test on the nearest target
    /// with a fallback to the farther one, then alarm wandering, search arrival, stop requests and
    /// the dead-ally scan.
    /// </summary>
    void _Update()
    {
        // The animator is ticked from here, before any state below changes.
        animator._Update();

        // Measured once before the sight test; the alarm-wander and CheckAfterFind steps below
        // reuse this value.
        float delta = Vector3.Distance(transform.position, targetPosition); // дистанция к точке

        if (!alarm) // не найден игрок
        {
            // typePatrol 1 wanders: on reaching within 1 unit of the point a new random one is
            // chosen; typePatrol 2 defers to the controller's path every tick. A sound search
            // suppresses both.
            if (delta < 1 && controller.typePatrol == 1 && !soundFind)
            {
                RandomPosition("Point random in patrol"); // рандомная точка
            }

            if (controller.typePatrol == 2 && !soundFind)
            {
                controller.ChangePath();
            }

        }

        // Arriving within 1.8 units of a sound point ends the sound search and hands the enemy
        // back to patrol.
        if (soundFind && Vector3.Distance(transform.position, targetPosition) < 1.8f)
        {
            controller.SetPatrolAfterSound(true);
            animator.SetSoundFind(false);
            soundFind = false;
        }

        // Outside Game and TestBase modes, or with no live target, everything below is skipped,
        // including stopPath handling and CheckForDead.
        if ((ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)
            || target[0] == null || GetClosest(target) == null) { return; }

        fireEverySecond = false;
        RaycastHit hit;
        // Eye point offset from the head by headLine in head space; the view-cone angles are
        // measured from it, while the linecasts start at the head itself.
        Vector3 fromPosition = controller.head.position + (controller.head.TransformDirection(controller.headLine));
        Vector3 direction = GetClosest(target).position - fromPosition;
        float distance = Vector3.Distance(controller.head.position, GetClosest(target).position);

        // смотрим на игрока
        if (animator.CurrentAnim() != 5)
        {
            // Reached only when the current animation isn't state 5. The nearest target must be
            // within lenghtView, inside half of viewAngle either side of head.forward (e.g.
            // viewAngle 90 allows up to 45°), and have no obstacleMask hit on the line from the
            // head.
            if (distance <= controller.lenghtView)
            {
                if (Vector3.Angle(controller.head.forward, direction) < controller.viewAngle / 2)
                {
                    if (!Physics.Linecast(controller.head.position, GetClosest(target).position, out hit, obstacleMask))
                    {
                        // A nearest player who is invisible, in shadow or has the controller
                        // disabled falls back to the drone; if the drone is also unavailable, the
                        // clear line to the hidden player becomes a Find toward the player's
                        // position.
                        if (GetClosest(target) == PlayerController.instance.targetFire)
                        {
                            if (!PlayerController.instance._invisible && !PlayerController.instance.shadow && PlayerController.instance._controller.enabled)  // Если активна
                            {
                                if (debug) { Debug.DrawLine(controller.head.position, hit.point, Color.white); }
                                if (debugFire) { SeePlayer(SeePlayerType.Fire, GetClosest(target).position, true, true); }
                                RotationToTarget(direction);
                            }
                            else if (DroneController.instance != null)
                            {
                                if (!DroneController.instance.invisible && DroneController.instance.enabled) // Если активен
                                {
                                    if (Vector3.Angle(controller.head.forward, DroneController.instance.transform.position - fromPosition) < controller.viewAngle / 2
                                        && Vector3.Distance(controller.head.position, DroneController.instance.transform.position) <= controller.lenghtView)
                                    {
                                        if (debug) { Debug.DrawLine(controller.head.position, hit.point, Color.white); }
                                        if (debugFire) { SeePlayer(SeePlayerType.Fire, DroneController.instance.transform.position, true, true); };
                                        RotationToTarget(DroneController.instance.transform.position - fromPosition);
                                    }
                                }
                                else // был игрок. Дальше проверили.
                                {
                                    SeePlayer(SeePlayerType.Find, GetClosest(target).position, true, true);
                                }
                            }
                            else // был игрок. Дальше проверили.
                            {
                                SeePlayer(SeePlayerType.Find, GetClosest(target).position, true, true);
                            }
                        }

                        // Separate test so that a visible, enabled drone that is itself the
                        // nearest target is engaged directly.
                        if (DroneController.instance != null && GetClosest(target) == DroneController.instance.transform && DroneController.instance.invisible == false && DroneController.instance.enabled) // Если ближащая дрон
                        {
                            if (debug) { Debug.DrawLine(controller.head.position, hit.point, Color.white); }
                            if (debugFire) { SeePlayer(SeePlayerType.Fire, GetClosest(target).position, true, true); }
                            RotationToTarget(direction);
                        }
                    }
                    else // Не вижу игрока
                    { }
                }
                else if (Vector3.Distance(controller.head.position, GetFurther(target).position) < controller.lenghtView)
                {
                    // If the farther target is outside the cone or out of range, the else branches
                    // below issue a Find toward it, which only moves the enemy while see is still
                    // set.
                    if (Vector3.Angle(controller.head.forward, GetFurther(target).position - fromPosition) < controller.viewAngle / 2)
                    {
                        if (!Physics.Linecast(controller.head.position, GetFurther(target).position, out hit, obstacleMask))
                        {
                            if (GetFurther(target) == PlayerController.instance.targetFire)
                            {
                                if (!PlayerController.instance._invisible && !PlayerController.instance.shadow && PlayerController.instance._controller.enabled)  // Если активна
                                {
                                    if (debug) { Debug.DrawLine(controller.head.position, hit.point, Color.white); }
                                    if (debugFire) { SeePlayer(SeePlayerType.Fire, GetFurther(target).position, true, true); }
                                    RotationToTarget(GetFurther(target).position - fromPosition);
                                }
                                else if (DroneController.instance != null)
                                {
                                    if (!DroneController.instance.invisible && DroneController.instance.enabled) // Если активен
                                    {
                                        if (Vector3.Angle(controller.head.forward, DroneController.instance.transform.position - fromPosition) < controller.viewAngle / 2
                                            && Vector3.Distance(controller.head.position, DroneController.instance.transform.position) <= controller.lenghtView)
                                        {
                                            if (debug) { Debug.DrawLine(controller.head.position, hit.point, Color.white); }
                                            if (debugFire) { SeePlayer(SeePlayerType.Fire, DroneController.instance.transform.position, true, true); };
                                            RotationToTarget(GetFurther(target).position - fromPosition);
                                        }
                                    }
                                    else // был игрок. Дальше проверили.
                                    { SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false); }
                                }
                                else // был игрок. Дальше проверили.
                                { SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false); }
                            }

                            if (DroneController.instance != null && GetFurther(target) == DroneController.instance.transform && DroneController.instance.invisible == false && DroneController.instance.enabled) // Если дальняя дрон
                            {
                                if (debug) { Debug.DrawLine(controller.head.position, hit.point, Color.white); }
                                if (debugFire) { SeePlayer(SeePlayerType.Fire, GetFurther(target).position, true, true); }
                                RotationToTarget(GetFurther(target).position - fromPosition);
                            }
                        }
                        else // Не вижу игрока
                        { }
                    }
                    else // был игрок. Дальше не проверяем.
                    { SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false); }
                }
                else // был игрок. Дальше не проверяем.
                { SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false); }

            }
            else // был игрок. Дальше не проверяем.
            { SeePlayer(SeePlayerType.Find, GetClosest(target).position, true, true); }
        }

        smashEverySecond = false;

        // Alarm wandering: on reaching within 1.1 units of the point, while not engaging this tick
        // and not in a post-fire search, pick a new random point; randomPos stops the same
        // targetPosition from triggering twice.
        if (alarm && delta < 1.1f && randomPos != targetPosition && !fireEverySecond && !rotationFind)
        {
            randomPos = targetPosition;
            RandomPosition("Random find by alarm");
        }

        CheckAfterFind(delta);

        if (stopPath)
        {
            Stop("Stop custom");
            stopPath = false;
        }

        CheckForDead();       
    }
    /// <summary>
    /// Resolves a grenade sound raised by FindSound and performs the turn back toward lastRotation.
    /// </summary>
    void _LateUpdate()
    {
      
        if (!soundGrenade && rotationSound)
        {
            // Lerp factor deltaTime*5, e.g. about 0.083 per call at 60 fps, so each call closes
            // roughly 8% of the remaining angle.
            transform.rotation = Quaternion.Lerp(transform.rotation, lastRotation, Time.deltaTime * 5);
        }

        if (soundGrenade)
        {
            RaycastHit hit;
            Vector3 fromPosition = controller.head.position + (controller.head.TransformDirection(controller.headLine));
            Vector3 direction = soundPos - fromPosition;
            float distance = Vector3.Distance(controller.head.position, soundPos);
            Vector3 localSoundPos = transform.InverseTransformPoint(soundPos);
            float angleGrenade = Mathf.Atan2(localSoundPos.x, localSoundPos.z);
            float angleView = controller.viewAngle / 2;

            // A grenade closer than 4 units widens the half-angle by 40°, e.g. viewAngle 90 gives
            // 45° normally and 85° up close.
            if (distance < 4) { angleView += 40; }

            // Within range and the widened cone: a clear line whose grenade-mask ray hits a
            // grenade-tagged object means the enemy just looks and later turns back; a different
            // grenade-mask hit or a blocked line sends it on a sound search. Out of range also
            // starts a search. Outside the cone nothing happens and soundGrenade stays set, so the
            // check repeats on later calls.
            if(distance <= controller.lenghtView)
            {
                if (Vector3.Angle(controller.head.forward, direction) < angleView)
                {
                    if (!Physics.Linecast(controller.head.position, soundPos, out hit, obstacleMask))
                    {
                        if (Physics.Raycast(fromPosition, direction, out hit, distance, grenadeMask))
                        {
                            Debug.DrawLine(fromPosition, hit.point, Color.green);

                            if (hit.collider.gameObject.CompareTag("GrenadeSound") || hit.collider.gameObject.CompareTag("GrenadeCombat"))
                            {
                                PrintDebug("View grenade");
                                StartCoroutine(BackRotationSound());
                                soundGrenade = false;
                            }
                            else
                            {
                                PrintDebug("Dont hit collider grenade");
                                // see is set first so SeePlayer's Find branch runs and sends the
                                // agent to soundPos; posTarget=false makes it walk.
                                see = true;
                                SeePlayer(SeePlayerType.Find, soundPos, false, true);
                                animator.SetSoundFind(true);
                                soundFind = true;
                                soundGrenade = false;
                            }
                        }
                    }
                    else
                    {
                        PrintDebug("Not view grenade");
                        see = true;
                        SeePlayer(SeePlayerType.Find, soundPos, false, true);
                        animator.SetSoundFind(true);
                        soundFind = true;
                        soundGrenade = false;
                    }
                }
            }
            else
            {
                see = true;
                PrintDebug("Not view grenade");
                SeePlayer(SeePlayerType.Find, soundPos, false, true);
                animator.SetSoundFind(true);
                soundFind = true;
                soundGrenade = false;
            }
        }
    }
    /// <summary>
    /// After watching the grenade for 4 seconds, turns back toward lastRotation for 2 seconds
    /// through _LateUpdate, then returns the controller to patrol with false.
    /// </summary>
    IEnumerator BackRotationSound()
    {
        yield return new WaitForSeconds(4);
        rotationSound = true;
        yield return new WaitForSeconds(2);
        rotationSound = false;

        controller.SetPatrolAfterSound(false);
    }

    /// <summary>
    /// Skipped while alarmed. Looks through the level's enemy list for disabled EnemyController
    /// components other than this one, within range and cone; a clear line logs through PrintDebug
    /// and a blocked one draws the line to the blocking hit.
    /// </summary>
    void CheckForDead()
    {
        if (alarm) { return; }

        RaycastHit hit;
        for (int i = 0; i < GameControllInLevel.instance.enemyController.Count; i++)
        {
            if (GameControllInLevel.instance.enemyController[i] != null && controller != GameControllInLevel.instance.enemyController[i])
            {
                if (GameControllInLevel.instance.enemyController[i].enabled == false)
                {
                    Vector3 fromPosition = controller.head.position + (controller.head.TransformDirection(controller.headLine));
                    Vector3 direction = GameControllInLevel.instance.enemyController[i].transform.position - fromPosition;
                    float distance = Vector3.Distance(controller.head.position, GameControllInLevel.instance.enemyController[i].transform.position);

                    if (distance <= controller.lenghtView && Vector3.Angle(controller.head.forward, direction) < controller.viewAngle / 2)
                    {
                        if (!Physics.Linecast(controller.head.position, GameControllInLevel.instance.enemyController[i].transform.position, out hit, obstacleMask))
                        {
                            PrintDebug("Find dead enemy");
                        }
                        else
                        {
                            Debug.DrawLine(controller.head.position, hit.point, Color.white);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Arrival within 1.5 units of the last-known position stops the agent and, if a search is
    /// active and no look-around is running, starts ViewZone; findAfterFire is cleared either way,
    /// so this runs once per Find.
    /// </summary>
    void CheckAfterFind(float dis)
    {
        if (debugPointFindAfterFire && findAfterFire) // если новая точка
        {
            if (dis < 1.5f)
            {
                Stop("Stop last point");

                if (viewZone && rotationFind) { viewZoneRoutine = StartCoroutine(ViewZone()); }

                findAfterFire = false;
            }
        }
    }
    /// <summary>
    /// Lerps toward direction at deltaTime*20, then keeps only the yaw, so a target above or below
    /// never tilts the body.
    /// </summary>
    void RotationToTarget(Vector3 direction)
    {
        if (debugRotationTarget) // вращаемся за целью
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 20);
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        }
    }
    /// <summary>
    /// Fire marks this tick as engaging and, if fire is armed, stops, shoots, alerts neighbours
    /// within 15 units and enters a search state. Find acts only while see is set: it moves to
    /// _lastPos, chooses run or walk, and sets findAfterFire so arrival triggers CheckAfterFind.
    /// </summary>
    public void SeePlayer(SeePlayerType _type, Vector3 _lastPos, bool posTarget = true, bool closest = true)
    {
        if (_type == SeePlayerType.Fire)
        {
            fireEverySecond = true;
            if (animator.CurrentAnim() == 1 && !fire) { fire = true; }
        }

        if (_type == SeePlayerType.Fire && fire) // Вижу игрока
        {
            Stop("Fire in see player");
            animator.SetSpeedAnimator(false);
            alarm = true;
            animator.Fire();
            controller.SetFireRiffle();
            // Runs before see and fire are updated here; neighbours that are engaging this tick
            // are skipped inside FindAlarm.
            FindAlarm(15, _lastPos);
            see = true;
            fire = false;
            rotationFind = true;
            viewZone = true;
            soundFind = false;
            animator.SetSoundFind(false);
            // Cancels a running look-around, which skips ViewZone's own end steps; viewZone is
            // already set back to true above.
            if (viewZoneRoutine != null) StopCoroutine(viewZoneRoutine);
            animator.SetRunRiffle();
        }

        if (_type == SeePlayerType.Find && see)
        {
            fire = true;
            SetDestination(_lastPos);
            controller.SetSpawnRiffle();
            animator.SetSpeedAnimator(true);

            if (posTarget)
            {
                // Run when more than 3 units from the chosen target, unless animation state 4 is
                // playing, which keeps walking; within 3 units walk. E.g. 5 units away in state 2
                // leads to RunRiffle.
                if (closest)
                {
                    if (Vector3.Distance(transform.position, GetClosest(target).position) > 3)
                    { if (animator.CurrentAnim() == 4) { animator.WalkRiffle("WalkR"); } else { animator.RunRiffle(); } }
                    else { animator.WalkRiffle("WalkR"); }
                }
                else
                {
                    if (Vector3.Distance(transform.position, GetFurther(target).position) > 3)
                    { if (animator.CurrentAnim() == 4) { animator.WalkRiffle("WalkR"); } else { animator.RunRiffle(); } }
                    else { animator.WalkRiffle("WalkR"); }
                }            
            }
            else { animator.WalkRiffle("WalkR"); }

            PrintDebug("Find");
            findAfterFire = true;
            see = false;
            soundFind = false;
            animator.SetSoundFind(false);
        }
    }
    /// <summary>
    /// Same response as SeePlayer's Fire branch, but using SmashGun toward pos and leaving fire and
    /// fireEverySecond untouched.
    /// </summary>
    void SmashHit(Vector3 pos)
    {
        Stop("Smash");
        animator.SetSpeedAnimator(false);
        alarm = true;
        animator.SmashGun(pos);
        controller.SetFireRiffle();
        FindAlarm(15, pos);
        see = true;
        rotationFind = true;
        viewZone = true;
        soundFind = false;
        animator.SetSoundFind(false);
        if (viewZoneRoutine != null) StopCoroutine(viewZoneRoutine);
        animator.SetRunRiffle();
    }

    /// <summary>
    /// Each other EnemyAI found among the enemyMask colliders within _size that isn't engaging this
    /// tick is armed, alarmed and sent with Find toward _lastPos; SoundWave sets its see, which is
    /// what lets that Find run.
    /// </summary>
    void FindAlarm(float _size, Vector3 _lastPos)
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, _size, enemyMask);

        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].GetComponent<EnemyAI>() != null)
            {
                EnemyAI e = hits[i].GetComponent<EnemyAI>();

                if (e != this && !e.fireEverySecond) // Если не мы
                {
                    e.fire = true;
                    PrintDebug("Support fire: " + e.gameObject.name);
                    e.SoundWave();
                    e.alarm = true;
                    e.SeePlayer(SeePlayerType.Find, _lastPos, true, true);
                }
            }
        }
    }
    /// <summary>
    /// External alert: the first call walks to a random point and sets alarm; later calls do
    /// nothing.
    /// </summary>
    public void Alarm()
    {
        if (!alarm)
        {
            animator.WalkRiffle("WalkR");
            RandomPosition("Alarm");
            alarm = true;
        }
    }
    /// <summary>
    /// Ignored when agent.navMeshOwner is null, in which case targetPosition keeps its previous
    /// value.
    /// </summary>
    public void SetDestination(Vector3 pos)
    {
        if (agent.navMeshOwner != null)
        {
            agent.SetDestination(pos);
            targetPosition = pos;
        }
    }
    /// <summary>
    /// Clears the path only if the agent is enabled, but always zeroes animator.speedEnemy; _name
    /// only labels the debug print.
    /// </summary>
    void Stop(string _name)
    {
        if (agent.enabled) { agent.ResetPath(); }
        animator.speedEnemy = 0;
        if (debug) { print(_name); }
    }
    /// <summary>
    /// Picks a point in a 25-unit sphere around the enemy, snaps it to the NavMesh within 25 units
    /// on area mask 1, and heads there only if it differs from the current targetPosition.
    /// </summary>
    public void RandomPosition(string _name)
    {
        if (Application.isEditor && debug) { print("Random position: " + _name); }

        // создаем случайную позицию в зоне
        Vector3 pos = Random.insideUnitSphere * 25;
        pos += transform.position;
        // узнаем координаты в NavMash
        NavMeshHit hit;
        NavMesh.SamplePosition(pos, out hit, 25, 1);

        if (hit.position != targetPosition)
        {
            targetPosition = hit.position;
            SetDestination(hit.position);
        }
    }
    /// <summary>
    /// Look-around at a search point: four random turns one second apart, each preceded by a check
    /// that abandons with a walk once fireEverySecond shows engagement. If it completes with no new
    /// search pending, it switches to typePatrol 1 and a random point, ending the search.
    /// </summary>
    IEnumerator ViewZone()
    {
        viewZone = false;
        fire = true;
        Stop("Stop View zone");
        animator.IdleAfterRun();

        if (fireEverySecond) { animator.WalkRiffle("ViewZone"); fire = true; yield break; }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);

        if (fireEverySecond) { animator.WalkRiffle("ViewZone"); fire = true; yield break; }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);

        if (fireEverySecond) { animator.WalkRiffle("ViewZone"); fire = true; yield break; }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);

        if (fireEverySecond) { animator.WalkRiffle("ViewZone"); fire = true; yield break; }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);

        // An exit here leaves viewZone and rotationFind as they were instead of restoring them
        // below.
        if (!fire) { animator.WalkRiffle("ViewZone"); yield break; }

        if (!findAfterFire && !fireEverySecond)
        {
            animator.WalkRiffle("ViewZone");
            controller.typePatrol = 1; // типа патруль
            RandomPosition("After view zone");
        }
        viewZone = true;
        rotationFind = false;
    }
    /// <summary>
    /// Ignored while engaging; otherwise stops, stores the sound position and current facing, and
    /// leaves resolution to _LateUpdate.
    /// </summary>
    public void FindSound(Vector3 pos)
    {
        if (!fireEverySecond)
        {
            Stop("Sound grenade");
            soundPos = pos;
            soundGrenade = true;
            lastRotation = transform.rotation;
        }
    }

    /// <summary>
    /// Moves toward _lastPos without needing see, running beyond 5 units and walking within;
    /// findAfterFire and rotationFind make arrival stop the enemy and start ViewZone.
    /// </summary>
    public void WaveSoundPosition(Vector3 _lastPos)
    {
        if (fireEverySecond) { return; }

        SetDestination(_lastPos);
        controller.SetSpawnRiffle();
        animator.SetSpeedAnimator(true);

        if (Vector3.Distance(transform.position, _lastPos) > 5)
        { animator.SetRunRiffle(); animator.RunRiffle(); }
        else { animator.WalkRiffle("WalkR"); }

        findAfterFire = true;
        soundFind = false;
        viewZone = true;
        rotationFind = true;
        animator.SetSoundFind(false);
    }
    /// <summary>
    /// Arms fire and see so the next Find call can move this enemy; ignored while engaging.
    /// </summary>
    public void SoundWave()
    {
        if (!fireEverySecond)
        {
            fire = true;
            see = true;
        }
    }
    public bool FindAfterFire()
    {
        return findAfterFire;
    }
    /// <summary>
    /// Sums straight segments from the current position through each path corner to targetPos, e.g.
    /// from (0,0,0) via corners (0,0,3) and (4,0,3) to (4,0,5) gives 3+4+2 = 9. With a disabled
    /// agent the path stays empty and the result is the straight distance.
    /// </summary>
    float CalculateLenghtPath(Vector3 targetPos)
    {
        NavMeshPath path = new NavMeshPath();
        if (agent.enabled) { agent.CalculatePath(targetPos, path); }

        // создаем массив из точек
        Vector3[] allWayPoints = new Vector3[path.corners.Length + 2];
        // первая точка - это трансформ объекта, на котором висит этот скрипт
        allWayPoints[0] = transform.position;
        // последняя точка - конечная точка пути
        allWayPoints[allWayPoints.Length - 1] = targetPos;
        // все точки от 1 до length-1 - точки изгиба пути
        for (int i = 0; i < path.corners.Length; i++)
        {
            allWayPoints[i + 1] = path.corners[i];
        }
        // высчитываем дистанцию
        float pathLenght = 0;
        for (int i = 0; i < allWayPoints.Length - 1; i++)
        {
            pathLenght += Vector3.Distance(allWayPoints[i], allWayPoints[i + 1]);
        }
        // возвращаем значение
        return pathLenght;
    }
    /// <summary>
    /// Linear scan over non-null entries whose GameObject is activeSelf, which ignores the parents'
    /// state; returns null if none qualify, and on a tie the earlier entry wins, so the player
    /// beats an equidistant drone.
    /// </summary>
    public Transform GetClosest(Transform[] joing)
    {
        Transform closest = null;
        float distance = Mathf.Infinity;
        float curentDistance = 0;
        Vector3 position = transform.position;

        for (int i = 0; i < joing.Length; i++) // выбираем ближайшего
        {
            if (joing[i] != null && joing[i].gameObject.activeSelf)
            {

                if (joing[i] != null) { curentDistance = Vector3.Distance(joing[i].transform.position, position); }

                if (curentDistance < distance)
                {
                    closest = joing[i].transform;
                    distance = curentDistance;
                }
            }
        }

        return closest;
    }
    /// <summary>
    /// Mirror of GetClosest starting from 0, so an entry at exactly zero distance is never chosen;
    /// with one live entry it returns that same entry, and _Update's far-target checks repeat the
    /// near one.
    /// </summary>
    public Transform GetFurther(Transform[] joing)
    {
        Transform further = null;
        float distance = 0;
        float curentDistance = 0;
        Vector3 position = transform.position;

        for (int i = 0; i < joing.Length; i++) // выбираем дальнего
        {
            if (joing[i] != null && joing[i].gameObject.activeSelf)
            {

                if (joing[i] != null) { curentDistance = Vector3.Distance(joing[i].transform.position, position); }

                if (curentDistance > distance)
                {
                    further = joing[i].transform;
                    distance = curentDistance;
                }
            }
        }

        return further;
    }
    void PrintDebug(string _name)
    {
        if (debug) { print(_name); }
    }

    /// <summary>
    /// Converts a yaw in degrees to a flat unit vector, 0° giving (0,0,1) and 90° giving (1,0,0); a
    /// local angle is first offset by the head's yaw.
    /// </summary>
    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal) { angleInDegrees += controller.head.eulerAngles.y; }

        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
}
