/*
 * Drives one enemy's senses and reactions on a NavMeshAgent. On each _Update tick, fired by
 * TiminigUpdate, it checks the nearest entry of its trigger lists against a view cone and an
 * obstacle linecast, then turns, chases, fires or raises an alarm. Seeing a target sets seeTarget
 * and sawTarget. Unity's own Update then fills timerAlarm toward the level alarm and runs a timed
 * look-around, while _LateUpdate broadcasts what is seen and walks to the last seen position.
 * Sounds and near misses set lastPoint to look at and startRotation to look back at. Vector3.zero
 * means "unset" for lastPoint, startRotation, posPatrol and rotPatrol.
 */
using UnityEngine;
using UnityEngine.AI;

using System.Collections;
using System.Collections.Generic;

public class AI : MonoBehaviour {

	public bool debug;

	/// <summary>
	/// Filled by _OnEnter and emptied by _OnExit, with enemy false for targets and true for
	/// deadEnemy; GetClosest also drops null entries from them.
	/// </summary>
	[SerializeField]private List<Transform> targets = new List<Transform>();
	[SerializeField]private List<Transform> deadEnemy = new List<Transform>();

	private float dstTarget;
	/// <summary>
	/// Arrival radius for targetPosition; its half, 0.6, is where a running path is stopped.
	/// </summary>
	private float distanceTarget = 1.2f;
	private float distanceHelp = 30f;
	/// <summary>
	/// Awake sets this to 10, so the 6 here is replaced at runtime.
	/// </summary>
	[HideInInspector]public float distanceSee = 6f;

	[Header("0 - random patrol")]
	[Header("1 - stay point or path")]
	[Header("2 - near server for guarding")]
	[Header("3 - near target for help")]
	[Space(10)]
	public int typeAction;
	/// <summary>
	/// After GetAlarm runs with typeAction 3, this value becomes typeAction.
	/// </summary>
	public int typeActionAfterHelp;
	/// <summary>
	/// Chosen when the six-second look-around in Update ends, and used for arrival while no alarm
	/// is raised.
	/// </summary>
	public int typeActionAfterSeeTarget;

	/// <summary>
	/// Set when a move is ordered and cleared by the arrival block in _Update, which only runs
	/// while this is true.
	/// </summary>
	public bool action;
	private Vector3 clossetServerRotation;
	private Vector3 clossetServer;

	private bool soundFind;
	private bool fire;
	[HideInInspector]public bool alarm;
	[HideInInspector]public bool seeTarget;
	[HideInInspector]public bool sawTarget;

	private bool broadcastCoorinates;

	/// <summary>
	/// waitSoundSee counts seconds after a sound point is reached; soundPath lets SetDestination
	/// toward a blocked sound point run once per sound.
	/// </summary>
	private float waitSoundSee;
	private bool waitSound;
	private bool soundPath;

	/// <summary>
	/// Suspicion meter from 0 to 1.5 seconds, filled and drained in Update.
	/// </summary>
	[HideInInspector]public float timerAlarm;

	private float timerFindRotate;
	/// <summary>
	/// One flag per random glance at 1.5, 3 and 4.5 seconds of the look-around, so each glance
	/// fires once.
	/// </summary>
	private bool[] rotateRandom = new bool[3];
	private bool findRotate;

	/// <summary>
	/// Position and a point 2 units ahead, saved by SetPositionPatrol so StayPath and the arrival
	/// block can return to and face them.
	/// </summary>
	private Vector3 posPatrol;
	private Vector3 rotPatrol;

	private EnemyController controller;
	private EnemyAnimator animator;
	[HideInInspector]public NavMeshAgent agent;
	[SerializeField]private SphereCollider sphereAI;
	[SerializeField]private LayerMask obstacleMask;
	/// <summary>
	/// Last destination passed to SetDestination or RandomPosition, or the seen target's position;
	/// dstTarget is measured to it.
	/// </summary>
	[HideInInspector]public Vector3 targetPosition;
	[HideInInspector]public Vector3 randomPos;
	/// <summary>
	/// lastPoint is the point to turn toward; startRotation is the point to look back at 3 seconds
	/// after lastPoint is cleared.
	/// </summary>
	[HideInInspector]public Vector3 lastPoint;
	[HideInInspector]public Vector3 startRotation;
	private float waitReturnStartPoint;

	[HideInInspector]public Transform target;

	/// <summary>
	/// _Update and _LateUpdate run from TiminigUpdate events rather than Unity messages; removing
	/// them in OnDisable stops callbacks on a disabled component.
	/// </summary>
	void OnEnable(){
		TiminigUpdate.myUpdate			+= _Update;
		TiminigUpdate.myLateUpdate		+= _LateUpdate;
	}

	void OnDisable(){
		TiminigUpdate.myUpdate			-= _Update;
		TiminigUpdate.myLateUpdate		-= _LateUpdate;
	}

	/// <summary>
	/// Needs NavMeshAgent, EnemyController and EnemyAnimator on the same GameObject; every later
	/// method uses them without null checks.
	/// </summary>
	public void Awake(){
		agent = GetComponent<NavMeshAgent>();
		agent.updateRotation = true;
		controller = GetComponent<EnemyController>();
		animator = GetComponent<EnemyAnimator>();
		distanceSee = 10;
	}

	/// <summary>
	/// Expects at least three values in the order typeAction, after-help, after-see-target; fewer
	/// throw an index error.
	/// </summary>
	public void SetCommand(params int[] type){
		typeAction = type[0];
		typeActionAfterHelp = type[1];
		typeActionAfterSeeTarget = type[2];
	}

	/// <summary>
	/// Waits a frame so the controller is set up, sizes the trigger sphere to the controller's view
	/// length, and after one more second enables the agent and starts patrol.
	/// </summary>
	IEnumerator Start(){
		yield return new WaitForEndOfFrame();
		sphereAI.radius = controller.lenghtView;
		agent.acceleration = 100;
		agent.updateRotation = true;
		yield return new WaitForSeconds(1f);
		agent.enabled = true;
		controller.SetPatrol();
	}

	void _Update(){
		animator._Update();

		dstTarget = Vector3.Distance(transform.position, targetPosition);

		// While nothing is seen or chased, patrol type 1 picks a new random point on arrival and
		// type 2 calls ChangePath every tick, unless a sound is being checked.
		if(!seeTarget && !sawTarget){
			if(dstTarget < distanceTarget){
				if(controller.typePatrol == 1 && !soundFind){
					RandomPosition();
				}
			}

			if(controller.typePatrol == 2 && !soundFind){
				controller.ChangePath();
			}
		}

		// Outside Game and TestBase only the animator and patrol steps above run.
		if(ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)return;

		// Under alarm the animator gets the path distance, or the straight distance while seeing;
		// beyond 10 units the destination is refreshed only while the target still stands at the
		// stored targetPosition.
		if(alarm){
			float lengthTarget = DistancePath();
			if(seeTarget) {
				lengthTarget = dstTarget;
				if (dstTarget > 10 && target.position == targetPosition){
					SetDestination(targetPosition);
				}
			}

			animator.DistanceToTarget(lengthTarget);
		}

		if(targets.Count != 0){

			// Vision is skipped while the Smash animation plays.
			if(animator.StateAnimation() != EnemyAnimator.State.Smash){
				try {
					// First cone: with viewAngle 90 the target must be within 45 degrees of head
					// forward; the else branch retries with forward tilted down by 1.5 up-units
					// for targets below eye level.
					if(Vector3.Angle(controller.head.forward, Direction(GetClosest(targets).position)) < controller.viewAngle/2) {	
						RaycastHit hit;

						// The player is aimed at 1 unit up its own up axis so the linecast tests
						// the body and not the feet.
						Vector3 playerPosition = (GetClosest(targets) == PlayerController.instance.transform) ? GetClosest(targets).position + GetClosest(targets).up * 1f : GetClosest(targets).position;

						if(!Physics.Linecast(controller.head.position, playerPosition, out hit, obstacleMask)) {
							// An invisible player still counts as seen when a drone exists and is
							// not invisible; among other targets only the drone can be seen.
							if(GetClosest(targets) == PlayerController.instance.transform){
								if(!PlayerController.instance._invisible){
									SeeTarget(GetClosest(targets));
									seeTarget = true;
								} else {
									if(DroneController.instance != null){
										if(!DroneController.instance.invisible){
											SeeTarget(GetClosest(targets));
											seeTarget = true;
										}else{
											seeTarget = false;
										}
									} else {
										seeTarget = false;
									}
								}
							}else{
								if(DroneController.instance != null){
									if(GetClosest(targets) == DroneController.instance.transform){
										if(!DroneController.instance.invisible){
											SeeTarget(GetClosest(targets));
											seeTarget = true;
										}else{
											seeTarget = false;
										}
									}
								} else {
									seeTarget = false;
								}
							}
						}else{
							seeTarget = false;
						}
					}else{
						if(Vector3.Angle(controller.head.forward - transform.up * 1.5f, Direction(GetClosest(targets).position)) < controller.viewAngle/2) {
							RaycastHit hit;

							Vector3 playerPosition = (GetClosest(targets) == PlayerController.instance.transform) ? GetClosest(targets).position + GetClosest(targets).up * 1f : GetClosest(targets).position;

							if(!Physics.Linecast(controller.head.position, playerPosition, out hit, obstacleMask)) {
								if(GetClosest(targets) == PlayerController.instance.transform && !PlayerController.instance._invisible){
									SeeTarget(GetClosest(targets));
									seeTarget = true;
								}

								if(DroneController.instance != null && GetClosest(targets) == DroneController.instance.transform && !DroneController.instance.invisible){
									SeeTarget(GetClosest(targets));
									seeTarget = true;
								}
							}else{
								seeTarget = false;
							}
						}else{
							seeTarget = false;
						}
					}
				}catch{
					seeTarget = false;
					Debug.Log("Null list view targets");
				}

				// Close-range reaction within 3 units of the head: a running player with joystick
				// speed over 0.5, or over 0.3 once alarmed, or a visible drone over 0.5, makes the
				// enemy turn to it.
				if(animator.StateAnimation() != EnemyAnimator.State.Smash && animator.StateAnimation() != EnemyAnimator.State.Fire && GetClosest(targets) != null && Vector3.Distance(controller.head.position, GetClosest(targets).position) <= 3){
					if(GetClosest(targets) == PlayerController.instance.transform){
						if(!alarm){
							if(!PlayerController.instance._invisible && PlayerController.instance.runing && Joystik.Speed(false) > 0.5f){
								TurnToTarget(GetClosest(targets));
							}
						}else if(!PlayerController.instance._invisible && Joystik.Speed(false) > 0.3f){
							TurnToTarget(GetClosest(targets));
						}
					}

					if(DroneController.instance != null && GetClosest(targets) == DroneController.instance.transform && !DroneController.instance.invisible && Joystik.Speed(false) > 0.5f){
						TurnToTarget(GetClosest(targets));
					}
				}
			}

			// While firing, look points are cleared so no turn or look-back follows.
			if(fire){
				startRotation = Vector3.zero;
				lastPoint = Vector3.zero;
			}
		}else{
			seeTarget = false;
		}

		// A dead body raises the alarm only when it is in view, no target is seen and no alarm is
		// set yet.
		if(deadEnemy.Count != 0){
			try {
				if(Vector3.Angle(controller.head.forward, Direction(GetClosest(deadEnemy).position)) < controller.viewAngle/2) {
					RaycastHit hit;
					if(!Physics.Linecast(controller.head.position, GetClosest(deadEnemy).position, out hit, obstacleMask) && !seeTarget && !alarm) {
						FindDeadBody(GetClosest(deadEnemy));
					}
				}else{
					if(Vector3.Angle(controller.head.forward - transform.up * 1.5f, Direction(GetClosest(deadEnemy).position)) < controller.viewAngle/2) {
						RaycastHit hit;
						if(!Physics.Linecast(controller.head.position, GetClosest(deadEnemy).position, out hit, obstacleMask) && !seeTarget && !alarm) {
							FindDeadBody(GetClosest(deadEnemy));
						}
					}
				}
			}catch{
				Debug.Log("Null list a dead enemy");
			}
		}

		RaycastHit hitRotationPoint;

		// Runs while there is no look point, or lastPoint is in clear line of sight from just above
		// the feet, and the target is not seen. The 0.1 lift keeps the ray from starting inside the floor.
		if((lastPoint == Vector3.zero || !Physics.Linecast(transform.position + transform.up * 0.1f, lastPoint, out hitRotationPoint, obstacleMask)) && !seeTarget){
			// Stops without the idle-aim pose; during a sound check with a saved patrol pose it
			// starts the two-second waitSound timer.
			if(lastPoint != Vector3.zero){
				if(!waitSound){
					Stop(false);
					if(soundFind && posPatrol != Vector3.zero){
						waitSound = true;
					}
				}
				findRotate = false;
				animator.Angle(AngleEuler(transform.forward, Direction(lastPoint)));
				// lastPoint is cleared once it falls in the view cone, using the straight cone
				// beyond 2 units and the downward cone nearer.
				if(Vector3.Distance(transform.position, lastPoint) > 2) {
					if(Vector3.Angle(controller.head.forward, Direction(lastPoint)) < controller.viewAngle/2) {
						lastPoint = Vector3.zero;
					}
				}else{
					if(Vector3.Angle(controller.head.forward - transform.up * 1.5f, Direction(lastPoint)) < controller.viewAngle/2) {
						lastPoint = Vector3.zero;
					}
				}
			}

			// Three seconds after lastPoint clears, startRotation becomes the new lastPoint, the
			// sound check ends and patrol types 1 and 2 restart.
			if(lastPoint == Vector3.zero){
				if(startRotation != Vector3.zero){
					waitReturnStartPoint += Time.deltaTime;
					if(waitReturnStartPoint > 3){
						lastPoint = startRotation + Vector3.up * 0.1f;
						startRotation = Vector3.zero;
						soundFind = false;
						waitReturnStartPoint = 0;
						if(controller.typePatrol == 1 || controller.typePatrol == 2){
							controller.SetPatrol();
						}
					}
				}
			}
		}else{
			// Reached when lastPoint is blocked or a target is seen; a blocked sound point is
			// walked to once.
			if(soundFind && !soundPath && lastPoint != Vector3.zero){
				SetDestination(lastPoint);
				soundPath = true;
			}
		}

		// Arrival handling, checked in order: sound check, then alarm duty by typeAction, then
		// calm duty by typeActionAfterSeeTarget.
		if(!seeTarget && dstTarget < distanceTarget && action){
			if(soundFind){
				// Stops inside 0.6 units, then turns to rotPatrol; facing is accepted within the
				// full viewAngle, not half, and it ends the sound check.
				if(agent.hasPath && dstTarget < distanceTarget/2){
					Stop();
					posPatrol = Vector3.zero;
				}

				if(posPatrol == Vector3.zero){
					if(rotPatrol != Vector3.zero){
						animator.Angle(AngleEuler(transform.forward, Direction(rotPatrol)));
						if(Vector3.Angle(controller.head.forward, Direction(rotPatrol)) < controller.viewAngle) {
							rotPatrol = Vector3.zero;
							action = false;
							soundFind = false;
							soundPath = false;
						}
					}
				}
			}else if(alarm){
				// action is cleared, but RandomPosition sets it back to true, so type 0 keeps
				// wandering from point to point.
				if(typeAction == 0) {
					action = false;
					RandomPosition();
				}

				if(typeAction == 1) {
					if(agent.hasPath && dstTarget < distanceTarget/2){
						Stop();
						posPatrol = Vector3.zero;
					}

					if(posPatrol == Vector3.zero){
						if(rotPatrol != Vector3.zero){
							animator.Angle(AngleEuler(transform.forward, Direction(rotPatrol)));
							if(Vector3.Angle(controller.head.forward, Direction(rotPatrol)) < controller.viewAngle) {
								rotPatrol = Vector3.zero;
								action = false;
							}
						}
					}
				}

				// Types 2 and 3 just stop and hold position on arrival.
				if(typeAction == 2){
					Stop();

					action = false;
				}

				if(typeAction == 3){
					Stop();
					action = false;
				}
			}else{
				if(typeActionAfterSeeTarget == 0) {
					action = false;
					RandomPosition();
				}

				if(typeActionAfterSeeTarget == 1) {
					if(agent.hasPath && dstTarget < distanceTarget/2){
						Stop();
						posPatrol = Vector3.zero;
					}

					if(posPatrol == Vector3.zero){
						if(rotPatrol != Vector3.zero){
							animator.Angle(AngleEuler(transform.forward, Direction(rotPatrol)));
							if(Vector3.Angle(controller.head.forward, Direction(rotPatrol)) < controller.viewAngle) {
								rotPatrol = Vector3.zero;
								action = false;
							}
						}
					}
				}

				if(typeActionAfterSeeTarget == 2){
					Stop();

					action = false;
				}
			}
		}
	}

	/// <summary>
	/// Look-around: random glances at 1.5, 3 and 4.5 seconds; at 6 seconds it runs the after-see
	/// action and makes it typeAction. Seeing a target aborts it.
	/// </summary>
	void Update(){
		if(findRotate){
			if(!seeTarget){
				timerFindRotate += Time.deltaTime;
				if(timerFindRotate >= 1.5f){
					if(!rotateRandom[0]){
						SetRandomAngle(0);
					}
				}

				if(timerFindRotate >= 3){
					if(!rotateRandom[1]){
						SetRandomAngle(1);
					}
				}

				if(timerFindRotate >= 4.5f){
					if(!rotateRandom[2]){
						SetRandomAngle(2);
					}
				}

				if(timerFindRotate >= 6){
					if(typeActionAfterSeeTarget == 0) {
						RandomPatrol();
					}

					if(typeActionAfterSeeTarget == 1) {
						StayPath();
					}

					if(typeActionAfterSeeTarget == 2){
						GoToClossetServer();
					}

					typeAction = typeActionAfterSeeTarget;

					findRotate = false;
					DisableRotate();
				}
			}else{
				findRotate = false;
				DisableRotate();
			}
		}else{
			if(timerFindRotate != 0){
				DisableRotate();
			}
		}

		// Two seconds after a sound point is faced, with a patrol pose saved, StayPath sends the
		// enemy back.
		if(waitSound && !seeTarget){
			waitSoundSee += Time.deltaTime;
			if(posPatrol != Vector3.zero && waitSoundSee > 2){
				StayPath();
				waitSoundSee = 0;
				waitSound = false;
			}
		}

		// Seeing fills timerAlarm by frame time and losing sight drains it, with the arrow UI
		// showing progress; at 1.5 seconds the level alarm is raised with this target.
		if(!alarm){
			if(seeTarget){
				if(timerAlarm < 1.5f){
					timerAlarm += Time.deltaTime;
					CanvasFallow.instance.CreateArrowAlarm(transform, timerAlarm, 1.5f);
				}else{
					alarm = true;
					GameControllInLevel.instance.Alarm(target);
					CanvasFallow.instance.DestroyArrowAlarm(transform);
				}
			}else{
				if(timerAlarm > 0){
					timerAlarm -= Time.deltaTime;
					CanvasFallow.instance.CreateArrowAlarm(transform, timerAlarm, 1.5f);
				}else{
					timerAlarm = 0;
					CanvasFallow.instance.DestroyArrowAlarm(transform);
				}
			}
		}else{
			CanvasFallow.instance.DestroyArrowAlarm(transform);
		}
	}

	/// <summary>
	/// Each frame reports either the seen target's coordinates or a plain Broadcaster call, and
	/// clears fire and look-at while nothing is seen.
	/// </summary>
	void _LateUpdate(){
		if(!seeTarget){
			fire = false;
			animator.lookAtObj = null;
			broadcastCoorinates = false;
			GameControllInLevel.instance.Broadcaster(transform);
		}else{
			broadcastCoorinates = true;
			GameControllInLevel.instance.BroadcastCoordinates(target, transform);
		}

		// Chase to the last seen spot: with no path and animator.rotate set it heads to
		// targetPosition; else inside 1.2 units of path distance it stops and starts the
		// look-around.
		if(sawTarget && !seeTarget){
			if(!agent.hasPath && animator.rotate){
				SetDestination(targetPosition);
			}else{
				animator.DistanceToTarget(DistancePath());
				if(DistancePath() < distanceTarget){
					Stop();
					findRotate = true;
					sawTarget = false;
				}
			}
		}
	}

	/// <summary>
	/// Takes a target shared by another enemy; needs only a clear line from the head, with no view
	/// cone, and is ignored while this enemy sees or broadcasts.
	/// </summary>
	public void GetCoordinates(Transform target){
		if(!broadcastCoorinates && !seeTarget){
			RaycastHit hit;
			Vector3 playerPosition = (target == PlayerController.instance.transform) ? target.position + target.up * 1f : target.position;
			if(!Physics.Linecast(controller.head.position, playerPosition, out hit, obstacleMask)) {
				SeeTarget(target);
			}else{
				seeTarget = false;
			}
		}
	}

	/// <summary>
	/// Ignored while seeing a target without a gun; sets lastPoint 0.1 above the target and keeps
	/// the first startRotation.
	/// </summary>
	[VisualDebug.Visual] void TurnToTarget(Transform target){
		if(seeTarget && !animator.gun)return;

		SetPositionPatrol();

		Stop(false);

		lastPoint = target.position + Vector3.up * 0.1f;
		if(startRotation == Vector3.zero){
			startRotation = transform.position + transform.forward * 2f;
		}

		if(controller.typePatrol == 1 || controller.typePatrol == 2){
			Stop(false);
		}

		findRotate = false;
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	/// <summary>
	/// With a gun it stops within 10 units of path and fires; without one it runs at the target. An
	/// alarmed enemy smashes the player between 0.7 and 1 unit away.
	/// </summary>
	[VisualDebug.Visual] public void SeeTarget(Transform target){
		if(!enabled)return;

		SetPositionPatrol();

		if(DistancePath() <= 10 && agent.hasPath && animator.gun){
			Stop(false);
			animator.fire = false;
		}

		if(!animator.gun){
			SetDestination(target.position);
			fire = true;
		}

		if(!alarm){
			Alerting(target);
		}

		if(animator.gun){
			Fire(target);
		}

		if(target == PlayerController.instance.transform){
			if(alarm && Vector3.Distance(transform.position, target.position) <= 1f && Vector3.Distance(transform.position, target.position) >= 0.7f){
				if(!animator.gun){
					Stop(false);
				}
				Smash(target);
			}
		}

		this.target = target;
		targetPosition = target.position;

		sawTarget = true;
		seeTarget = true;
		animator.lookAtObj = target;
		action = false;
		soundPath = false;

		GameControllInLevel.SeePlayer();
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	/// <summary>
	/// Both bounds are ints, so this returns whole degrees from -90 to 89.
	/// </summary>
	void SetRandomAngle(int value){
		float angle = Random.Range(-90, 90);
		animator.Angle(angle);
		rotateRandom[value] = true;
	}

	void DisableRotate(){
		for(int i = 0; i < rotateRandom.Length; i++){
			rotateRandom[i] = false;
		}

		timerFindRotate = 0;
	}

	/// <summary>
	/// Fills only unset values, so the pose from the first interruption is kept until it is
	/// cleared.
	/// </summary>
	void SetPositionPatrol(){
		if(posPatrol == Vector3.zero){
			posPatrol = transform.position + Vector3.up * 0.1f;
		}

		if(rotPatrol == Vector3.zero){
			rotPatrol = transform.position + transform.forward * 2f;
		}
	}

	/// <summary>
	/// Alarms only when the body is the transform of a disabled EnemyController in the level list.
	/// </summary>
	[VisualDebug.Visual] void FindDeadBody(Transform target){
		if(!enabled)return;

		for(int i = 0; i < GameControllInLevel.instance.enemyController.Count; i++){
			if(!GameControllInLevel.instance.enemyController[i].enabled){
				if(target == GameControllInLevel.instance.enemyController[i].transform){
					GameControllInLevel.instance.Alarm(target, 1);
				}
			}
		}
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	[VisualDebug.Visual] void Fire(Transform target){
		if(!enabled)return;

		fire = true;

		// Regular enemies and big enemies use different fire animations.
		if(controller._typeEnemy == UIEnemy.Type.Enemy){
			animator.Fire();
		}else{
			animator.FireBigEnemy();
		}

		if(agent.hasPath && dstTarget <= 10){
			Stop(false);
		}

		controller.gun.FireGun(true);
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	[VisualDebug.Visual] void Smash(Transform target){
		if(target != null){
			animator.SmashGun(target.position);
		}
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	[VisualDebug.Visual] void Alerting(Transform target){
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	IEnumerator _WaitAlarm(Transform target){
		yield return new WaitForSeconds(1.5f);

	}

	/// <summary>
	/// typeAction 3 goes to help when the alarm source is within distanceHelp (30), and otherwise
	/// takes its after-help action at once. In both cases typeActionAfterHelp becomes its duty.
	/// </summary>
	[VisualDebug.Visual] public void GetAlarm(Transform target){
		// Only the first alarm acts; later calls are ignored while alarm stays set.
		if(!enabled)return;
		
		if(!alarm){
			if(typeAction == 0) {
				RandomPatrol();
			}

			if(typeAction == 1) {
				StayPath();
			}

			if(typeAction == 2){
				GoToClossetServer();
			}

			if(typeAction == 3){
				if(target != null && Vector3.Distance(transform.position, target.position) < distanceHelp){
					HelpAttack(target);
				}else if(typeActionAfterHelp == 0) {
					RandomPatrol();
				}else if(typeActionAfterHelp == 1) {
					StayPath();
				}else if(typeActionAfterHelp == 2){
					GoToClossetServer();
				}

				typeAction = typeActionAfterHelp;
			}

			alarm = true;
			VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
		}
	}

	[VisualDebug.Visual] void RandomPatrol(){
		if(!enabled)return;

		action = true;
		RandomPosition();
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	/// <summary>
	/// Patrol type 0 walks back to posPatrol; other types clear the sound state and hand patrol
	/// back to the controller.
	/// </summary>
	[VisualDebug.Visual] void StayPath(){
		if(!enabled)return;

		if(controller.typePatrol == 0) {
			SetDestination(posPatrol);
			action = true;
		}else{
			action = false;
			soundFind = false;
			soundPath = false;
			controller.SetPatrol();
		}

		// With debug on, logs the caller's method name, file and line from stack frame 1.
		if (debug){
			var st = new System.Diagnostics.StackTrace();
			var sf = st.GetFrame(1);
			string methodName = sf.GetMethod().Name;
			var fileName = sf.GetFileName();
			var line = sf.GetFileLineNumber();
			Debug.Log("StayPath: " + methodName + "()\n" + fileName + ":" + line);
		}
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	/// <summary>
	/// Collects the non-null servers plus the console, picks the nearest, and goes to a random
	/// point within 3 units of it snapped to the NavMesh on area mask 1.
	/// </summary>
	[VisualDebug.Visual] void GoToClossetServer(){
		List<Transform> list = new List<Transform>();

		for(int i = 0; i < ControlGame.instance.server.Count; i++){
			if(ControlGame.instance.server[i] != null) list.Add(ControlGame.instance.server[i].transform);
		}

		list.Add(ControlConsole.instance.transform);

		Vector3 pos = Random.insideUnitSphere * 3;
		pos += GetClosest(list).position;
		NavMeshHit hit;
		NavMesh.SamplePosition(pos, out hit, 3, 1);
		if(hit.position != targetPosition) {
			pos = clossetServer = hit.position;
		}
		SetDestination(pos);

		clossetServerRotation = pos - GetClosest(list).position;
		clossetServerRotation += (pos - GetClosest(list).position) * 2;

		// action is set only after 3 seconds by _Rand, so the arrival block stays idle until then.
		StartCoroutine(_Rand());
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	IEnumerator _Rand(){
		yield return new WaitForSeconds(3);
		action = true;
	}

	[VisualDebug.Visual] void HelpAttack(Transform target){
		action = true;
		SetDestination(target.position);
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	/// <summary>
	/// Ignored while seeing or disabled; saves the patrol pose, stops and aims lastPoint 0.1 above
	/// the sound. startRotation is always overwritten.
	/// </summary>
	public void FindSound(Vector3 pos){
		if(seeTarget)return;

		if(!enabled)return;

		SetPositionPatrol();

		waitSoundSee = 0;

		Stop();

		lastPoint = pos + Vector3.up * 0.1f;

		waitSound = false;

		soundFind = true;

		startRotation = transform.position + transform.forward * 2f;
	}

	/// <summary>
	/// Same turn-and-look-back as FindSound but without soundFind or its guards, so no walk to the
	/// point follows.
	/// </summary>
	public void SoundEffect(Vector3 pos){
		SetPositionPatrol();

		Stop();

		lastPoint = pos + Vector3.up * 0.1f;

		startRotation = transform.position + transform.forward * 2f;
	}

	[VisualDebug.Visual] public void _OnEnter(Transform target, bool enemy = false){
		if(!enemy){
			// Duplicates are ignored, so each transform appears at most once.
			if(targets.IndexOf(target) == -1) {
				targets.Add(target);
			}
		}else{
			if(deadEnemy.IndexOf(target) == -1) {
				deadEnemy.Add(target);
			}
		}
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	[VisualDebug.Visual] public void _OnExit(Transform target, bool enemy = false){
		if(!enemy){
			if(targets.IndexOf(target) != -1) {
				targets.RemoveAt(targets.IndexOf(target));
			}
		} else {
			if(deadEnemy.IndexOf(target) != -1) {
				deadEnemy.RemoveAt(deadEnemy.IndexOf(target));
			}
		}
		VisualDebug.VDebug.Succes(gameObject.GetInstanceID(), null);
	}

	/// <summary>
	/// Does nothing unless the agent sits on a NavMesh; then targetPosition is also left unchanged.
	/// </summary>
	public void SetDestination(Vector3 pos){
		if(agent.navMeshOwner != null){
			animator.speedEnemy = 5;
			agent.SetDestination(pos);
			targetPosition = pos;
		}
	}

	/// <summary>
	/// idleAim false skips the idle-aim pose but still ends firing.
	/// </summary>
	void Stop(bool idleAim = true){
		if(agent.enabled){
			agent.ResetPath();
		}

		animator.speedEnemy = 0f;

		if(idleAim){
			animator.IdleAim();
		}

		animator.EndFire();
	}

	/// <summary>
	/// Picks a point within a 15-unit sphere, snaps it to the NavMesh within 15 units on area mask
	/// 1, and skips it when it equals the current targetPosition.
	/// </summary>
	public void RandomPosition(){
		action = true;

		Vector3 pos = Random.insideUnitSphere * 15;
		pos += transform.position;
		NavMeshHit hit;
		NavMesh.SamplePosition(pos, out hit, 15, 1);
		if(hit.position != targetPosition){
			targetPosition = hit.position;
			SetDestination(hit.position);
		}
	}

	/// <summary>
	/// Skips inactive objects and removes null entries from the passed list; returns null for an
	/// empty or all-inactive list.
	/// </summary>
	Transform GetClosest(List<Transform> joing){
		Transform closest = null;
		float closestD = float.PositiveInfinity;
		float dist = 0;
		Vector3 currentPosition = transform.position;
		for(int i = 0; i < joing.Count; i++) {
			if(joing[i] != null){
				if(joing[i].gameObject.activeSelf){
					if(joing[i] != null){
						dist = Vector3.Distance(joing[i].transform.position, currentPosition);
					}
					if(dist < closestD) {
						closest = joing[i].transform;
						closestD = dist;
					}
				}
			}else{
				joing.RemoveAt(i);
			}
		}
		return closest;
	}

	/// <summary>
	/// Measured from the head plus headLine, which is turned into world space by the head's
	/// rotation.
	/// </summary>
	public Vector3 Direction(Vector3 target){
		return target - (controller.head.position + controller.head.TransformDirection(controller.headLine));
	}

	float TargetAngle(Vector3 target){
		return AngleSigned(transform.position, target, transform.forward);
	}

	/// <summary>
	/// Sign comes from the cross product's y: forward (0,0,1) to right (1,0,0) gives cross y = 1,
	/// so +90.
	/// </summary>
	public float AngleEuler(Vector3 vectorA, Vector3 vectorB){
		float angle = Vector3.Angle(vectorA, vectorB);
		if(Vector3.Cross(vectorA, vectorB).y < 0) {
			angle = -angle;
		}
		return angle;
	}

	/// <summary>
	/// Atan2 of the normal's share of the cross product and the dot product gives a signed angle in
	/// -180 to 180.
	/// </summary>
	public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n){
		return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Sums straight distances from the current position to each path corner: corners 2 and 5 units
	/// away give 7; no corners give 0.
	/// </summary>
	float DistancePath(){
		float distance = 0;
		NavMeshPath path = agent.path;
		for (int i = 0; i < path.corners.Length; i ++)
		{
			distance += Vector3.Distance (transform.position, path.corners[i]);
		}
		return distance;
	}

	/// <summary>
	/// Returns a unit vector on the XZ plane, where 0 degrees is (0,0,1) and 90 is (1,0,0); local
	/// angles add the head's yaw.
	/// </summary>
	public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal){
		if(!angleIsGlobal){
			angleInDegrees += controller.head.eulerAngles.y;
		}

		return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad),0,Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
	}

}
