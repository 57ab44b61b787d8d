/*
 * Registers a hackable server with ControlGame and GameControllInLevel at start and plays its
 * sound only in Game or TestBase mode. When the player, or a drone of the hack type, enters its
 * trigger, it hands its crypto and info values to the attached HackingObj. Repeat resets the
 * hacking state and reports it to CanvasFallow.
 */
using UnityEngine;

public class ServerEnemy : MonoBehaviour
{
    public Transform head;

    public int crypto = 15;
    public int info = 10;

    public float percent = 50;

    private bool startHacking;

    private float timeHacking = 4;
    private float timeRandom = -1;

    private float value;

    private int bufferInt;
    private int gold;

    private int currentHack = 1;

    // Use this for initialization
    void Start()
    {

        ControlGame.instance.SetServer(this);

        GameControllInLevel.AddServer(this);

        sound = GetComponent<AudioSource>();

        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            sound.Play();
        }
    }

    AudioSource sound;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            GetComponent<HackingObj>().Set(crypto, info);

        }
        if (other.gameObject.CompareTag("DroneEvent"))
        {
            // The DroneController sits two parents above the trigger collider; a different
            // hierarchy yields null and the next line throws.
            DroneController drone = other.transform.parent.transform.parent.GetComponent<DroneController>();

            if (drone._type == DroneController.Type.hack)
            {
                GetComponent<HackingObj>().Set(crypto, info);
            }
        }
    }

    public void SetButton(GameObject obj)
    {
        // The button is shown only when stored Gold strictly exceeds gold.
        obj.SetActive(EncriptValue.GetInt("Gold") > gold ? true : false);
    }

    public void Repeat()
    {
        startHacking = true;
        timeHacking = 4;
        timeRandom = -1;

        CanvasFallow.instance.FinishHacking(gold, false, false, crypto, info, this, null);
    }

    /// <summary>
    /// Returns startHackingGold for attempt 1 and double the previous result from attempt 2 on; for
    /// example 100, 200, 400. Values below 1 return 0 and restart the chain. The local gold hides
    /// the field, which stays unchanged.
    /// </summary>
    int GoldNext(int currentGame)
    {
        int gold = 0;

        if (currentGame == 1)
        {
            gold = (currentGame)* GameControllInLevel.instance.startHackingGold;
        }
        else if (currentGame >= 2)
        {
            gold = 2 * bufferInt;
        }

        bufferInt = gold;

        return gold;
    }

}
