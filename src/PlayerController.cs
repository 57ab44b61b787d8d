/*
 * Drives the player character each frame: it holds the body at its spawn height, turns and moves
 * it from joystick input in stealth or gun mode, drains and refills endurance, and counts down
 * invisibility and burn damage, pushing each result to the level UI. Start loads upgrade values,
 * the saved skin and the equipped gun. UI buttons and other scripts then call the public methods
 * to attack, drag bodies, throw grenades, and toggle invisibility, walking or gun mode. Dead hands
 * the body to physics through the capsule colliders and disables this component, which stops
 * Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PlayerController : MonoBehaviour
{
    [HideInInspector] public CharacterController _controller;
    private PlayerAnimator _animator;
    /// <summary>
    /// Set in Awake, so the last PlayerController to wake is the one other scripts reach,
    /// ProjectorSound among them for targetMask.
    /// </summary>
    public static PlayerController instance;
    [SerializeField] private Transform arm;
    private bool dragBody;
    [HideInInspector] public Transform target;
    private Transform targetDrag;
    [SerializeField] private float speedRotation = 10f;
    [SerializeField] private CapsuleCollider playerEvent;
    /// <summary>
    /// Body capsules stay kinematic from Start until Dead and become triggers while a body is
    /// dragged; Awake reads index 9, so at least ten entries are needed.
    /// </summary>
    [SerializeField] private CapsuleCollider[] capsule;
    public Trajectory trajectory;
    [HideInInspector] public bool currentThrow;
    /// <summary>
    /// Height recorded in Awake; Update snaps the body back to it when it drifts more than 0.1 away
    /// outside an attack.
    /// </summary>
    private float startPosY;

    /// <summary>
    /// Current health; PlayerLive and SetLive show it on the bar as live / liveStart.
    /// </summary>
    [HideInInspector] public float live;
    [HideInInspector] public float liveStart;

    [HideInInspector] public bool keyDoor;

    [SerializeField] private Renderer _renderer;
    [SerializeField] private Color normalColor;
    [SerializeField] private Color invisibleColor;
    [SerializeField] private Color colorOutline;
    [SerializeField, Range(0, 5f)] private float outlineHeight;
    private float outline;
    [SerializeField] private float speedChangeColor = 1f;

    [HideInInspector] public bool _invisible;
    [HideInInspector] public bool inv;
    /// <summary>
    /// Material colour seen on the previous ColorInvisible pass; the fade runs only while the
    /// colour still changes, and SetLastColor makes it run again.
    /// </summary>
    private Color lastCoor;
    private Color lastColorShadow;
    private Color currentOutline;

    /// <summary>
    /// Countdown and full length of invisibility in seconds, both set in Start.
    /// </summary>
    private float timerInvsible;
    private float startInvisible;

    /// <summary>
    /// True only while invisibility is on, so expiry in Update can switch it off but never on.
    /// </summary>
    private bool activeButton;

    [HideInInspector] public bool shadow;
    private bool onceShadow = true;
    private bool onceHigh = true;
    #region _sound
    private List<AudioSource> _audio = new List<AudioSource>();
    [SerializeField] private float speedSound = 1f;

    public LayerMask targetMask;
    public LayerMask maskForBan;

    public GameObject radiusEffect;
    private float startShield;
    public AudioListener listener;
    [HideInInspector] public float radiusGrenade;
    #endregion

    [HideInInspector] public Transform targetFire;

    private bool tutorial;

    private Vector3 point;
    private Vector3 hitPoint;

    private Vector3 lastCorner;
    private Vector3 lastPosition;


    [SerializeField] private Material[] _mat;

    private float lenghtPath;
    private Vector3 targetPoint;
    private GameObject objVector;
    private GameObject objVec;
    private float lenghtValue;

    [HideInInspector] public Door _doorHacking;
    [HideInInspector] public ConsoleCamera _cameraHacking;

    private bool shadowBan;
    private float lenghtThrow;
    private int typeGrenade;

    /// <summary>
    /// Endurance in seconds: currentWalk drains while sprinting and refills up to about maxWalk.
    /// </summary>
    private float maxWalk;
    private float currentWalk;

    [SerializeField] private GameObject healthEffect;
    [SerializeField] private ParticleSystem flame;
    private float timerParticle;
    private float powerFlame;

    public bool haveGun;

    [HideInInspector] public bool limitSpeed;
    /// <summary>
    /// True in running mode; the attack button appears only when false, the gun-mode button only
    /// when true.
    /// </summary>
    [HideInInspector] public bool runing = true;

    public float angleRotation;

    private void OnEnable()
    {
        TiminigUpdate.myUpdate += _Update;
    }

    private void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
    }

    void Awake()
    {
        _controller = GetComponent<CharacterController>();
        _animator = GetComponent<PlayerAnimator>();
        instance = this;
        startPosY = transform.position.y;
        _renderer.material.color = normalColor;
        // The tenth body capsule serves as the point enemies fire at.
        targetFire = capsule[9].transform;
    }

    public FreezeObject ice;

    [HideInInspector] public PlayerGun playerGun;
    [SerializeField] private Transform defaultPosition;
    [SerializeField] private Transform firePosition;

    IEnumerator Start()
    {
        lastPosition = transform.position;

        // The material is copied first so setting the saved skin texture leaves the shared asset
        // untouched.
        Material m = Instantiate(_renderer.material);
        m.SetTexture("_MainTex", RuntimeResources.assets["player_texture"].LoadAsset<Texture>(PlayerSave.GetInt("Player_texture_", false).ToString()));
        _renderer.material = m;

        radiusEffect.SetActive(false);

        // The mini tutorial uses a fixed 7 s of invisibility in place of the upgrade value.
        if (TutorialGame.Tutorial.MiniTutorial())
        {
            timerInvsible = startInvisible = 7f;
        }
        else
        {
            timerInvsible = startInvisible = Improvement.GetData("TimeInvisible");
        }

        BaseSaveSystem.ObjBase objBase = GetComponent<BaseSaveSystem.ObjBase>();

        // Health, throw length and endurance come from upgrade tables indexed by the saved level
        // of each.
        live = liveStart = Improvement.GetValue("Player", "Live",
            PlayerSave.GetInt("PlayerLiveLevel", false), "step");
        lenghtThrow = Improvement.GetValue("Player", "Lenght",
                       PlayerSave.GetInt("RadiusPlayerGrenadeLevel", false), "step"); ;
        maxWalk = currentWalk = Improvement.GetValue("Player", "Endurance",
            PlayerSave.GetInt("PlayerEnduranceLevel", false), "step");
        LevelUI.instance.SetFilledWalk(maxWalk, currentWalk);

        CheckInvisible();

        LevelUI.instance.playerLiveImg.fillAmount = 1;

        for (int c = 0; c < capsule.Length; c++)
        {
            capsule[c].GetComponent<Rigidbody>().isKinematic = true;
        }

        // Overrides the inspector value, so the invisible outline always fades toward 5.
        outlineHeight = 5;

        tutorial = TutorialGame.Tutorial.Check();

        // The tutorial hands out gun 0 with value 8.
        if (tutorial)
        {
            GameObject obj = Instantiate(RuntimeResources.assets["player_gun"].LoadAsset<GameObject>("gun_" + 0), defaultPosition);
            if (obj != null)
            {
                playerGun = obj.GetComponent<PlayerGun>();
                playerGun.Set(defaultPosition, firePosition, 8);
            }
        }

        objVector = new GameObject("VectorMove");
        objVec = new GameObject("VecLine");

        _animator.SetWalking(runing);

        // A gun item in inventory slot 5 replaces the playerGun reference, and its cell value goes
        // to Set.
        if (InventaryControll.GetCellName("InventaryPlayer_", 5) != string.Empty)
        {
            GameObject obj = Instantiate(RuntimeResources.assets["player_gun"].LoadAsset<GameObject>("gun_" + PlayerGun.ConvertItemToGun(InventaryControll.GetCellName("InventaryPlayer_", 5))), defaultPosition);
            if (obj != null)
            {
                playerGun = obj.GetComponent<PlayerGun>();
                playerGun.Set(defaultPosition, firePosition, InventaryControll.GetCellValue("InventaryPlayer_", 5));
            }
        }

        // Any gun starts holstered until SetGun draws it.
        if (playerGun != null)
        {
            playerGun.Active(false);
        }

        LevelUI.instance.butGunMode.SetActive(playerGun != null);
        LevelUI.instance.butStealth.SetActive(!haveGun);
        if (tutorial) { LevelUI.instance.butGunMode.SetActive(false); }

        // shadowBan turns true only one second after start.
        yield return new WaitForSeconds(1f);

        shadowBan = true;
    }

    private void Update()
    {
        // Only an attack may move the body vertically; within 0.1 drift nothing happens, beyond it
        // y is reset, e.g. startPosY 0 and y 0.15 snaps back to 0.
        if ((transform.position.y < (startPosY - 0.1f)
            && _animator.State() != PlayerAnimator.StateAnimation.Attack) ||
            (transform.position.y > (startPosY + 0.1f)
            && _animator.State() != PlayerAnimator.StateAnimation.Attack))
        {
            transform.position = new Vector3(transform.position.x, startPosY, transform.position.z);
        }

        // Time left before the stealth-mode controller is disabled after the stick is released.
        timerPos -= Time.deltaTime;

        // Input counts only while the camera follows the player, no attack plays and the animator
        // runs; otherwise the animator speed is refreshed instead.
        if (FallowCamera.instance.target == transform && _animator.State() != PlayerAnimator.StateAnimation.Attack &&
            _animator._animator.speed > 0)
        {
            // Stealth mode never calls Move; the body only turns toward the stick, except during a
            // throw, and the controller stays enabled for 1.4 s after input stops.
            if (!haveGun)
            {
                if (Joystik.InputJoystik(false) != Vector3.zero && _animator.State() !=
                    PlayerAnimator.StateAnimation.Throw && !currentThrow)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Joystik.InputJoystik(false)), Time.deltaTime * speedRotation);
                    timerPos = 1.4f;
                    if (!_controller.enabled)
                    {
                        _controller.enabled = true;
                    }
                }
                else if (timerPos < 0) { _controller.enabled = false; }
            }
            else
            {
                if (!_controller.enabled)
                {
                    _controller.enabled = true;
                }

                // Gun mode faces the camera's forward and moves through Move; SetGun turns root
                // motion off when it draws a gun.
                transform.rotation = Quaternion.Lerp(transform.rotation, FallowCamera.instance.forwardCamera.rotation, Time.deltaTime * speedRotation);

                // Base speed is 4, or 1.8 once endurance is spent; any other maxSpeedJoystic
                // scales it, e.g. 0.5 gives 2 or 0.9.
                if (maxSpeedJoystic == 1) speedMoveController = limitSpeed ? 1.8f : 4f;
                else speedMoveController = ((maxSpeedJoystic * (limitSpeed ? 1.8f : 4f)));

                if (_animator.State() != PlayerAnimator.StateAnimation.Throw)
                {
                    _controller.Move(Joystik.InputJoystik(false) * speedMoveController * Time.deltaTime);
                }
            }
        }
        else
        {
            _animator.SetSpeed();
        }

        // While attacking, the player faces the target on the ground plane: the look rotation is
        // reduced to its yaw.
        if (target != null && _animator.attack)
        {
            Vector3 relativePos1 = (target.position - transform.position);
            transform.rotation = Quaternion.LookRotation(relativePos1);
            transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        }

        // Each frame the grabbed bone is pinned to the arm and handed to the body's
        // RagdollManager.
        if (targetDrag != null && dragBody)
        {
            targetDrag.position = arm.position;
            targetDrag.transform.root.gameObject.GetComponent<RagdollManager>().DragBody(arm, targetDrag.gameObject.GetComponent<Rigidbody>());
        }

        // While inv is set the countdown is shown on the canvas; when it runs out with
        // invisibility on, Invisible switches it off.
        if (timerInvsible >= 0)
        {
            timerInvsible -= Time.deltaTime;
            if (inv) { CanvasFallow.instance.CreateInvisible(transform, startInvisible, timerInvsible, LocalizationManager.GetWord("Game_Invisible"), -40, !_invisible); }
        }
        else
        {
            if (activeButton)
            {
                Invisible();
            }
        }

        // Any stick movement hides the timed-bomb button.
        if (Joystik.Speed(false, 1) > 0.01f) { LevelMenu.instance.SetButtonTimerBomb(false, 0); }

        ColorInvisible(_invisible);

        // Sprinting (running mode, stick past 0.7, camera on the player) drains one unit per
        // second and sets limitSpeed at zero; otherwise endurance refills at 1.3 per second, e.g.
        // maxWalk 5 empties in 5 s and refills in about 3.8 s. limitSpeed clears only on a later
        // sprint with endurance left.
        if (runing && Joystik.Speed(false, 1) > 0.7f && FallowCamera.instance.target == transform)
        {
            if (currentWalk > 0) { currentWalk -= Time.deltaTime; limitSpeed = false; }
            else { limitSpeed = true; }
        }
        else
        {
            if (currentWalk <= maxWalk) { currentWalk += Time.deltaTime * 1.3f; }
        }

        LevelUI.instance.SetFilledWalk(maxWalk, currentWalk);

        // Burning lasts 3 s after the last Flame call and deals powerFlame per second through
        // PlayerLive.
        if (flame.isPlaying)
        {
            timerParticle += Time.deltaTime;
            if (timerParticle > 3f) { flame.Stop(); }
            PlayerLive(powerFlame * Time.deltaTime);
        }
    }

    [HideInInspector] public float maxSpeedJoystic = 1f;

    /// <summary>
    /// Subscribed to TiminigUpdate.myUpdate while enabled; its body is empty.
    /// </summary>
    public void _Update()
    {
    }

    /// <summary>
    /// Every collider on targetMask within _size of the player that has an EnemyController is told
    /// it sees the player.
    /// </summary>
    public void SizeSphereSound(float _size)
    {
        Collider[] touchingColliders = Physics.OverlapSphere(transform.position, _size, targetMask);
        for (int i = 0; i < touchingColliders.Length; i++)
        {
            if (touchingColliders[i].GetComponent<EnemyController>())
            {
                touchingColliders[i].GetComponent<EnemyController>().ai.SeeTarget(transform);
            }
        }
    }

    /// <summary>
    /// With a target, plays the attack and the enemy's death from behind; the target is then
    /// cleared, which also hides the attack button.
    /// </summary>
    public void Attack(int type)
    {
        if (target != null)
        {
            _animator.Attack(type);
            target.gameObject.GetComponent<EnemyAnimator>().DeadBack();
        }
        LevelUI.instance.buttonAttack.SetActive(target != null && !runing);
        TargetAttack(null);
    }

    /// <summary>
    /// The attack button shows only in walking mode; the animator aims at the target's child named
    /// TargetBack.
    /// </summary>
    public void TargetAttack(Transform _target)
    {
        target = _target;
        LevelUI.instance.buttonAttack.SetActive(_target != null && !runing);

        if (_target != null)
        {
            _animator.target = _target.Find("TargetBack");
        }
    }

    /// <summary>
    /// The bone nearest the arm becomes the one to drag.
    /// </summary>
    public void PointDrag(List<Transform> _point)
    {
        targetDrag = GetClosest(_point);
    }

    /// <summary>
    /// Toggles dragging; capsules turn into triggers while dragging, and releasing drops the
    /// grabbed bone.
    /// </summary>
    public void DragBody()
    {
        dragBody = dragBody ? false : true;
        _animator.DragBody(dragBody);
        if (dragBody == false) { targetDrag = null; }
        for (int c = 0; c < capsule.Length; c++)
        {
            capsule[c].isTrigger = dragBody;
        }
    }

    #region effect
    public void HealthEffect()
    {
        healthEffect.SetActive(true);
        // The effect hides 5 s after this call.
        StartCoroutine(_health());
    }

    IEnumerator _health()
    {
        yield return new WaitForSeconds(5f);
        healthEffect.SetActive(false);
    }

    /// <summary>
    /// Each call restarts the 3 s burn window and replaces the damage rate.
    /// </summary>
    public void Flame(float value)
    {
        if (!flame.isPlaying) { flame.Play(); }
        timerParticle = 0;
        powerFlame = value;
    }
    #endregion

    /// <summary>
    /// Releases any dragged body and does nothing otherwise.
    /// </summary>
    public void Annihilator()
    {
        if (dragBody)
        {
            DragBody();
        }
    }

    /// <summary>
    /// Grenade types 0 and 2 preview with radius 0; in the mini tutorial only type 3 gets one,
    /// fixed at 40, else it comes from the saved upgrade level.
    /// </summary>
    public void OpenThrow(bool _open, int _type)
    {
        float r = 0f;
        if (TutorialGame.Tutorial.MiniTutorial())
        {
            if (_type == 3)
            {
                r = radiusGrenade = 40f;
            }
        }
        else
        {
            if (_type != 0 && _type != 2)
            {
                r = radiusGrenade = Improvement.GetValue("Grenade", "GrenadeRadius_" + _type, PlayerSave.GetInt("GrenadeRadius_" + _type + "Level", false), "step");
            }
        }
        trajectory.TrajectoryGrenade(_open, _type, r, lenghtThrow);
    }

    /// <summary>
    /// Types 5 and 6 spawn at once at the player's feet, y 0, as a sound or laser device; other
    /// types start the throw animation, which is ignored if a throw is already playing.
    /// </summary>
    public void OpenThrow(int _type)
    {
        if (_animator.State() == PlayerAnimator.StateAnimation.Throw) { return; }
        typeGrenade = _type;

        if (typeGrenade != 5 && typeGrenade != 6)
        {
            _animator.Throw(0);
        }
        else
        {
            Vector3 spawnPosition = PlayerController.instance.transform.position;
            spawnPosition.y = 0f;
            GameObject obj = Instantiate(RuntimeResources.Load("Grenade/" + (typeGrenade == 5 ? "TB_Sound" : "TB_laser")), spawnPosition, Quaternion.identity);
        }
    }

    /// <summary>
    /// currentThrow blocks stick turning in Update until ThrowEvent clears it.
    /// </summary>
    public void Throw()
    {
        if (_animator.State() == PlayerAnimator.StateAnimation.Throw) { return; }
        currentThrow = true;
        _animator.Throw(1);
        trajectory.SetTarget();
        ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.UsedGrenade, false);
    }

    public void ThrowEvent()
    {
        trajectory.ThrowGrenade();
        currentThrow = false;
    }

    /// <summary>
    /// Spawns the Grenade_ prefab for the chosen type at the right hand, with the same radius rule
    /// as OpenThrow and power from the combat upgrade.
    /// </summary>
    public void ThrowFromGun()
    {
        GameObject obj = Instantiate(RuntimeResources.Load("Grenade/Grenade_" + typeGrenade), _animator.rightHand.position, Quaternion.identity);
        float r = 0f;
        if (typeGrenade != 0 && typeGrenade != 2)
        {
            r = radiusGrenade = Improvement.GetValue("Grenade", "GrenadeRadius_" + typeGrenade, PlayerSave.GetInt("GrenadeRadius_" + typeGrenade + "Level", false), "step");
        }
        obj.GetComponent<Grenade>()._Start(typeGrenade, r, Improvement.GetValue("Grenade", "Combat", PlayerSave.GetInt("CombatGrenadePowerLevel", false), "step"));
    }

    /// <summary>
    /// No damage in the tutorial; death needs live below zero, so exactly 0 survives, e.g.
    /// liveStart 100 and power 30 leaves the bar at 0.7.
    /// </summary>
    public void PlayerLive(float power)
    {
        if (tutorial) { return; }
        live -= power;
        LevelUI.instance.playerLiveImg.fillAmount = live / liveStart;
        if (live < 0) { Dead(); }
    }

    /// <summary>
    /// Values above liveStart are capped to it.
    /// </summary>
    public void SetLive(float value)
    {
        if (value < liveStart) { live = value; }
        else { live = liveStart; }
        LevelUI.instance.playerLiveImg.fillAmount = live / liveStart;
        if (live < 0) { Dead(); }
    }

    /// <summary>
    /// Red here makes the next ColorInvisible pass see a change and restart the fade.
    /// </summary>
    public void SetLastColor()
    {
        lastCoor = Color.red;
    }
    /// <summary>
    /// Toggles invisibility; switching on consumes one Item5 from the first inventory cell holding
    /// it, removing the cell at zero, restarts the countdown, scores, saves and logs analytics;
    /// switching off removes the countdown and re-shows the item button if stock remains.
    /// </summary>
    public void Invisible()
    {
        SetLastColor();
        inv = inv ? false : true;
        _invisible = inv;
        activeButton = _invisible;

        if (_invisible)
        {
            int f = InventaryControll.FirstCellItem("InventaryPlayer_", "Item5");
            MenuTypeItem.instance.SetDeactive(7);
            if (InventaryControll.GetCellValue("InventaryPlayer_", f) > 0) { InventaryControll.SetCell("InventaryPlayer_", f, InventaryControll.GetCellValue("InventaryPlayer_", f) - 1, false); }
            if (InventaryControll.GetCellValue("InventaryPlayer_", f) <= 0) { InventaryControll.RemoveCell("InventaryPlayer_", f, false); }

            timerInvsible = startInvisible;

            ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.UseInvisible, false);
            PlayerSave.Save(true);

            Analytics.CustomEvent("Use invisible with time: " + timerInvsible, new Dictionary<string, object>());
            if (tutorial) { Analytics.CustomEvent("Tutorial: Used invisible", new Dictionary<string, object>()); }
        }
        else
        {
            CanvasFallow.instance.DestroyInvisible();
            CheckInvisible();
        }
    }

    /// <summary>
    /// While visible and holding Item5, shows menu item 7 with the total count.
    /// </summary>
    public void CheckInvisible()
    {
        if (InventaryControll.CheckForInventary("InventaryPlayer_", "Item5") && !_invisible)
        {
            MenuTypeItem.instance.SetActive(7);
            LevelUI.instance.numberInvisible.text = (InventaryControll.CheckAllValue("InventaryPlayer_", "Item5", string.Empty)).ToString();
        }
    }

    [HideInInspector] public bool tutorialGun;
    /// <summary>
    /// Sprite 0 marks running, 1 walking; in the tutorial the gun button stays hidden until
    /// tutorialGun is set.
    /// </summary>
    public void SetWalk()
    {
        runing = !runing;
        _animator.SetWalking(runing);
        LevelUI.instance.imgWalk.sprite = runing ? LevelUI.instance.spriteWalk[0] : LevelUI.instance.spriteWalk[1];
        LevelUI.instance.butGunMode.SetActive(runing && playerGun != null);
        if (tutorial && !tutorialGun)
        {
            LevelUI.instance.butGunMode.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored mid-throw; drawing a gun turns root motion off so Update's Move drives the body.
    /// </summary>
    public void SetGun()
    {
        if (_animator.State() == PlayerAnimator.StateAnimation.Throw) { return; }
        haveGun = !haveGun;
        _animator._animator.SetBool("HaveGun", haveGun);
        LevelUI.instance.butStealth.SetActive(!haveGun);
        LevelMenu.instance.ThrowCloseMove(false);
        if (playerGun != null)
        {
            playerGun.Active(haveGun);
            _animator._animator.applyRootMotion = !haveGun;
            if (TutorialGame.Tutorial.Check())
            {
                FirstTutorial.instance.SelectGunMode();
            }
        }
    }

    /// <summary>
    /// Each pass moves the colour and outline a step toward the invisible or normal look; while
    /// shadow is set and not invisible the look is left as it is.
    /// </summary>
    private void ColorInvisible(bool invs)
    {
        if (lastCoor != _renderer.material.color)
        {
            lastCoor = _renderer.material.color;
            if (invs)
            {
                _renderer.material.color = Color.Lerp(_renderer.material.color, invisibleColor, Time.deltaTime * speedChangeColor);

                outline = Mathf.Lerp(outline, outlineHeight, Time.deltaTime * speedChangeColor);
                _renderer.material.SetFloat("_Outline", outline);
                _renderer.material.SetColor("_OutlineColor", colorOutline);
            }
            else
            {
                if (!shadow)
                {
                    _renderer.material.color = Color.Lerp(_renderer.material.color, normalColor, Time.deltaTime * speedChangeColor);
                    outline = Mathf.Lerp(outline, 0, Time.deltaTime * speedChangeColor);
                    _renderer.material.SetFloat("_Outline", outline);
                }
            }
        }
    }

    public void SetColorShadow()
    {
        lastColorShadow = Color.green;
        currentOutline = Color.black;
    }

    /// <summary>
    /// Disabling animation and the controller and making the capsules dynamic, non-trigger bodies
    /// turns the player into a ragdoll.
    /// </summary>
    public void Dead()
    {
        GetComponent<Animator>().enabled = false;
        _animator.enabled = false;
        GetComponent<CharacterController>().enabled = false;
        for (int c = 0; c < capsule.Length; c++)
        {
            capsule[c].isTrigger = false;
            capsule[c].GetComponent<Rigidbody>().isKinematic = false;
        }

        LevelMenu.instance.DeadPlayer();
        enabled = false;
    }

    /// <summary>
    /// Returns the entry nearest the arm by plain distance; an empty list gives null and ties keep
    /// the first.
    /// </summary>
    public Transform GetClosest(List<Transform> joing)
    {
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        int counter = 0;
        Vector3 currentPosition = arm.position;
        foreach (Transform potentialTarget in joing)
        {
            float dDirection = Vector3.Distance(potentialTarget.position, currentPosition);
            if (dDirection < closestDistanceSqr)
            {
                bestTarget = potentialTarget;
                closestDistanceSqr = dDirection;
            }
            counter++;
        }
        return bestTarget;
    }

    private float speedMoveController;
    private float timerPos;
}
