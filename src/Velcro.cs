/*
 * Moves a physics object toward the closest Player or Drone inside its radius, and explodes it
 * when one of them touches it. Trigger callbacks fill the target list. _Update, driven by
 * TiminigUpdate.myUpdate, picks the pull direction, and Update applies it as force. Electro
 * switches the pulling off for a while and shows a countdown. ElectroZone triggers also switch
 * pulling off and report to DroneAbility. In Start the object registers with ControlGame and reads
 * radius and power from saved upgrade levels.
 */
using BaseSaveSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Velcro : MonoBehaviour
{
    [Space(15)]
    Rigidbody rb;
    [SerializeField] AudioSource sound;

    [SerializeField] LayerMask targetMask;
    [SerializeField] DrawCircle drawCircle;
    [SerializeField] GameObject effectElectro;
    [SerializeField] bool loadFeatures = true;
    public float radius = 3;
    public float power = 20;
    [SerializeField] float speedConnection = 1;
    bool view;
    Vector3 dirToTarget;
    Vector3 lastPos;
    /// <summary>
    /// Holds the root transforms of Player and Drone colliders inside the trigger. Two colliders
    /// under one root add that root twice, and each exit removes only one entry.
    /// </summary>
    List<Transform> target = new List<Transform>();
    [SerializeField] MeshRenderer _mesh;
    GameObject objImg;
    FallowImg img;
    float timerStart;
    private float timer = 8;
    bool electro;
    Vector3 startPos;
    /// <summary>
    /// The subscription lasts only while the component is enabled, so disabling it in Explosion
    /// also stops _Update.
    /// </summary>
    void OnEnable()
    {
        TiminigUpdate.myUpdate += _Update;
    }
    void OnDisable()
    {
        TiminigUpdate.myUpdate -= _Update;
    }
    void Start()
    {
        ControlGame.instance.SetVelcro(this);
        // Must be fetched before _Start, because _Start writes its radius.
        sphereCollider = GetComponent<SphereCollider>();
        _Start();
        rb = GetComponent<Rigidbody>();
        // The body stays kinematic except in the Game and TestBase modes.
        rb.isKinematic = true;
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            rb.isKinematic = false;
        }
        startPos = transform.position;
    }
    SphereCollider sphereCollider;
    public void _Start()
    {
        if (loadFeatures)
        {
            ObjBase ob = GetComponent<ObjBase>();
            // Entry 0 of this object's saved parameters gives the radius level and entry 1 the
            // power level.
            float _radius = Improvement.GetValue("Velcro", "Radius", (int)BaseSaveControl.GetParam(ob.id)[0],
                "step");
            sphereCollider.radius = _radius;
            radius = _radius;
            power = Improvement.GetValue("Velcro", "Power", (int)BaseSaveControl.GetParam(ob.id)[1], "step");
        }
        // The circle shows radius whether or not the values were loaded.
        drawCircle.Set(radius);
    }
    void _Update()
    {
        if (ControlGame._typeGame == default(ControlGame.TypeGame) || ControlGame._typeGame == ControlGame.TypeGame.ChangeBase) return;
        target.RemoveAll(t => t == null);
        if (target.Count != 0)
        {
            // Pulling stays off while the electro effect is active or the object is inside an
            // ElectroZone.
            if (!effectElectro.activeSelf && !electro)
                if (Vector3.Distance(transform.position, GetClosest(target).position) <= (radius))
                {
                    // This vector is not normalized, so force grows with distance. A target 2
                    // units away with speedConnection 1 and a deltaTime of 0.02 gives a force of 2
                    // × 1 × 0.02 = 0.04.
                    dirToTarget = GetClosest(target).position - transform.position;
                    // View is set only when the closest target is entry 0 or 1; otherwise it keeps
                    // its previous value.
                    if (GetClosest(target) == target[0])
                        view = true;
                    if (target.Count > 1 && GetClosest(target) == target[1])
                        view = target[1] != null;
                }
                else
                {
                    view = false;
                }
            else
                view = false;
        }
    }
    void Update()
    {
        if (view && rb != null)
            rb.AddForce(dirToTarget * speedConnection * Time.deltaTime);
        if (effectElectro.activeSelf)
        {
            // The timer UI is created once. It is rebuilt only after EndElectro destroys it.
            if (img == null)
            {
                objImg = Instantiate(RuntimeResources.Load("UI/TimerElectro"), CanvasFallow.instance.transform);
                img = objImg.GetComponent<FallowImg>();
                img.SetTarget(transform, FallowImg.TypeImg.Timer);
            }
            timer -= Time.deltaTime;
            img.SetTimer(timerStart, timer);
        }
        // The check compares against lastPos, so DroneAbility hears about every frame in which the
        // object moved.
        if (DroneController.instance != null && lastPos != transform.position)
        {
            DroneController.instance.gameObject.GetComponent<DroneAbility>().UpdateElectro(gameObject);
            lastPos = transform.position;
        }
        if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase)
        {
            // In ChangeBase the object is frozen. If it has sunk below 0.35, it is put back at its
            // start x and z at a height of 0.42.
            rb.isKinematic = true;
            if (transform.position.y < 0.35f)
                transform.position = new Vector3(startPos.x, .42f, startPos.z);
        }
    }

    public void PlaySound()
    {
        sound.pitch = Random.Range(0.8f, 1.2f);
        sound.Play();
    }

    public void Explosion()
    {
        var g = GetComponent<Grenade>();
        // The blast runs on the Grenade component. The renderer, collider and physics are then
        // switched off, and disabling this component ends its updates.
        g.StartCoroutine(g.ExplosionBarrel(power, radius, .1f));
        GetComponentInChildren<Renderer>().enabled = false;
        GetComponent<MeshCollider>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        enabled = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.CompareTag("Floor") || collision.collider.gameObject.CompareTag("Obstacle"))
        {
            PlaySound();
        }
        if (collision.collider.gameObject.CompareTag("PlayerCollider") || collision.collider.gameObject.CompareTag("Drone"))
        {
            Explosion();
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("ElectroZone"))
        {
            electro = true;
            _mesh.material.DisableKeyword("_EMISSION");
            DroneController.instance.gameObject.GetComponent<DroneAbility>().CreateElectro(gameObject);
        }
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Drone"))
        {
            target.Add(other.transform.root);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("ElectroZone"))
        {
            electro = false;
            _mesh.material.EnableKeyword("_EMISSION");
            DroneController.instance.gameObject.GetComponent<DroneAbility>().DestroyElectro(gameObject);
        }
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Drone"))
        {
            if (target.IndexOf(other.transform.root) != -1)
                target.Remove(other.transform.root);
        }
    }
    public void Electro(float _time)
    {
        // A call made while the effect is active keeps the running countdown but changes
        // timerStart. Each call starts its own EndElectro, and the first one to finish turns the
        // effect off.
        if (!effectElectro.activeSelf)
        {
            timer = _time;
        }
        timerStart = _time;
        effectElectro.SetActive(true);
        _mesh.material.DisableKeyword("_EMISSION");
        StartCoroutine(EndElectro());

    }
    IEnumerator EndElectro()
    {
        yield return new WaitForSeconds(timerStart);
        effectElectro.SetActive(false);
        _mesh.material.EnableKeyword("_EMISSION");
        Destroy(objImg);
    }
    /// <summary>
    /// Scans the list once, skips destroyed entries and returns null if none is left.
    /// </summary>
    public Transform GetClosest(List<Transform> joing)
    {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        float cDist = 0;
        Vector3 cPos = transform.position;
        for (int i = 0; i < joing.Count; i++)
        {
            if (joing[i] == null)
                continue;
            cDist = Vector3.Distance(joing[i].transform.position, cPos);
            if (cDist < minDist)
            {
                tMin = joing[i].transform;
                minDist = cDist;
            }
        }
        return tMin;
    }
}
