/*
 * Runs a scanning pillar that, while powered and not stunned, reveals an invisible player or drone
 * within its radius and line of sight, drawing a lightning bolt to each. The checks run in _Update
 * through the TiminigUpdate.myUpdate event, only while the component is enabled and only in Game
 * or TestBase mode. effectActive is the power flag: generator zones switch it on, and electro
 * zones, Electro and the loss of the last generator switch it off. Update drives the electro
 * countdown UI separately. TurnOff shuts the pillar down once its last generator is gone.
 */
using System.Collections;
using System.Collections.Generic;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class Pillar : MonoBehaviour
{
    /// <summary>
    /// Reach of the scan. It is loaded from saved upgrades in _Start, and Start passes it to
    /// drawCircle to show the area.
    /// </summary>
    [SerializeField] private float radius = 5;
    [SerializeField] private bool loadFeatures = true;

    [Space(15)] [SerializeField] private GameObject electro;
    [SerializeField] private GameObject effectActive;

    [SerializeField] private GameObject line;
    [SerializeField] private GameObject lineDrone;

    private LightningBoltScript lineEffect;
    private LightningBoltScript lineEffectDrone;

    private Transform target;

    [SerializeField] private LayerMask mask;
    public Transform head;

    [SerializeField] private DrawCircle drawCircle;

    [SerializeField] private GameObject targetEffect;

    [SerializeField] private AudioSource soundEffect;

    private float timer = 8;

    /// <summary>
    /// Generators whose zones overlap the pillar, each stored once by the zone's parent.
    /// </summary>
    private List<GameObject> listGenerator = new List<GameObject>();

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties the scan to the enabled state, so a
        // disabled pillar stops scanning.
        TiminigUpdate.myUpdate += _Update;
    }

    private void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
    }

    void Start()
    {
        ControlGame.instance.SetPillar(this);
        // Loads radius before drawCircle.Set uses it.
        _Start();
        
        effectActive.SetActive(false);
        lineEffect = line.GetComponent<LightningBoltScript>();
        lineEffectDrone = lineDrone.GetComponent<LightningBoltScript>();
        SetLineEffect(false, Vector3.zero);
        SetLineEffectDrone(false, Vector3.zero);
        
        drawCircle.Set(radius);
    }

    public void _Start()
    {
        if (loadFeatures == true)
        {
            BaseSaveSystem.ObjBase _obj = GetComponent<BaseSaveSystem.ObjBase>();
            // Saved parameter 0 for this object's id picks the radius upgrade step.
            radius = Improvement.GetValue("Pillar", "Radius", (int)BaseSaveSystem.BaseSaveControl.GetParam(_obj.id)[0], "step");
        }
    }

    
    /// <summary>
    /// Remembers whether this pillar revealed the player or the drone, so the restore steps run
    /// only for a target it revealed.
    /// </summary>
    bool isPlayer, isDrone;
    private void _Update()
    {
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase) { return; }
        if (effectActive.activeSelf == true)
        {
            if (PlayerController.instance != null)
            {
                RaycastHit _rayCast;
                // Distance is measured to targetFire. With a radius of 5, a target 5.0 away still
                // counts but one 5.1 away does not.
                float _dis = Vector3.Distance(head.position, PlayerController.instance.targetFire.position);
                if (_dis <= radius)
                {
                    
                    // A Linecast hit on mask means something blocks the view, so a target is
                    // revealed only when the line is clear.
                    if (Physics.Linecast(head.position, PlayerController.instance.targetFire.position, out _rayCast, mask) == false)
                    {
                        SetLineEffect(true, PlayerController.instance.targetFire.position);
                        // Clearing _invisible on every call keeps the player visible while in
                        // sight.
                        PlayerController.instance._invisible = false;
                        targetEffect.SetActive(true);
                        isPlayer = true;
                    }
                    else
                    {
                        SetLineEffect(false, Vector3.zero);
                        if (isPlayer == true)
                        {
                            // Invisibility is given back only if the player still has inv;
                            // targetEffect turns off either way.
                            if(PlayerController.instance.inv == true)
                            {
                                PlayerController.instance.SetLastColor();
                                PlayerController.instance._invisible = true;
                                isPlayer = false;
                            }
                            targetEffect.SetActive(false);
                        }
                    }
                }
                else
                {
                    SetLineEffect(false, Vector3.zero);
                    if (isPlayer == true)
                    {
                        if (PlayerController.instance.inv == true)
                        {
                            PlayerController.instance.SetLastColor();
                            PlayerController.instance._invisible = true;
                            isPlayer = false;
                        }
                        targetEffect.SetActive(false);
                    }
                }

                if (DroneController.instance != null)
                {
                    _dis = Vector3.Distance(head.position, DroneController.instance.transform.position);
                    if (_dis <= radius)
                    {
                        if (Physics.Linecast(head.position, DroneController.instance.transform.position, out _rayCast, mask) == false)
                        {
                            SetLineEffectDrone(true, DroneController.instance.transform.position);
                            // For the drone, SetInvisiblePillar is called on sighting only when
                            // its invisible flag is set, and again on losing sight when inv is
                            // set.
                            if (DroneController.instance.invisible == true)
                            {
                                DroneController.instance.SetInvisiblePillar();
                                isDrone = true;
                            }
                            targetEffect.SetActive(true);
                        }
                        else
                        {
                            SetLineEffectDrone(false, Vector3.zero);
                            if (isDrone == true)
                            {
                                if(DroneController.instance.inv == true)
                                {
                                    DroneController.instance.SetInvisiblePillar();
                                    isDrone = false;
                                }
                                
                                targetEffect.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        SetLineEffectDrone(false, Vector3.zero);
                        if (isDrone == true)
                        {
                            if(DroneController.instance.inv == true)
                            {
                                DroneController.instance.SetInvisiblePillar();
                                isDrone = false;
                            }
                            
                            targetEffect.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    float timerStart;
    GameObject objImg;
    FallowImg img;
    /// <summary>
    /// Runs apart from _Update, so the electro countdown ticks in any game mode.
    /// </summary>
    private void Update()
    {
        if (electro.activeSelf == true)
        {
            if(img == null)
            {
                // The timer UI is created the first time the pillar is stunned and reused after
                // that.
                objImg = Instantiate(RuntimeResources.Load("UI/TimerElectro"), CanvasFallow.instance.transform);
                img = objImg.GetComponent<FallowImg>();
                img.SetTarget(transform, FallowImg.TypeImg.Timer);
            }
            timer -= Time.deltaTime;
            img.SetTimer(timerStart, timer);
        }
    }

    void SetLineEffect(bool value, Vector3 pos)
    {
        line.SetActive(value);
        lineEffect.EndPosition = pos;
    }

    void SetLineEffectDrone(bool value, Vector3 pos)
    {
        lineDrone.SetActive(value);
        lineEffectDrone.EndPosition = pos;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            if (listGenerator.IndexOf(other.gameObject.transform.parent.gameObject) == -1)
            {
                listGenerator.Add(other.gameObject.transform.parent.gameObject);
            }
            effectActive.SetActive(true);
        }
        if (other.gameObject.CompareTag("ElectroZone"))
        {
            effectActive.SetActive(false);
            DroneController.instance.gameObject.GetComponent<DroneAbility>().CreateElectro(electro);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            listGenerator.Remove(other.gameObject.transform.parent.gameObject);
            if (listGenerator.Count <= 0)
            {
                // With no generator left, the scan stops at once.
                StopReveal();
            }
        }
        if (other.gameObject.CompareTag("ElectroZone"))
        {
            // On leaving the electro zone, power comes back only if a generator remains.
            effectActive.SetActive(listGenerator.Count > 0);
            DroneController.instance.gameObject.GetComponent<DroneAbility>().DestroyElectro(electro);
        }
    }

    /// <summary>
    /// Receives a switched-off generator. When none remain, the pillar stops its scan, silences its
    /// sound and disables itself, which also unsubscribes _Update and stops Update.
    /// </summary>
    public void TurnOff(GameObject obj)
    {
        listGenerator.Remove(obj);
        if (listGenerator.Count <= 0)
        {
            StopReveal();
            soundEffect.enabled = false;
            enabled = false;
        }
    }

    /// <summary>
    /// Without power the scan stops: its effects and lines are hidden, and a player it revealed
    /// is invisible again.
    /// </summary>
    void StopReveal()
    {
        effectActive.SetActive(false);
        SetLineEffect(false, Vector3.zero);
        SetLineEffectDrone(false, Vector3.zero);
        targetEffect.SetActive(false);
        if (isPlayer == true && PlayerController.instance != null && PlayerController.instance.inv == true)
        {
            PlayerController.instance.SetLastColor();
            PlayerController.instance._invisible = true;
            isPlayer = false;
        }
    }

    public void Electro(float _time)
    {
        // The countdown restarts only when the pillar is not already stunned; a repeat call still
        // stores the new length and starts another EndElectro.
        if (electro.activeSelf == false)
        {
            timer = _time;
        }
        timerStart = _time;
        electro.SetActive(true);
        effectActive.SetActive(false);
        StartCoroutine(EndElectro());
        soundEffect.enabled = false;
        targetEffect.SetActive(false);
    }

    IEnumerator EndElectro()
    {
        yield return new WaitForSeconds(timerStart);
        electro.SetActive(false);
        // Power and sound come back only if a generator still overlaps. targetEffect stays off
        // until the next sighting.
        effectActive.SetActive(listGenerator.Count > 0);
        soundEffect.enabled = listGenerator.Count > 0;
        targetEffect.SetActive(false);
    }
}
