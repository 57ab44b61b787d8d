/*
 * Main-menu entry points for UI buttons: opening and closing panels, the shop tabs, chat,
 * alliance, help, cloud restore, scene loading and the inventory views. Opening a panel stops the
 * follow camera through CameraButton, and ClosePanel lets it move again. The inventory methods
 * choose which box and player arrays are active and hand them to the shared Inventary.
 * DisableCamera and _CamSet share dontCamera, so a quick enable request cancels a pending disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using NetworkAsync.Chat;
using NetworkAsync.Alliance;
using NetworkAsync.Profile;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance to wake; other scripts call the menu through it.
    /// </summary>
    public static MainMenu instance;

    [SerializeField]
    private Transform[] parent;

    private GameObject objUI;
    [SerializeField]
    private GameObject quit;

    public Inventary inventary;
    [SerializeField]
    private InventoryArray[] arrayInventary;

    [SerializeField]
    private InventoryArray[] arrayInventaryPlayer;
    public GameObject[] butFlash;

    private int subtitle;
    [SerializeField]
    private GameObject roomEditor;

    /// <summary>
    /// Set by DisableCamera(false) to stop a pending _CamSet from turning the camera off.
    /// </summary>
    private bool dontCamera;
    private Camera _camera;

    private void Awake()
    {
        instance = this;
    }

    public void OpenPanel(GameObject obj)
    {
        obj.SetActive(true);
        // Stops the follow camera so that input on the panel does not also move the view.
        CameraButton(false);
    } 

    public void ClosePanel(AnimationMenu obj)
    {
        obj.Close();
        CameraButton(true);
    }

    public void PanelOpen(GameObject obj)
    {
        obj.SetActive(true);
        CameraButton(false);
    }

    public void PanelClose(GameObject obj)
    {
        // Unlike ClosePanel, this leaves the follow camera stopped.
        obj.SetActive(false);
    }

    public void OpenFind()
    {
        MenuFind.Open();
    }

    public void OpenControlConsole()
    {
       ControlConsoleMenu.instance.Open();
    }

    /// <summary>
    /// num is both an index into shopButtons and the ShopPanel value, so the two must be in the
    /// same order; the chosen tab's button is disabled so it reads as selected.
    /// </summary>
    public void ShopButtons(int num)
    {
        for(int i=0;i< UIMenu.instance.shopButtons.Length; i++)
        {
            UIMenu.instance.shopButtons[i].GetComponent<Button>().interactable = true;
        }
        UIMenu.instance.shopButtons[num].GetComponent<Button>().interactable = false;
        UIMenu.OpenShop((UIMenu.ShopPanel)num);
    }

    public void OpenShopContainer()
    {
        UIMenu.OpenShop(UIMenu.ShopPanel.Box);
    }

    public void GetAllData()
    {
        ProfilePlayer.GetAllData();
    }

    public void CameraButton(bool _open)
    {
        FallowCamera.move = _open;
    }

    public void OpenHelp()
    {
        Application.OpenURL("https://wiki.gamestudio.example/");
        Analytics.CustomEvent("Open Help from setting", new Dictionary<string, object>());
    }

    public void OpenChat()
    {
        ChatControl.instance.Open();
    }

    public void OpenAlliance()
    {
        CheckInternet.Connect(true);
        StartCoroutine(_connect());
    }

    /// <summary>
    /// Waits frame by frame for the connection check from OpenAlliance, then quits without opening
    /// anything if offline.
    /// </summary>
    IEnumerator _connect()
    {
        while (CheckInternet.load)
        {
            yield return null;
        }

        if (!CheckInternet.connect)
        {
            yield break;
        } 
        AllianceControll.instance.OpenAlliance(true);
        // A player with no alliance does not get the extra alliance panel.
        if (Alliance.AllianceID == string.Empty)
        {
            AllianceUI.instatnce.panelMoreAlliance.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the target scene and game type in static fields for the loader, then goes to the
    /// "load" scene, which reads them.
    /// </summary>
    public void StartScene(string _name, ControlGame.TypeGame _type)
    {
        ControlGame._typeGame = _type;
        LoadScene.nameLoad = _name;
        SceneManager.LoadSceneAsync("load");
    }

    public void ChangeBase()
    {
        PositionObject.instance.Change(true);
        PositionObject.instance.buttonClose.SetActive(true);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            quit.SetActive(true);
        }
    }

    public void RestoreSave()
    {
        Analytics.CustomEvent("Restore save", new Dictionary<string, object>());
        // OkRestore runs if the player confirms; PanelOk.Close is passed as the other callback.
        PanelOk.Open(LocalizationManager.GetWord("YouAreRestore"), false, OkRestore, PanelOk.Close, LocalizationManager.GetWord("Restore"), string.Empty);
       
    }

    public void OkRestore()
    {
        PlayerSaveCloud.CloudSaveFile();
    }

    public void RestartGame()
    {
        PlayerSaveCloud.CloudSaveFile();
    }

    public void PlayButton()
    {
        AudioManager.Play("Button");
    }

   /// <summary>
   /// value picks one box array: every array is hidden, the shared container (parent of array 0) is
   /// shown, then only the chosen one, which becomes Inventary's box. Value 2 also refreshes and
   /// opens LockedInfo.
   /// </summary>
   public void OpenInventary(int value)
    {
        for(int i = 0; i < arrayInventary.Length; i++)
        {
            arrayInventary[i].gameObject.SetActive(false);
        }

        arrayInventary[0].gameObject.transform.parent.gameObject.SetActive(true);
        arrayInventary[value].gameObject.SetActive(true);
        inventary.SetArrayBox(arrayInventary[value]);

        UIMenu.instance.OpenInventary();

        for(int i = 0; i < butFlash.Length; i++)
        {
            butFlash[i].SetActive(false);
        }

        if(value==2)
        {
            LockedInfo.instance.ClearObjs();
            LockedInfo.instance.UpdateLockedFlash();
            LockedInfo.instance.Open();
        }
    }

   /// <summary>
   /// Changes which array Inventary uses without showing or hiding anything.
   /// </summary>
   public void SetInventaryArray(int value)
    {
        inventary.SetArrayBox(arrayInventary[value]);
    }

    /// <summary>
    /// Afterwards refreshes whichever of the room editor, enemy search or drones panel is open so
    /// it shows the inventory changes.
    /// </summary>
    public void CloseInventary()
    {
        inventary.SetSelectDefault();

        if (roomEditor.activeSelf)
        {
            BaseEditor.instance.CheckRoom();
        }

        if(FindEnemy.instance.Active())
        {
            FindEnemy.instance.GetDataPlayer();
        }

        if (BaseDronesMenu.instance.PanelActive())
        {
            BaseDronesUI.instance.OpenPanel();
        }
    }

    /// <summary>
    /// Values 0 and 1 show that player array; 2 opens the alliance bank using player array 1 and
    /// hides the box container; 3 pairs box array 3 with player array 0. Any other value only hides
    /// all player arrays and turns the bank panel off.
    /// </summary>
    public void OpenInventaryPlayer(int value)
    {
        for (int i = 0; i < arrayInventaryPlayer.Length; i++)
        {
            arrayInventaryPlayer[i].gameObject.SetActive(false);
        }

        if (value == 1|| value == 0)
        {
            arrayInventaryPlayer[value].gameObject.SetActive(true);
            inventary.SetArrayPlayer(arrayInventaryPlayer[value]);
        }
        else if (value == 2)
        {
            inventary.SetArrayBox(arrayInventary[0]);
            arrayInventaryPlayer[value - 1].gameObject.SetActive(true);
            inventary.SetArrayPlayer(arrayInventaryPlayer[value - 1]);
            UIMenu.instance.OpenInventary();
            for (int i = 0; i < arrayInventary.Length; i++)
            {
                arrayInventary[i].gameObject.SetActive(false);
            }
            arrayInventary[0].gameObject.transform.parent.gameObject.SetActive(false);
            AllianceBank.instance.Open(inventary);
        }
        // Runs for every value, so the bank panel is on only in mode 2.
        AllianceBank.instance.SetPanel(value == 2);

        if (value == 3)
        {
            inventary.SetArrayBox(arrayInventary[3]);
            inventary.SetArrayPlayer(arrayInventaryPlayer[0]);
            UIMenu.instance.OpenInventary();
            for (int i = 0; i < arrayInventary.Length; i++)
            {
                arrayInventary[i].gameObject.SetActive(false);
            }
            arrayInventary[3].gameObject.SetActive(true);
            arrayInventary[0].gameObject.transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < arrayInventaryPlayer.Length; i++)
            {
                arrayInventaryPlayer[i].gameObject.SetActive(false);
            }
            arrayInventaryPlayer[0].gameObject.SetActive(true);
            for (int i = 0; i < butFlash.Length; i++)
            {
                butFlash[i].SetActive(false);
            }
        }
    }


    public void DontOpenCamera(bool value)
    {
    }

    /// <summary>
    /// true turns the main camera off after 0.5 seconds; false turns it on at once and cancels a
    /// pending turn-off.
    /// </summary>
    public void DisableCamera(bool value)
    {
       
            if (value)
            {
                dontCamera = false;
                StartCoroutine(_CamSet());
            }
            else
            {
                if (_camera == null)
                {
                    _camera = Camera.main;
                }
                dontCamera = true;
                // Camera.main is fetched once and cached in _camera for later calls.
                _camera.enabled = true;
            }
    }

    IEnumerator _CamSet()
    {
        yield return new WaitForSeconds(0.5f);
        if (_camera == null)
        {
            _camera = Camera.main;
        }
        if (!dontCamera)
        {
            _camera.enabled = false;
        }
        // Reset so the next DisableCamera(true) works even if this turn-off was cancelled.
        dontCamera = false;
    }

    public void OpenCryptoShop()
    {
        UIMenu.OpenShop(UIMenu.ShopPanel.Crypto);
        // Opening and closing the offer both set the same flag to 1.
        PlayerSave.SetInt("SafeboxOpenPanel", 1, true);

        Analytics.CustomEvent("Safe box: Open shop", new Dictionary<string, object>());
    }

    public void CloseCryptoShop()
    {
        Analytics.CustomEvent("Safe box: Close panel offer", new Dictionary<string, object>());
        PlayerSave.SetInt("SafeboxOpenPanel", 1, true);
    }
}
