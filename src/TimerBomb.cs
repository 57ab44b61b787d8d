/*
 * Counts a bomb down, then spreads a sound ring that alerts enemies before the bomb dissolves.
 * Update shows the countdown over the bomb and enables the animator at zero. After Fire, Update
 * grows the projector ring to the saved radius, fades it, calls SoundFind on each enemy in that
 * sphere every frame and raises each mesh's _Threshold until the first reaches 1, then destroys
 * the bomb.
 */
using UnityEngine;

public class TimerBomb : MonoBehaviour
{
    [SerializeField]
    private LayerMask targetMask;
    [SerializeField]
    private Projector effect;
    private Material mat;
    private Color black;
    [SerializeField]
    private Color normalColor;
    private bool changeColor;

    [SerializeField]
    private float speed = 2f;
    private float radius = 10f;
    [SerializeField]
    private float speedChangeColor = 5f;
    private bool fire;

    private bool timerStart;
    [SerializeField]
    private float timer = 4f;
    private float startTimer;

    [SerializeField]
    private Animator _anim;
    [SerializeField]
    private float speedEffect = 1f;
    [SerializeField]
    private MeshRenderer[] _mesh;

    private AudioSource _audio;

    void Start()
    {
        if (effect != null)
        {
            effect.material.color = normalColor;
            black = Color.black;
            // Cloning after setting normalColor gives this bomb its own coloured material, so
            // later fades leave the shared asset alone.
            mat = Instantiate(effect.material);
            effect.material = mat;
        }
        
        StartBomb();
        _audio = GetComponent<AudioSource>();
        radius = PlayerSave.GetFloat("RadiusTB_Sound", false);
    }

    public void StartBomb()
    {
        startTimer = timer;
        timerStart = true;
    }

    public void Fire()
    {
        fire = true;
        _audio.Play();
    }

    void Update()
    {
        if (timerStart)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
                // Passes the start and remaining seconds each frame so the UI can show progress.
                CanvasFallow.instance.CreateHacking(transform, startTimer, timer, LocalizationManager.GetWord("BeforeBomb"), -40f);
            }
            else
            {
                // Once the countdown reaches zero, this branch runs every frame: the animator is
                // enabled and the countdown UI is removed.
                _anim.enabled = true;
                CanvasFallow.instance.DestroyHacking(transform);
            }
        }

        if (fire)
        {
            effect.gameObject.SetActive(true);
            effect.transform.position = new Vector3(transform.position.x, 5f, transform.position.z);
            effect.transform.rotation = Quaternion.Euler(90, 0, 0);

            // The custom Lerp grows the size by radius times the step each frame, a fixed rate:
            // radius 10, speed 2 and a 0.02 s frame add 0.4.
            effect.orthographicSize = Lerp(effect.orthographicSize, radius, Time.deltaTime * speed);

            // changeColor turns true at the end of the first firing frame, so from then on this
            // fades the ring toward black.
            if (effect.orthographicSize >= radius - 1f)
                ColorRadius(changeColor);

            if (effect.orthographicSize >= radius)
            {
                Collider[] hitCollider = Physics.OverlapSphere(transform.position, radius, targetMask);

                for (int i = 0; i < hitCollider.Length; i++)
                {
                    hitCollider[i].GetComponent<EnemyController>().SoundFind(transform.position);
                }

                for (int i = 0; i < _mesh.Length; i++)
                {
                    // The .material property gives each renderer its own instance, and each
                    // threshold rises by speedEffect per second.
                    _mesh[i].material.SetFloat("_Threshold", _mesh[i].material.GetFloat("_Threshold") + (speedEffect * Time.deltaTime));
                }

                if (_mesh[0].material.GetFloat("_Threshold") >= 1f)
                {
                    Destroy(gameObject);
                }
            }

            changeColor = true;
        }
    }

    void ColorRadius(bool _c)
    {
        if (_c)
        {
            effect.material.color = Color.Lerp(effect.material.color, black, Time.deltaTime * speedChangeColor);

            if (effect.material.color == black)
            {
                effect.gameObject.SetActive(false);
            }
        }
        else
        {
            effect.material.color = Color.Lerp(effect.material.color, normalColor, Time.deltaTime * speedChangeColor);
        }
    }
    
    private float Lerp(float a, float b, float t)
    {
        if (a > b)
        {
            a -= (b * t);
        }
        if (a < b)
        {
            a += (b * t);
        }
        if (a == b)
        {
            return a;
        }

        return a;
    }
}
