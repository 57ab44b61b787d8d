/*
 * Drives a panel's opening and closing through the Animator bool "Reverse" and handles the
 * callbacks fired during those animations. Play sets "Reverse" true to open, and every close
 * method sets it false; the parameterless Close first refuses while certain tutorial steps are
 * running. The reverse field is armed by Reverse or CloseReverse and consumed by Exit or Destroy:
 * Exit then hides the panel, its parentClose objects or itself, or, with rectExit, slides them
 * 6000 units aside and stops the animator, and plays the open sound when unarmed. The Sounds
 * region forwards to AudioManager and GatchaController.
 */
using UnityEngine;

public class AnimationMenu : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start and again in Play, since Play can be called before Start has run.
    /// </summary>
    private Animator _anim;
    /// <summary>
    /// Armed by Reverse or CloseReverse; Exit and Destroy act only when it is set and then clear
    /// it.
    /// </summary>
    public bool reverse;

    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private GameObject[] parentClose;

    /// <summary>
    /// When set, Exit moves rects offscreen instead of deactivating objects.
    /// </summary>
    [SerializeField]
    private bool rectExit;

    [SerializeField]
    private bool playSoundPanel = true;
    [SerializeField]
    private bool playButton = true;

    private void Start()
    {
        _anim = GetComponent<Animator>();
    }

    public void Play()
    {
        if (_anim == null)
        {
            _anim = GetComponent<Animator>();
        }

        // Needed because Exit with rectExit disables the animator; without this the panel would
        // not animate open again.
        _anim.enabled = true;

        _anim.SetBool("Reverse", true);
    }

    public void Close()
    {
        // Each tutorial guard returns before the animator or sounds are touched, so the panel
        // stays open and silent.
        if (TutorialMainMenu.instance.startTutorial)
        {
            // In the buy-enemy tutorial step, closing is refused while the black market panel is
            // open and shippingEnemy is still false.
            if (PlayerSave.GetInt("TutorialMenuBuyEnemy", false) == 1 && !TutorialMainMenu.instance.shippingEnemy && TutorialMainMenu.instance.blackMarcketPanel.activeSelf)
            {
                return;
            }
        }

        if (TutorialMainMenu.instance.butTranscriptInfo != null && TutorialMainMenu.instance.butTranscriptInfo.transform.parent.gameObject.activeSelf)
        {
            // While the transcript info button's parent is shown, closing waits until the
            // server-opening tutorial step is marked done.
            if (PlayerSave.GetInt("TutorialM_OpenServer", false) == 0)
            {
                return;
            }
        }

        // Does not block closing: the first close with the find panel open stores the flag as 1
        // and closes the tutorial, so later closes skip this.
        if (LaboratoryMenu.instance.panelFind.activeSelf)
        {
            if (PlayerSave.GetInt("TutorialCardLearnX", false) == 0)
            {
                PlayerSave.SetInt("TutorialCardLearnX", 1, false);
                TutorialGame.Tutorial.Close();
            }
        }

        // Blocks closing while the map panel is open before closeMap is set, or while the enemy
        // item panel is open before dragItem, with openWardrobe set.
        if (TutorialGame.Tutorial.MiniTutorial() && MiniTutorial.instance != null)
        {
            if (!MiniTutorial.instance.closeMap && MenuTypeItem.instance.transform.Find("PanelMap").transform.gameObject.activeSelf)
            {
                return;
            }
            if (!MiniTutorial.instance.dragItem && LevelUI.instance.panelItemEnemy.activeSelf)
            {
                if (MiniTutorial.instance.openWardrobe)
                {
                    return;
                }
            }
        }

        if (_anim != null)
        {
            _anim.SetBool("Reverse", false);
        }

        if (playSoundPanel)
        {
            AudioManager.Play("PanelClose");
        }

        if (playButton)
        {
            AudioManager.Play("Button");
        }
    }

    /// <summary>
    /// Skips every tutorial check; playSound gates only the panel-close sound, while the button
    /// sound still follows playButton.
    /// </summary>
    public void Close(bool playSound)
    {
        if (_anim != null)
        {
            _anim.SetBool("Reverse", false);
        }

        if (playSoundPanel && playSound)
        {
            AudioManager.Play("PanelClose");
        }

        if (playButton)
        {
            AudioManager.Play("Button");
        }
    }

    /// <summary>
    /// With rev true the next Exit hides the panel; with false the flag is cleared and the animator
    /// is sent to the open state.
    /// </summary>
    public void CloseReverse(bool rev)
    {
        reverse = rev;
        if (_anim != null)
        {
            _anim.SetBool("Reverse", reverse);
        }
    }

    /// <summary>
    /// Same as Close but with no tutorial checks and no sounds.
    /// </summary>
    public void CloseDestroy()
    {
        if (_anim != null)
        {
            _anim.SetBool("Reverse", false);
        }
    }

    /// <summary>
    /// Reactivates the parentClose objects and arms the flag, so the following Exit deactivates
    /// them again.
    /// </summary>
    public void Reverse()
    {
        reverse = true;
        for (int A = 0; A < parentClose.Length; A++)
        {
            parentClose[A].SetActive(true);
        }
    }

    public void Exit()
    {
        if (!rectExit)
        {
            if (reverse == true)
            {
                // When neither panel nor parentClose is given, the object carrying this script is
                // hidden instead.
                if (panel != null || parentClose.Length > 0)
                {
                    if (panel != null)
                    {
                        panel.SetActive(false);
                    }

                    for (int A = 0; A < parentClose.Length; A++)
                    {
                        parentClose[A].SetActive(false);
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
                reverse = false;
            }
            else
            {
                if (playSoundPanel)
                {
                    AudioManager.Play("PanelOpen");
                }
            }
        }
        else
        {
            if (reverse == true)
            {
                if (panel != null || parentClose.Length > 0)
                {
                    if (panel != null)
                    {
                        RectTransform rectPanel = panel.GetComponent<RectTransform>();
                        // Setting both horizontal offsets to 6000 pushes the rect 6000 units off
                        // to the side while it stays active and its vertical offsets are kept.
                        rectPanel.offsetMin = new Vector2(6000, rectPanel.offsetMin.y);
                        rectPanel.offsetMax = new Vector2(6000, rectPanel.offsetMax.y);
                    }
                    for (int A = 0; A < parentClose.Length; A++)
                    {
                        RectTransform rectPanel = parentClose[A].GetComponent<RectTransform>();
                        rectPanel.offsetMin = new Vector2(6000, rectPanel.offsetMin.y);
                        rectPanel.offsetMax = new Vector2(6000, rectPanel.offsetMax.y);
                    }
                }
                else
                {
                    RectTransform rectPanel = gameObject.GetComponent<RectTransform>();
                    rectPanel.offsetMin = new Vector2(6000, rectPanel.offsetMin.y);
                    rectPanel.offsetMax = new Vector2(6000, rectPanel.offsetMax.y);
                }

                reverse = false;
                // The animator stays off until Play enables it again.
                _anim.enabled = false;
            }
            else
            {
                if (playSoundPanel)
                {
                    AudioManager.Play("PanelOpen");
                }
            }
        }
    }

    /// <summary>
    /// Only an armed flag destroys the object; the deferred Destroy leaves time for the flag reset
    /// below.
    /// </summary>
    public void Destroy()
    {
        if (reverse)
        {
            Destroy(gameObject);
            reverse = false;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    #region Sounds
    public void PlayButton()
    {
        AudioManager.Play("Button");
    }

    /// <summary>
    /// Slot_1 to Slot_3 pass slot indices 0 to 2.
    /// </summary>
    public void Slot_1()
    {
        GatchaController.instance.EndAnimSlot(0);
    }

    public void Slot_2()
    {
        GatchaController.instance.EndAnimSlot(1);
    }

    public void Slot_3()
    {
        GatchaController.instance.EndAnimSlot(2);
    }

    public void Gactha_BoxDown()
    {
        AudioManager.Play("BoxDown");
    }

    public void Gactha_BoxPreOpen()
    {
        AudioManager.Play("BoxPreOpen");
        // WaitBoxOpen starts here and is stopped by Gactha_BoxOpen.
        AudioManager.Play("WaitBoxOpen");
    }

    public void Gactha_BoxOpen()
    {
        AudioManager.Play("BoxOpen");
        AudioManager.Stop("WaitBoxOpen");
    }
    #endregion
}
