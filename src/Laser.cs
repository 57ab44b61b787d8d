/*
 * Runs a powered laser trap. While a generator zone overlaps it, its beam points raycast forward,
 * draw lines and deal damage per second to drones and players. Below stability level 11 the beams
 * flicker off and on at random through RandomTime; at level 11 they stay on. Electro zones and
 * Electro calls knock the laser out for a time and show a countdown. TurnOff shuts it down for
 * good once its last generator is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Laser : MonoBehaviour
{
    /// <summary>
    /// Indexes timeRandomStart and timeRandomFinish, so those arrays need an entry for every level
    /// below 11; level 11 never reads them.
    /// </summary>
    public int stabilityLvl;

    [Space(15)] public float power = 20;
    [SerializeField] private bool loadFeatures = true;

    [SerializeField] private float[] timeRandomStart;
    [SerializeField] private float[] timeRandomFinish;
    [SerializeField] private Transform[] point;

    private LineRenderer[] lineRenderer;
    [SerializeField] private LayerMask maskTarget;
    private bool active;

    [SerializeField] private GameObject electroEffect;
    public Transform electroSpawn;
    [SerializeField] private AudioSource sound;

    private Vector3 lastPos;
    /// <summary>
    /// Last hit point of each beam, so a LineRenderer is rewritten only when its end moves.
    /// </summary>
    private Vector3[] lastPosLine;

    /// <summary>
    /// Seconds left on the electro countdown shown by the timer UI.
    /// </summary>
    private float timer = 8;

    /// <summary>
    /// Generators whose zones overlap the laser, each stored once; the beams are powered only while
    /// this list is non-empty.
    /// </summary>
    private List<GameObject> listGenerator = new List<GameObject>();

    [SerializeField] private MeshRenderer[] _mesh;
    GameObject objImg;
    FallowImg img;

    void Start()
    {
        ControlGame.instance.SetLaser(this);
        // Runs first so that stabilityLvl is loaded before Start picks flicker or steady mode.
        _Start();

        // The collider stays off for the first second (see Box), so trigger enters can only happen
        // after that.
        GetComponent<BoxCollider>().enabled = false;
        
        lineRenderer = new LineRenderer[point.Length];
        lastPosLine = new Vector3[point.Length];
        for (int i = 0; i < point.Length; i++)
        {
            lineRenderer[i] = point[i].gameObject.GetComponent<LineRenderer>();
        }
        
        if (stabilityLvl != 11)
        {
            active = false;
            StartCoroutine(RandomTime());
        }
        else
        {
            LaserActive(true);
        }
        // The beams start hidden and inactive until a generator zone enters and switches them on.
        LaserActive(false);

        StartCoroutine(Box());
        if (ControlGame._typeGame == ControlGame.TypeGame.Game  || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            sound.Play();
        }
    }

    public void _Start()
    {
        if (loadFeatures == true)
        {
            BaseSaveSystem.ObjBase _obj =  GetComponent<BaseSaveSystem.ObjBase>();
            // Two saved parameters for this object's id pick the upgrade steps: index 0 for power,
            // index 1 for stability level.
            power = Improvement.GetValue("Laser", "Power", (int)BaseSaveSystem.BaseSaveControl.GetParam(_obj.id)[0], "step");
            stabilityLvl = (int)Improvement.GetValue("Laser", "Level", (int)BaseSaveSystem.BaseSaveControl.GetParam(_obj.id)[1], "step");
        }
    }

    IEnumerator RandomTime()
    {
        // Waits a random time within the level's range and then drops the beams. Random.Range(0,
        // 5) uses the integer overload, so the dark gap is a whole number of seconds from 0 to 4.
        yield return new WaitForSeconds(Random.Range(timeRandomStart[stabilityLvl], timeRandomFinish[stabilityLvl]));
        for (int i = 0; i < point.Length; i++)
        {
            point[i].gameObject.SetActive(false);
        }
        // Once TurnOff has disabled the laser, the beams stay off and the cycle ends.
        if (enabled == true)
        {
            yield return new WaitForSeconds(Random.Range(0, 5));
            for (int i = 0; i < point.Length; i++)
            {
                point[i].gameObject.SetActive(true);
            }

            if (stabilityLvl != 11 && active == true)
            {
                StartCoroutine(RandomTime());
            }

            // Power may have been lost during the wait, so the beams are hidden again instead of
            // staying on.
            if (active == false)
            {
                for (int i = 0; i < point.Length; i++)
                {
                    point[i].gameObject.SetActive(false);
                }
            }
        }
    }

    IEnumerator Box()
    {
        yield return new WaitForSeconds(1);
        GetComponent<BoxCollider>().enabled = true;
    }

    private void FixedUpdate()
    {
        int _count = 0;
        // The beams work only while at least one of the listed meshes is visible to a camera.
        for (int i = 0; i < _mesh.Length; i++)
        {
            if (_mesh[i].isVisible)
            {
                _count++;
            }
        }

        if (_count > 0)
        {
            if (point[0].gameObject.activeSelf == true)
            {
                RaycastHit _rayCast;
                for (int i = 0; i < point.Length; i++)
                {
                    // Beams reach 5 units; on a miss, the line stays where it was last drawn.
                    if (Physics.Raycast(point[i].position, point[i].forward, out _rayCast, 5, maskTarget))
                    {
                        if (lastPosLine[i] != _rayCast.point)
                        {
                            lineRenderer[i].SetPosition(0, point[i].position);
                            lineRenderer[i].SetPosition(1, _rayCast.point);

                            lastPosLine[i] = _rayCast.point;
                        }
                        if (_rayCast.collider.CompareTag("Drone") == true)
                        {
                            // In FixedUpdate, Time.deltaTime is the fixed step, so damage is power
                            // per second. For example, power 20 with a 0.02 step deals 0.4 per
                            // step.
                            _rayCast.collider.transform.root.GetComponent<DroneController>().Life(power * Time.deltaTime);
                        }
                        if (_rayCast.collider.CompareTag("PlayerCollider") == true)
                        {
                            _rayCast.collider.gameObject.transform.root.GetComponent<PlayerController>().PlayerLive(power * Time.deltaTime);
                        }
                    }
                }
            }

            sound.enabled = point[0].gameObject.activeSelf;
            if (sound.enabled == true)
            {
                if (sound.isPlaying == false)
                {
                    sound.Play();
                }
            }

            // While stunned, the timer UI is created once and timer counts down, measured against
            // the full length in timerStart.
            if (electroEffect.activeSelf == true)
            {
                if(img == null)
                {
                    objImg = Instantiate(RuntimeResources.Load("UI/TimerElectro"), CanvasFallow.instance.transform);
                    img = objImg.GetComponent<FallowImg>();
                    img.SetTarget(transform, FallowImg.TypeImg.Timer);
                }
                timer -= Time.deltaTime;
                img.SetTimer(timerStart, timer);
            }
        }
    }

    public void SetLine(bool value)
    {
        for (int i = 0; i < point.Length; i++)
        {
            lineRenderer[i].enabled = value;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            // The zone's parent is stored, so a generator with several zone colliders counts once.
            if (listGenerator.IndexOf(other.gameObject.transform.parent.gameObject) == -1)
            {
                listGenerator.Add(other.gameObject.transform.parent.gameObject);
            }
            LaserActive(true);
        }

        if (other.gameObject.CompareTag("ElectroZone"))
        {
            LaserActive(false);
            // The drone's ability places its electro effect at electroSpawn, and removes it again
            // when the laser leaves the zone.
            DroneController.instance.gameObject.GetComponent<DroneAbility>().CreateElectro(electroSpawn.gameObject);
        }
    }

    

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("GeneratorZone"))
        {
            listGenerator.Remove(other.gameObject.transform.parent.gameObject);
            if(listGenerator.Count <= 0)
            {
                LaserActive(false);
            }
        }
        if (other.gameObject.CompareTag("ElectroZone"))
        {
            // On leaving an electro zone, the beams come back only if a generator still powers the
            // laser.
            if (listGenerator.Count > 0)
            {
                LaserActive(true);
            }
            DroneController.instance.gameObject.GetComponent<DroneAbility>().DestroyElectro(electroSpawn.gameObject);
        }
    }

    void LaserActive(bool value)
    {
        active = value;
        // Turning on below level 11 starts a flicker cycle instead of showing the beams at once;
        // turning off, or any change at level 11, sets the beams directly.
        if (stabilityLvl != 11 && active == true)
        {
            StartCoroutine(RandomTime());
        }
        else
        {
            for (int i = 0; i < point.Length; i++)
            {
                point[i].gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Receives a generator that was switched off. When none remain, the laser goes dark, reports
    /// TurnOffLaser to the score and disables itself, which stops FixedUpdate and blocks later
    /// flicker and electro restarts.
    /// </summary>
    public void TurnOff(GameObject obj)
    {
        listGenerator.Remove(obj);
        if (listGenerator.Count <= 0)
        {
            active = false;
            for (int i = 0; i < point.Length; i++)
            {
                point[i].gameObject.SetActive(false);
            }
            ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.TurnOffLaser, false);
            enabled = false;
        }
    }

    float timerStart;
    public void Electro(float _time)
    {
        // A repeat call while already stunned keeps the running countdown, but it stores the new
        // length and starts another EndElectro.
        if(electroEffect.activeSelf == false)
        {
            timer = _time;
        }
        timerStart = _time;
        electroEffect.SetActive(true);
        LaserActive(false);
        StartCoroutine(EndElectro());
    }

    IEnumerator EndElectro()
    {
        yield return new WaitForSeconds(timerStart);
        electroEffect.SetActive(false);
        // Power returns only if a generator remains and TurnOff has not disabled the laser.
        if (listGenerator.Count > 0 && enabled == true)
        {
            LaserActive(true);
        }
        Destroy(objImg); 
    }
}
