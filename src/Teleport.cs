/*
 * Runs the level's exit teleporter. On start it waits for save loading in Game and TestBase modes,
 * then a 10-second shield countdown in Update shows progress through CanvasFallow, lifts the
 * shield and tells every registered CameraEnemy. The fin flag gates the finish button: it is set 4
 * seconds after start outside the tutorials, on leaving the trigger, or by SetFinish. Finish hides
 * the player and drone, then either opens the score panel via ScoreLevel.StartEffect or ends the
 * first tutorial with analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class Teleport : MonoBehaviour
{
    public static Teleport instance;

    /// <summary>
    /// While false, entering the trigger shows no finish button.
    /// </summary>
    private bool fin;

    [SerializeField]
    GameObject zone;

    public void SetShield(bool value)
    {
        // The shield particles stop while the level loads and play once it is ready.
        for (int i = 0; i < shiledParticle.Length; i++)
        {
            if (value) shiledParticle[i].Play();
            else shiledParticle[i].Stop();
        }
    }

    [SerializeField]
    MeshRenderer mesh;

    [SerializeField]
    AudioSource sound;

    [SerializeField]
    GameObject effect;

    [SerializeField]
    GameObject shield;
    [SerializeField]
    ParticleSystem[] shiledParticle;
   

    /// <summary>
    /// Filled through AddListCamera and notified once, when the shield countdown ends.
    /// </summary>
    List<CameraEnemy> cameras = new List<CameraEnemy>();
  
    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
    IEnumerator Start ()
    {
        SetShield(false);

        ControlGame.instance.teleport = this;

        shield.SetActive(true);
        effect.SetActive(false);

        // In play modes it waits frame by frame while ControlGame.instance.waitLoadSave is true
        // before starting sound and effect; other modes hide the shield at once.
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {

            while (ControlGame.instance.waitLoadSave) yield return null;

            sound.Play();

            effect.SetActive(true);
            shield.SetActive(true);
        }
        else
        {
            shield.SetActive(false);
        }

        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            startTimer = true;
        }

        // The tutorial restarts the particles stopped at the top of Start.
        if (TutorialGame.Tutorial.Check())
        {
            SetShield(true);
        }

        yield return new WaitForSeconds(4);

        // Four seconds on, fin is set only outside both tutorial modes; in those modes it stays
        // false unless SetFinish runs.
        if (!TutorialGame.Tutorial.Check() && !TutorialGame.Tutorial.MiniTutorial())
        {
            fin = true;
        }

	}

    bool startTimer;
    /// <summary>
    /// Matches the total of 10 passed to CreateHacking, so the progress runs from full to empty.
    /// </summary>
    float timer = 10;
	
	// Update is called once per frame
	void Update ()
    {
        // In Result and ChangeBase modes the countdown freezes.
        if(ControlGame._typeGame == ControlGame.TypeGame.Result || (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase))
        {
            return;
        }

        if (startTimer)
        {
            if (timer >= 0)
            {
                timer -= Time.deltaTime;

                CanvasFallow.instance.CreateHacking(transform, 10, timer, LocalizationManager.GetWord("TimerShieldStart"), -80);
            
                // During the final second the particles are stopped on every frame; for example,
                // at 0.9 seconds remaining they are already off.
                if(timer < 1)
                {
                    for(int i = 0; i < shiledParticle.Length; i++)
                    {
                        shiledParticle[i].Stop();
                    }
                }
            }
            else
            {

                // Runs once, because startTimer is cleared here; the shield goes away and cameras
                // resume.
                CanvasFallow.instance.DestroyHacking(transform);
                startTimer = false;
                shield.SetActive(false);

                OnCamera();
             }
        }
	}

    public void AddListCamera(CameraEnemy obj)
    {
        cameras.Add(obj);
    }

    void OnCamera()
    {
        for (int i = 0; i < cameras.Count; i++)
        {
            cameras[i].OnCameraAfterShield();
        }
    }

    /// <summary>
    /// An open zone shows the zone object, hides the teleporter mesh and asks the child FieldOfView
    /// to pick up the zone.
    /// </summary>
    public void SetZone(bool _open)
    {
        zone.SetActive(_open);
        mesh.enabled = !_open;

        if(_open)
        {
            GetComponentInChildren<FieldOfView>().GetZone();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (fin && other.gameObject.CompareTag("PlayerEvent"))
        {
            CanvasFallow.instance.CreateFinishButton(transform);

            AudioManager.Play("PanelOpen");
        } 
    }

    void OnTriggerExit(Collider other)
    {
        // With fin set, leaving removes the finish button; otherwise a player who leaves outside
        // the tutorials sets fin, so the next entry shows the button.
        if (fin)
        {
            if (other.gameObject.CompareTag("PlayerEvent"))
            {
                CanvasFallow.instance.DestroyFinishButton();
            }
        }
        else
        {
            if (other.gameObject.CompareTag("PlayerEvent") && !TutorialGame.Tutorial.Check() && !TutorialGame.Tutorial.MiniTutorial())
            {
                fin = true;
            }
        }

    }

    public void Finish()
    {
        // The follow camera's listener is enabled before the player object is deactivated.
        FallowCamera.instance.gameObject.GetComponent<AudioListener>().enabled = true;

        AudioManager.Play("Button");

        PlayerController.instance.gameObject.SetActive(false);

        if (DroneController.instance != null)
        {
            DroneController.instance.gameObject.SetActive(false);
        }

        // Outside the first tutorial it opens the finish panel and starts the score effect; the
        // analytics name depends on whether a mini tutorial is running.
        if (!TutorialGame.Tutorial.Check())
        {
            LevelUI.instance.panelFinish.SetActive(true);

            ScoreLevel.instance.StartEffect();

            if (!TutorialGame.Tutorial.MiniTutorial())
            {
                Analytics.CustomEvent("Finish button teleport");
            }
            else
            {
                Analytics.CustomEvent("Mini " + TutorialGame.Tutorial.NameScene() + ": Finish button teleport");
            }

            LevelUI.instance.panelLoadAnswer.GetComponent<AnimationMenu>().Close();
        }
        else
        {
            Analytics.CustomEvent("Tutorial scene 1: Finish");
            // Times are truncated to whole seconds before they are sent.
            Analytics.CustomEvent("Tutorial scene 1: Elapsed time (in seconds)", new Dictionary<string, object>
            {
                {"Time: " , (int)FirstTutorial.instance.timeInScene}
            });

            Analytics.CustomEvent("Tutorial scene 1: Time in room", new Dictionary<string, object>
            {
                { "Room 1: " ,(int)FirstTutorial.instance.timeFirstRoom },
                { "Room 2: ", (int)FirstTutorial.instance.timeSecondRoom }
            });

            FirstTutorial.instance.FinishTutorial();
        }
    }

    public void SetFinish()
    {
        fin = true;
    }

}
