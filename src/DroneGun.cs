/*
 * Drives a drone's weapon in one of four modes and holds the per-level stats it loads. Set must
 * run first in Game or TestBase mode. It builds a pool of 50 bullets for Impulse and Plasma, a
 * two-point line for Laser or ten lightning bolts for Electro, then copies power, inaccuracy and
 * heat limits from DroneGunFeatures. Each frame Update reads fireGun. Projectile types call Fire
 * on a timer and drain currentOverheat, while Laser and Electro accumulate timeFire and damage
 * targets every frame through Hit or HitElectro. Each mode writes its heat state to
 * LevelUI.instance.droneAbility as a fill amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class DroneGun : MonoBehaviour
{
    [SerializeField]
    private Transform[] spawnBullet;
    [SerializeField]
    private GameObject prefabBullet;

    /// <summary>
    /// Damage. Projectile types pass it to each bullet as it is; Laser and Electro multiply it by
    /// Time.deltaTime, so for them it is damage per second of contact.
    /// </summary>
    public float power;

    /// <summary>
    /// Seconds between shots for Impulse and Plasma: Update fires when the speedFire countdown
    /// drops below zero and then resets it to this value, so 0.5 gives about two shots per second.
    /// Set does not overwrite it.
    /// </summary>
    [Range(0.1f, 3)]
    public float speed;
    /// <summary>
    /// Spread passed to each bullet, which adds a random offset of up to this length to its forward
    /// direction.
    /// </summary>
    [Range(0.05f, 0.3f)]
    public float innacuracy;

    /// <summary>
    /// For Impulse and Plasma this is the heat cost of one shot; for Laser and Electro it is how
    /// many seconds timeFire may accumulate before the beam stops.
    /// </summary>
    public float _overheat = 0;
    /// <summary>
    /// Capacity of the projectile heat gauge: the divisor for the UI fill and the ceiling for
    /// recovery.
    /// </summary>
    public float startOverheat = 0;
    /// <summary>
    /// Remaining projectile heat budget; each shot subtracts _overheat, and dropping below zero
    /// sets the overheat lock.
    /// </summary>
    public float currentOverheat;
    /// <summary>
    /// Radius of the Electro sphere search around spawnBullet[0].
    /// </summary>
    public float length;

    /// <summary>
    /// Ring index into listBullet of the next bullet to launch.
    /// </summary>
    private int currentBullet;
    /// <summary>
    /// Trigger state that Update reads every frame; nothing in this class sets it.
    /// </summary>
    [HideInInspector]
    public bool fireGun;
    /// <summary>
    /// Set to true by every Fire call; this class never clears it.
    /// </summary>
    [HideInInspector]
    public bool fireEffect;

    public enum Type
    {
        Impulse,
        Plasma,
        Laser,
        Electro
    };

    /// <summary>
    /// Bullets that Set fills for projectile types; Fire reuses them in turn rather than creating
    /// new ones.
    /// </summary>
    List<EnemyBullet> listBullet = new List<EnemyBullet>();   

    /// <summary>
    /// Countdown to the next projectile shot.
    /// </summary>
    private float speedFire;
    private float fire;

    /// <summary>
    /// Beam renderer for Laser: point 0 is the muzzle and point 1 the raycast hit.
    /// </summary>
    private LineRenderer line;
    /// <summary>
    /// Layers the laser raycast can hit.
    /// </summary>
    [SerializeField]
    private LayerMask layerLaser;

    /// <summary>
    /// Seconds of continuous Laser or Electro fire. It rises while firing, falls while idle or
    /// locked, and is compared against _overheat.
    /// </summary>
    private float timeFire;
    /// <summary>
    /// Lock flag: it blocks Fire for projectile types and forces the cooling branch for Laser and
    /// Electro.
    /// </summary>
    private bool overheat;
    /// <summary>
    /// Set once the laser has hit something, so soundEnd plays a single time when the beam stops.
    /// </summary>
    private bool onceOverheat;
    /// <summary>
    /// Prefab instantiated ten times as children for Electro.
    /// </summary>
    [SerializeField]
    private GameObject bolt;
    /// <summary>
    /// Alternates projectile shots between spawnBullet[0] and spawnBullet[1].
    /// </summary>
    private bool left = true;

    /// <summary>
    /// Layers Electro searches for targets.
    /// </summary>
    [SerializeField]
    private LayerMask targetMask;
    /// <summary>
    /// Layers that block an Electro bolt's line of sight.
    /// </summary>
    [SerializeField]
    private LayerMask obstacleMask;
    /// <summary>
    /// Full width in degrees of the Electro cone; a target counts if it lies within angle / 2 of
    /// transform.forward.
    /// </summary>
    [SerializeField]
    private float angle;

    private Vector3 posS;
    /// <summary>
    /// Ten Electro bolts; bolt i is tied to the i-th collider found each frame.
    /// </summary>
    List<LightningBoltScript> bolts = new List<LightningBoltScript>();

    /// <summary>
    /// Shot sources cycled by SoundFirePlay; Laser and Electro use only sound[0] as their loop.
    /// </summary>
    [SerializeField]
    private AudioSource[] sound;
    /// <summary>
    /// Played once when the laser beam stops after hitting; may be left unassigned.
    /// </summary>
    [SerializeField]
    private AudioSource soundEnd;
    private int currentSound;

    private float speedTexture = 0.5f;
    /// <summary>
    /// Stun duration passed to Electro on targets; it stays 10 unless Set loads TimeElectro.
    /// </summary>
    private float timerEffectElectro = 10;

    [SerializeField]
    MeshRenderer meshRenderer;
    [SerializeField]
    Material matInvisible, matDefault;

    /// <summary>
    /// Muzzle effects: for projectiles, index 0 and 1 flash at the matching barrel; for Laser,
    /// index 0 stays on while the beam hits.
    /// </summary>
    [SerializeField]
    private GameObject[] effectFire;

    /// <summary>
    /// Chooses which branch Set, Fire and Update run.
    /// </summary>
    [SerializeField]
    private Type _type;

    /// <summary>
    /// Must run before firing. In Game and TestBase modes it builds this type's resources and loads
    /// stats for a 1-based level, so level 1 reads list index 0 and level 0 would throw. It
    /// registers itself on the DroneController two parents up, not on the controller argument.
    /// </summary>
    public void Set(int level, DroneController controller)
    {
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            timerEffectElectro = Improvement.GetData("TimeElectro");

            transform.parent.transform.parent.GetComponent<DroneController>().droneGun = this;
            if (_type == Type.Impulse || _type == Type.Plasma)
            {
                //Создаем пулю
                for (int i = 0; i < 50; i++)
                {
                    // Pooled bullets start inactive; Fire activates them one at a time.
                    GameObject o = Instantiate(prefabBullet);
                    o.SetActive(false);
                    listBullet.Add(o.GetComponent<EnemyBullet>());
                }
            }
            if(_type == Type.Laser)
            {
                line = GetComponent<LineRenderer>();

                // Two points: the muzzle and the hit point, both set each frame in Update.
                line.positionCount = 2;
            }
            if(_type == Type.Electro)
            {
                // Ten bolts match the cap Update puts on Electro targets; any colliders found
                // beyond ten are ignored.
                for (int i = 0; i < 10; i++)
                {

                    GameObject _d = Instantiate(bolt, transform);
                    bolts.Add(_d.GetComponent<LightningBoltScript>());
                    bolts[i].gameObject.SetActive(false);
                }
            }
            // Only power, inaccuracy and the two heat values are copied; the level's speed is not,
            // so the fire rate stays as set on this component.
            power = UIMenu.droneGunFeatures._Features(_type)[level - 1].power;
            innacuracy = UIMenu.droneGunFeatures._Features(_type)[level - 1].innacuracy;
            // currentOverheat starts at the per-shot cost, not at startOverheat. Without recovery,
            // the first shot leaves x − x = 0, which is not below zero, and the second goes
            // negative and locks the gun.
            currentOverheat = _overheat = UIMenu.droneGunFeatures._Features(_type)[level-1].overheat;
            startOverheat = UIMenu.droneGunFeatures._Features(_type)[level - 1].maxOverheat;
        }
        
        if(ControlGame._typeGame == ControlGame.TypeGame.TestShip)
        {//Если тестовая сцена, идет блокировка
            // Disabling the component stops Update; the effects below are still hidden.
            prefabBullet.SetActive(false);
            enabled = false;
        }
       // Every muzzle effect starts hidden in all modes.
       for(int i=0; i<effectFire.Length; i++)
        {
            effectFire[i].SetActive(false);
        }
    }

    /// <summary>
    /// Fires one projectile for Impulse and Plasma. For every type it also plays a shot sound and
    /// sets fireEffect. Nothing happens unless DroneController's _type is gun, or while overheated.
    /// </summary>
    public void Fire()
    {
        if(DroneController.instance._type != DroneController.Type.gun)
        {
            return;
        }
        if (overheat == true)
        {
            return;
        }

        SoundFirePlay();
        if (_type==Type.Impulse || _type == Type.Plasma)
        {
            // Activated before StartBullet so its timeout coroutine can start; a bullet still in
            // flight is simply restarted when the ring wraps.
            listBullet[currentBullet].gameObject.SetActive(true);
            if (left)
            {
                // Only four arguments are passed, so distance falloff and plasma splash stay off
                // and the bullet keeps its serialized radius, for Plasma too.
                listBullet[currentBullet].StartBullet(spawnBullet[0], power, innacuracy, EnemyBullet.Target.Enemy);
                StartCoroutine(_FireEffect(0));
            }
            else
            {
                listBullet[currentBullet].StartBullet(spawnBullet[1], power, innacuracy, EnemyBullet.Target.Enemy);
                StartCoroutine(_FireEffect(1));
            }
            currentBullet++;

            // Wraps after the last pooled bullet, so with 50 bullets shot 51 reuses bullet 0.
            if (currentBullet > listBullet.Count - 1)
            {
                currentBullet = 0;
            }
            // Example: with startOverheat 10, _overheat 1 and currentOverheat 5, the shot leaves 4
            // and a fill of 0.4.
            currentOverheat -= _overheat;
            LevelUI.instance.droneAbility.fillAmount = currentOverheat / startOverheat;
            left = left ? false : true;
        }

        fireEffect = true;
    }
    /// <summary>
    /// Plays the sources round-robin so quick shots overlap instead of cutting each other off; with
    /// three sources the order is 0, 1, 2, 0.
    /// </summary>
    private void SoundFirePlay()
    {
        sound[currentSound].Play();

        currentSound++;
        if(currentSound > sound.Length - 1)
        {
            currentSound = 0;
        }
    }

    /// <summary>
    /// Per-frame weapon logic, skipped in TestShip and ChangeBase modes; each type reads fireGun
    /// and manages its own heat.
    /// </summary>
    void Update()
    {
        if(ControlGame._typeGame == ControlGame.TypeGame.TestShip || ControlGame._typeGame == ControlGame.TypeGame.ChangeBase)
        {
            return;
        }
        if (_type == Type.Impulse || _type == Type.Plasma)
        {
            if (fireGun == true)
            {
                // speedFire starts at zero, so the first frame of firing shoots at once.
                speedFire -= Time.deltaTime;
                fire -= Time.deltaTime;

                if (speedFire < 0)
                {
                    Fire();

                    speedFire = speed;
                }
                // The lock is set only while firing and cleared only in the branch below, so
                // holding the trigger keeps the gun locked.
                if (currentOverheat < 0)
                {
                    overheat = true;
                }
            }
            else
            {
                //Восстановление
                if (currentOverheat < startOverheat)
                {
                    // Recovers one unit per second and may pass startOverheat by one frame's
                    // delta.
                    currentOverheat += Time.deltaTime;
                }
                if (currentOverheat > 0)
                {
                    // The lock lifts as soon as the budget climbs back above zero.
                    overheat = false;
                }
                LevelUI.instance.droneAbility.fillAmount = currentOverheat / startOverheat;
            }
        }
        if (_type == Type.Laser)
        {

            if (fireGun == true)
            {
                // Firing continues only while under the time limit and unlocked; otherwise the
                // cooling branch runs even with the trigger held.
                if (timeFire < _overheat && overheat == false)
                {
                    if (overheat == false)
                    {
                        line.enabled = true;
                        RaycastHit hit;
                        // A 200-unit ray along the muzzle on layerLaser; on a miss timeFire still
                        // rises but no damage is dealt.
                        if (Physics.Raycast(spawnBullet[0].position, spawnBullet[0].forward, out hit, 200, layerLaser))
                        {
                            prefabBullet.SetActive(true);
                            effectFire[0].SetActive(true);
                            Debug.DrawLine(spawnBullet[0].position, hit.point, Color.white);

                            line.SetPosition(0, spawnBullet[0].position);
                            line.SetPosition(1, hit.point);

                            prefabBullet.transform.position = hit.point;

                            // Called every frame the beam hits, so total damage is power times
                            // seconds of contact.
                            Hit(hit.collider.gameObject, hit.point);

                            if (!sound[0].isPlaying)
                                sound[0].Play();
                            onceOverheat = true;
                        }
                        timeFire += Time.deltaTime;
                    }

                }
                else
                {
                    line.enabled = false;
                    sound[0].Stop();
                    prefabBullet.SetActive(false);
                    effectFire[0].SetActive(false);

                    // Called every frame while the laser is blocked.
                    CanvasFallow.instance.CreateOverhat(transform);
                    if (onceOverheat == true)
                    {
                        if (soundEnd != null)
                        {
                            if (!soundEnd.isPlaying)
                                soundEnd.Play();
                        }
                        onceOverheat = false;
                    }
                    if (timeFire >= 0)
                    {
                        // timeFire may dip up to one frame's delta below zero before the
                        // decrements stop.
                        timeFire -= Time.deltaTime;
                    }

                    // Example with _overheat 5: reaching 5 s of fire locks the laser (5 > 4).
                    // Cooling at one unit per second unlocks it at 4 after about a second, and
                    // holding the trigger then allows roughly one more second before the next
                    // lock.
                    overheat = timeFire > (_overheat - 1) ? true : false;
                }

            }
            else
            {
                line.enabled = false;
                sound[0].Stop();
                if (onceOverheat == true)
                {
                    if (soundEnd != null)
                    {
                        if (!soundEnd.isPlaying)
                            soundEnd.Play();
                    }
                    onceOverheat = false;
                }
                prefabBullet.SetActive(false);
                effectFire[0].SetActive(false);
                if (timeFire >= 0)
                {
                    timeFire -= Time.deltaTime;
                }


                // Idle cooling uses the same rule, so after a lock timeFire must still fall to
                // _overheat − 1 before firing resumes.
                overheat = timeFire > (_overheat - 1) ? true : false;
            }

            // Fill is full at timeFire 0 and empty at _overheat; with _overheat 5 and timeFire 2
            // it is 0.6.
            LevelUI.instance.droneAbility.fillAmount = (_overheat - timeFire) / _overheat;
        }

        if (_type == Type.Electro)
        {
            if (fireGun == true)
            {
                if (timeFire < _overheat && overheat == false)
                {
                    if (overheat == false)
                    {
                        sound[0].enabled = true;

                        prefabBullet.SetActive(true);

                        // Targets are found around the muzzle, but the cone and obstacle tests
                        // below measure from transform.position.
                        Collider[] rangeChecks = Physics.OverlapSphere(spawnBullet[0].position, length, targetMask);
                        for (int i = 0; i < rangeChecks.Length; i++)
                        {
                            // Only the first ten colliders get a bolt, and the bolt index equals
                            // the collider index.
                            if (i < 10)
                            {
                                RaycastHit hit;
                                Vector3 directionToTarget = transform.forward;
                                Vector3 directionToObstacle = rangeChecks[i].transform.position - transform.position;
                                float distToTarget = Vector3.Distance(spawnBullet[0].position, rangeChecks[i].transform.position);
                                // Cone test: with angle 60, a target up to 30 degrees off
                                // transform.forward passes.
                                if (Vector3.Angle(directionToTarget, directionToObstacle) < angle / 2)
                                {
                                    // The obstacle ray's length is the distance from the muzzle,
                                    // while the ray starts at transform.position.
                                    if (!Physics.Raycast(transform.position, directionToObstacle, distToTarget, obstacleMask))
                                    {
                                        // The bolt's end point is picked by GameObject name;
                                        // anything else is aimed one unit above its pivot.
                                        if(rangeChecks[i].name == "Camera")
                                        {
                                            bolts[i].EndPosition = rangeChecks[i].GetComponent<CameraEnemy>().lightAnchored.position;
                                        }
                                        else if(rangeChecks[i].name == "Laser")
                                        {
                                            bolts[i].EndPosition = rangeChecks[i].GetComponent<Laser>().electroSpawn.position;
                                        }
                                        else if(rangeChecks[i].name == "Velcro")
                                        {
                                            bolts[i].EndPosition = rangeChecks[i].GetComponent<Velcro>().transform.position;
                                        }
                                        else
                                        {
                                            bolts[i].EndPosition = rangeChecks[i].transform.position + Vector3.up * 1;
                                        }
                                        
                                      
                                       
                                        Debug.DrawLine(spawnBullet[0].position, bolts[i].EndPosition, Color.blue);

                                        // Shows this bolt. ObjGun_4 also sets sound[0] and
                                        // prefabBullet, so a later call for a blocked target
                                        // switches them off again.
                                        ObjGun_4(true, i);

                                        // Damage and stun apply every frame the target stays in
                                        // the cone and in view.
                                        HitElectro(rangeChecks[i].gameObject, rangeChecks[i].transform.position);
                                    }
                                    else
                                    {
                                        ObjGun_4(false, i);
                                    }

                                }
                                else
                                {
                                    bolts[i].gameObject.SetActive(false);
                                }
                            }
                        }
                        // Hides bolts beyond the found colliders: with three hits bolts 3 to 9 are
                        // hidden; with twelve, none are.
                        for (int i = rangeChecks.Length; i < bolts.Count; i++)
                        {
                            bolts[i].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Not reached while locked, since the cooling branch below takes over
                        // then and hides every bolt.
                        ObjGun_4(false);
                    }

                    timeFire += Time.deltaTime;
                }
                else
                {
                    // Locked or over the limit: every bolt is off, the overheat indicator is shown
                    // and heat cools by the same rule as Laser.
                    ObjGun_4(false);
                    CanvasFallow.instance.CreateOverhat(transform);

                    if (timeFire >= 0)
                    {
                        timeFire -= Time.deltaTime;
                    }

                    overheat = timeFire > (_overheat - 1) ? true : false;
                }

            }
            else
            {
                ObjGun_4(false);
                if (timeFire >= 0)
                {
                    timeFire -= Time.deltaTime;
                }

                overheat = timeFire > (_overheat - 1) ? true : false;
            }

            LevelUI.instance.droneAbility.fillAmount = (_overheat - timeFire) / _overheat;
        }
    }

    /// <summary>
    /// Flashes effectFire[value] for 0.03 s; rotation adds a random yaw, which Fire does not
    /// request.
    /// </summary>
    IEnumerator _FireEffect(int value, bool rotation = false)
    {
        if (rotation)
        {
            effectFire[value].transform.localRotation = Quaternion.Euler(new Vector3(effectFire[value].transform.localEulerAngles.x,
            UnityEngine.Random.Range(0, 360), effectFire[value].transform.localEulerAngles.z));
        }
        effectFire[value].SetActive(true);
        yield return new WaitForSeconds(0.03f);
        effectFire[value].SetActive(false);
    }

    /// <summary>
    /// Swaps the mesh material between the two assigned ones.
    /// </summary>
    public void SetInvisible(bool invisible)
    {
        meshRenderer.material = invisible ? matInvisible : matDefault;
    }

    /// <summary>
    /// Shows or hides bolt x, or every bolt when x is −1; either way sound[0] and prefabBullet
    /// follow _open.
    /// </summary>
    void ObjGun_4(bool _open, int x = -1)
    {
        if (x == -1)
        {
            for (int i = 0; i < bolts.Count; i++)
            {
                bolts[i].gameObject.SetActive(_open);
            }
        }
        else
        {
            bolts[x].gameObject.SetActive(_open);
        }

        sound[0].enabled = _open;
        prefabBullet.SetActive(_open);
    }
    
    /// <summary>
    /// Applies one frame of laser damage (power × deltaTime) by category. The checks are
    /// independent, so an object that matches several gets each effect. Turret is looked up on the
    /// hit object itself, the others on its root, and a barrel explodes on contact.
    /// </summary>
    void Hit(GameObject obj, Vector3 pos)
    {
        if (obj.transform.root.gameObject.GetComponent<EnemyController>() != null)
        {
            obj.transform.root.gameObject.GetComponent<EnemyController>().Life(power * Time.deltaTime, pos);
        }

        if(obj.CompareTag("Generator"))
        {
            obj.transform.root.gameObject.GetComponent<Generator>().MinusLife(power * Time.deltaTime);
        }
        if (obj.CompareTag("Barrel"))
        {
            obj.transform.root.gameObject.GetComponent<Barrel>().Explosion();
        }

        if (obj.CompareTag("Turret"))
        {
            obj.GetComponent<Turret>().MinusLife(power * Time.deltaTime);
        }

    }

    /// <summary>
    /// Uses the same damage rules as Hit, plus a stun of timerEffectElectro seconds for the camera,
    /// turret, laser, velcro and pillar tags through their root. A Turret is damaged through its
    /// own component and stunned through its root's.
    /// </summary>
    void HitElectro(GameObject obj, Vector3 pos)
    {
        if (obj.transform.root.gameObject.GetComponent<EnemyController>() != null)
        {
            obj.transform.root.gameObject.GetComponent<EnemyController>().Life(power * Time.deltaTime, pos);
        }

        if (obj.CompareTag("Generator"))
        {
            obj.transform.root.gameObject.GetComponent<Generator>().MinusLife(power * Time.deltaTime);
        }
        if (obj.CompareTag("Barrel"))
        {
            obj.transform.root.gameObject.GetComponent<Barrel>().Explosion();
        }

        if (obj.CompareTag("Turret"))
        {
            obj.GetComponent<Turret>().MinusLife(power * Time.deltaTime);
        }

        if (obj.CompareTag("CameraEnemy"))
        {
            obj.transform.root.gameObject.GetComponent<CameraEnemy>().Electro(timerEffectElectro);
        }

        if (obj.CompareTag("Turret"))
        {
            obj.transform.root.gameObject.GetComponent<Turret>().Electro(timerEffectElectro);
        }

        if (obj.CompareTag("Laser"))
        {
            obj.transform.root.gameObject.GetComponent<Laser>().Electro(timerEffectElectro);
        }
        if (obj.CompareTag("Velcro"))
        {
            obj.transform.root.gameObject.GetComponent<Velcro>().Electro(timerEffectElectro);
        }

        if (obj.CompareTag("Pillar"))
        {
            obj.transform.root.gameObject.GetComponent<Pillar>().Electro(timerEffectElectro);
        }
    }

    /// <summary>
    /// Returns the transform nearest to this object among the given colliders, or null for an empty
    /// array; on equal distances the earlier one wins.
    /// </summary>
    Transform GetClosest(Collider[] joing)
    {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        float dist = 0;
        Vector3 cu = transform.position;

        
        for (int i = 0; i < joing.Length; i++)
        {
            if (joing[i] != null)
            {
                dist = Vector3.Distance(joing[i].transform.position, cu);
            }
            if (dist < minDist)
            {
                tMin = joing[i].transform;
                minDist = dist;
            }
        }
        return tMin;
    }

    /// <summary>
    /// Turns a yaw in degrees into a flat unit vector, with 0 on +Z and 90 on +X. A local angle is
    /// offset by spawnBullet[0]'s world yaw: 30 local with a yaw of 60 gives 90, so (1, 0, 0).
    /// </summary>
    public Vector3 DirFromAngle(float angleInDegrees, bool angleIsGlobal)
    {
        if (!angleIsGlobal)
        {
            angleInDegrees += spawnBullet[0].eulerAngles.y;
        }
        return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad), 0, Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
    }
}


/// <summary>
/// Asset holding per-level weapon stats, one list per gun type, indexed by level − 1 in
/// DroneGun.Set.
/// </summary>
[Serializable]
public class DroneGunFeatures : ScriptableObject
{
    [Serializable]
    public class Features
    {
        /// <summary>
        /// Per-shot heat cost for projectiles; seconds of continuous fire for Laser and Electro.
        /// </summary>
        public float overheat;
        /// <summary>
        /// Projectile heat capacity, copied into startOverheat.
        /// </summary>
        public float maxOverheat;
        public float power = 2;
        public float speed = 0.5f;
        public float innacuracy = 0.115f;
    }

    [SerializeField]
    public List<Features> impulse = new List<Features>();
    [SerializeField]
    public List<Features> plasma = new List<Features>();
    [SerializeField]
    public List<Features> laser = new List<Features>();
    [SerializeField]
    public List<Features> electro = new List<Features>();

    /// <summary>
    /// Returns the stored list itself, not a copy, so changing it changes the asset's data; the
    /// empty list built first is returned only for a value outside the four types.
    /// </summary>
    public List<Features> _Features(DroneGun.Type _type)
    {
        List<Features> t = new List<Features>();

        if (_type == DroneGun.Type.Impulse)
        {
            t = impulse;
        }
        if (_type == DroneGun.Type.Plasma)
        {
            t = plasma;
        }
        if (_type == DroneGun.Type.Laser)
        {
            t = laser;
        }
        if (_type == DroneGun.Type.Electro)
        {
            t = electro;
        }

        return t;
    }
}
