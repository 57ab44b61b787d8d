/*
 * Aims, previews and launches a grenade throw. TrajectoryGrenade switches the preview on or off
 * and resets it. While it is active, each Update pins the object to its stored world position, and
 * UpdateTrajectory raycasts from the mouse to the floor, turns forward toward the hit and clamps
 * the aim to radius. A mouse press starts _Create, which stores that point, draws a sampled
 * ballistic arc and shows the projectors and throw button. ThrowGrenade spawns the current type
 * aimed at the stored point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Trajectory : MonoBehaviour {


    public static Trajectory instance;

    [SerializeField]
    LayerMask maskFloor;
    Vector3 posPoint;
    Vector3 posGrenade;
    Vector3 lastPosition;
    Vector3 lastPosGrenade;
    LineRenderer pathBullet;
    [SerializeField]
    Projector projectorRadius;
    [SerializeField]
    Projector projectorGrenade;
    [SerializeField]
    Projector prRadiusSound;
    [SerializeField]
    float offset;
    Transform obj;
    [SerializeField]
    Transform forward;

    [HideInInspector]
    public bool buttonClick;

    public float radius = 5.0f;
    [SerializeField]
    float detail = 0.3f;
    [SerializeField]
    float iteration = 0.3f;
    [SerializeField]
    float firingAngle = 45.0f;
    [SerializeField]
    public float gravity = 9.8f;
    [SerializeField]
    float grenadeRadius=3;
    /// <summary>
    /// SetTarget clears this to freeze the aim point, and ThrowGrenade sets it again.
    /// </summary>
    bool setTargetGrenade = true;

    int type;
    /// <summary>
    /// Makes ThrowCloseMove fire once per activation when Joystik.Speed exceeds 0.01 while
    /// playerController.currentThrow is false; TrajectoryGrenade(true, ...) clears it.
    /// </summary>
    bool off;

    public static float grenadeCombatSound=4;

    PlayerController playerController;


    float timerFinger;

    void Awake()
    {
        instance = this;

    }
    void Start()
    {
        playerController = transform.root.gameObject.GetComponent<PlayerController>();
        obj = new GameObject().transform;
        pathBullet = GetComponent<LineRenderer>();
        TrajectoryGrenade(false,0);
    }

    public void TrajectoryGrenade(bool _true, int _type, float grenade = 0f,float radiusPlayerThrow=0)
    {
        // radiusPlayerThrow defaults to 0, and with radius 0 every floor hit beyond the start
        // takes the clamped branch of DrawTrajectory.
        radius = radiusPlayerThrow;
        prRadiusSound.enabled = false;
        projectorGrenade.enabled = false;
        pathBullet.positionCount = 0;
        
        projectorRadius.GetComponent<EffectSmooth>().Set(_true,radius);
        gameObject.SetActive(_true);
        // Type 2 ignores the grenade argument and uses Grenade.combatRadius.
        if(_type!=2)
        grenadeRadius = grenade;
        else
        grenadeRadius = Grenade.combatRadius;
        // Centres the object horizontally under its parent while keeping its height; Update
        // restores lastPosition every frame, so the start point does not follow later parent
        // movement.
        transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
        lastPosition = transform.position;
        UpdateTrajectory();

        if (_true==false)
            LevelUI.instance.butttonThrow.SetActive(_true);
        else
            off = false;

        type = _type;
        FallowCamera.instance.finger = _true;
     

    }


    public void SetTarget()
    {
        setTargetGrenade = false;
    }

    public void ThrowGrenade()
    {
        GameObject _grenade=Instantiate(RuntimeResources.Load("Grenade/Grenade_" + type), forward.position, Quaternion.identity);
        // Aims at lastPosGrenade, the point fixed by the last click, not the live posPoint.
        _grenade.GetComponent<Grenade>().PathData(lastPosGrenade, forward.position, firingAngle, gravity, type, grenadeRadius, Improvement.GetValue("Grenade","Combat",PlayerSave.GetInt("CombatGrenadePowerLevel",false),"step"));

        setTargetGrenade = true;

        LevelMenu.instance.ThrowCloseMove();
    }

    void Update()
    {
        if (!playerController.currentThrow)
        {
           if (Joystik.Speed(false, 1) > 0.01f && !off)
           {
               print("Close");
                LevelMenu.instance.ThrowCloseMove();
                off = true;
            }  
        }

        if (Application.isEditor)
        {
            // Both mouse buttons in the editor, or two touches on a device, mark a camera-drag
            // gesture that _Create checks before taking a target.
            FallowCamera.instance.fingerMove = Input.GetMouseButton(0) && Input.GetMouseButton(1);
        }
        else
        {
            FallowCamera.instance.fingerMove = Input.touchCount == 2;

        }


        transform.position = lastPosition;

        posGrenade = new Vector3(lastPosGrenade.x, 5, lastPosGrenade.z);
        projectorGrenade.transform.position = posGrenade;
        prRadiusSound.transform.position = posGrenade;

        UpdateTrajectory();


    }
    void UpdateTrajectory()
    {
        if (buttonClick)
            return;
        if (setTargetGrenade)
        {
            if (Camera.main != null)
            {

                Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane));
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 100, maskFloor))
                {
                    DrawTrajectory(transform.position, hit.point);
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                StartCoroutine(_Create());
            }
        }


    }
    IEnumerator _Create()
    {
        // The wait lets Update refresh fingerMove, so a press that starts a two-finger gesture
        // does not set a target.
        yield return new WaitForSeconds(0.01f);
        if (FallowCamera.instance.fingerMove == false)
        {
            lastPosGrenade = posPoint;         
            SimulateTrajectory(posPoint);

            DrawGrenadeSize();

            timerFinger = -1;
           
        }
           
    }

    public void ButtonClick()
    {
        // Click clears the flag after 0.3 s; until then UpdateTrajectory returns at once.
        Invoke("Click", 0.3f);
        buttonClick = true;
    }

    void Click()
    {
        buttonClick = false;
    }

    void DrawGrenadeSize()
    {
       // The sound-radius projector appears only for type 2 and spans grenadeRadius plus
       // grenadeCombatSound, e.g. 3 + 4 = 7.
       prRadiusSound.enabled = type == 2 ? true : false;
        prRadiusSound.GetComponent<EffectSmooth>().Set(true, grenadeRadius + grenadeCombatSound);
        projectorGrenade.enabled = true;
        projectorGrenade.GetComponent<EffectSmooth>().Set(true, grenadeRadius);
        posGrenade = new Vector3(lastPosGrenade.x, 5, lastPosGrenade.z);
        projectorGrenade.transform.position = posGrenade;
        prRadiusSound.transform.position = posGrenade;
        transform.root.transform.rotation = Quaternion.LookRotation(forward.forward);

        LevelUI.instance.butttonThrow.SetActive(true);
    }
    void DrawTrajectory(Vector3 startPos, Vector3 endPos)
    {


        projectorRadius.transform.position = new Vector3(startPos.x, 5, startPos.z); 

        if (Vector3.Distance(startPos, endPos) <= radius)
        {

            forward.LookAt(endPos);
            forward.rotation = Quaternion.Euler(new Vector3(0, forward.eulerAngles.y, 0));
            posPoint = endPos;
        }
        else
        {
            forward.LookAt(endPos);
            forward.rotation = Quaternion.Euler(new Vector3(0, forward.eulerAngles.y, 0));

            // Subtracting the negated forward gives forward.position + forward.forward * (radius +
            // offset). With radius 5 and offset 1, the probe sits 6 units ahead and casts down up
            // to 5 units, leaving posPoint unchanged if it finds no floor.
            Vector3 pos = forward.position - -forward.forward * (radius + offset);
            RaycastHit hit;
            if (Physics.Raycast(pos, Vector3.down, out hit, radius, maskFloor))
            {
                posPoint = hit.point;
            }
        }
    }

    void SimulateTrajectory(Vector3 target)
    {
        obj.position = forward.position;
        float target_Distance = Vector3.Distance(forward.position, target);
        // This solves the range formula d = v² sin(2θ) / g for v², so it holds the squared speed.
        // For d 10, θ 45° and g 9.8 it gives 98, and Vx = Vy ≈ 9.9 × 0.707 ≈ 7.0. firingAngle must
        // lie strictly between 0 and 90 to keep the divisor non-zero.
        float projectile_Velocity = target_Distance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);
        float Vx = Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);
        obj.rotation = Quaternion.LookRotation(target - obj.position);
        float elapse_time = 0;

        float timer2 = 0;

        List<Vector3> listPath = new List<Vector3>();

        listPath.Add(forward.position);
    

        // The 170 steps of 0.005 s cover 0.85 s of flight in obj's local frame, adding a point
        // about every detail / 0.005 steps (about 60 at 0.3). The arc is then closed with the
        // exact target.
        for (int i = 0; i < 170;)
        {
            obj.Translate(0, (Vy - (gravity * elapse_time)) * 0.005f, Vx * 0.005f);

            if (timer2 >= detail)
            {
                listPath.Add(obj.transform.position);
                timer2 = 0;
            }
            timer2 += 0.005f;

            elapse_time += 0.005f;
            i++;
        }

        listPath.Add(target);

        pathBullet.positionCount = listPath.Count;

        for (int a = 0; a < listPath.Count; a++)
        {
            pathBullet.SetPosition(a, listPath[a]);
        }


       
    }
    public void SetProjectorRadius(bool value,float _radius)
    {
        projectorRadius.GetComponent<EffectSmooth>().Set(value, _radius);
    }

}
