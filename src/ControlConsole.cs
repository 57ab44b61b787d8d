/*
 * Sets up a control console whose hack pays out crypto and info. On start it registers with
 * ControlGame, loads the door hacking time and crypto space from saved base parameters, and then
 * starts every door with that time. Entering its trigger hands the rewards to HackingObj. Repeat
 * and SetButton drive the retry offered by the CanvasFallow failure panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Translation;

public class ControlConsole : MonoBehaviour
{
    public static ControlConsole instance;
    public int crypto;
    public int info;
    [Space(15)]
    public Transform head;
    [Space(15)]
    public Transform pointPath;
    private bool startHacking = false;
    private float value;
    private int bufferInt;
    private int gold;
    [SerializeField] private bool tutorial;
    [SerializeField] private bool loadFeatures = true;
    private float timeHacking = 4f;
    private float timeRandom = -1f;
    public float timeHackingDoor = 5f;
    public float spaceCrypto = 200f;
    private int currentHack = 1;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The 0.5 second wait comes before loading values, and the end-of-frame wait comes before
    /// starting the doors, so the doors receive the loaded timeHackingDoor.
    /// </summary>
    IEnumerator Start()
    {
        if (gameObject.name != "ControlConsole")
        {
            gameObject.name = "ControlConsole";
        }
        ControlGame.instance.SetControlConsole(this);
        ControlGame.instance.AddControlConsole(this);
        yield return new WaitForSeconds(0.5f);
        _Start();
        yield return new WaitForEndOfFrame();

        for (int i = 0; i < ControlGame.instance.door.Count; i++)
        {
            ControlGame.instance.door[i]._Start(timeHackingDoor);
        }
    }

    public void _Start()
    {
        if (loadFeatures)
        {
            BaseSaveSystem.ObjBase obj = GetComponent<BaseSaveSystem.ObjBase>();
            // Reads parameters 1 and 2. If reading fails, the catch pads the saved list with zeros
            // up to five entries, saves it back, and falls back to 5 and 2000.
            try
            {
                timeHackingDoor = Improvement.GetValue("ControlConsole", "Door", (int)BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[1], "step");
                spaceCrypto = Improvement.GetValue("ControlConsole", "Space", (int)BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[2], "step");
            }
            catch (System.Exception e)
            {
                List<float> list = new List<float>();

                for (int i = 0; i < BaseSaveSystem.BaseSaveControl.GetParam(obj.id).Count; i++)
                {
                    list.Add(BaseSaveSystem.BaseSaveControl.GetParam(obj.id)[i]);
                }

                for (int i = BaseSaveSystem.BaseSaveControl.GetParam(obj.id).Count; i < 5; i++)
                {
                    list.Add(0);
                }

                obj.SetParam(list);
                timeHackingDoor = 5f;
                spaceCrypto = 2000f;
                Debug.LogError("BAD Control console: " + e);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerEvent"))
        {
            GetComponent<HackingObj>().Set(crypto, info);

            if(TutorialGame.Tutorial.Check())
            {
                TutorialGame.Tutorial.CloseArrowLevel();
            }
        }
    }


    public void SetButton(GameObject obj)
    {
        // Shows the retry button only when the saved gold is strictly greater than gold.
        obj.SetActive(EncriptValue.GetInt("Gold") > gold ? true : false);
    }
    /// <summary>
    /// Calls FinishHacking with _open false while the failure panel is showing, so it only closes
    /// that panel. The Hacking sound is restarted afterwards because FinishHacking stops it.
    /// </summary>
    public void Repeat()
    {
        
        startHacking = true;
        timeHacking = 4f;
        timeRandom = -1f;
        CanvasFallow.instance.FinishHacking(gold, false, false, crypto, info, null, this);
        AudioManager.Play("Hacking");
    }

    /// <summary>
    /// Gives the price of each attempt: attempt 1 costs startHackingGold, each later attempt
    /// doubles the price held in bufferInt, and 0 or less gives 0. Example: with 50, the prices run
    /// 50, 100, 200.
    /// </summary>
    private int GoldNext(int currentGame)
    {
        int _gold = 0;

        if (currentGame == 1)
        {
            _gold = currentGame * GameControllInLevel.instance.startHackingGold;
        }
        else if (currentGame >= 2)
        {
            _gold = 2 * bufferInt;
        }

        bufferInt = _gold;
        return _gold;
    }
}
