/*
 * Runs the player's weapon. While aiming, it traces a line to its target and fires automatically
 * at registered gun targets on a cadence, drawing bullets from a pool of 50. Set must run first:
 * it links the animator, builds the pool and loads power, inaccuracy, magazine size and reload
 * time for the gun's level from UIMenu.gunFeatures. Each shot counts toward the magazine. Emptying
 * the magazine, or stopping aim after spending more than half of it, starts a timed reload shown
 * through LevelUI.ReloadGun. Active moves the gun between its rest and fire mounts and turns
 * aiming on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerGun : MonoBehaviour
{
    public Transform leftIK;
    [SerializeField] private Vector3 rightIkRotate;
    [SerializeField] private Transform[] spawn;
    [SerializeField] private Transform targetLine;
    [SerializeField] private GameObject prefabBullet;

    private PlayerAnimator _animator;
    private Transform defaultPosition;
    private Transform firePosition;

    [SerializeField] private LayerMask layer;
    private LineRenderer line;

    [SerializeField] private ParticleSystem[] _particle;

    [SerializeField] private AudioSource[] fireSound;
    [SerializeField] private GameObject fireEffect;
    private int currentSound;

    [SerializeField]private Type _type;
    /// <summary>
    /// Index of the next pooled bullet; it wraps to zero after the last one.
    /// </summary>
    private int currentBullet;

    [SerializeField] private float power;
    [SerializeField] private float speed;
    /// <summary>
    /// Countdown to the next shot while on a target; zero or less means fire now.
    /// </summary>
    private float speedFire;
    [SerializeField] float innacuracy;

    /// <summary>
    /// sizeSound is the noise radius passed to the player while aiming. Each shot sets it to 8, and
    /// it decays by 10 per second.
    /// </summary>
    float _overheat, startOverheat, sizeSound, offsetTime;

    [SerializeField]private int reload;
    /// <summary>
    /// Rounds fired since the last reload; drawReload holds the rounds left for the UI.
    /// </summary>
    private int currentReload;
    private int drawReload;
    
    private bool reloading;
    private float timerReload;
    [SerializeField]private float startReload;

    /// <summary>
    /// Set by each shot and cleared when an early reload starts, so one pause in aiming triggers at
    /// most one reload.
    /// </summary>
    bool reloadOff;

    private List<EnemyBullet> listBullet = new List<EnemyBullet>();

    public enum Type
    {
        Riffle, Shotgun, Impulse, Plasma, Other
    }

    /// <summary>
    /// Maps the item ids Item40 to Item43 to gun indexes 0 to 3; any other value maps to 0.
    /// </summary>
    public static int ConvertItemToGun(string value)
    {
        int index = 0;
        if(value == "Item40")
        {
            index = 0;
        }
        if (value == "Item41")
        {
            index = 1;
        }
        if (value == "Item42")
        {
            index = 2;
        }
        if (value == "Item43")
        {
            index = 3;
        }
        return index;
    }

    public void Set(Transform defaultPosition, Transform firePosition, int level)
    {
        this.defaultPosition = defaultPosition;
        this.firePosition = firePosition;
        _animator = transform.root.GetComponent<PlayerAnimator>();
        _animator.aimLeft = leftIK;
        _animator.aimRight.localRotation = Quaternion.Euler(rightIkRotate);
        line = GetComponent<LineRenderer>();
        fireEffect.SetActive(false);
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            // Only Game and TestBase build the pool and load stats; other modes keep the
            // serialized values.
            for (int i = 0; i < 50; i++)
            {
                GameObject _bullet = Instantiate(prefabBullet);
                _bullet.SetActive(false);
                listBullet.Add(_bullet.GetComponent<EnemyBullet>());
            }
            speedFire = 0;

            // level starts at 1 while the feature lists start at 0, so level 1 reads entry 0.
            power = UIMenu.gunFeatures.Power(_type, level - 1);
            innacuracy = UIMenu.gunFeatures._Features(_type)[level - 1].innacuracy;
            reload = UIMenu.gunFeatures._Features(_type)[level - 1].reload;
            startReload = UIMenu.gunFeatures._Features(_type)[level - 1].timerReload;

            drawReload = reload;
            LevelUI.instance.ReloadGun(1, false);
        }
    }

    void Update()
    {
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            if (line != null)
            {
                if (line.enabled == true)
                {
                    line.SetPosition(0, spawn[1].position);
                    RaycastHit _ray;
                    // The linecast starts at spawn[0], while the line is drawn from spawn[1].
                    if (Physics.Linecast(spawn[0].position, targetLine.position, out _ray, layer))
                    {
                        line.SetPosition(1, _ray.point);
                        Hit(_ray.transform.root.gameObject);
                    }
                    else
                    {
                        line.SetPosition(1, targetLine.position);
                        // Off target the cadence resets, so the first frame back on a target fires
                        // at once.
                        speedFire = 0;
                    }
                    PlayerController.instance.SizeSphereSound(sizeSound);
                }
                else
                {
                    // Stopping aim reloads early once more than half the magazine is spent. With
                    // reload 10 the bound is 5, so 6 shots used triggers it.
                    if(currentReload > (reload / 100f * 50f) && reloadOff == true)
                    {
                        reloading = true;
                        timerReload = startReload;
                        reloadOff = false;
                    }
                }
            }
            if(sizeSound > 0)
            {
                sizeSound -= Time.deltaTime * 10;
            }

            if (timerReload > 0)
            {
                timerReload -= Time.deltaTime;
                // The bar shows the share of reload time left; 0.5 s of a 2 s reload gives 0.25.
                LevelUI.instance.ReloadGun(timerReload / startReload, true);
            }
            else
            {
                // When the timer runs out, the magazine refills and the bar returns to full.
                if(reloading == true)
                {
                    currentReload = 0;
                    drawReload = reload;
                    LevelUI.instance.ReloadGun(1, false);
                }
                
                reloading = false;
            }
        }
    }
    
    public void Fire()
    {
        if(reloading == true) { return; }
        if (_type == Type.Riffle || _type == Type.Impulse || _type == Type.Plasma)
        {
            listBullet[currentBullet].gameObject.SetActive(true);
            listBullet[currentBullet].StartBullet(spawn[1], power, innacuracy, EnemyBullet.Target.Enemy, false, (_type == Type.Plasma), 0.08f);
            currentBullet++;
            if (currentBullet > listBullet.Count - 1)
            {
                currentBullet = 0;
            }
            currentReload++;
            drawReload--;
            if(currentReload >= reload)
            {
                reloading = true;
                timerReload = startReload;
            }
            SoundFirePlay();
            StartCoroutine(_FireEffect());
            sizeSound = 8;
        }
        if (_type == Type.Shotgun)
        {
            // A shotgun fires six pooled bullets but spends a single round.
            for (int i = 0; i < 6; i++)
            {
                listBullet[currentBullet].gameObject.SetActive(true);
                listBullet[currentBullet].StartBullet(spawn[1], power, innacuracy, EnemyBullet.Target.Enemy, true, false, 0f);
                currentBullet++;
                if (currentBullet > listBullet.Count - 1)
                {
                    currentBullet = 0;
                }
            }
            currentReload++;
            drawReload--;
            if (currentReload >= reload)
            {
                reloading = true;
                timerReload = startReload;
            }
            StartCoroutine(_FireEffect(true));
            SoundFirePlay();
            sizeSound = 8;
        }
        // Example: reload 10 with 3 rounds fired leaves drawReload at 7, shown as 0.7. Type.Other
        // fires nothing but still reaches this line.
        LevelUI.instance.ReloadGun((float)drawReload / reload, false);
        reloadOff = true;
    }
    
    IEnumerator _FireEffect(bool rotation = false)
    {
        if(rotation == true)
        {
            // Shotgun flashes get a random spin about the local y axis.
            fireEffect.transform.localRotation = Quaternion.Euler(new Vector3(fireEffect.transform.localEulerAngles.x, Random.Range(0f, 360f), fireEffect.transform.localEulerAngles.z));
        }
        fireEffect.SetActive(true);
        yield return new WaitForSeconds(0.03f);
        fireEffect.SetActive(false);
    }

    void SoundFirePlay()
    {
        // Cycling through several AudioSources lets a new shot start while the previous sound
        // still plays.
        fireSound[currentSound].Play();
        currentSound++;
        if (currentSound > fireSound.Length - 1)
        {
            currentSound = 0;
        }
    }
    
    public void Active(bool value)
    {
        // Hiding the line also stops targeting, since Update traces only while the line is
        // enabled.
        line.enabled = value;
        if (value == false)
        {
            transform.SetParent(defaultPosition);
        }
        else
        {
            transform.SetParent(firePosition);
        }
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    void Hit(GameObject obj)
    {
        // Null entries are removed as the loop meets them. A matching target is activated, and the
        // cadence counts down by the frame time, firing and resetting to speed once it drops below
        // zero.
        for (int i = 0; i < GameControllInLevel.instance.targetForGun.Count; i++)
        {
            if (GameControllInLevel.instance.targetForGun[i] != null)
            {
                if (GameControllInLevel.instance.targetForGun[i].gameObject == obj)
                {
                    GameControllInLevel.instance.targetForGun[i].Active(true);
                    speedFire -= Time.deltaTime;
                    if (speedFire < 0)
                    {
                        Fire();
                        speedFire = speed;
                    }
                }
            }
            else
            {
                GameControllInLevel.instance.targetForGun.RemoveAt(i);
            }
        }
    }

    void ParticlePlaying(bool value)
    {
        for (int i = 0; i < _particle.Length; i++)
        {
            if (value == true)
            {
                _particle[i].Play();
            }
            else
            {
                _particle[i].Stop();
            }
        }
    }
}
