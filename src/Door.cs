using UnityEngine;

/// <summary>
/// Door between rooms. A closed door (its room is not open on this base) stays shut; a locked one
/// (a tutorial step) waits until it is unlocked. Otherwise the player, or a hack drone, standing in
/// its trigger hacks it open in hackTime seconds (the control console's Door upgrade), sped up by
/// the player's Hack upgrade. A key taken from a guard opens it at once.
/// </summary>
public class Door : MonoBehaviour
{
    public int room;
    public bool close = true;
    public bool locked;
    /// <summary>
    /// The door leaf, which blocks the way until the door is open.
    /// </summary>
    [SerializeField] private GameObject doorObj;

    private float timeHacking = 5f;
    private float startTime = 5f;
    private float hacking = 1f;
    private bool player;
    private bool drone;
    private bool open;

    void Start()
    {
        ControlGame.instance.SetDoor(this);
    }

    public void _Start(float hackTime)
    {
        timeHacking = startTime = hackTime;
        hacking = Improvement.GetValue("Player", "Hack", PlayerSave.GetInt("TimeHackingLevel"), "step");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            player = true;
            PlayerController.instance._doorHacking = this;
        }
        if (other.gameObject.CompareTag("DroneEvent") && other.transform.parent.parent.GetComponent<DroneController>()._type == DroneController.Type.hack)
        {
            drone = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            player = false;
            PlayerController.instance._doorHacking = null;
        }
        if (other.gameObject.CompareTag("DroneEvent"))
        {
            drone = false;
        }
        // Progress is lost once nobody hacks any more.
        if (!player && !drone && !open)
        {
            timeHacking = startTime;
            CanvasFallow.instance.DestroyHacking(transform);
        }
    }

    void Update()
    {
        if (open || close || locked || (!player && !drone)) return;

        if (player && PlayerController.instance.keyDoor)
        {
            PlayerController.instance.keyDoor = false;
            timeHacking = -1f;
        }
        timeHacking -= Time.deltaTime * hacking;
        // The same "Hacking" label as the camera console's.
        CanvasFallow.instance.CreateHacking(transform, startTime, timeHacking, LocalizationManager.GetWord("Game_HackingCamera"), 80);
        if (timeHacking < 0)
        {
            Open();
        }
    }

    void Open()
    {
        open = true;
        CanvasFallow.instance.DestroyHacking(transform);
        doorObj.SetActive(false);
        if (player)
        {
            PlayerController.instance._doorHacking = null;
        }
        ScoreLevel.SetLevelScore(ScoreLevel.TypeLevelScore.HackingDoor, false);
        ScoreLevel.SetShadowScore(ScoreLevel.TypeShadowScore.HackingDoor, false);
        Quest.Set(player ? TypeQuest.Type.HackingDoor : TypeQuest.Type.DroneHackingDoor, 1);
    }
}
