/*
 * Runs the player's companion drone. Start reads its stats, installed module, gun or bombs and
 * texture from the saved inventory, then enables the NavMeshAgent after a one-second delay. Two
 * loops share fields such as fireGun, speedPos and abilityTime. _Update, driven by the
 * TiminigUpdate.myUpdate event while enabled, steers the agent around the player and runs the scan
 * or loot ability. Unity's Update does the rest: it pins the height, times the ability, moves by
 * joystick or by agent, sets engine pitch and drains energy. EndEnergy and Dead shut the drone
 * down, hand control back to the player and disable the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Globalization;

public class DroneController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awoken drone.
    /// </summary>
    public static DroneController instance;
    CharacterController characterController;
    Rigidbody rb;
    /// <summary>
    /// Selects which ability branches run in Start, Update, _Update and AutoFire.
    /// </summary>
    [Header("Features is general"),Space(15)]
    public Type _type = Type.gun;
    public float life = 100;
    [SerializeField] float speed = 1,speedRotation = 10;
    [HideInInspector] public bool fireGun;
    [HideInInspector] public DroneGun droneGun;
    /// <summary>
    /// Seconds of ability use available when fully charged; abilityTime counts down from it while
    /// objAbility is active.
    /// </summary>
    [SerializeField] float maxAbility = 7;
    public bool automaticFire = false;
    float distance;
    float maxEnergy;
    float maxLife;
    float abilityTime;
    [Space(15)]
    [Header("Control AI"), Space(15)]
    public bool automatic = true;
    [SerializeField] GameObject objAbility;
    Transform target;
    /// <summary>
    /// Distance band around the player: beyond maxR the drone closes in, and within minR it backs
    /// away.
    /// </summary>
    [SerializeField] float minR, maxR;
    /// <summary>
    /// Fixed hover height, set in Awake and forced onto the transform every frame.
    /// </summary>
    float startY;
    NavMeshAgent agent;
    [SerializeField] LayerMask maskTarget, maskObstacle;
    [Space(15)]
    [Header("Fallow to target"),Space(15)]
    [SerializeField] float speedFallow = 1;
    [Space(15)]
    [Header("Dead effect")]
    [SerializeField] GameObject particleDead;
    [SerializeField] ParticleSystem[] moveEffect;
    [Header("Sound effect")]
    [SerializeField] Projector soundEffect;
    Vector3 pos;
    /// <summary>
    /// Movement amount used for engine pitch and for clearing the gun fire effect. In automatic
    /// mode it is clamped to 0..1.
    /// </summary>
    float speedPos = 0;
    bool shieldUpdate = false;
    Vector3 shieldUpdatePos;
    Vector3 fireGunPos;
    public AudioListener listener;
    [SerializeField] AudioSource sound;
    /// <summary>
    /// Seconds since energy was last written back to the inventory cell.
    /// </summary>
    float timeRecordEnergy = 0;
    /// <summary>
    /// In-memory energy, drained every frame and saved only periodically.
    /// </summary>
    float energy = 0;
    [HideInInspector] public GameObject prefabElectro;
    [HideInInspector] public List<DroneAbility.ListBolt> objsElectro = new List<DroneAbility.ListBolt>();
    [HideInInspector]
    public List<Transform> listWardrobe = new List<Transform>();
    public LayerMask maskScanner;
    public Projector projectorScan;
   [HideInInspector] public bool loot;
    public GameObject prefabLine;
    [HideInInspector] public bool onceMessage = true;
    public GameObject prefabBomb;
    public Transform[] spawnBomb;
    public GameObject[] bombs;
    /// <summary>
    /// Index of the next bomb FireBomb will release.
    /// </summary>
    int currentBomb = 0;
    /// <summary>
    /// Extra energy drain in percent per second, set by Modul.
    /// </summary>
    float percnetEnergy = 0;
    /// <summary>
    /// Module bonuses, all filled by Modul before Start computes the final stats.
    /// </summary>
    float modulLive = 0;
    float modulSpeed = 0;
    float modulNoise = 0;
    float modulEnergy = 0;
    bool modulInvisible = false;
    [Header("Invisble"), Space(20)]
    [HideInInspector] public bool inv;
    public bool invisible;
    [SerializeField] MeshRenderer meshRenderer;
    [SerializeField] Material matInvisible, matDefault;
    [SerializeField] float speedTexture;
    DroneAbility droneAbility;
    public enum Type
    {
        gun,
        bomb,
        hack,
        scan,
        loot,
        guard,
        electro
    }
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means `enabled = false` in EndEnergy or Dead
    /// also stops _Update.
    /// </summary>
    private void OnEnable()
    {
        TiminigUpdate.myUpdate += _Update;
    }
    private void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
    }
    /// <summary>
    /// Caches components before Start uses them; the hover height is a fixed 0.91.
    /// </summary>
    private void Awake()
    {
        instance = this;
        characterController = transform.GetComponent<CharacterController>();
        rb = transform.GetComponent<Rigidbody>();
        startY = 0.91f;
        agent = transform.GetComponent<NavMeshAgent>();
        droneAbility = GetComponent<DroneAbility>();
    }
    /// <summary>
    /// Coroutine Start. Modul must run before the stat lines, because life and speed add the module
    /// bonuses.
    /// </summary>
    IEnumerator Start()
    {
        target = PlayerController.instance.transform;
        matInvisible.mainTextureOffset = new Vector2(0,0);
        // Parameter 4 of player cell 4 identifies this drone and builds its per-drone inventory
        // and save keys.
        string key = InventaryControll.GetCellParam("InventaryPlayer_", 4)[4].ToString();
        string nameModul = "InventaryDrone_" + key + "_Modul_";
        // Only the first module slot is read; an empty name means no module, so all bonuses stay
        // 0.
        if (InventaryControll.GetCellName(nameModul, 0) != string.Empty)
        {
            Modul(InventaryControll.GetCellName(nameModul, 0), InventaryControll.GetCellValue(nameModul, 0));
        }
        // Base life comes from the improvement level in parameter 0. For example, base 100 with
        // Item33 at level 2 gives modulLive 20, so life and maxLife become 120.
        life = maxLife = Improvement.GetValue("Drone", "Live", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[0],"step") + modulLive;
        LevelUI.instance.droneLifeImg.fillAmount = life / maxLife;
        speed = Improvement.GetValue("Drone", "Speed", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[1],"step") + modulSpeed;
        maxEnergy = Improvement.GetValue("Drone", "Energy", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[3],"step");
        // The stored cell value is the current energy and is shown as a fraction of maxEnergy.
        LevelUI.instance.droneEnergyImg.fillAmount =  InventaryControll.GetCellValue("InventaryPlayer_", 4) / maxEnergy;
        energy = InventaryControll.GetCellValue("InventaryPlayer_", 4);
        abilityTime = maxAbility;
        LevelUI.instance.droneAbility.fillAmount = abilityTime / maxAbility;
        LevelUI.instance.SetToogleAbility(0, string.Empty, string.Empty);
        // With the invisibility module, index 2 is used and also receives the localized
        // invisibility label. Types with no ability key get an empty label.
        LevelUI.instance.SetToogleAbility(!modulInvisible ? 1 : 2, NameAbility(_type) != string.Empty ? LocalizationManager.GetWord(NameAbility(_type)) : string.Empty, !modulInvisible ? string.Empty : LocalizationManager.GetWord("BM_Invisible"));
        LevelUI.instance.SetAbilityCheck(0, false);
        if (modulInvisible)
        {
            LevelUI.instance.SetAbilityCheck(1, false);
        }
        // One bomb is spawned under each spawn point, so bombs needs at least as many slots as
        // spawnBomb.
        if (_type == Type.bomb)
        {
            for (int i = 0; i < spawnBomb.Length; i++)
            {
                bombs[i] = Instantiate(instance.prefabBomb, instance.spawnBomb[i]);
            }
        }
        if (_type == Type.gun )
        {
            string nameGun = "InventaryDrone_" + InventaryControll.GetCellParam("InventaryPlayer_", 4)[4] + "_Gun_";
            if (InventaryControll.GetCellName(nameGun, 0) != string.Empty)
            {
                int lvlGun = InventaryControll.GetCellValue(nameGun, 0);
                string nameGunInv = InventaryControll.GetCellName(nameGun, 0);
                // Only the last character of the item name is parsed. A name ending in 3 loads
                // asset "gun_2".
                int intGun = int.Parse(nameGunInv.Remove(0, nameGunInv.Length - 1), CultureInfo.InvariantCulture);
                GameObject gun = Instantiate(RuntimeResources.assets["drone_gun"].LoadAsset<GameObject>("gun_" + (intGun - 1)), transform.Find("BodyObj").transform);
                gun.GetComponent<DroneGun>().Set(lvlGun,this);
            }
        }
        // The engine loop plays only in Game and TestBase modes.
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            sound.Play();
        }
        // The texture is picked by lowercase type name and the saved index. A bomb drone with
        // index 2 loads "drone_bomb_2".
        int numTexture = PlayerSave.GetInt("Drone_texture_" + key, false);
        matDefault.SetTexture("_MainTex", RuntimeResources.assets["drones_texture"].LoadAsset<Texture>("drone_" + _type.ToString().ToLower() + "_" + numTexture.ToString()));
        // Update also sets agent.enabled from automatic every frame, including during this wait.
        yield return new WaitForSeconds(1);
        agent.enabled = true;
    }
    /// <summary>
    /// AI steering, which runs only while automatic is set. Scan and loot ability updates run in
    /// either mode.
    /// </summary>
    public void _Update()
    {
        distance = Vector3.Distance(transform.position, target.position);
        if (automatic)
        {
            if (!automaticFire)
            {
                fireGun = false;
            }
            else
            {
                AutoFire();
            }
            // Aims at the XZ midpoint between drone and player. Drone (0,y,0) and player (10,0,4)
            // give (5,y,2), and repeated calls keep halving the gap.
            if (distance > maxR)
            {
                // Destinations are set only while the agent sits on a NavMesh.
                if (agent.navMeshOwner != null)
                {
                    agent.SetDestination(FindPoint(transform.position, target.position));
                }
            }
            else if (distance <= minR)
            {
                if (agent.navMeshOwner != null)
                {
                    // Uses the midpoint between a point 3 units behind the drone and the player.
                    // Drone at the origin facing +Z with the player at (0,0,2) gives (0,y,-0.5),
                    // which pulls the drone back.
                    agent.SetDestination(FindPoint(transform.position + -transform.forward * 3, target.position));
                }
            }
        }
        // Scanning runs only while its projector is active; looting runs only while loot is set.
        if(_type == Type.scan && projectorScan.gameObject.activeSelf)
        {
            droneAbility.MyUpdate();
        }
        if(_type == Type.loot && loot)
        {
            droneAbility.LootUpdate();
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Relays the fire flag from AutoFire or _Update to the gun every frame.
        if(droneGun!=null)
            droneGun.fireGun = fireGun;
        if (startY != transform.position.y)
        {
            transform.position = new Vector3(transform.position.x, startY, transform.position.z);
        }

        agent.enabled = automatic;

        // For non-gun types, time drains while objAbility is active and refills while it is
        // inactive. Below zero, SetObjAbility turns it off, so maxAbility 7 allows 7 seconds of
        // use.
        if (_type != Type.gun && objAbility != null)
        {
            if (objAbility.activeSelf)
            {
                abilityTime -= Time.deltaTime;
                LevelUI.instance.droneAbility.fillAmount = abilityTime / maxAbility;
            }
            else if (abilityTime <= maxAbility)
            {
                abilityTime += Time.deltaTime;
                LevelUI.instance.droneAbility.fillAmount = abilityTime / maxAbility;
            }
            if (abilityTime < 0)
            {
                if (objAbility.activeSelf == true)
                {
                    SetObjAbility();
                }
            }
        }

        // Manual mode: the joystick steers only while the camera follows this drone.
        if (!automatic)
        {
            if (Joystik.InputJoystik(false) != Vector3.zero && FallowCamera.instance.target == transform)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Joystik.InputJoystik(false)), Time.deltaTime * speedRotation);
                // Tiny stick deflections rotate the drone but do not move it or start the thrust
                // particles.
                if (Joystik.InputJoystik(false).magnitude > 0.01f)
                {
                    characterController.Move(Joystik.InputJoystik(false) * Time.deltaTime * speed);
                    if (moveEffect[0].isStopped)
                    {
                        EffectMove(true);
                    }
                }
                else
                {
                    if (moveEffect[0].isPlaying == true)
                    {
                        EffectMove(false);
                    }
                }
            }
            else
            {
                if (moveEffect[0].isPlaying == true)
                {
                    EffectMove(false);
                }
            }
            if (FallowCamera.instance.target == transform)
            {
                speedPos = Joystik.Speed(false,1);
            }
            else
            {
                speedPos = 0;
            }

        }
        else
        {
            float spd = 0;
            // Agent speed clamped to 1, so speedPos here stays within 0..1.
            spd = agent.desiredVelocity.magnitude;
            if (spd > 1)
            {
                spd = 1;
            }
            EffectMove(spd > 0 ? true : false);
            speedPos = spd;
            if (!automaticFire)
            {
                // Lerp toward the look direction, then keep only yaw so the drone stays level.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), Time.deltaTime * speedRotation);
                transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
            }
            else
            {
                // During auto-fire the drone faces the last visible target from AutoFire;
                // otherwise it faces the player.
                if (fireGun)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(fireGunPos - transform.position), Time.deltaTime * speedRotation);
                    transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
                }
                else
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), Time.deltaTime * speedRotation);
                    transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
                }
            }
        }
        if (droneGun != null)
        {
            // Moving clears the fire effect at once; standing still clears it after 0.3 seconds.
            if (speedPos > 0.01f)
            {
                droneGun.fireEffect = false;
            }
            else if (droneGun.fireEffect == true)
            {
                StartCoroutine(EndEffect(0.3f));
            }
        }
        else
        {
            
        }


        
        // Pitch rises with movement; speedPos 1 gives pitch 1.25.
        sound.pitch = speedPos / 4 + 1;

        // This test reads the saved cell, not the energy field. Energy reaching zero ends the
        // drone only after a write-back stores (int)energy as 0 and modulEnergy is spent.
        if (InventaryControll.GetCellValue("InventaryPlayer_", 4) + modulEnergy > 0)
        {
            // modulEnergy acts as a reserve of seconds. While it is positive, energy is not
            // drained.
            if (modulEnergy <= 0)
            {
                // Drain is 0.5 per second plus percnetEnergy/100 per second. Item34 at level 2
                // drains 0.7 per second.
                if (percnetEnergy != 0 && !modulInvisible)
                {
                    energy -= (Time.deltaTime * percnetEnergy / 100) + Time.deltaTime / 2;
                }
                else if (percnetEnergy != 0 && invisible)
                {
                    energy -= (Time.deltaTime * percnetEnergy / 100) + Time.deltaTime / 2;
                    matInvisible.mainTextureOffset = new Vector2(Time.deltaTime * speedTexture + matInvisible.mainTextureOffset.x, Time.deltaTime * speedTexture + matInvisible.mainTextureOffset.y);
                }
                else
                {
                    energy -= Time.deltaTime / 2;
                }
                LevelUI.instance.droneEnergyImg.fillAmount = energy / maxEnergy;
                timeRecordEnergy += Time.deltaTime;
                // Every 30 seconds, energy is saved as a truncated int.
                if (timeRecordEnergy > 30)
                {
                     InventaryControll.SetCell("InventaryPlayer_", 4, (int)energy,true);
                    timeRecordEnergy = 0;
                }

            }
            else
            {
                modulEnergy -= Time.deltaTime;
            }
        }
        else
        {
            EndEnergy();
        }
    }
    IEnumerator EndEffect(float _t)
    {
        yield return new WaitForSeconds(_t);
        droneGun.fireEffect = false;
    }
    /// <summary>
    /// Gun drones only. Colliders within radius 8 are checked for line of sight through
    /// maskObstacle. Each collider overwrites fireGun, so the last one in the array decides.
    /// </summary>
    void AutoFire()
    {
        if (_type != Type.gun)
        {
            return;
        }
        Collider[] cols = Physics.OverlapSphere(transform.position, 8, maskTarget);
        if (cols.Length == 0)
        {
            fireGun = false;
        }
        for (int i = 0; i < cols.Length; i++)
        {
           
            Vector3 direction = cols[i].transform.position - transform.position;
            float distance = Vector3.Distance(cols[i].transform.position, transform.position);
            if (!Physics.Raycast(transform.position, direction, distance, maskObstacle))
            {
                fireGun = true;
                fireGunPos = cols[i].transform.position;
            }
            else
            {
                fireGun = false;
            }
        }
    }

    /// <summary>
    /// Returns the XZ midpoint, keeping posA's height, and also stores it in pos.
    /// </summary>
    Vector3 FindPoint(Vector3 posA, Vector3 posB)
    {
        pos = new Vector3((posA.x + posB.x) / 2, posA.y, (posA.z + posB.z) / 2);
        return new Vector3((posA.x + posB.x) / 2, posA.y, (posA.z + posB.z) / 2);
    }
    /// <summary>
    /// Toggles the ability object. Scan and loot switch off directly, and loot re-arms onceMessage.
    /// Other types close through AnimationMenu.CloseReverse.
    /// </summary>
    public void SetObjAbility()
    {
        if (objAbility.activeSelf == false)
        {
            objAbility.SetActive(true);
            LevelUI.instance.SetAbilityCheck(0, true);
        }
        else
        {

                if (_type == Type.scan || _type == Type.loot)
            {
                objAbility.SetActive(false);
                if (_type == Type.loot)
                {
                    onceMessage = true;
                }
            }
            else
            {
                objAbility.GetComponent<AnimationMenu>().CloseReverse(true);
            }
            LevelUI.instance.SetAbilityCheck(0, false);
        }
    } 

    /// <summary>
    /// Releases the next parented bomb: it detaches, falls under physics and arms with the saved
    /// per-drone timer. Once all bombs are used, calls do nothing.
    /// </summary>
    public void FireBomb()
    {
        if (currentBomb >= bombs.Length)
            return;
        bombs[currentBomb].transform.parent = null;
        bombs[currentBomb].GetComponent<Rigidbody>().isKinematic = false;
        bombs[currentBomb].GetComponent<BombDrone>().maxTimer = PlayerSave.GetFloat("BombDroneCustom" + InventaryControll.GetCellParam("InventaryPlayer_", 4)[4], false);
        bombs[currentBomb].GetComponent<BombDrone>().enabled = true;
        currentBomb++;
        // The int count is divided by a float, so with 3 bombs the first drop shows 2 divided by
        // the saved value.
        LevelUI.instance.droneAbility.fillAmount = (bombs.Length - currentBomb) / PlayerSave.GetFloat("BombDroneCustom" + InventaryControll.GetCellParam("InventaryPlayer_", 4)[4], false);
    }

    /// <summary>
    /// The player's toggle flips both flags and swaps the material and the gun's look.
    /// </summary>
    public void SetInvisible()
    {
        inv = !inv;
        invisible = !invisible;

        LevelUI.instance.SetAbilityCheck(1, inv);
        meshRenderer.material = invisible ? matInvisible : matDefault;
        if (droneGun != null)
        {
            droneGun.SetInvisible(invisible);
        }
    }
    /// <summary>
    /// Flips only invisible and leaves inv, so the UI check keeps showing the player's own toggle.
    /// </summary>
    public void SetInvisiblePillar()
    {
        invisible = !invisible;
        LevelUI.instance.SetAbilityCheck(1, inv);
        meshRenderer.material = invisible ? matInvisible : matDefault;
        if (droneGun != null)
        {
            droneGun.SetInvisible(invisible);
        }
    }

    /// <summary>
    /// Death needs life strictly below zero. 100 damage on 100 life leaves 0 and the drone
    /// survives.
    /// </summary>
    public void Life(float power)
    {
        life -= power;
        if (LevelUI.instance != null)
        {
            LevelUI.instance.droneLifeImg.fillAmount = life /maxLife;
        }
        if(life < 0)
        {
            Dead();
        }
    }

    /// <summary>
    /// true enables and false disables the three colliders together.
    /// </summary>
    void Collider(bool _off)
    {
        characterController.enabled = _off;
        GetComponentInChildren<MeshCollider>().enabled = _off;
        GetComponent<BoxCollider>().enabled = _off;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // After Dead makes the body non-kinematic, hitting the floor freezes it and removes the
        // box collider.
        if (collision.collider.gameObject.CompareTag("Floor"))
        {
            rb.isKinematic = true;
            GetComponent<BoxCollider>().enabled = false;
        }
    }


    /// <summary>
    /// Out of energy: stops effects, agent and sound, and closes an active ability. Invisibility is
    /// reverted only if the player turned it on. Disabling also unsubscribes _Update.
    /// </summary>
    public void EndEnergy()
    {
        EffectMove(false);
        agent.enabled = false;
        sound.enabled = false;
        LevelUI.instance.buttonSetDrone.SetActive(false);
        if (droneGun != null)
        {
            droneGun.fireGun = false;
        }
        if(objAbility!=null)
            if (objAbility.activeSelf)
            {
                SetObjAbility();
            }
        if (modulInvisible && inv)
        {
            SetInvisible();
        }
        soundEffect.enabled = false;
        LevelMenu.instance.SetTargetPlayer();
        LevelUI.instance.panelDroneControl.GetComponent<AnimationMenu>().Close();
        enabled = false;
    }

    /// <summary>
    /// Same shutdown as EndEnergy, plus death particles, a physics fall with CharacterController
    /// off, and the life bar's grandparent object hidden.
    /// </summary>
    void Dead()
    {
        if (objAbility != null)
            if (objAbility.activeSelf)
            {
                SetObjAbility();
            }
        if (modulInvisible && inv)
        {
            SetInvisible();
        }
        EffectMove(false);
        agent.enabled = false;
        sound.enabled = false;
        if (droneGun != null)
        {
            droneGun.fireGun = false;
        }
        soundEffect.enabled = false;
        GetComponentInChildren<MeshCollider>().enabled = false;
        particleDead.SetActive(true);
        LevelMenu.instance.SetTargetPlayer();
        characterController.enabled = false;
        rb.isKinematic = false;
        LevelUI.instance.buttonSetDrone.SetActive(false);
        LevelUI.instance.droneLifeImg.transform.parent.transform.parent.gameObject.SetActive(false);
        GetComponentInChildren<Projector>().enabled = false;
        GetComponent<Animator>().enabled = false;
        LevelUI.instance.panelDroneControl.GetComponent<AnimationMenu>().Close();
        enabled = false;
    }

    /// <summary>
    /// Plays or stops every thrust particle system together.
    /// </summary>
    void EffectMove(bool value)
    {
        for (int i = 0; i < moveEffect.Length; i++)
        {
            if (value == true)
            {
                moveEffect[i].Play();
            }
            else
            {
                moveEffect[i].Stop();
            }
        }
    }

    /// <summary>
    /// Item33, Item34 and Item36 add 10% per level of the base life, speed or energy; Item33 and
    /// Item34 also set the drain to 10% per level. Item37 grants invisibility, and only levels 1 to
    /// 3 set its drain.
    /// </summary>
    void Modul(string nameModul, int level)
    {
        if (nameModul == "Item33")
        {
            modulLive = Improvement.GetValue("Drone", "Live", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[0], "step")*(10* level)/100;
            percnetEnergy = 10 * level;
        }
        if (nameModul == "Item34")
        {
            modulSpeed = Improvement.GetValue("Drone", "Speed", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[1], "step")*(10 * level) / 100;
            percnetEnergy = 10 * level;
        }
        if (nameModul == "Item36")
        {
            modulEnergy = Improvement.GetValue("Drone", "Energy", (int)InventaryControll.GetCellParam("InventaryPlayer_", 4)[3], "step")*(10 * level) / 100;
        }
        if (nameModul == "Item37")
        {
            modulInvisible = true;
            if(level == 1)
            {
                percnetEnergy = 1200;
            }
            if (level == 2)
            {
                percnetEnergy = 1000;
            }
            if (level == 3)
            {
                percnetEnergy = 800;
            }
        }
    }

    /// <summary>
    /// Returns the localization key for the ability label. hack gives an empty string, so Start
    /// shows no label.
    /// </summary>
    string NameAbility(Type t)
    {
        string s = string.Empty;
        if(t== Type.guard)
        {
            s = "Game_Shield";
        }
        if (t == Type.electro)
        {
            s = "Game_Electro";
        }
        if (t == Type.scan)
        {
            s = "Game_Scan";
        }
        if (t == Type.loot)
        {
            s = "Game_Loot";
        }
        if (t == Type.bomb)
        {
            s = "Game_Bomb";
        }
        if (t == Type.gun)
        {
            s = "Game_Bomb";
        }
        if (t == Type.hack)
        {
            s = string.Empty;
        }
        return s;
    }
}
