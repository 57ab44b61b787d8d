/*
 * Runs a hack on a camera console. While the console is active, a player or a hack-type drone
 * inside its trigger drains timeHacking by the frame time multiplied by the player's hack rate,
 * and CanvasFallow shows the countdown each frame. When the time runs out, the camera is switched
 * off for good and score and quest progress are recorded. SetLight decides whether the triggers
 * react at all. TurnOff shuts everything down once every registered generator has been removed.
 */
using System.Collections.Generic;
using UnityEngine;
using Translation;

public class ConsoleCamera : MonoBehaviour
{

    private bool startHacking = false;
    public float timeHacking = 5f;
    private float startTime;
    /// <summary>
    /// True while the player trigger is inside; it is combined with drone to tell who is running
    /// the hack.
    /// </summary>
    private bool player = false;
    private Transform drone;
    /// <summary>
    /// Drain rate multiplier taken from the player's hack upgrade level.
    /// </summary>
    private float hacking;
    /// <summary>
    /// Cleared when a hack finishes, so each camera can be hacked only once.
    /// </summary>
    private bool cameraEnabled = true;
    [SerializeField] private GameObject[] lightEffect;
    [HideInInspector]
    public bool active;
    [HideInInspector] public List<GameObject> listGenerator = new List<GameObject>();
    [SerializeField] private bool loadFeatures = true;

    void Start()
    {
        listGenerator.Clear();

        ControlGame.instance.SetConsoleCamera(this);
        _Start();
        SetLight(false);
    }

    /// <summary>
    /// startTime keeps the full duration used to reset timeHacking. Example: timeHacking 5 with
    /// hacking 2 empties the timer in 2.5 seconds. With loadFeatures, saved base parameter 0 sets
    /// the duration, and in menu or base-change modes parameter 1 sets the camera limit.
    /// </summary>
    public void _Start()
    {
        startTime = timeHacking;
        hacking = Improvement.GetValue("Player", "Hack", PlayerSave.GetInt("TimeHackingLevel"), "step");

        if (loadFeatures)
        {
            BaseSaveSystem.ObjBase obj = GetComponent<BaseSaveSystem.ObjBase>();
            timeHacking = startTime = Improvement.GetValue("ConsoleCamera", "Time", (int)BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[0], "step");

            if (ControlGame._typeGame == ControlGame.TypeGame.Menu || ControlGame._typeGame == ControlGame.TypeGame.ChangeBase)
            {
                MaxRoomUI.instance.SetLimitCameras((int)Improvement.GetValue("ConsoleCamera", "MaxCamera", (int)BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[1], "step"));
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (active)
        {
            if (other.gameObject.CompareTag("PlayerEvent"))
            {
                startHacking = true;
            }

            if (other.gameObject.CompareTag("PlayerEvent"))
            {
                player = true;
                PlayerController.instance._cameraHacking = this;
                if(TutorialGame.Tutorial.MiniTutorial())
                {
                    MiniTutorial.instance.HackedCamera();
                }
            }

            // The DroneController sits two parents above the trigger collider. Only a hack drone
            // starts hacking, but any drone is remembered in drone.
            if (other.gameObject.CompareTag("DroneEvent"))
            {
                drone = other.gameObject.transform;
                DroneController _drone = other.transform.parent.transform.parent.GetComponent<DroneController>();
                if (_drone._type == DroneController.Type.hack)
                {
                    startHacking = true;
                }
            }
        }
    }

    /// <summary>
    /// The hack resets only when exactly one hacker was recorded, so if both player and drone are
    /// inside, one leaving keeps the timer running. The flags are updated after this check.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (active)
        {
            if (other.gameObject.CompareTag("PlayerEvent") || other.gameObject.CompareTag("DroneEvent"))
            {
                if (drone == null && player)
                {
                    startHacking = false;
                    timeHacking = startTime;
                    CanvasFallow.instance.DestroyHacking(transform);
                }
                else if(drone != null && !player)
                {
                    startHacking = false;
                    timeHacking = startTime;
                    CanvasFallow.instance.DestroyHacking(transform);
                }
            }
            if (other.gameObject.CompareTag("DroneEvent"))
            {
                drone = null;
            }
            if (other.gameObject.CompareTag("PlayerEvent"))
            {
                player = false;
                PlayerController.instance._cameraHacking = null;
            }
        }
    }

    /// <summary>
    /// Drops the player from the hack; a hack run by a drone keeps going.
    /// </summary>
    public void Exit()
    {
        if (drone == null && player)
        {
            startHacking = false;
            timeHacking = startTime;
            CanvasFallow.instance.DestroyHacking(transform);
        }
        PlayerController.instance._cameraHacking = null;
        player = false;
    }

    /// <summary>
    /// active gates both trigger handlers, so a camera with its lights off cannot be hacked.
    /// </summary>
    public void SetLight(bool value)
    {
        for(int i = 0; i < lightEffect.Length; i++)
        {
            lightEffect[i].SetActive(value);
        }

        active = value;
        GameControllInLevel.CameraEnemyOff(value, false);
    }

    /// <summary>
    /// The countdown runs while timeHacking is not negative, so the hack finishes on the first
    /// frame after it drops below zero.
    /// </summary>
    void Update()
    {
        if (startHacking)
        {
            if (cameraEnabled)
            {
                if (timeHacking >= 0)
                {
                    timeHacking -= Time.deltaTime * hacking;
                    CanvasFallow.instance.CreateHacking(transform, startTime, timeHacking, LocalizationManager.GetWord("Game_HackingCamera"), 80);
                }
                else
                {
                    CanvasFallow.instance.DestroyHacking(transform);
                    cameraEnabled = false;
                    startHacking = false;
                    EndHacking();
                }
            }
        }
    }

    private void EndHacking()
    {
        ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.HackingCameraConsole,true);
        ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.HackingCameraConsole, true);
        GameControllInLevel.CameraEnemyOff(false, true);
        DailyQuest.Set(22);
        Quest.Set(TypeQuest.Type.HackingCameraConsole, 1);
    }

    /// <summary>
    /// Disabling the component stops Update, so no hack can progress afterwards.
    /// </summary>
    public void TurnOff(GameObject obj)
    {
        listGenerator.Remove(obj);
        if(listGenerator.Count <= 0)
        {
            SetLight(false);
            enabled = false;
        }
    }
}
