/*
 * Sets up and runs one enemy. Awake caches its animator and AI, and Start registers it with both
 * level controllers, loads saved stats, patrol path, AI commands and gun when loadFeatures is set,
 * records its start pose and, after two seconds, sends its view cone to DrawViewAngle. During
 * play, animator root motion drives the NavMeshAgent, patrol type 1 walks to random positions and
 * type 2 loops the path through ChangePath. Life takes damage, shows a health bar and raises an
 * alarm, and Dead turns the body into a ragdoll with AI, animator and this component switched off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour 
{
    /// <summary>
    /// Editor makes Start append the positions of _pathScript targets to path, after the saved path
    /// has been loaded.
    /// </summary>
    public enum Type
    {
        None,
        Editor
    }
 
    [Header("View")]
    public Transform head;
    public Transform spine;
    /// <summary>
    /// Offset in the head's local space, added to the head position to place the origin of the view
    /// cone.
    /// </summary>
    public Vector3 headLine;
    
    [Space(15)]
    [Header("Features")]
    public int typePatrol;
    /// <summary>
    /// Kept as slot 4 of the saved parameters, written back by SaveTypePatrol.
    /// </summary>
    public float idRoomPoint;
    public int typeGun;
    public int levelGun;
    
    [Space(15)]
    [SerializeField] private Transform spawnRiffle;
    private int typeGunSpawn;
    [HideInInspector]public float speedGun;
    private GameObject riffle;
    [HideInInspector]public Quaternion rotationStart;
    [SerializeField]public Vector3 positionStart;
    private GameObject livingImg;
    /// <summary>
    /// Copy of life taken after _Start, used as the full value of the health bar.
    /// </summary>
    [HideInInspector]public float startLife;
    [SerializeField]private GameObject shadow;
    [SerializeField]private DrawViewAngle viewAngleDraw;
    [HideInInspector]public bool deadForBack;
    [SerializeField]private GameObject projectorSound;

    [HideInInspector]public int roomTutorial;
    [SerializeField] private bool tutorial;
    public Transform ikLeftHand;
    /// <summary>
    /// Picks the texture set, and EnemyBig triples the loaded life.
    /// </summary>
    public UIEnemy.Type _typeEnemy;
    [SerializeField] private Transform spawnBagpack;
    private GameObject bagpack;

    /// <summary>
    /// Separate object created in Awake and moved to each hit point, so Alarm can be given a
    /// Transform.
    /// </summary>
    private Transform transformAlarm;
    [HideInInspector]public int gunTutorial;

    /// <summary>
    /// When false, the field defaults for life and view are kept, no path or commands are loaded
    /// and only the tutorial gun can be spawned.
    /// </summary>
    public bool loadFeatures = true;
    
    #region [Start]
    /// <summary>
    /// Runs before Start, so _Start and Start can rely on enemyAnimator and ai.
    /// </summary>
    public void Awake()
    {
        enemyAnimator = GetComponent<EnemyAnimator>();
        ai = GetComponent<AI>();
        transformAlarm = new GameObject("transformAlarm").transform;
    }
    /// <summary>
    /// _Start must come before the Editor path copy, since it replaces path with the saved list;
    /// startLife is read after it so the bar uses the loaded life.
    /// </summary>
    IEnumerator Start()
    {
        SetTexture();
        // Set before _Start so the tutorial gun branch there can run.
        if (TutorialGame.Tutorial.Check() || TutorialGame.Tutorial.MiniTutorial())
        {
            tutorial = true;
        }
        ControlGame.instance.SetEnemyController(this);
        GameControllInLevel.instance.SetEnemyController(this);
        _Start();
        if (this._type == Type.Editor)
        {
            if (this._pathScript != null)
            {
                for (int i = 0; i < _pathScript.target.Length; i++)
                {
                    path.Add(_pathScript.target[i].position);
                }
            }
        }
        if (loadFeatures)
        {
            SpawnRiffle();
        }

        // Hidden while alive; Dead switches it on again.
        transform.Find("TriggerEvent").gameObject.SetActive(false);
        SavePosition();
        startLife = life;
        yield return new WaitForSeconds(2);
        Vector3 direction = head.position + head.TransformDirection(headLine);
        // Edges lie at plus and minus half the view angle from the head's yaw; with viewAngle 75
        // that is -37.5° and 37.5°, each reaching lenghtView.
        Vector3 viewAngleAC = DirFromAngle(-viewAngle / 2, false);
        Vector3 viewAngleBC = DirFromAngle(viewAngle / 2, false);
        viewAngleDraw.Set(direction,direction + viewAngleAC *lenghtView,direction + headLine + viewAngleBC * lenghtView,lenghtView);

    }

    /// <summary>
    /// Reads a saved index under a prefix for the enemy kind plus the ObjBase id and loads the
    /// texture asset named by that number, e.g. 2 loads "2", onto a new material instance.
    /// </summary>
    public void SetTexture()
    {
        string id = string.Empty;
        string text = string.Empty;
        if (GetComponent<EnemyController>()._typeEnemy == UIEnemy.Type.Enemy)
        {
            text = "Enemy_texture_";
        }
        else
        {
            text = "EnemyBig_texture_";
        }
        
        int value = BaseSaveSystem.BaseSave.GetInt(text+GetComponent<BaseSaveSystem.ObjBase>().id, false);

        
        Material m = Instantiate(mesh.material);
        m.SetTexture("_MainTex", RuntimeResources.assets[(GetComponent<EnemyController>()._typeEnemy == UIEnemy.Type.Enemy ? "enemy_texture" :"enemy_big_texture")].LoadAsset<Texture>(value.ToString()));
        mesh.material = m;
    }
    /// <summary>
    /// Slots 0 to 2 of the saved parameters are levels that Improvement.GetValue turns into life,
    /// view length and view angle; slots 3 and 4 are patrol type and room point.
    /// </summary>
    public void _Start()
    {
        if (loadFeatures)
        {
            BaseSaveSystem.ObjBase objBase = GetComponent<BaseSaveSystem.ObjBase>();
            life = Improvement.GetValue("Enemy", "Live", (int) BaseSaveSystem.BaseSaveControl.GetParam(objBase.id)[0], "step");
            // A looked-up life of 50 becomes 150 for the big enemy.
            if(_typeEnemy == UIEnemy.Type.EnemyBig ) life *= 3;
            lenghtView = Improvement.GetValue("Enemy", "Lenght",(int) BaseSaveSystem.BaseSaveControl.GetParam(objBase.id)[1], "step");
            viewAngle = Improvement.GetValue("Enemy", "Angle",(int) BaseSaveSystem.BaseSaveControl.GetParam(objBase.id)[2], "step");
            typePatrol = (int) BaseSaveSystem.BaseSaveControl.GetParam(objBase.id)[3];
            idRoomPoint = BaseSaveSystem.BaseSaveControl.GetParam(objBase.id)[4];
            path = BaseSaveSystem.BaseSave.GetArrayVector("EnemyPath_" + objBase.id);
            
            // The three saved commands go to the AI in the order alarm, not near, see.
            ai.SetCommand(new int[]{BaseSaveSystem.BaseSave.GetInt("EnemyCommandAlarm_" + objBase.id,false), BaseSaveSystem.BaseSave.GetInt("EnemyCommandNotNear_" + objBase.id,false), BaseSaveSystem.BaseSave.GetInt("EnemyCommandSee_" + objBase.id,false)});
        }
        else if (tutorial)
        {
            // Tutorial gun chosen by gunTutorial and always set up at level 3.
            riffle = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("gun_"+gunTutorial));
            riffle.GetComponent<EnemyGun>().Set(3,this);
            enemyAnimator.SetGunAnim(true);
            SetSpawnRiffle();
        }
        
    }
#endregion


    /// <summary>
    /// Type 2 resumes at the current waypoint, while Change restarts at index 0.
    /// </summary>
    public void SetPatrol()
    {
        if (typePatrol == 1)
        {
            ai.RandomPosition();
        }

        if (typePatrol == 2)
        {
            if (path.Count != 0)
            {
                ai.SetDestination(path[currentPath1]);
            }
        }
    }
    /// <summary>
    /// Writes the path, then SaveTypePatrol writes the parameters again so the new room point is
    /// stored.
    /// </summary>
    public void SavePath(float idRoom)
    {
        idRoomPoint = idRoom;
        BaseSaveSystem.BaseSave.SetArrayVector("EnemyPath_" + GetComponent<BaseSaveSystem.ObjBase>().id, path);
        SaveTypePatrol(typePatrol);
    }
    /// <summary>
    /// Rebuilds the five slots in the order _Start reads them: the three stat levels are kept and
    /// only slots 3 and 4 are replaced.
    /// </summary>
    public void SaveTypePatrol(int typeValue)
    {
        typePatrol = typeValue;
        string id = GetComponent<BaseSaveSystem.ObjBase>().id;
        List<float> arParam = new List<float>();
        arParam.Add(BaseSaveSystem.BaseSaveControl.GetParam(id)[0]);
        arParam.Add(BaseSaveSystem.BaseSaveControl.GetParam(id)[1]);
        arParam.Add(BaseSaveSystem.BaseSaveControl.GetParam(id)[2]);
        arParam.Add(typePatrol);
        arParam.Add(idRoomPoint);
        BaseSaveSystem.BaseSaveControl.SetParam(id, arParam, false);
    }
    
    public void SetPatrolAfterSound(bool typeP = true)
    {
    }
    /// <summary>
    /// The pose is reset first; false freezes animator and agent, true resumes them and restarts
    /// patrol.
    /// </summary>
    public void Change(bool x)
    {
        transform.position = positionStart;
        transform.rotation = rotationStart;
        enemyAnimator._animator.speed = x ? 1 : 0;
        enemyAnimator.enabled = x;
        ai.agent.enabled = x;
        if (x == false)
        {
        }
        

        if (x)
        {
            if (typePatrol == 1)
            {
                ai.RandomPosition();
            }

            if (typePatrol == 2)
            {
                if (path.Count != 0)
                {
                    ai.SetDestination(path[0]);
                    currentPath1 = 0;
                }
            }
        }
      
    }
    /// <summary>
    /// Same freeze as Change(false), without moving back to the start pose.
    /// </summary>
    public void SetMoveCreate()
    {
        enemyAnimator._animator.speed = 0;
        enemyAnimator.enabled = false;
        ai.agent.enabled = false;
    }
    public void SavePosition()
    {
        positionStart = transform.position;
        rotationStart = transform.rotation;
    }
    /// <summary>
    /// Root motion drives the agent: moving 0.05 units in a 0.02 s frame gives a velocity of 2.5.
    /// The zero check skips the division while time is stopped; rotation comes from the animator,
    /// not the agent.
    /// </summary>
    private void OnAnimatorMove()
    {
        if (Time.deltaTime != 0f)
        {
            ai.agent.velocity = enemyAnimator._animator.deltaPosition / Time.deltaTime;
        }
        transform.rotation = enemyAnimator._animator.rootRotation;
    }

    private void FixedUpdate()
    {
        // The agent's wanted speed feeds the animator's speed value.
        enemyAnimator.speedEnemy = ai.agent.desiredVelocity.magnitude;
    }

    public void Life(float minusLife, Vector3 directionHit)
    {
        life -= minusLife;
        // Updated before Dead, which disables this component and makes later bar updates return
        // early.
        CreateEnemyLiving(life);
        if (life <= 0)
        { 
            Dead();
        }
        if (life > 0)
        {
            // The hit point becomes the alarm position, with level 2.
            transformAlarm.position = directionHit;
            GameControllInLevel.instance.Alarm(transformAlarm,2);
        }
    }

    /// <summary>
    /// Creates the bar once under the follow canvas, tracking this transform, and then only updates
    /// it against startLife.
    /// </summary>
    public void CreateEnemyLiving(float value)
    {
        if(enabled == false) return;
        if (livingImg == null)
        {
            livingImg = Instantiate(Resources.Load("UI/PanelLiveEnemy"), Vector3.zero, Quaternion.identity) as GameObject;
            livingImg.transform.SetParent(CanvasFallow.instance.gameObject.GetComponent<RectTransform>());
            livingImg.GetComponent<FallowImg>().target = transform;
        }

        livingImg.GetComponent<EnemyLive>().SetValue(startLife, value);
    }

    public void DestroyEnemyLiving()
    {
        if (livingImg != null)
        {
            livingImg.GetComponent<AnimationMenu>().Close();
        }
    }
    public void Find(Vector3 _last,float _distance = 6.0f)
    {
        
    }

    /// <summary>
    /// Hands a sound to the AI, as a sound grenade does. A sound bomb calls this every frame while
    /// it dissolves, so a spot the AI already looks for is not handed on again, which would stop it.
    /// </summary>
    public void SoundFind(Vector3 pos)
    {
        // The AI's last point is compared with pos raised by 0.1 units.
        if (ai.lastPoint != pos + Vector3.up * 0.1f) ai.FindSound(pos);
    }

    /// <summary>
    /// Advances at most once per arrival within 1 unit of the current waypoint. With three points,
    /// arriving at index 2 gives 3, which wraps to 0.
    /// </summary>
    public void ChangePath()
    {
        if (path.Count == 0) return;
        if (Vector3.Distance(transform.position, path[currentPath1]) < 1)
        {
            // After an advance lastcurrentPath equals the new index, so if the next waypoint is
            // already within 1 unit it is not skipped until the enemy leaves that radius.
            if (lastcurrentPath != currentPath1)
            {
                currentPath1++;
                

                if (currentPath1 < path.Count)
                {
                    ai.SetDestination(path[currentPath1]);

                }
                else
                {
                    currentPath1 = 0;
                    ai.SetDestination(path[currentPath1]);

                }
                lastcurrentPath = currentPath1;
            }
        }
        else
        {
            // Leaving the radius re-arms the advance.
            lastcurrentPath = -1;
        }
    }

    /// <summary>
    /// Replaces the serialized ikLeftHand with the one given.
    /// </summary>
    public void SetGunFeatures(EnemyGun _gun,float _speedGun,Transform ikLeftHand)
    {
        gun = _gun;
        speedGun = _speedGun;
        this.ikLeftHand = ikLeftHand;
    }
    /// <summary>
    /// Destroys any earlier gun and backpack first, so calling it again replaces them rather than
    /// stacking them.
    /// </summary>
    public void SpawnRiffle()
    {
        if (riffle != null)
        {
            Destroy(riffle);
        }
        if (bagpack != null)
        {
            Destroy(bagpack);
        }
        // First gun slot of this enemy's inventory, keyed by its ObjBase id.
        string name = "InventaryEnemy_" + GetComponent<BaseSaveSystem.ObjBase>().id + "_Gun_0";

        if (BaseSaveSystem.BaseInventary.GetInventaryName(name) != string.Empty)
        {
            int level = BaseSaveSystem.BaseInventary.GetInventaryValue(name);
            string itemName = BaseSaveSystem.BaseInventary.GetInventaryName(name);
            // Item names other than the four listed keep type 0.
            int type = 0;
            if (itemName == "Item24")
            {
                type = 0;
            }
            if (itemName == "Item25")
            {
                type = 1;
            }
            if (itemName == "Item38")
            {
                type = 2;
            }
            if (itemName == "Item39")
            {
                type = 3;
            }
            typeGunSpawn = type;
            enemyAnimator.SetTypeGun(type);
            riffle = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("gun_" + type));
            riffle.GetComponent<EnemyGun>().Set(level,this);

            // Types 2 and 3 also get a backpack under spawnBagpack.
            if (type == 2)
            {
                bagpack = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("firegun"),spawnBagpack);
            }
            
            if (type == 3)
            {
                bagpack = Instantiate(RuntimeResources.assets["enemy_gun"].LoadAsset<GameObject>("freezegun"),spawnBagpack);
            }
        }

        // Gun animation only when the slot holds an item.
        enemyAnimator.SetGunAnim(BaseSaveSystem.BaseInventary.GetInventaryName(name) != string.Empty);
        SetSpawnRiffle();
    }

    /// <summary>
    /// Puts the gun at the hand point with zero local offset; nothing happens without a gun.
    /// </summary>
    public void SetSpawnRiffle()
    {
        if (riffle != null)
        {
            riffle.transform.SetParent(spawnRiffle);
            riffle.transform.localPosition = Vector3.zero;
            riffle.transform.localRotation = Quaternion.identity;
        }
    }

    public void SetFireRiffle()
    {
    }

    public void SetWalkAimRiffle()
    { 
    
    }
    public void FireFromGun()
    {
        if (gun != null)
        {
            gun.Fire();
        }
    }

    public void SetGun(EnemyGun _gun)
    {
        gun = _gun;
    }
    /// <summary>
    /// Order matters: nearby enemies are alerted before this one's state is torn down, and enabled
    /// is cleared near the end, which stops FixedUpdate and later health bar updates.
    /// </summary>
    public void Dead() 
    {
        Debug.Log("DEAD");
        GameControllInLevel.instance.deadEnemyScore = true;
        for (int i = 0; i < GameControllInLevel.instance.enemyController.Count; i++)
        {
            if (GameControllInLevel.instance.enemyController[i] != null)
            {
                // Enemies within 4 units, skipping null entries and itself, are sent to search
                // this position.
                if (Vector3.Distance(GameControllInLevel.instance.enemyController[i].transform.position, transform.position) < 4)
                {
                    if (GameControllInLevel.instance.enemyController[i] != this)
                    {
                        GameControllInLevel.instance.enemyController[i].ai.FindSound(transform.position);
                    }
                }
            }
       
        }
        LevelUI.instance.buttonAttack.SetActive(false);
        Statistic.Set(Statistic.ListStat.DeadEnemy, false);
        ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.DeadEnemy, false);
        Transform[] children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++)
        {
            // Every child moves to the ShadowMask layer.
            children[i].gameObject.layer = LayerMask.NameToLayer("ShadowMask");
        }
        DailyQuest.Set(17);
        ai.enabled = false;
        enemyAnimator.DisabledAnimator();
        ai.agent.enabled = false;
        DestroyEnemyLiving();
        mesh.probeAnchor = anchorLight;
        GetComponent<CapsuleCollider>().enabled = false;
        transform.Find("BackAttack").gameObject.SetActive(false);
        transform.Find("TriggerEvent").gameObject.SetActive(true);
        GetComponent<RagdollManager>().StartRagdoll();
        GetComponent<TargetForGun>().Disable();
        CanvasFallow.instance.DestroyArrow(head);
        CanvasFallow.instance.DestroyArrowAlarm(transform);
        shadow.SetActive(false);
        enabled = false;

        if (TutorialGame.Tutorial.Check())
        {
            FirstTutorial.instance.DeadEnemy();
        }
      
    }
    /// <summary>
    /// Removing it from the level list keeps it out of later neighbour alerts in Dead.
    /// </summary>
    public void Annihilator()
    {
        GetComponent<AnnihilatorBody>().enabled = true;
        GameControllInLevel.instance.enemyController.Remove(this);
    }
    // Строит вектор направления по заданному углу
    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        // A local angle is added to the head's yaw; sin and cos give a flat XZ direction where 0°
        // is +Z and 90° is +X, e.g. yaw 30 with -37.5 gives -7.5°.
        if (!angleIsGlobal)
        {
            angleInDegrees += head.eulerAngles.y;
        }
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }

    [SpaceAttribute(15)]
    private EnemyAnimator enemyAnimator;
    [HideInInspector]
    public AI ai;
    [HideInInspector]
    public NavMeshAgent agent;

    private PlayerController playerController;
    [HideInInspector] public EnemyGun gun;
    [HideInInspector] public Vector3 targetPosition = Vector3.zero;
    

    public Type _type;
    public PathSript _pathScript;
    [SerializeField] private Renderer mesh;
    [SerializeField] private Transform anchorLight;
    #region [Path]
    /// <summary>
    /// World positions; replaced by the saved list in _Start.
    /// </summary>
    public List<Vector3> path = new List<Vector3>();
    /// <summary>
    /// Index of the waypoint being walked to.
    /// </summary>
    [NonSerialized] private int currentPath1;
    /// <summary>
    /// -1 means the next arrival may advance the path.
    /// </summary>
    [NonSerialized]private int lastcurrentPath = -1;
    #endregion
    
    #region [View]
    public float lenghtView = 10;
    public float viewAngle = 75;
    #endregion

    #region [Human]
    public float life = 100;
    #endregion
}
