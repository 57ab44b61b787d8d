/*
 * Runs the main-menu tutorial as a set of one-shot hint steps. UI handlers call its public
 * methods, and most methods act only once the step before them has happened; each then closes the
 * current Tutorial hint and opens the next text or pointer. Progress that must survive a restart
 * is kept in PlayerSave keys, above all the stage under "TutorialMenu" (0 to 8), while bool fields
 * track steps within one session. _Start launches StartTutorialLater, which reads the saved stage
 * after a delay and resumes at the matching hint. Separate chains cover the market purchase, base
 * editor, server transcript, enemy gun and laboratory cards, and most steps send an Analytics
 * custom event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using NetworkAsync.Profile;
using TutorialGame;

/// <summary>
/// Other code reaches one scene component through the static instance field; the tutorial text
/// comes from LocalizationManager keys.
/// </summary>
public class TutorialMainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds the component that woke most recently and is null before any Awake
    /// has run.
    /// </summary>
    public static TutorialMainMenu instance;

    /// <summary>
    /// These transforms are pointer targets passed to Tutorial.Open; buttonAtack is also shown or
    /// hidden depending on the stage.
    /// </summary>
    [SerializeField] private Transform buttonBlackmarcket;
    [SerializeField] private Transform buttonGuard;
    [SerializeField] private Transform bmClose;
    [SerializeField] private Transform buttonAtack;
    [SerializeField] private Transform buttonMenuBase;
    [SerializeField] private Transform buttonEditorBase;

    public GameObject blackMarcketPanel;
    /// <summary>
    /// True only during the stage-0 market part. StartTutorialLater sets it, and BMClose or
    /// FinishEnemyBM clear it when moving on to stage 1.
    /// </summary>
    [HideInInspector] public bool startTutorial;
    /// <summary>
    /// These flags last only as long as this component. Each marks a step as done so its handler
    /// runs once per session; a restart clears them, while the PlayerSave stage remains.
    /// </summary>
    bool openBM;
    bool openCC;
    bool buyEnemy;
    [HideInInspector] public bool shippingEnemy;
    /// <summary>
    /// Set by BMShipping when a delivery ends while the market panel is open; FinishEnemyBM reads
    /// it to hand over to ShippingEnemyBM.
    /// </summary>
    bool waitBM;
    /// <summary>
    /// Gate for OpenFindPanel, the first step of the base-editor chain; set when stage 1 begins.
    /// </summary>
    [HideInInspector] public bool editorStart;
    bool openFind;
    bool openEditor;
    bool openWarehouse;
    bool createGhost;
    bool installGhost;
    bool saveBase;
    bool attack;
    bool openAttack;
    bool buyServer;
    bool installServer;

    public Transform butTranscriptInfo;
    [HideInInspector] public bool transcriptInfo;
    bool openTranscript;
    bool allInf;
    [SerializeField] private Transform infoButtonStart;
    [SerializeField] private Transform infoButtonFinish;
    bool startInfo;
    bool finishInfo;
    /// <summary>
    /// Counter for the server-purchase path. Stage 3 sets it to 1, then OpenCC moves it to 2,
    /// OpenBM to 3, OpenGuarBM to 4 and BuyEnemyBM to 5. No method here reacts to 5.
    /// </summary>
    int serverBuy;
    bool buyGun;
    bool clickEnemy, selectGun;
    bool installLaboratory, openDrawnign, selectCard, useCard;

    void Awake()
    {
        instance = this;
    }

    public void _Start()
    {
        // Can run more than once (BMShipping calls it), and each call starts another coroutine.
        if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
            StartCoroutine(StartTutorialLater());
    }
    
    /// <summary>
    /// Static, so the saved stage can be read without the instance.
    /// </summary>
    public static int TutorialMenu()
    {
        return PlayerSave.GetInt("TutorialMenu");
    }
    
    IEnumerator StartTutorialLater()
    {
        yield return new WaitForSeconds(1);
        // Any sign of earlier market progress, or TutorialParam equal to 1, marks the sequence
        // finished with stage 8 and stops here without a hint. For example, BM_Enemy equal to 2
        // ends it even when TutorialMenu is still 0.
        if (PlayerSave.GetInt("BM_CameraConsole") == 1 || PlayerSave.GetInt("BM_Enemy") > 1 || PlayerSave.GetInt("BM_Server") > 1 || PlayerSave.GetInt("BM_Turret") > 1|| PlayerSave.GetInt("TutorialParam") == 1)
        {
            PlayerSave.SetInt("TutorialMenu", 8, true);
            yield break;
        }

        // Stages 0, 1, 3, 6 and 7 hide the attack button. Stages 2, 4 and 5 show it only once the
        // card-award key is 1; otherwise its state is left unchanged.
        if (PlayerSave.GetInt("TutorialMenu") == 0 || PlayerSave.GetInt("TutorialMenu") == 1 || PlayerSave.GetInt("TutorialMenu") == 3 || PlayerSave.GetInt("TutorialMenu") == 6 || PlayerSave.GetInt("TutorialMenu") == 7)
        {
            buttonAtack.gameObject.SetActive(false);
        }
        else if (PlayerSave.GetInt("TutorialM_CardAward") == 1)
        {
            buttonAtack.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(2);
        if (PlayerSave.GetInt("TutorialMenu") == 0)
        {
            startTutorial = true;
            // Sub-stage 0 means nothing has been bought yet, so the first hint opens. Otherwise a
            // purchase was made in an earlier session: openBM and openCC are set so the market
            // steps are skipped, and BuyEnemyBM points at the enemy items again and rewrites
            // sub-stage 1.
            if (PlayerSave.GetInt("TutorialMenuBuyEnemy") == 0)
            {
                Tutorial.Open(LocalizationManager.GetWord("Tutorial_9"), Tutorial.SideOpen.Right, 4);
                Analytics.CustomEvent("Tutorial main menu: Start");
            }
            else
            {
                openBM = true;
                openCC = true;
                Tutorial.CloseArrowLevel();
                BuyEnemyBM();
                Analytics.CustomEvent("Tutorial main menu: Start after wait");
            }
        }
        else if (PlayerSave.GetInt("TutorialMenu") == 1)//после покупки гарда
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_14"), Tutorial.SideOpen.Right, 0);
            Tutorial.Open(buttonMenuBase, 0);
            // Lets OpenFindPanel respond, which starts the editor chain.
            editorStart = true;
            Analytics.CustomEvent("Tutorial main menu: Start after shipping enemy");
            print("STart tutorial menu 1");
        }
        else if (PlayerSave.GetInt("TutorialMenu") == 2)
        {
            // Stage 2 is saved by InstallGhost, so a restart between placing the ghost and
            // attacking comes back to the attack hint.
            Attack();
        }
        else if (PlayerSave.GetInt("TutorialMenu") == 3)
        {
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_24"), Tutorial.SideOpen.Left, 0);
            Tutorial.OpenArrow(ControlConsole.instance.transform, 0);
            // Starts the server path so that OpenCC, OpenBM, OpenGuarBM and BuyEnemyBM steer the
            // player toward a Server item.
            serverBuy = 1;
            Analytics.CustomEvent("Tutorial main menu: Start after Mini 1");
        }
        else if (PlayerSave.GetInt("TutorialMenu") == 4 && !buyServer)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_25"), Tutorial.SideOpen.Right, 0);
            Analytics.CustomEvent("Tutorial main menu: Buy server");
        }
        else if (PlayerSave.GetInt("TutorialMenu") == 6)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_32"), Tutorial.SideOpen.Left, 0);
            Analytics.CustomEvent("Tutorial main menu: Start after 2 scene mini tut");
        }
        else if (PlayerSave.GetInt("TutorialMenu") == 7)
        {
            // Setting buyGun lets ClickEnemy continue the gun chain even though BuyEnemyGun did
            // not run in this session.
            buyGun = true;
            EnGun();
        }

        // Only a fresh stage-0 run gets here. After a further 4 seconds (7 in all since _Start),
        // the console gets an arrow and the Tutorial_10 hint, which OpenCC later closes.
        if (startTutorial && PlayerSave.GetInt("TutorialMenuBuyEnemy") == 0)
        {
            yield return new WaitForSeconds(4f);
            Tutorial.OpenArrow(ControlConsole.instance.transform, 0);
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_10"), Tutorial.SideOpen.Right, 0);
            Analytics.CustomEvent("Tutorial main menu: Start select CC");
        }
    }

    /// <summary>
    /// The two checks are independent rather than else-linked, so one call can serve the stage-0
    /// path, the server path, or both.
    /// </summary>
    public void OpenCC()
    {
        if (!openCC && startTutorial)
        {
            Tutorial.CloseArrowLevel();

            Tutorial.Close();
            Tutorial.Open(buttonBlackmarcket, 0);
            Analytics.CustomEvent("Tutorial main menu: Open CC");
            openCC = true;
        }
        if(serverBuy == 1)
        {
            Tutorial.CloseArrowLevel();

            Tutorial.Close();
            Tutorial.Open(buttonBlackmarcket, 0);
            Analytics.CustomEvent("Tutorial main menu: Open CC for buy server");
            serverBuy = 2;
        }
    }

    public void OpenBM()
    {
        // The first branch moves the stage-0 path on. The second only points at the guard button
        // again after an earlier purchase and leaves openBM unchanged.
        if (!openBM && openCC)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_11"), Tutorial.SideOpen.Right, 0);
            Tutorial.Open(buttonGuard, 0);
            openBM = true;
            Analytics.CustomEvent("Tutorial main menu: Open BM");
        }
        else if (PlayerSave.GetInt("TutorialMenuBuyEnemy") == 1 && PlayerSave.GetInt("TutorialMenu") == 0)
        {
            Tutorial.Open(buttonGuard, 0);
            Analytics.CustomEvent("Tutorial main menu: Open BM after buy enemy");
        }
        // Server path step from 2 to 3.
        if(serverBuy == 2)
        {
            Tutorial.Close();
            Tutorial.Open(buttonGuard, 0);
            Analytics.CustomEvent("Tutorial main menu: Open BM for buy server");
            serverBuy = 3;
        }
    }

    /// <summary>
    /// A separate _but coroutine starts for each matching item. If the list holds two Enemy items,
    /// both get pointers after the delay.
    /// </summary>
    public void OpenGuarBM()
    {
        if (!buyEnemy && openBM && PlayerSave.GetInt("TutorialMenuBuyEnemy") == 0)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_12"), Tutorial.SideOpen.Left, 0);
            for (int i = 0; i < BlackMarcket.instance.itemList.Count; i++)
            {
                if (BlackMarcket.instance.itemList[i].type == BlackMarcket.TypeShop.Enemy)
                {
                    StartCoroutine(_but(i));
                }
            }
            Analytics.CustomEvent("Tutorial main menu: Open Guard in BM");
        }
        else if (PlayerSave.GetInt("TutorialMenuBuyEnemy") == 1 && PlayerSave.GetInt("TutorialMenu") == 0)
        {
            Tutorial.Close();
            for (int i = 0; i < BlackMarcket.instance.itemList.Count; i++)
            {
                if (BlackMarcket.instance.itemList[i].type == BlackMarcket.TypeShop.Enemy)
                {
                    StartCoroutine(_but(i));
                }
            }
            Analytics.CustomEvent("Tutorial main menu: Open Guard in BM after buy enemy");
        }
        // The server path looks for Server-type items instead and moves serverBuy from 3 to 4.
        if(serverBuy == 3)
        {
            Tutorial.Close();
            for (int i = 0; i < BlackMarcket.instance.itemList.Count; i++)
            {
                if (BlackMarcket.instance.itemList[i].type == BlackMarcket.TypeShop.Server)
                {
                    StartCoroutine(_but(i));
                }
            }
            Analytics.CustomEvent("Tutorial main menu: Open Guard in BM for buy server");
            serverBuy = 4;
        }
    }

    /// <summary>
    /// Waits 1 second, then reads itemList[i] as it stands at that moment, so the index points into
    /// the list after the wait.
    /// </summary>
    IEnumerator _but(int i)
    {
        yield return new WaitForSeconds(1);
        Tutorial.Open(BlackMarcket.instance.itemList[i].button.transform, 0);
    }

    public void BuyEnemyBM()
    {
        if (!buyEnemy && startTutorial)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_13"), Tutorial.SideOpen.Left, 0);
            for (int i = 0; i < BlackMarcket.instance.itemList.Count; i++)
            {
                // Only this loop skips items whose button is null.
                if (BlackMarcket.instance.itemList[i].type == BlackMarcket.TypeShop.Enemy && BlackMarcket.instance.itemList[i].button != null)
                {
                    StartCoroutine(_but(i));
                }
            }
            // Saving sub-stage 1 is what lets a later launch take the resume branch in
            // StartTutorialLater and makes FinishEnemyBM and ShippingEnemyBM respond.
            PlayerSave.SetInt("TutorialMenuBuyEnemy", 1, true);
            buyEnemy = true;
            Analytics.CustomEvent("Tutorial main menu: Buy enemy");
        }
        


        // Last server-path step, 4 to 5; it only closes the hint.
        if(serverBuy == 4)
        {
            Tutorial.Close();
            Analytics.CustomEvent("Tutorial main menu: BM buy server");
            serverBuy = 5;
        }
    }

    public void FinishEnemyBM()
    {

        // This is the delivery-finished path when the market is not waiting. The sub-stage goes to
        // 2 and the menu stage to 1, and both are written with the flag set, so the next launch
        // resumes at the base-editor hint. A delivery that ended while the game was closed
        // finishes before StartTutorialLater has set startTutorial, so the saved stage is asked instead.
        if (!shippingEnemy && TutorialMenu() == 0 && PlayerSave.GetInt("TutorialMenuBuyEnemy") == 1 && !waitBM)
        {
            Tutorial.Close();
            shippingEnemy = true;
            PlayerSave.SetInt("TutorialMenuBuyEnemy", 2, true);
            Tutorial.Open(buttonMenuBase, 0);
            // Clearing startTutorial stops stage-0 handlers such as OpenCC and BuyEnemyBM from
            // firing again.
            startTutorial = false;
            editorStart = true;
            Tutorial.CloseArrowLevel();
            PlayerSave.SetInt("TutorialMenu", 1, true);
            Analytics.CustomEvent("Tutorial main menu: Enemy wait disable game");

        }
        else if (blackMarcketPanel.activeSelf && waitBM)
        {
            // ShippingEnemyBM still needs startTutorial and sub-stage 1 before it does anything.
            ShippingEnemyBM();
            print("FinishEnemyBM  waitBM: " + waitBM);
            Analytics.CustomEvent("Tutorial main menu: Enemy wait in BM");
        }
    }

    /// <summary>
    /// Points at the market close button and sets shippingEnemy, which BMClose then requires
    /// together with startTutorial.
    /// </summary>
    public void ShippingEnemyBM()
    {
        if (!shippingEnemy && startTutorial && PlayerSave.GetInt("TutorialMenuBuyEnemy") == 1)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_14"), Tutorial.SideOpen.Right, 0);
            Tutorial.Open(bmClose, 0);
            shippingEnemy = true;
            Analytics.CustomEvent("Tutorial main menu: Shipping for gold enemy");
        }
    }

    /// <summary>
    /// Moves the tutorial to stage 1. Unlike most writes here, the stage is set without the extra
    /// argument and then PlayerSave.Save(true) is called.
    /// </summary>
    public void BMClose()
    {
        if (shippingEnemy && startTutorial)
        {
            Tutorial.Close();
            Tutorial.Open(buttonMenuBase, 0);
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_14"), Tutorial.SideOpen.Right, 0);
            startTutorial = false;
            editorStart = true;
            PlayerSave.SetInt("TutorialMenu", 1);
            PlayerSave.Save(true);
            Tutorial.CloseArrowLevel();
            Analytics.CustomEvent("Tutorial main menu: Close BM");
        }
    }

    public void SetClosePanel()
    {
    }

    /// <summary>
    /// Acts only at stage 0. With the panel closed it runs BMClose and then _Start, which starts
    /// another StartTutorialLater; with the panel open it sets waitBM for FinishEnemyBM.
    /// </summary>
    public void BMShipping()//метод викликається в меню БМ
    {
        if (PlayerSave.GetInt("TutorialMenu") == 0)
        {
            if (!blackMarcketPanel.activeSelf)
            {
                Analytics.CustomEvent("Tutorial main menu: Shipping enemy after start game");
                BMClose();
                _Start();
                print("bm shiping tutorial");
            }
            else
            {
                waitBM = true;
                print("waitBM: " + waitBM);
            }
        }
    }

    /// <summary>
    /// Each method in the editor chain needs the flag set by the one before: OpenFindPanel,
    /// OpenEditorBase, OpenWarehouse, CreateGhost, InstallGhost, SaveBase.
    /// </summary>
    public void OpenFindPanel()
    {
        if (!openFind && editorStart)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_16"), Tutorial.SideOpen.Right, 0);
            Tutorial.Open(buttonEditorBase, 0);
            openFind = true;
            Analytics.CustomEvent("Tutorial main menu: Open find panel");
        }
    }

    public void OpenEditorBase()
    {
        if (!openEditor && openFind)
        {
            // Hides the test, save and close buttons while the editor is guided. InstallGhost
            // shows save again, and SaveBase brings back test and close.
            PositionObject.instance.buttonTest.SetActive(false);
            PositionObject.instance.butSave.gameObject.SetActive(false);
            PositionObject.instance.buttonClose.SetActive(false);

            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_17"), Tutorial.SideOpen.Right, 4);
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_18"), Tutorial.SideOpen.Right, 4.5f, 0);
            Tutorial.Open(PositionObject.instance.butWarehouse.transform, 4.5f, 0);
            openEditor = true;
            Analytics.CustomEvent("Tutorial main menu: Open editor");
        }
    }

    public void OpenWarehouse()
    {
        if (!openWarehouse && openEditor)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_19"), Tutorial.SideOpen.Right, 0);
            openWarehouse = true;
            Analytics.CustomEvent("Tutorial main menu: Open warehouse");
        }
    }

    public void CreateGhost()
    {
        if (!createGhost && openWarehouse)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_20"), Tutorial.SideOpen.Right, 0);
            createGhost = true;
            Analytics.CustomEvent("Tutorial main menu: Create ghost");
        }
    }

    public void InstallGhost()
    {
        if (!installGhost && createGhost)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_21"), Tutorial.SideOpen.Right, 4);

            Tutorial.Open(MaxRoomUI.instance.maxBarrel.transform, 4);

            // The save button comes back here so the Tutorial_22 pointer has a visible target.
            PositionObject.instance.butSave.gameObject.SetActive(true);
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_22"), Tutorial.SideOpen.Right, 4.5f, 0);
            Tutorial.Open(PositionObject.instance.butSave.transform, 4.5f, 0);

            installGhost = true;
            // Stage 2 is saved here, before the base is saved, so a restart resumes at the attack
            // hint.
            PlayerSave.SetInt("TutorialMenu", 2);
            PlayerSave.Save(true);
            Analytics.CustomEvent("Tutorial main menu: Install ghost");
        }
    }

    public void SaveBase()
    {
        if (!saveBase && installGhost)
        {
            PlayerSave.SetInt("TutorialMenu", 2);
            buttonAtack.gameObject.SetActive(true);
            PositionObject.instance.buttonTest.SetActive(true);
            PositionObject.instance.buttonClose.SetActive(true);
            Tutorial.Close();
            saveBase = true;
            PlayerSave.Save(true);
            // Writes "1" under the profile key "Tutorial", with an empty third argument, alongside
            // the local stage.
            ProfilePlayer.Set("Tutorial", "1", string.Empty);
            Analytics.CustomEvent("Tutorial main menu: Save base");
            // Goes straight to the attack hint instead of waiting for a restart.
            Attack();
        }
    }

    /// <summary>
    /// Guarded only by the attack flag, so the stage-2 resume and SaveBase share one showing per
    /// session.
    /// </summary>
    public void Attack()
    {
        if (!attack)
        {
            buttonAtack.gameObject.SetActive(true);
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_23"), Tutorial.SideOpen.Right, 0);
            Tutorial.Open(buttonAtack, 0);
            Analytics.CustomEvent("Tutorial main menu: Attack");
            attack = true;
        }
    }

    /// <summary>
    /// The scene number appears only in the analytics event name; scene 2 gives "Open attack scene
    /// 2".
    /// </summary>
    public void OpenAttack(int scene)
    {
        if (!openAttack)
        {
            Analytics.CustomEvent("Tutorial main menu: Open attack scene " + scene);
            Tutorial.Close();
            openAttack = true;
        }
    }

    public void BuyServer()
    {
        // Moves the saved stage from 3 to 4.
        if (!buyServer && TutorialMenu() == 3)//когда первый раз заходит в БМ
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_25"), Tutorial.SideOpen.Right, 0);
            PlayerSave.SetInt("TutorialMenu", 4, true);
            buyServer = true;
            Analytics.CustomEvent("Tutorial main menu: Buy server");
        }
    }

    public void InstallServer()
    {
        // Installing counts only at stage 4 and moves the stage to 5. StartTutorialLater has no stage 5 branch,
        // so nothing is shown on the next launch until a later step is triggered.
        if (!installServer && TutorialMenu() == 4)//после покупки сервера военного устанавливается из Worldhouse
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_26"), Tutorial.SideOpen.Right, 0);
            PlayerSave.SetInt("TutorialMenu", 5, true);
            installServer = true;
            Analytics.CustomEvent("Tutorial main menu: Install server");
        }
    }

    /// <summary>
    /// Has no session flag, so the hint repeats on each call until FinishInfo writes 1 to
    /// TutorialM_OpenServer.
    /// </summary>
    public void OpenServer()
    {
        if (PlayerSave.GetInt("TutorialM_OpenServer") == 0)//после установки сервера на базу в 3 миссии
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_27"), Tutorial.SideOpen.Left, 4);
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_28"), Tutorial.SideOpen.Left, 4, 0);
            Analytics.CustomEvent("Tutorial main menu: Open server");
            Tutorial.Open(butTranscriptInfo, 4, 0);
        }
    }

    /// <summary>
    /// The caller passes the button to point at next. The chain then runs through AllInfo and
    /// StartInfo, each needing the flag before it.
    /// </summary>
    public void OpenTrtanscript(Transform butAllInfo)
    {
        if (!openTranscript && PlayerSave.GetInt("TutorialM_OpenServer") == 0)
        {
            Tutorial.Close();
            Tutorial.Open(butAllInfo, 0);
            Analytics.CustomEvent("Tutorial main menu: Open transcipt");
            openTranscript = true;
        }
    }

    public void AllInfo()
    {
        if (!allInf && openTranscript)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_29"), Tutorial.SideOpen.Left, 0);
            Tutorial.Open(infoButtonStart, 0);
            Analytics.CustomEvent("Tutorial main menu: Click all info");
            allInf = true;
        }
    }

    public void StartInfo()
    {
        if (!startInfo && allInf)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_30"), Tutorial.SideOpen.Left, 0);
            Tutorial.Open(infoButtonFinish, 0);
            Analytics.CustomEvent("Tutorial main menu: Start transcript info");
            startInfo = true;
        }
    }

    public void FinishInfo()
    {
        // Ends the transcript chain; it checks only the saved key, not startInfo.
        if (!finishInfo && PlayerSave.GetInt("TutorialM_OpenServer") == 0)
        {
            PlayerSave.SetInt("TutorialM_OpenServer", 1, true);
            Tutorial.Close();
            Analytics.CustomEvent("Tutorial main menu: Finish transcipt info");
            finishInfo = true;
        }
    }

    /// <summary>
    /// Writing the award key once makes it one-shot across sessions. The value 1 also lets
    /// StartTutorialLater show the attack button at stages 2, 4 and 5.
    /// </summary>
    public void OpenCard()
    {
        if (PlayerSave.GetInt("TutorialM_CardAward") == 0)
        {
            PlayerSave.SetInt("TutorialM_CardAward", 1, true);
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_31"), Tutorial.SideOpen.Left, 4);
            buttonAtack.gameObject.SetActive(true);
            Analytics.CustomEvent("Tutorial main menu: Panel card award");
        }
    }

    public void OpenListAttack()//Теперь не требуется
    {
        // One-shot across sessions through its own saved key.
        if (PlayerSave.GetInt("TutorialM_ListAttack") == 0)
        {
            PlayerSave.SetInt("TutorialM_ListAttack", 1, true);
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_ListAttack"), Tutorial.SideOpen.Left, 5);
            Analytics.CustomEvent("Tutorial main menu: List attack");
        }
    }

    public void BuyEnemyGun()//после 2 сложных тренировок (только первый вход в бм
    {
        // Moves the saved stage from 6 to 7 and opens the gun chain: ClickEnemy, SelectGun,
        // InstallGun.
        if (PlayerSave.GetInt("TutorialMenu") == 6)
        {
            PlayerSave.SetInt("TutorialMenu", 7, true);
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_33"), Tutorial.SideOpen.Left, 0);
            Analytics.CustomEvent("Tutorial main menu: Buy enemy gun");
            buyGun = true;
        }

    }

    /// <summary>
    /// Resume hint for stage 7; unlike the other steps it sends no analytics event.
    /// </summary>
    void EnGun()
    {
        Tutorial.Close();
        Tutorial.Open(LocalizationManager.GetWord("Tutorial_36"), Tutorial.SideOpen.Left, 0);
    }

    public void ClickEnemy()
    {
        // Needs buyGun from BuyEnemyGun or from the stage-7 resume, then points at the install
        // button of MoreUIControl.
        if (!clickEnemy && buyGun)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_34"), Tutorial.SideOpen.Left, 4);
            Tutorial.Open(MoreUIControl.instance.buttonInstall.transform, 4, 0);
            Analytics.CustomEvent("Tutorial main menu: Click enemy");
            clickEnemy = true;
        }
    }
    
    public void SelectGun()
    {
        if (!selectGun && clickEnemy)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_35"), Tutorial.SideOpen.Left, 0);
            Analytics.CustomEvent("Tutorial main menu: Click enemy");
            selectGun = true;
        }
    }

    public void InstallGun()
    {
        // This needs both the saved stage 7 and the in-session selectGun flag. Stage 8 ends the
        // stage sequence and makes StartTutorialLater show nothing.
        if (PlayerSave.GetInt("TutorialMenu") == 7 && selectGun)
        {
            PlayerSave.SetInt("TutorialMenu", 8, true);
            Tutorial.Close();
            Analytics.CustomEvent("Tutorial main menu: Install enemy gun");
            buttonAtack.gameObject.SetActive(true);
        }
    }

    public void LaboratoryInstall()
    {
        // A nonzero TutorialCardLearnX suppresses the whole laboratory chain, because
        // LaboratoryOpen checks the same key.
        if (PlayerSave.GetInt("TutorialM_Laboratory") == 0 && PlayerSave.GetInt("TutorialCardLearnX") == 0)
        {
            PlayerSave.SetInt("TutorialM_Laboratory", 1, true);
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("Tutorial_Laboratory"), Tutorial.SideOpen.Left, 5);
            Tutorial.OpenArrow(Laboratory.instance.transform, 0);
            Analytics.CustomEvent("Tutorial main menu: Install laboratory");
        }
    }

    public void LaboratoryOpen() {
        // Despite its name, installLaboratory marks that the laboratory was opened. The chain then
        // points in turn at the first menu button, the first drawing card, the use button and the
        // crypto button.
        if(!installLaboratory && PlayerSave.GetInt("TutorialM_Laboratory") == 1 && PlayerSave.GetInt("TutorialCardLearnX") == 0)
        {
            // Removes the arrow that LaboratoryInstall placed on the laboratory.
            Tutorial.CloseArrowLevel();
            Tutorial.Close();
            Tutorial.Open(LaboratoryMenu.instance.buttons[0].transform, 0);
            Analytics.CustomEvent("Tutorial main menu: Open laboratory");
            installLaboratory = true;
        }
    }
    
    public void OpenDrawning()
    {
        if (installLaboratory && !openDrawnign)
        {
            Tutorial.Close();
            Tutorial.Open(DrawningCard.instance.card[0].transform, 0);
            Analytics.CustomEvent("Tutorial main menu: Open drawning");
            openDrawnign = true;
        }
    }

    public void SelectCard()
    {
        if(openDrawnign && !selectCard)
        {
            Tutorial.Close();
            Tutorial.Open(DrawningCard.instance.buttonUse.transform, 0);
            Analytics.CustomEvent("Tutorial main menu: Select card");
            selectCard = true;
        }
    }

    public void UseCard()
    {
        if(selectCard && !useCard)
        {
            Tutorial.Close();
            Tutorial.Open(DrawningCard.instance.buttonCrypto.transform, 0);
            Analytics.CustomEvent("Tutorial main menu: Use card");
            useCard = true;
        }
    }
}
