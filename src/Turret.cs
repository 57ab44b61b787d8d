/*
 * Runs a powered turret that finds the nearest visible player or drone, turns toward it and
 * shoots. A rifle fires pooled bullets from alternating barrels, and a laser's beam drains and
 * refills an overheat budget. _Update, hooked to TiminigUpdate.myUpdate while enabled, sets
 * fireGun and targetFire from the targets list kept by _OnEnter and _OnExit; FixedUpdate reads
 * them to aim, shoot or return to rest. lightActive acts as the power state: generator trigger
 * zones switch it, Electro turns it off for a while, and TurnOff disables the component once no
 * generator remains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BaseSaveSystem;

public class Turret : MonoBehaviour
{
    private PlayerController playerController;

    public Transform head;
    [SerializeField]
    private Transform baseObjY;
    [SerializeField]
    private Transform baseObjX;
    [SerializeField]
    private Transform gun1;
    [SerializeField]
    private Transform gun2;
    [SerializeField]
    private Vector3 offsetLine;

    [SerializeField]
    private LayerMask obstacleMask;
    [SerializeField]
    private LayerMask enemyMask;
    [SerializeField]
    private LayerMask layerLaser;

    public float speedRotation = 1;
    public float viewAngle = 35;
    public float lenghtView = 10;
    public float speedFire = 1;
    public float powerBullet = 5;
    public float inaccuracy = .3f;
    public float live = 150;
    public float overheatGun = 3;

    /// <summary>
    /// Length of the current electro stun, used both as the coroutine wait and as the timer
    /// display's full span.
    /// </summary>
    private float timerStart;
    [SerializeField]
    private GameObject prefabBullet;
    /// <summary>
    /// Rifle bullet pool; currentBullet walks it as a ring.
    /// </summary>
    private List<EnemyBullet> listBullet = new List<EnemyBullet>();
    private int currentBullet;

    [SerializeField]
    private ParticleSystem pFireLeft;
    [SerializeField]
    private ParticleSystem pFireRight;
    [SerializeField]
    private GameObject oFireLeft;
    [SerializeField]
    private GameObject oFireRight;
    /// <summary>
    /// Set by _Update when the closest target is in view and unobstructed; FixedUpdate and
    /// FireFallow act on it.
    /// </summary>
    private bool fireGun;
    /// <summary>
    /// Toggled after every shot so rifle rounds alternate between gun1 and gun2.
    /// </summary>
    private bool firePos;
    /// <summary>
    /// Countdown to the next rifle shot, reset to speedFire after each one.
    /// </summary>
    private float spdFire;
    /// <summary>
    /// Seconds left before an idle turret starts turning back to startPos; held at 5 while it has a
    /// target.
    /// </summary>
    private float timerReverse;
    [SerializeField]
    private List<Transform> targets = new List<Transform>();
    /// <summary>
    /// Remaining laser firing time: drains while the beam is on and refills up to overheatGun while
    /// it is off.
    /// </summary>
    private float overheat;
    private float timeContinue;
    private Vector3 startPos;

    [SerializeField]
    private Animation _gun2;
    [SerializeField]
    private Animation _gun1;
    /// <summary>
    /// True while the laser is refilling, and it blocks firing until overheat is back to
    /// overheatGun, so any partly drained budget refills fully first. With overheatGun 3, firing
    /// for 1 s leaves 2, and the next shot waits about 1 s of refill.
    /// </summary>
    private bool fireAfterOverheat;
    [SerializeField]
    private Projector soundEffect;
    private float fire;
    [SerializeField]
    private GameObject electroEffect;

    [SerializeField]
    private DrawViewAngle drawLine;
    [SerializeField]
    private GameObject lightActive;

    /// <summary>
    /// Point the turret aims at, kept from the last frame that had a valid target.
    /// </summary>
    private Vector3 targetFire;
    [SerializeField]
    private bool loadFeatures = true;

    /// <summary>
    /// Remaining electro time shown on the timer UI.
    /// </summary>
    private float timer = 8;
    private GameObject lifeImg;
    /// <summary>
    /// Full health, kept so the health bar can show live as a share of it.
    /// </summary>
    private float startLive;

    private AudioSource sound, soundEnd;
    [SerializeField]
    private AudioSource sleft;
    [SerializeField]
    private AudioSource sright;

    /// <summary>
    /// Generators whose zones hold the turret; it counts as powered while this list is not empty.
    /// </summary>
    private List<GameObject> listGenerator = new List<GameObject>();
    private GameObject objImg;
    private FallowImg img;

    [SerializeField]
    private SphereCollider aiCollider;
    [SerializeField]
    private MeshRenderer[] _mesh;
    public TurretUI.Type _type;
    private LineRenderer line;
    private Material mat;
    /// <summary>
    /// Lets the detection noise play once per acquisition; reset when the target is lost.
    /// </summary>
    private bool fireSound = true;

    private void OnEnable()
    {
        // _Update runs from this event rather than Unity's Update, and OnDisable unsubscribes, so
        // disabling the component stops targeting.
        TiminigUpdate.myUpdate += _Update;
    }

    private void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
    }

    void Start()
    {
        ControlGame.instance.SetTurret(this);

        _Start();

        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            if (_type == TurretUI.Type.Riffle)
            {
                // Rifles pool 50 inactive bullets; lasers instead use prefabBullet as the beam's
                // impact object and take their sounds from this object and gun1.
                for (int i = 0; i < 50; i++)
                {
                    GameObject _b = Instantiate(prefabBullet);
                    _b.SetActive(false);
                    listBullet.Add(_b.GetComponent<EnemyBullet>());
                }
            }
            else
            {
                soundEnd = GetComponent<AudioSource>();
                sound = gun1.gameObject.GetComponent<AudioSource>();
            }
        }

        // Starts unpowered; a generator zone trigger turns the light, and so targeting, on.
        Light(false);
    }

    public void SetTexture()
    {
        // The saved texture index comes from a per-type key plus the ObjBase id and names the
        // texture inside the type's asset bundle. One cloned material is shared by all meshes, so
        // they change together and the original material asset is not modified.
        int a = BaseSave.GetInt((_type == TurretUI.Type.Laser ? "TurretLaser_texture_" : "Turret_texture_") + GetComponent<ObjBase>().id, false);

        Material m_Material = Instantiate(_mesh[0].material);
        m_Material.SetTexture("_MainTex", RuntimeResources.assets[_type == TurretUI.Type.Riffle ? "turret_riffle_texture" : "turret_laser_texture"].LoadAsset<Texture>(a.ToString()));

        for (int i = 0; i < _mesh.Length; i++)
        {
            _mesh[i].material = m_Material;
        }
    }

    public void _Start()
    {
        if (loadFeatures)
        {
            ObjBase e = GetComponent<ObjBase>();

            // Each stat comes from its upgrade level in the saved parameter array for this id: 0
            // health, 1 turn speed, 2 range, 3 view angle, 4 fire rate or overheat time, 5 damage,
            // 6 inaccuracy.
            live = startLive = Improvement.GetValue("Turret", "Live", (int)BaseSaveControl.GetParam(e.id)[0], "step");
            speedRotation = Improvement.GetValue("Turret", "Speed", (int)BaseSaveControl.GetParam(e.id)[1], "step");
            lenghtView = Improvement.GetValue("Turret", "Lenght", (int)BaseSaveControl.GetParam(e.id)[2], "step");
            viewAngle = Improvement.GetValue("Turret", "Angle", (int)BaseSaveControl.GetParam(e.id)[3], "step");

            if (_type == TurretUI.Type.Riffle)
            {
                speedFire = Improvement.GetValue("Turret", "SpeedFire", (int)BaseSaveControl.GetParam(e.id)[4], "step");
                powerBullet = Improvement.GetValue("Turret", "Power", (int)BaseSaveControl.GetParam(e.id)[5], "step");
            }
            else
            {
                overheatGun = Improvement.GetValue("Turret", "TimeOverheat", (int)BaseSaveControl.GetParam(e.id)[4], "step");
                powerBullet = Improvement.GetValue("Turret", "PowerLaser", (int)BaseSaveControl.GetParam(e.id)[5], "step");
            }

            inaccuracy = Improvement.GetValue("Turret", "Innacuracy", (int)BaseSaveControl.GetParam(e.id)[6], "step");
        }

        if (_type == TurretUI.Type.Laser)
        {
            // The laser starts with a full budget and a hidden beam; the line material is cloned
            // so scrolling its texture affects only this turret.
            overheat = overheatGun;

            gun1.gameObject.SetActive(false);
            line = gun1.gameObject.GetComponent<LineRenderer>();
            mat = Instantiate(line.material);
            line.material = mat;
        }

        // Rest point 5 units ahead of baseObjX at setup; the idle turret turns back toward it.
        startPos = baseObjX.position + baseObjX.forward * 5f;

        // Cone edges sit at half the view angle on either side of baseObjX's heading; with
        // viewAngle 35 they lie at -17.5 and +17.5 degrees, each lenghtView long.
        Vector3 _leftLineDir = DirFromAngle(-viewAngle / 2f, false);
        Vector3 _rightLineDir = DirFromAngle(viewAngle / 2f, false);
        drawLine.Set(baseObjX.position, baseObjX.position + _leftLineDir * lenghtView, baseObjX.position + _rightLineDir * lenghtView, lenghtView);

        // The sphere collider is sized to the view range.
        aiCollider.radius = lenghtView;

        SetTexture();
    }

    public void _Update()
    {
        // Targeting only runs in Game and TestBase modes.
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)
            return;

        // An unpowered or stunned turret never fires.
        if (lightActive.activeSelf)
        {
            // GetClosest also drops destroyed entries and returns null when no active target
            // remains.
            if (targets.Count != 0 && GetClosest(targets) != null)
            {
                // A target is in view when its direction from the offset muzzle point lies within
                // half the view angle of the offset forward axis.
                if (Vector3.Angle(baseObjX.forward + baseObjX.TransformDirection(offsetLine), GetClosest(targets).position - (baseObjX.position + baseObjX.TransformDirection(offsetLine))) < viewAngle / 2f)
                {
                    RaycastHit hit;

                    // The player is aimed at 1 unit up along its up axis; other targets are aimed
                    // at their position.
                    Vector3 _target = GetClosest(targets) == PlayerController.instance.transform ? GetClosest(targets).position + GetClosest(targets).up * 1f : GetClosest(targets).position;

                    if (!Physics.Linecast(baseObjX.position + baseObjX.TransformDirection(offsetLine), _target, out hit, obstacleMask))
                    {
                        // Only a visible player or drone sets fireGun; for any other closest
                        // target, or an invisible one, fireGun and targetFire stay as they were.
                        if (GetClosest(targets) == PlayerController.instance.transform && !PlayerController.instance._invisible)
                        {
                            fireGun = true;
                            targetFire = _target;
                            Debug.DrawLine(baseObjX.position + baseObjX.TransformDirection(offsetLine), targetFire, Color.white);
                        }

                        if (DroneController.instance != null && GetClosest(targets) == DroneController.instance.transform && !DroneController.instance.invisible)
                        {
                            fireGun = true;
                            targetFire = _target;
                            Debug.DrawLine(baseObjX.position + baseObjX.TransformDirection(offsetLine), targetFire, Color.white);
                        }
                    }
                    else
                    {
                        Debug.DrawLine(baseObjX.position + baseObjX.TransformDirection(offsetLine), hit.point, Color.green);
                        fireGun = false;
                    }
                }
                else if (Vector3.Angle(baseObjX.forward + baseObjX.TransformDirection(offsetLine) - transform.up * 1f, GetClosest(targets).position - (baseObjX.position + baseObjX.TransformDirection(offsetLine))) < viewAngle / 2f)
                {
                    // This second test tilts the aim axis one unit down along transform.up, so
                    // targets below the main cone are also engaged.
                    RaycastHit hit;

                    Vector3 _target = GetClosest(targets) == PlayerController.instance.transform ? GetClosest(targets).position + GetClosest(targets).up * 1f : GetClosest(targets).position;

                    if (!Physics.Linecast(baseObjX.position + baseObjX.TransformDirection(offsetLine), _target, out hit, obstacleMask))
                    {
                        if (GetClosest(targets) == PlayerController.instance.transform && !PlayerController.instance._invisible)
                        {
                            fireGun = true;
                            targetFire = _target;
                            Debug.DrawLine(baseObjX.position + baseObjX.TransformDirection(offsetLine), targetFire, Color.white);
                        }

                        if (DroneController.instance != null && GetClosest(targets) == DroneController.instance.transform && !DroneController.instance.invisible)
                        {
                            fireGun = true;
                            targetFire = _target;
                            Debug.DrawLine(baseObjX.position + baseObjX.TransformDirection(offsetLine), targetFire, Color.white);
                        }
                    }
                    else
                    {
                        Debug.DrawLine(baseObjX.position + baseObjX.TransformDirection(offsetLine), hit.point, Color.green);
                        fireGun = false;
                    }
                }
                else
                {
                    fireGun = false;
                }
            }
            else
            {
                fireGun = false;
            }
        }
        else
        {
            fireGun = false;
        }
    }

    void FixedUpdate()
    {
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)
            return;

        // Aiming happens before the shot logic, every physics step.
        FireFallow();
        fire -= Time.deltaTime;

        //Если есть видимая цель
        if (fireGun)
        {
            //Если обычная пушка
            if (_type == TurretUI.Type.Riffle)
            {
                // With speedFire 0.5, a shot leaves every half second, alternating barrels.
                spdFire -= Time.deltaTime;
                if (spdFire < 0)
                {
                    Fire();
                    spdFire = speedFire;
                }
            }

            if (_type == TurretUI.Type.Laser)
            {
                if (overheat > 0 && fireAfterOverheat == false)
                {
                    // The beam drains one second of budget per second of firing.
                    overheat -= Time.deltaTime;
                    gun1.gameObject.SetActive(true);
                    line.SetPosition(0, gun1.position);

                    RaycastHit hit;

                    // The ray follows gun1's forward, not targetFire, so the beam hits whatever
                    // the barrel points at while still turning, up to 200 units on layerLaser.
                    if (Physics.Raycast(gun1.position, gun1.forward, out hit, 200f, layerLaser))
                    {
                        prefabBullet.SetActive(true);
                        Debug.DrawLine(gun1.position, hit.point, Color.white);
                        line.SetPosition(0, gun1.position);
                        line.SetPosition(1, hit.point);
                        prefabBullet.transform.position = hit.point;
                        // Hit runs every physics step and scales damage by deltaTime, so
                        // powerBullet acts as damage per second.
                        Hit(hit.collider.gameObject, hit.point);
                        // Scrolling the beam texture by the remaining budget animates it.
                        mat.SetTextureOffset("_MainTex", new Vector2(overheat, 0f));
                    }
                }
                else
                {
                    gun1.gameObject.SetActive(false);
                    // An active prefabBullet means the beam was on until now, so the end sound
                    // plays once at switch-off.
                    if (prefabBullet.activeSelf)
                    {
                        soundEnd.Play();
                    }
                    prefabBullet.SetActive(false);
                    if (overheat < overheatGun)
                    {
                        overheat += Time.deltaTime;
                        fireAfterOverheat = true;
                    }
                    else
                    {
                        fireAfterOverheat = false;
                    }
                }
            }

            //Поворачиваем к цели
            timerReverse = 5f;

            //Звук для детекции
            if (fireSound)
            {
                // A 10-unit noise pulse alerts nearby enemies once per acquisition.
                SizeSphereSound(10f);
                fireSound = false;
            }
        }
        else //поворачиваем в исходное положение
        {
            // Lasers refill their budget while idle, the same way as after overheating.
            if (_type == TurretUI.Type.Laser)
            {
                gun1.gameObject.SetActive(false);
                if (prefabBullet.activeSelf)
                {
                    soundEnd.Play();
                }
                prefabBullet.SetActive(false);
                if (overheat < overheatGun)
                {
                    overheat += Time.deltaTime;
                    fireAfterOverheat = true;
                }
                else
                {
                    fireAfterOverheat = false;
                }
            }

            timerReverse -= Time.deltaTime;
            if (timerReverse < 0)
            {
                // The base turns only in yaw; baseObjX gets pitch and copies the base's yaw so
                // both stay aligned.
                baseObjY.rotation = Quaternion.Lerp(baseObjY.rotation, Quaternion.LookRotation(startPos - baseObjY.position), Time.deltaTime * speedRotation);
                baseObjY.rotation = Quaternion.Euler(0, baseObjY.eulerAngles.y, 0);

                baseObjX.rotation = Quaternion.Lerp(baseObjX.rotation, Quaternion.LookRotation(startPos - baseObjX.position), Time.deltaTime * speedRotation);
                baseObjX.rotation = Quaternion.Euler(baseObjX.eulerAngles.x, baseObjY.eulerAngles.y, baseObjX.eulerAngles.z);
            }

            fireSound = true;
        }

        if (electroEffect.activeSelf == true)
        {
            // Creates the countdown image once per stun; EndElectro destroys it, so the next stun
            // makes a new one.
            if (img == null)
            {
                objImg = Instantiate(RuntimeResources.Load("UI/TimerElectro"), CanvasFallow.instance.transform);
                img = objImg.GetComponent<FallowImg>();
                img.SetTarget(transform, FallowImg.TypeImg.Timer);
            }
            // Counts the displayed time down against timerStart, the stun's full length.
            timer -= Time.deltaTime;
            img.SetTimer(timerStart, timer);
        }
    }

    private void Hit(GameObject obj, Vector3 pos)
    {
        // Routes damage by tag, mostly to the component on the hit object's root, at powerBullet
        // times deltaTime per call. Barrels explode at once, and other turrets take damage through
        // the hit object itself.
        if (obj.CompareTag("PlayerCollider"))
        {
            obj.transform.root.gameObject.GetComponent<PlayerController>().PlayerLive(powerBullet * Time.deltaTime);
        }

        if (obj.CompareTag("Drone"))
        {
            obj.transform.root.gameObject.GetComponent<DroneController>().Life(powerBullet * Time.deltaTime);
        }

        if (obj.CompareTag("EnemyCollider"))
        {
            obj.transform.root.gameObject.GetComponent<EnemyController>().Life(powerBullet * Time.deltaTime, pos);
        }

        if (obj.CompareTag("Generator"))
        {
            obj.transform.root.gameObject.GetComponent<Generator>().MinusLife(powerBullet * Time.deltaTime);
        }

        if (obj.CompareTag("Barrel"))
        {
            obj.transform.root.gameObject.GetComponent<Barrel>().Explosion();
        }

        if (obj.CompareTag("Turret"))
        {
            obj.GetComponent<Turret>().MinusLife(powerBullet * Time.deltaTime);
        }
    }

    public void Electro(float _time)
    {
        // timer is only reset when no stun is showing, but timerStart always takes the new length.
        if (electroEffect.activeSelf == false)
        {
            timer = _time;
        }
        timerStart = _time;
        electroEffect.SetActive(true);
        // Cuts power: with lightActive off, _Update stops firing, and the noise projector is
        // hidden.
        lightActive.SetActive(false);
        StartCoroutine(EndElectro());
        soundEffect.enabled = false;
    }

    IEnumerator EndElectro()
    {
        // After the stun, power comes back only if a generator zone still holds the turret.
        yield return new WaitForSeconds(timerStart);
        electroEffect.SetActive(false);
        lightActive.SetActive(listGenerator.Count > 0);
        soundEffect.enabled = listGenerator.Count > 0;
        Destroy(objImg);
    }

    void SizeSphereSound(float _size)
    {
        // Only colliders on enemyMask with an EnemyController get a sound event, placed 2 units in
        // front of the turret.
        Collider[] hitCollider = Physics.OverlapSphere(transform.position, _size, enemyMask);

        for (int i = 0; i < hitCollider.Length; i++)
        {
            if (hitCollider[i].GetComponent<EnemyController>() != null)
            {
                hitCollider[i].GetComponent<EnemyController>().ai.SoundEffect(transform.position + transform.forward * 2f);
            }
        }
    }

    void FireFallow()
    {
        if (fireGun)
        {
            if (_type == TurretUI.Type.Riffle)
            {
                baseObjY.rotation = Quaternion.Lerp(baseObjY.rotation, Quaternion.LookRotation(targetFire - baseObjY.position), Time.deltaTime * speedRotation);
                baseObjY.rotation = Quaternion.Euler(0, baseObjY.eulerAngles.y, 0);
            }
            else
            {
                baseObjY.rotation = Quaternion.Lerp(baseObjY.rotation, Quaternion.LookRotation(targetFire - baseObjY.position), Time.deltaTime * speedRotation);
                // Laser yaw is clamped to 5 to 175 degrees local, keeping it within a half-turn of
                // its mount; rifles turn freely.
                baseObjY.localRotation = Quaternion.Euler(0, Mathf.Clamp(baseObjY.localEulerAngles.y, 5, 175), 0);
            }

            baseObjX.rotation = Quaternion.Lerp(baseObjX.rotation, Quaternion.LookRotation(targetFire - baseObjX.position), Time.deltaTime * speedRotation);
            // baseObjX supplies pitch and copies baseObjY's yaw.
            baseObjX.rotation = Quaternion.Euler(baseObjX.eulerAngles.x, baseObjY.eulerAngles.y, baseObjX.eulerAngles.z);
        }
    }

    public void Fire()
    {
        fire = 1f;
        // Reuses pooled bullets in order; with 50 bullets, the 51st shot reuses bullet 0.
        listBullet[currentBullet].gameObject.SetActive(true);
        listBullet[currentBullet].StartBullet(firePos == true ? gun1 : gun2, powerBullet, inaccuracy, EnemyBullet.Target.Player, false, false, 0f);
        if (firePos)
        {
            _gun1.Play();
            if (pFireLeft != null)
            {
                pFireLeft.Play();
            }
            if (oFireLeft != null)
            {
                StartCoroutine(_FireEffectLeft());
            }
            if (sleft != null)
            {
                sleft.Play();
            }
        }
        else
        {
            _gun2.Play();
            if (pFireRight != null)
            {
                pFireRight.Play();
            }
            if (oFireRight != null)
            {
                StartCoroutine(_FireEffectRight());
            }
            if (sright != null)
            {
                sright.Play();
            }
        }
        // firePos flips, and the ring index wraps to 0 after the last bullet.
        currentBullet++;
        firePos = firePos == true ? false : true;
        if (currentBullet > listBullet.Count - 1)
        {
            currentBullet = 0;
        }
    }

    IEnumerator _FireEffectLeft()
    {
        oFireLeft.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        oFireLeft.SetActive(false);
    }

    IEnumerator _FireEffectRight()
    {
        oFireRight.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        oFireRight.SetActive(false);
    }

    public void TurnOff(GameObject obj)
    {
        listGenerator.Remove(obj);
        // Unlike OnTriggerExit, losing the last generator here also records a score event and
        // disables the component, stopping both update paths.
        if (listGenerator.Count <= 0)
        {
            ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.TurnOffTurret, false);

            soundEffect.enabled = false;
            lightActive.SetActive(false);
            this.enabled = false;
        }
    }

    public void Light(bool x)
    {
        lightActive.SetActive(x);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            // Each generator is stored once, keyed by the zone's parent object.
            if (listGenerator.IndexOf(other.gameObject.transform.parent.gameObject) == -1)
            {
                listGenerator.Add(other.gameObject.transform.parent.gameObject);
            }
            Light(true);
        }

        if (other.gameObject.CompareTag("ElectroZone"))
        {
            // An electro zone cuts the light and asks the drone ability to attach its electro
            // effect to this turret.
            Light(false);
            DroneController.instance.gameObject.GetComponent<DroneAbility>().CreateElectro(this.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            listGenerator.Remove(other.gameObject.transform.parent.gameObject);
            if (listGenerator.Count <= 0)
            {
                Light(false);
            }
        }

        if (other.gameObject.CompareTag("ElectroZone"))
        {
            // Leaving the zone restores power only if a generator remains.
            Light(listGenerator.Count > 0);
            DroneController.instance.gameObject.GetComponent<DroneAbility>().DestroyElectro(this.gameObject);
        }
    }

    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal)
        {
            // Local angles are offset by baseObjX's yaw.
            angleInDegrees += baseObjX.eulerAngles.y;
        }
        // The angle is measured from +Z toward +X on the ground plane: 0 gives (0,0,1), and 90
        // gives (1,0,0).
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }

    public void MinusLife(float power)
    {
        live -= power;

        CreateEnemyLife(live);

        // Death needs health strictly below zero; a turret at exactly 0 survives.
        if (live < 0)
        {
            DailyQuest.Set(20);
            Quest.Set(TypeQuest.Type.DestroyTurret, 1);
            DestroyEnemyLife();
            GetComponent<TargetForGun>().Disable();
            // Spawns the Resources prefab named Destroy plus the type name, such as DestroyLaser.
            var destroy = Instantiate(Resources.Load("Destroy" + _type), transform.position, transform.rotation) as GameObject;
            Destroy(gameObject);
            this.enabled = false;
        }
    }

    //Есл враг в зоне видимости
    public void _OnEnter(Transform target)
    {
        // targets acts as a set: duplicates are ignored, and exits of unknown targets do nothing.
        if (targets.IndexOf(target) == -1)
        {
            targets.Add(target);
        }
    }
    //если враг вышел из зоныонны видимости
    public void _OnExit(Transform target)
    {
        if (targets.IndexOf(target) != -1)
        {
            targets.RemoveAt(targets.IndexOf(target));
        }
    }

    public void CreateEnemyLife(float value)
    {
        // The health bar is made on first damage, parented to the follow canvas and set to track
        // this turret.
        if (lifeImg == null)
        {
            lifeImg = Instantiate(Resources.Load("UI/PanelLiveEnemy"), Vector3.zero, Quaternion.identity) as GameObject;
            lifeImg.transform.SetParent(CanvasFallow.instance.gameObject.GetComponent<RectTransform>());
            lifeImg.GetComponent<FallowImg>().target = transform;
        }
        lifeImg.GetComponent<EnemyLive>().SetValue(startLive, value);
    }

    public void DestroyEnemyLife()
    {
        if (lifeImg != null)
        {
            lifeImg.GetComponent<AnimationMenu>().Close();
        }
    }

    Transform GetClosest(List<Transform> joing)
    {
        Transform _bestTarget = null;
        float closestDistanceSqrt = Mathf.Infinity;
        float _dist = 0;
        Vector3 currentPosition = transform.position;
        for (int i = 0; i < joing.Count; i++)
        {
            // Null entries are removed from the caller's list, so this prunes targets in place;
            // inactive ones are skipped but kept.
            if (joing[i] != null)
            {
                if (joing[i].gameObject.activeSelf)
                {
                    if (joing[i] != null)
                    {
                        // Uses plain distance from the turret's own position.
                        _dist = Vector3.Distance(joing[i].transform.position, currentPosition);
                    }
                    if (_dist < closestDistanceSqrt)
                    {
                        _bestTarget = joing[i].transform;
                        closestDistanceSqrt = _dist;
                    }
                }
            }
            else
            {
                joing.RemoveAt(i);
            }
        }
        return _bestTarget;
    }
}
