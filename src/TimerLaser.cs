/*
 * Implements a timed laser bomb. Start begins a countdown from the serialized timer and reads
 * power from Improvement at the saved upgrade level. After the countdown, Update enables the
 * animator; Fire toggles two beams that raycast every frame from startPos[0] and startPos[1] up to
 * 200 units, draw their LineRenderers and damage what they hit. End dissolves the meshes by
 * raising "_Threshold" and destroys the object when the first mesh reaches 1.
 */
using UnityEngine;

public class TimerLaser : MonoBehaviour
{
    [SerializeField]
    LayerMask targetMask;

    [SerializeField]
    LineRenderer[] effect;

    [SerializeField]
    Transform[] startPos;

    public GameObject[] effectPoint;

    private bool fire;

    [SerializeField]
    float speed = 2;

    [SerializeField]
    float power = 10;

    [SerializeField]
    float timer = 4;

    bool timerStart;
    /// <summary>
    /// Keeps the starting duration as the total for the countdown display while timer runs down.
    /// </summary>
    float startTimer;

    [SerializeField]
    Animator _anim;

    [SerializeField]
    ParticleSystem effectRotate;

    AudioSource _audio;

    // Use this for initialization
    void Start()
    {
        StartBomb();

        _audio = GetComponent<AudioSource>();

        // The upgrade value replaces the inspector power.
        power = Improvement.GetValue("Grenade", "GrenadeTL", PlayerSave.GetInt("PowerTB_LaserLevel"), "step");

    }

    public void StartBomb()
    {
        startTimer = timer;
        timerStart = true;
    }

    public void Fire(bool value)
    {
        fire = value;
 
        if (value)
        {
            _audio.Play();
        }

        for (int i = 0; i < effectPoint.Length; i++)
        {
            effectPoint[i].SetActive(value);
        }


        for (int i = 0; i < effect.Length; i++)
        {
            effect[i].enabled = value;
        }

    }

    [SerializeField]
    MeshRenderer[] _mesh;

    [SerializeField]
    float speedEffect = 1;

    bool end;

    public void End()
    {
        end = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(timerStart)
        {
            if(timer > 0)
            {
                // Shows the remaining time against startTimer; for example, 2 of 4 seconds left
                // displays half.
                timer -= Time.deltaTime;

                CanvasFallow.instance.CreateHacking(transform,startTimer, timer, LocalizationManager.GetWord("BeforeBomb"), -40);

            }
            else
            {
                _anim.enabled = true;

                CanvasFallow.instance.DestroyHacking(transform);
            }
        }

        if (fire)
        {
            effectRotate.gameObject.SetActive(true);

           RaycastHit hit;

            // The startPos, effect and effectPoint arrays each need at least two entries; on a
            // miss the beam keeps its last drawn positions.
            if (Physics.Raycast(startPos[0].position, startPos[0].forward, out hit, 200, targetMask))
            {
                Debug.DrawLine(startPos[0].position, hit.point, Color.white);

                effect[0].SetPosition(0,startPos[0].position);

                effect[0].SetPosition(1, hit.point);

                effectPoint[0].transform.position = hit.point;

                Hit(hit.collider.gameObject, hit.point);
            }

            if (Physics.Raycast(startPos[1].position, startPos[1].forward, out hit, 200, targetMask))
            {
                Debug.DrawLine(startPos[1].position, hit.point, Color.white);

                effect[1].SetPosition(0, startPos[1].position);

                effect[1].SetPosition(1, hit.point);

                effectPoint[1].transform.position = hit.point;

                Hit(hit.collider.gameObject, hit.point);
            }
        }

        if(end)
        {
            effectRotate.Stop();

            for (int i = 0; i < _mesh.Length; i++)
            {
                // Each mesh rises from its own current threshold at speedEffect per second; from 0
                // at speed 1 it takes one second.
                _mesh[i].material.SetFloat("_Threshold",_mesh[i].material.GetFloat("_Threshold") + speedEffect * Time.deltaTime);
            }


            if (_mesh[0].material.GetFloat("_Threshold") >= 1)
            {
                Destroy(gameObject);
            }

        }

    }

    /// <summary>
    /// Damage is scaled by deltaTime, so power is per second: 10 at 60 frames per second is about
    /// 0.17 per frame per beam. Both beams on one enemy double that. The checks are not exclusive,
    /// and a barrel explodes on first contact.
    /// </summary>
    void Hit(GameObject obj,Vector3 pos)
    {
        if (obj.transform.root.gameObject.GetComponent<EnemyController>() != null)
        {
            obj.transform.root.gameObject.GetComponent<EnemyController>().Life(power * Time.deltaTime,pos);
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
            obj.transform.root.gameObject.GetComponent<Turret>().MinusLife(power * Time.deltaTime);
        }
    }

    float Lerp(float a,float b ,float t)
    {
        if(a > b)
        {
            a -= b * t;
        }
        if (a < b)
        {
            a += b * t;
        }
        if (a == b)
        {
            return a;
        }

        return a;
    }
 
}
