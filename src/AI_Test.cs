/*
 * Drives one enemy's sight and reactions through callbacks registered on TiminigUpdate instead of
 * Unity's own Update. Start fills a two-slot target array with the player's fire point and, if one
 * exists, the drone, then enables the NavMeshAgent and starts the patrol. Each tick, _Update
 * advances patrol or alarm movement, then runs vision tests that call SeePlayer, which switches
 * between firing (alarm) and chasing a last known position. _LateUpdate handles grenade sounds set
 * up by FindSound. Private bool flags are shared by these paths and by the ViewZone and
 * BackRotationSound coroutines, so the order in which they are set and cleared decides what the
 * enemy does next.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class AI_Test : MonoBehaviour
{
    /// <summary>
    /// Fire makes SeePlayer enter combat; Find makes it move toward a last known position, but only
    /// while see is true.
    /// </summary>
    public enum SeePlayerType
    {
        Fire,
        Find
    }
    /// <summary>
    /// Gates console prints and debug lines; Awake forces it off outside the editor.
    /// </summary>
    public bool debug;
    /// <summary>
    /// When false, a visible target is still tracked by RotationToTarget, but SeePlayer is never
    /// called with Fire from the vision checks.
    /// </summary>
    [HideInInspector]
    [Tooltip("Если игрок попал в зону видимости")]
    public bool debugFire = true;
    /// <summary>
    /// When false, CheckAfterFind never stops the enemy at the last known position, so ViewZone is
    /// never started from there.
    /// </summary>
    [HideInInspector]
    [Tooltip("Когда пришли в точку после огня, после как игрок скрылся")]
    public bool debugPointFindAfterFire = true;
    /// <summary>
    /// When false, RotationToTarget leaves the rotation untouched.
    /// </summary>
    [HideInInspector]
    [Tooltip("Вращение за целью при стрельбе")]
    public bool debugRotationTarget = true;
    [HideInInspector]
    [Tooltip("Выбор следующей точки при поиске и тревоге")]
    public bool debugRandomPointFind = true;


    /// <summary>
    /// A one-shot request: the next _Update that gets past the vision checks resets the path and
    /// clears this flag.
    /// </summary>
    [HideInInspector]
    [Tooltip("Сбрасываем текущий путь")]
    public bool stopPath;

    [SerializeField]
    public LayerMask obstacleMask;
    [SerializeField]
    public LayerMask enemyMask;
    [SerializeField]
    public LayerMask enemyCollider;
    [SerializeField]
    public LayerMask grenadeMask;

    //Цели: игрок и дрон
    private Transform[] target = new Transform[2];
    //Контроллер персонажа, которым мы управляем
    private EnemyController controller;
    private EnemyAnimator animator;
    //NavMeshAgent
    [HideInInspector]
    public NavMeshAgent agent;
    //Точка направления движения
    private Vector3 targetPosition;
    //Последняя точка, выбранная при тревоге
    private Vector3 randomPos;
    //Точка звука выстрела
    private Vector3 soundPos;
    //Последний поворот
    private Quaternion lastRotation;
    private SeePlayerType seePlayerType;
    //Включен огонь
    private bool fire = true;
    /// <summary>
    /// Reset on each tick that reaches the vision checks and set by SeePlayer(Fire), so it is true
    /// only while a target is seen in the current tick. FindSound, WaveSoundPosition, SoundWave and
    /// ViewZone read it to ignore sounds during a live sighting.
    /// </summary>
    private bool fireEverySecond = false;
    //Включена зона для просмотра после огня
    private bool viewZone = true;
    //Найден игрок
    private bool see = false;
    //Включена тревога, после огня или обнаружения взрыва
    private bool alarm = false;
    //После огня, после как игрок скрылся
    private bool findAfterFire = false;
    //После огня, когда игрок скрылся, переходим в эту точку, и ищем его
    private bool rotationFind;
    //После звука грены, И.И подходит к точке, и крутится там какое то время
    private bool soundFind;
    //Звук грены
    private bool soundGrenade;
    //Когда ИИ видит бочку или грену, ищет дальше после вращения в точку обнаружения
    private bool rotationSound;
    //Включен бэк удар
    [HideInInspector]
    public bool smashEverySecond = false;
    //Запущенный осмотр зоны
    private Coroutine viewZoneRoutine;

    /// <summary>
    /// Subscribes to the shared static update events; OnDisable must remove the same handlers, or a
    /// disabled or destroyed enemy would keep getting ticks.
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

    //Ииициализация
    public void Awake()
    {
        // Start and every tick rely on these components being on the same GameObject.
        agent = GetComponent<NavMeshAgent>();
        agent.updateRotation = true;
        //Получили контроллер персонажа
        controller = GetComponent<EnemyController>();
        animator = GetComponent<EnemyAnimator>();


        // Builds always run with logging off and all behaviour switches on, whatever was set in
        // the inspector.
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
    /// Unity runs this Start as a coroutine. Slot 1 stays null when there is no drone, and
    /// GetClosest and GetFurther skip null slots.
    /// </summary>
    public IEnumerator Start()
    {
        target[0] = PlayerController.instance.targetFire;
        if (DroneController.instance != null)
        {
            target[1] = DroneController.instance.transform;
        }

        //Ждем одну кадр, чтобы подгрузились модельки из памяти
        yield return new WaitForEndOfFrame();
        // A high acceleration lets the agent reach full speed almost at once when a new path is
        // set.
        agent.acceleration = 100f;
        agent.updateRotation = true;

        // The agent is enabled only after this second has passed, and only then is the patrol set,
        // so SetPatrol runs against an enabled agent.
        yield return new WaitForSeconds(1);
        agent.enabled = true;
        //Устанавливаем патруль
        controller.SetPatrol();
    }

    //Апдейт
    private void _Update()
    {
        //Работа с галочками на аниматоре огня, для правильной работы слоев
        animator._Update();
        //Расстояние до точки назначения
        float dis = Vector3.Distance(transform.position, targetPosition);

        // dis is the distance to targetPosition, the last point given to SetDestination or
        // RandomPosition. Outside alarm, patrol type 1 picks a new random point within 1 unit of
        // the old one and type 2 calls ChangePath every tick. Both are skipped while a grenade
        // sound is being followed.
        if (!alarm)
        {
            //После огня, если скоро выйдем в точку, создается новая, для патруля
            if (dis < 1f && controller.typePatrol == 1 && !soundFind)
            {
                RandomPosition("Point random in patrol");
            }
            if (controller.typePatrol == 2 && !soundFind)
            {
                controller.ChangePath();
            }

            
        }

        //После звука гранаты 
        if(soundFind)
        {
            // Ends the sound search once the enemy is within 1.8 units of the sound point, sending
            // it back to patrol.
            if (Vector3.Distance(transform.position, targetPosition) < 1.8f)
            {
                controller.SetPatrolAfterSound(true);
                animator.SetSoundFind(false);
                soundFind = false;
            }
        }

        // Here && binds before ||, so this is (not Game and not TestBase) or no active target. The patrol
        // and sound steps above still run in other modes.
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase
            || target[0] == null || GetClosest(target) == null)
        {
            return;
        }

        // Cleared before the vision checks, so only a sighting in this tick can set it again
        // through SeePlayer(Fire).
        fireEverySecond = false;
        RaycastHit hit;

        // Eye point offset by headLine in the head's local space. Directions and angles are
        // measured from it, while Linecasts start from head.position itself.
        Vector3 headPos = controller.head.position + controller.head.TransformDirection(controller.headLine);
        Vector3 targetDir = GetClosest(target).position - headPos;
        float dis2 = Vector3.Distance(controller.head.position, GetClosest(target).position);
        // Vision is skipped entirely while the animator reports state 5.
        if (animator.CurrentAnim() != 5)
        {
            //Дистанция наших глаз и таргета ближайшего
            if (dis2 <= controller.lenghtView)
            {
                // The cone is half of viewAngle to each side: with viewAngle 90, a target up to 45
                // degrees off the head's forward is inside it.
                if (Vector3.Angle(controller.head.forward, targetDir) < controller.viewAngle / 2)
                {
                    // Linecast returns true when an obstacle lies between head and target, so the
                    // negation means a clear line.
                    if (!Physics.Linecast(controller.head.position, GetClosest(target).position, out hit, obstacleMask))
                    {
                        // The player is only fired at when not invisible, not in shadow and with
                        // its character controller enabled; otherwise the drone gets its own angle
                        // and range check.
                        if (GetClosest(target) ==  PlayerController.instance.targetFire)
                        {
                            if (!PlayerController.instance._invisible && !PlayerController.instance.shadow && PlayerController.instance._controller.enabled)
                            {
                                if (debug)
                                {
                                    Debug.DrawLine(controller.head.position, hit.point, Color.white);
                                }

                                if (debugFire)
                                {
                                    SeePlayer(SeePlayerType.Fire, GetClosest(target).position);
                                }

                                RotationToTarget(targetDir);
                            }
                            else if (DroneController.instance != null)
                            {
                                if (!DroneController.instance.invisible && DroneController.instance.enabled)
                                {
                                    if (Vector3.Angle(controller.head.forward, DroneController.instance.transform.position - headPos) < controller.viewAngle / 2
                                        && Vector3.Distance(controller.head.position, DroneController.instance.transform.position) <= controller.lenghtView)
                                    {
                                        if (debug)
                                        {
                                            Debug.DrawLine(controller.head.position, hit.point, Color.white);
                                        }

                                        if (debugFire)
                                        {
                                            SeePlayer(SeePlayerType.Fire, DroneController.instance.transform.position);
                                        }

                                        RotationToTarget(DroneController.instance.transform.position - headPos);
                                    }
                                }
                                else
                                {
                                    // The drone is hidden or disabled, so the enemy heads for the
                                    // hidden player's position; SeePlayer acts on this only if see
                                    // is already set.
                                    SeePlayer(SeePlayerType.Find, GetClosest(target).position);

                                }

                            }
                            else
                            {
                                SeePlayer(SeePlayerType.Find, GetClosest(target).position);
                            }
                        }

                        // Runs apart from the player branch above: when the closest target is the
                        // visible, enabled drone, fire at it.
                        if(DroneController.instance != null && GetClosest(target) == DroneController.instance.transform && !DroneController.instance.invisible && DroneController.instance.enabled)
                        {
                            if (debug)
                            {
                                Debug.DrawLine(controller.head.position, hit.point, Color.white);
                            }

                            if (debugFire)
                            {
                                SeePlayer(SeePlayerType.Fire, GetClosest(target).position);
                            }

                            RotationToTarget(targetDir);
                        }
                    }
                }
                else if (Vector3.Distance(controller.head.position, GetFurther(target).position) < controller.lenghtView)
                {
                    if (Vector3.Angle(controller.head.forward, GetFurther(target).position - headPos) < controller.viewAngle / 2)
                    {
                        if (!Physics.Linecast(controller.head.position, GetFurther(target).position, out hit, obstacleMask))
                        {
                            if (GetFurther(target) == PlayerController.instance.targetFire)
                            {
                                if (!PlayerController.instance._invisible && !PlayerController.instance.shadow && PlayerController.instance._controller.enabled)
                                {
                                    if (debug)
                                    {
                                        Debug.DrawLine(controller.head.position, hit.point, Color.white);
                                    }

                                    if (debugFire)
                                    {
                                        SeePlayer(SeePlayerType.Fire, GetFurther(target).position);
                                    }
                                    RotationToTarget(GetFurther(target).position - headPos);
                                }
                                else if (DroneController.instance != null)
                                {
                                    if (!DroneController.instance.invisible && DroneController.instance.enabled)
                                    {
                                        if (Vector3.Angle(controller.head.forward, DroneController.instance.transform.position - headPos) < controller.viewAngle / 2
                                        && Vector3.Distance(controller.head.position, DroneController.instance.transform.position) <= controller.lenghtView)
                                        {
                                            if (debug)
                                            {
                                                Debug.DrawLine(controller.head.position, hit.point, Color.white);
                                            }

                                            if (debugFire)
                                            {
                                                SeePlayer(SeePlayerType.Fire, DroneController.instance.transform.position);
                                            }
                                            RotationToTarget(GetFurther(target).position - headPos);
                                        }
                                    }
                                    else
                                    {
                                        // closest is false, so SeePlayer uses the farther target's
                                        // distance to choose walking or running.
                                        SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false);
                                    }
                                }
                                else
                                {
                                    SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false);
                                }
                            }

                            if (DroneController.instance != null && GetFurther(target) == DroneController.instance.transform && !DroneController.instance.invisible && DroneController.instance.enabled)
                            {
                                if (debug)
                                {
                                    Debug.DrawLine(controller.head.position, hit.point, Color.white);
                                }

                                if (debugFire)
                                {
                                    SeePlayer(SeePlayerType.Fire, GetFurther(target).position);
                                }
                                RotationToTarget(GetFurther(target).position - headPos);
                            }
                        }
                    }
                    else
                    {
                        // The farther target is outside the cone; SeePlayer follows its position
                        // only if see is already set.
                        SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false);
                    }
                }
                else
                {
                    SeePlayer(SeePlayerType.Find, GetFurther(target).position, true, false);
                }


            }
            //Иначе ищем его
            else
            {
                // The closest target is beyond lenghtView, so only a chase through Find is
                // possible.
                SeePlayer(SeePlayerType.Find, GetClosest(target).position);
            }
        }

        // Cleared on each tick that gets past the early return.
        smashEverySecond = false;
        //Если в радиусе взрыва ИИ, то он сразу бежит в эту точку
        if (alarm && dis < 1.1f && randomPos != targetPosition && !fireEverySecond && !rotationFind)
        {
            randomPos = targetPosition;
            RandomPosition("Random find by alarm");
        }

        // dis was measured before the vision checks, so it still refers to the destination from
        // the start of this tick.
        CheckAfterFind(dis);

        if (stopPath)
        {
            Stop("Stop custom");
            stopPath = false;
        }

        CheckForDead();
    }

    /// <summary>
    /// Registered on myLateUpdate, so it works on flags that _Update and FindSound set in the same
    /// frame.
    /// </summary>
    private void _LateUpdate()
    {
        //После осмотра гранаты возвращаем прежний поворот
        if (!soundGrenade && rotationSound)
        {
            // While BackRotationSound holds rotationSound true for 2 seconds, the rotation eases
            // back toward the one saved by FindSound, at a rate of five times deltaTime.
            transform.rotation = Quaternion.Lerp(transform.rotation, lastRotation, Time.deltaTime * 5);
        }

        if (soundGrenade)
        {
            RaycastHit hit;

            Vector3 headPos = controller.head.position + controller.head.TransformDirection(controller.headLine);
            Vector3 targetDir = soundPos - headPos;
            float dis2 = Vector3.Distance(controller.head.position, soundPos);
            Vector3 point = transform.InverseTransformPoint(soundPos);
            float angle = Mathf.Atan2(point.x, point.z);

            // The half angle is compared directly below and widened by 40 degrees for close
            // sounds: with viewAngle 90, a sound 3 units away is seen within 45 + 40 = 85 degrees.
            float viewAngle = controller.viewAngle / 2;

            if (dis2 < 4)
            {
                viewAngle += 40;
            }

            //Дистанция наших глаз и таргета ближайшего
            if (dis2 <= controller.lenghtView)
            {
                if (Vector3.Angle(controller.head.forward, targetDir) < viewAngle)
                {
                    //Если нет препятствий
                    if (!Physics.Linecast(controller.head.position, soundPos, out hit, obstacleMask))
                    {
                        // The ray is limited to the sound distance on grenadeMask; if it hits
                        // nothing, soundGrenade stays true and the check runs again next frame.
                        if (Physics.Raycast(headPos, targetDir, out hit, dis2, grenadeMask))
                        {
                            Debug.DrawLine(headPos, hit.point, Color.green);
                            // A visible grenade is only looked at: the enemy stays put, and
                            // BackRotationSound later turns it back and resumes patrol.
                            if (hit.collider.gameObject.CompareTag("GrenadeSound") || hit.collider.gameObject.CompareTag("GrenadeCombat"))
                            {
                                PrintDebug("View grenade");
                                StartCoroutine(BackRotationSound());
                                soundGrenade = false;
                            }
                            else
                            {
                                PrintDebug("Dont hit collider grenade");
                                // see is set first because SeePlayer ignores Find unless see is
                                // true; posTarget false forces the walking animation.
                                see = true;
                                SeePlayer(SeePlayerType.Find, soundPos, false);
                                animator.SetSoundFind(true);
                                soundFind = true;
                                soundGrenade = false;
                            }
                        }
                    }
                    //Если препятствие от нас сразу бежим к врагу
                    else
                    {
                        PrintDebug("Not view grenade");
                        see = true;
                        SeePlayer(SeePlayerType.Find, soundPos, false);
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
                SeePlayer(SeePlayerType.Find, soundPos, false);
                animator.SetSoundFind(true);
                soundFind = true;
                soundGrenade = false;
            }
        }
    }

    /// <summary>
    /// Waits 4 seconds, turns back toward the saved rotation for 2 seconds through _LateUpdate,
    /// then calls SetPatrolAfterSound with false.
    /// </summary>
    private IEnumerator BackRotationSound()
    {
        yield return new WaitForSeconds(4);
        rotationSound = true;
        yield return new WaitForSeconds(2);
        rotationSound = false;
        controller.SetPatrolAfterSound(false);
    }


    /// <summary>
    /// Outside alarm, looks through the level's enemy list for other controllers that are disabled,
    /// within view range, inside the cone and not blocked. A sighting is only logged; a blocked
    /// line is drawn in the editor.
    /// </summary>
    private void CheckForDead()
    {
        if (alarm)
        {
            return;
        }

        for (int i = 0; i < GameControllInLevel.instance.enemyController.Count; i++)
        {
            if (GameControllInLevel.instance.enemyController[i] != null && controller != GameControllInLevel.instance.enemyController[i]
                && GameControllInLevel.instance.enemyController[i].enabled == false)
            {
                RaycastHit hit;
                Vector3 headPos = controller.head.position + controller.head.TransformDirection(controller.headLine);
                Vector3 targetDir = GameControllInLevel.instance.enemyController[i].transform.position - headPos;
                float dis2 = Vector3.Distance(controller.head.position, GameControllInLevel.instance.enemyController[i].transform.position);
                if (dis2 <= controller.lenghtView)
                {
                    if (Vector3.Angle(controller.head.forward, targetDir) < controller.viewAngle / 2)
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

    //Проверка после огня
    private void CheckAfterFind(float dis)
    {
        //Мы вышли в точку, где была заметка последняя враг
        if (debugPointFindAfterFire && findAfterFire)
        {
            // Reaching within 1.5 units of the last known position stops the agent. The sweep
            // starts only if viewZone and rotationFind are both set. Clearing findAfterFire makes
            // this happen once per arrival.
            if (dis < 1.5f)
            {
                Stop("Stop last point");
                if (viewZone && rotationFind)
                {
                    viewZoneRoutine = StartCoroutine(ViewZone());
                }

                findAfterFire = false;
            }
        }
    }

    //Плавный поворот за ближайшим целем
    private void RotationToTarget(Vector3 direction)
    {
        // Eases toward the direction at twenty times deltaTime per frame, then keeps only the yaw,
        // so the body never tilts toward targets above or below.
        if (debugRotationTarget)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * 20);
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        }
    }

    //Сигнал, что мы обнаружили игрока
    public void SeePlayer(SeePlayerType _type, Vector3 _lastPos, bool posTarget = true, bool closest = true)
    {
        if (_type == SeePlayerType.Fire)
        {
            // Marks this tick as having a live sighting even when fire is already cleared and
            // combat is not restarted.
            fireEverySecond = true;
            if (animator.CurrentAnim() == 1 && !fire)
            {
                fire = true;
            }

        }

        if (_type == SeePlayerType.Fire && fire)
        {
            Stop("Fire in see player");
            animator.SetSpeedAnimator(false);
            alarm = true;
            animator.Fire();
            controller.SetFireRiffle();
            // Radius 15 around this enemy.
            FindAlarm(15, _lastPos);
            see = true;
            fire = false;
            rotationFind = true;
            viewZone = true;
            soundFind = false;
            animator.SetSoundFind(false);
            // A new sighting cancels any running look-around sweep.
            if (viewZoneRoutine != null) StopCoroutine(viewZoneRoutine);
            animator.SetRunRiffle();
        }
        else if (_type == SeePlayerType.Find && see)
        {
            fire = true;
            //Установка точки назначения
            SetDestination(_lastPos);
            controller.SetSpawnRiffle();
            animator.SetSpeedAnimator(true);
            if (posTarget)
            {
                if (closest)
                {
                    // Beyond 3 units the enemy runs, unless the animator is in state 4; closer
                    // than that it walks. A target 5 units away with the animator in state 2 gives
                    // RunRiffle.
                    if (Vector3.Distance(transform.position, GetClosest(target).position) > 3)
                    {
                        if (animator.CurrentAnim() == 4)
                        {
                            animator.WalkRiffle("WalkR");
                        }
                        else
                        {
                            animator.RunRiffle();
                        }

                    }
                    else
                    {
                        animator.WalkRiffle("WalkR");
                    }
                }
                else
                {
                    if (Vector3.Distance(transform.position, GetFurther(target).position) > 3)
                    {
                        if (animator.CurrentAnim() == 4)
                        {
                            animator.WalkRiffle("WalkR");
                        }
                        else
                        {
                            animator.RunRiffle();
                        }

                    }
                    else
                    {
                        animator.WalkRiffle("WalkR");
                    }
                }

            }
            else
            {
                animator.WalkRiffle("WalkR");
            }

            PrintDebug("Find");
            // Arms CheckAfterFind so the enemy stops and looks around once it reaches _lastPos.
            findAfterFire = true;
            see = false;
            soundFind = false;
            animator.SetSoundFind(false);
        }
    }

    //Увидел смах игрок
    private void SmashHit(Vector3 pos)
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


    //Поиск других врагов в радиусе
    private void FindAlarm(float _size, Vector3 _lastPos)
    {
        Collider[] sphere = Physics.OverlapSphere(transform.position, _size, enemyMask);
        for (int i = 0; i < sphere.Length; i++)
        {
            if (sphere[i].GetComponent<EnemyAI>() != null)
            {
                EnemyAI ai = sphere[i].GetComponent<EnemyAI>();
            }
        }
    }

    //Установка режима тревоги
    public void Alarm()
    {
        if (!alarm)
        {
            animator.WalkRiffle("WalkR");
            RandomPosition("Alarm");
            alarm = true;
        }
    }

    //Устанавливаем точку назначеннаия
    public void SetDestination(Vector3 pos)
    {
        if (agent.navMeshOwner != null)
        {
            agent.SetDestination(pos);
            targetPosition = pos;
        }
    }

    //Остановка поиска, после достижения конечной точки
    private void Stop(string _name)
    {
        agent.ResetPath();
        animator.speedEnemy = 0;

        if (debug)
        {
            print(_name);
        }
    }

    //Рандомная позиция на NavMesh для патруля
    public void RandomPosition(string _name)
    {
        if (Application.isEditor && debug)
        {
            print("Random position: " + _name);
        }

        Vector3 randomDirection = Random.insideUnitSphere * 25;
        randomDirection += transform.position;
        NavMeshHit hit;
        NavMesh.SamplePosition(randomDirection, out hit, 25, 1);
        if (hit.position != targetPosition)
        {
            targetPosition = hit.position;
            SetDestination(hit.position);
        }
    }

    //Зона осмотра после огня
    private IEnumerator ViewZone()
    {
        viewZone = false;
        fire = true;
        Stop("Stop View zone");
        animator.IdleAfterRun();

        if (fireEverySecond)
        {
            animator.WalkRiffle("ViewZone");
            fire = true;
            yield break;
        }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);
        if (fireEverySecond)
        {
            animator.WalkRiffle("ViewZone");
            fire = true;
            yield break;
        }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);
        if (fireEverySecond)
        {
            animator.WalkRiffle("ViewZone");
            fire = true;
            yield break;
        }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);
        if (fireEverySecond)
        {
            animator.WalkRiffle("ViewZone");
            fire = true;
            yield break;
        }
        animator.RandomTurn();
        yield return new WaitForSeconds(1);
        if (!fire)
        {
            animator.WalkRiffle("ViewZone");
            yield break;
        }
        else
        {
            if (!findAfterFire && !fireEverySecond)
            {
                animator.WalkRiffle("ViewZone");
                controller.typePatrol = 1;
                RandomPosition("After view zone");
            }
        }

        viewZone = true;
        rotationFind = false;
    }

    //Поиск и фиксация ИИ в точке звука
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

    //Принимаем волны после потери видимости
    public void WaveSoundPosition(Vector3 _lastPos)
    {
        if (fireEverySecond)
        {
            return;
        }

        SetDestination(_lastPos);
        controller.SetSpawnRiffle();
        animator.SetSpeedAnimator(true);
        if (Vector3.Distance(transform.position, _lastPos) > 5)
        {
            animator.SetRunRiffle();
            animator.RunRiffle();
        }
        else
        {
            animator.WalkRiffle("WalkR");
        }
        findAfterFire = true;
        soundFind = false;
        viewZone = true;
        rotationFind = true;
        animator.SetSoundFind(false);
    }

    //Получаем сигнал, что враг рядом
    public void SoundWave()
    {
        if (!fireEverySecond)
        {
            fire = true;
            see = true;

        }

    }

    //Получаем состояние поиска после огня
    public bool FindAfterFire()
    {
        return findAfterFire;
    }

    //------------------------------

    //Расчет пути
    private float CalculateLenghtPath(Vector3 targetPos)
    {
        NavMeshPath path = new NavMeshPath();
        if (agent.enabled)
        {
            agent.CalculatePath(targetPos, path);
        }

        Vector3[] allWayPoint = new Vector3[path.corners.Length + 2];
        allWayPoint[0] = transform.position;
        allWayPoint[allWayPoint.Length - 1] = targetPos;

        for (int i = 0; i < path.corners.Length; i++)
        {
            allWayPoint[i + 1] = path.corners[i];
        }

        float path_length = 0;

        for (int i = 0; i < allWayPoint.Length - 1; i++)
        {
            path_length += Vector3.Distance(allWayPoint[i], allWayPoint[i + 1]);
        }

        return path_length;
    }

    /// <summary>
    /// Skips null and inactive (activeSelf) entries and returns null if none are left; on equal
    /// distances the earlier entry wins.
    /// </summary>
    public Transform GetClosest(Transform[] joing)
    {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        float dist = 0;
        Vector3 currentPos = transform.position;
        for (int i = 0; i < joing.Length; i++)
        {
            if(joing[i] != null && joing[i].gameObject.activeSelf)
            {
                if (joing[i] != null)
                {
                    dist = Vector3.Distance(joing[i].transform.position, currentPos);
                }

                if (dist < minDist)
                {
                    tMin = joing[i].transform;
                    minDist = dist;
                }
            }
            
        }

        return tMin;
    }

    /// <summary>
    /// The running maximum starts at 0, so a target at exactly zero distance is never chosen. With
    /// one active target this returns the same Transform as GetClosest, and with none it returns
    /// null.
    /// </summary>
    public Transform GetFurther(Transform[] joing)
    {
        Transform tMin = null;
        float minDist = 0;
        float dist = 0;
        Vector3 currentPos = transform.position;
        for (int i = 0; i < joing.Length; i++)
        {
            if (joing[i] != null && joing[i].gameObject.activeSelf)
            {
                if (joing[i] != null)
                {
                    dist = Vector3.Distance(joing[i].transform.position, currentPos);
                }

                if (dist > minDist)
                {
                    tMin = joing[i].transform;
                    minDist = dist;
                }
            }

        }

        return tMin;
    }

    private void PrintDebug(string _name)
    {
        if (debug)
        {
            print(_name);
        }
    }

    /// <summary>
    /// Gives a flat direction for an angle measured clockwise from +Z; a local angle adds the
    /// head's yaw first. A global angle of 90 gives (1,0,0).
    /// </summary>
    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal)
        {
            angleInDegrees += controller.head.eulerAngles.y;
        }
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
}
