using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BaseSaveSystem;

/// <summary>
/// Security camera. In a raid it comes on when the teleport shield drops, sweeps its head through
/// angle degrees at speed degrees a second (a static camera keeps still) and raises the alarm at
/// the player, the drone or a guard's body seen in its TriggerCamera volume. The camera console's
/// power and an electro stun switch it off for a while; a hacked console or a dead generator for
/// good.
/// </summary>
public class CameraEnemy : MonoBehaviour
{
    public Transform rotationObj;
    /// <summary>
    /// The lens: sight lines and electro bolts start here.
    /// </summary>
    public Transform lightAnchored;
    public bool staticCamera;

    [SerializeField] private TriggerCamera triggerCamera;
    [SerializeField] private GameObject lightActive;
    [SerializeField] private GameObject electroEffect;
    [SerializeField] private LayerMask obstacleMask;
    [SerializeField] private bool loadFeatures = true;
    [SerializeField] private float angle = 40f;
    [SerializeField] private float speed = 20f;

    private List<Transform> targets = new List<Transform>();
    private bool find;
    private bool shieldOff;
    private bool power;
    private bool off;
    private float sweep;
    private float direction = 1f;

    private float timer, timerStart;
    private GameObject objImg;
    private FallowImg img;

    void Awake()
    {
        triggerCamera.cameraEnemy = this;
    }

    void Start()
    {
        ControlGame.instance.SetCamera(this);
        // Powered while a camera console is; a console that gains or loses power later tells
        // every camera (GameControllInLevel.CameraEnemyOff).
        power = ControlGame.instance.consoleCameraList.Exists(c => c != null && c.active);
        _Start();
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            Teleport.instance.AddListCamera(this);
        }
        Light();
    }

    /// <summary>
    /// Params: [0] angle level, [1] speed level, [2] static (1) or sweeping (0).
    /// </summary>
    public void _Start()
    {
        if (loadFeatures)
        {
            List<float> param = BaseSaveControl.GetParam(GetComponent<ObjBase>().id);
            angle = Improvement.GetValue("Camera", "Angle", (int)param[0], "step");
            speed = Improvement.GetValue("Camera", "Speed", (int)param[1], "step");
            staticCamera = param[2] == 1;
        }
    }

    public void SaveStatic()
    {
        string id = GetComponent<ObjBase>().id;
        List<float> param = BaseSaveControl.GetParam(id);
        param[2] = staticCamera ? 1 : 0;
        BaseSaveControl.SetParam(id, param, false);
    }

    public Transform Head()
    {
        return rotationObj;
    }

    public void OnCameraAfterShield()
    {
        shieldOff = true;
        Light();
    }

    /// <summary>
    /// value is the camera console's power. hacked switches the camera off for good, as a hacked
    /// console or a dead generator does.
    /// </summary>
    public void TurnOff(bool value, bool hacked)
    {
        if (hacked && !off)
        {
            off = true;
            ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.TurnOffCamera, false);
        }
        power = value;
        Light();
    }

    /// <summary>
    /// Stun for _time seconds, with the countdown shown over the camera, as Turret does.
    /// </summary>
    public void Electro(float _time)
    {
        if (electroEffect.activeSelf == false)
        {
            timer = _time;
        }
        timerStart = _time;
        electroEffect.SetActive(true);
        Light();
        StartCoroutine(EndElectro());
    }

    IEnumerator EndElectro()
    {
        yield return new WaitForSeconds(timerStart);
        electroEffect.SetActive(false);
        Light();
        Destroy(objImg);
    }

    public void AddTarget(Transform target)
    {
        if (targets.IndexOf(target.root) == -1)
        {
            targets.Add(target.root);
        }
    }

    /// <summary>
    /// Something left the view: the camera searches again. TriggerCamera adds back, on its next
    /// step, whatever is still inside.
    /// </summary>
    public void SetFind()
    {
        targets.Clear();
        find = false;
    }

    bool Active()
    {
        return shieldOff && power && !off && !electroEffect.activeSelf;
    }

    void Light()
    {
        lightActive.SetActive(Active());
    }

    void Update()
    {
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)
            return;

        if (electroEffect.activeSelf)
        {
            if (img == null)
            {
                objImg = Instantiate(RuntimeResources.Load("UI/TimerElectro"), CanvasFallow.instance.transform);
                img = objImg.GetComponent<FallowImg>();
                img.SetTarget(transform, FallowImg.TypeImg.Timer);
            }
            timer -= Time.deltaTime;
            img.SetTimer(timerStart, timer);
        }

        if (!Active()) return;

        for (int i = 0; i < targets.Count; i++)
        {
            if (See(targets[i]))
            {
                // One alarm each time something comes into view; a body raises alarm mode 1.
                if (!find)
                {
                    find = true;
                    GameControllInLevel.instance.Alarm(targets[i], targets[i].CompareTag("Enemy") ? 1 : 0);
                }
                // The head holds still on what it sees.
                return;
            }
        }

        if (!staticCamera)
        {
            sweep += direction * speed * Time.deltaTime;
            if (Mathf.Abs(sweep) >= angle / 2f)
            {
                sweep = Mathf.Clamp(sweep, -angle / 2f, angle / 2f);
                direction = -direction;
            }
            rotationObj.localRotation = Quaternion.Euler(0, sweep, 0);
        }
    }

    /// <summary>
    /// A living guard is no reason for alarm, nor an invisible player or drone; the rest must be in
    /// the line of sight of the lens.
    /// </summary>
    bool See(Transform target)
    {
        if (target == null) return false;
        if (target.CompareTag("Enemy") && target.GetComponent<EnemyController>().enabled) return false;

        Vector3 point = target.position;
        if (target == PlayerController.instance.transform)
        {
            if (PlayerController.instance._invisible) return false;
            point += target.up * 1f;
        }
        if (DroneController.instance != null && target == DroneController.instance.transform && DroneController.instance.invisible) return false;

        return !Physics.Linecast(lightAnchored.position, point, out _, obstacleMask);
    }
}
