/*
 * Runs a shorter in-level tutorial made of one-shot steps, each guarded by a bool that it sets and
 * by the bool of the step before it. One chain runs map trigger, inventory, map, map close, camera
 * console and hack. A second chain runs wardrobe, dragged item, scanner, then the throw target or
 * invisibility steps. Start reads saved progress values to decide whether to clear enemy items and
 * spawn an enemy, hide the inventory button, or skip the map steps and point at the wardrobe
 * instead. TriggerTutorial sends player trigger collisions to the matching step through the static
 * instances of both tutorial classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms.Impl;
using TutorialGame;
using UnityEngine.UI;

public class MiniTutorial : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; TriggerTutorial reaches the map, camera, scanner and invisibility steps
    /// through it.
    /// </summary>
    public static MiniTutorial instance;
    public bool restartIfAlarm;
    bool triggerMap;
    bool openInventary;
    /// <summary>
    /// Set by OpenMap, or by Start when the map steps are skipped; PointToMapLater shows its hint
    /// only while this is still false.
    /// </summary>
    [HideInInspector] public bool closeInventary;
    bool openMap;
    /// <summary>
    /// Setting this lets DisableCamera run without the map steps having happened.
    /// </summary>
    [HideInInspector] public bool closeMap;
    bool disableCameraArrow;
    bool hacked;
    [SerializeField] Transform wardrobe;
    [HideInInspector] public bool openWardrobe;
    /// <summary>
    /// Public flags, each set by its own step and read as the precondition of the next one.
    /// </summary>
    [HideInInspector] public bool dragItem;
    [HideInInspector] public bool useScaner;
    bool targetThrow;
    [HideInInspector] public bool useInvisble;
    GameObject enemy;
    [SerializeField] Transform spawnEnemy;
    /// <summary>
    /// Order the inventory pointers in the Tutorial_2 scene: the grenade pointer first, after the
    /// scanner step, then the invisibility pointer.
    /// </summary>
    bool openInventaryGrenade;
    bool openInventaryInvsible;
    private void Awake()
    {
        MiniTutorial.instance = this;
    }
    
    IEnumerator Start()
    {
        // Clears enemy items and spawns the tutorial enemy only when both the saved flag is 1 and
        // the scene is Tutorial_2.
        if (PlayerSave.GetInt("TutorialM_OpenServer") == 1 && Tutorial.NameScene() == "Tutorial_2")
        {
            LevelUI.instance.panelItemEnemy.GetComponent<Inventary>().DeleteAllInventary();
            CreateEnemy();
        }
        // Hides the inventory button until TriggerOpenMap shows it again.
        if (PlayerSave.GetInt("TutorialMenu") == 2)
        {
            LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").transform.gameObject.SetActive(false);
            yield return new WaitForSeconds(2f);        
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_0"), Tutorial.SideOpen.Right, 4f);
        }
        // Marks the map steps done, then after 1 s shows the hint and 2.5 s later points at the
        // wardrobe unless OpenWardrobe already ran.
        if (PlayerSave.GetInt("TutorialM_OpenServer") == 1)
        {
            closeInventary = true;
            closeMap = true;
            yield return new WaitForSeconds(1f);
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_0"), Tutorial.SideOpen.Right, 3f);
            yield return new WaitForSeconds(2.5f);
            if (!openWardrobe)
            {
                Tutorial.Open(LocalizationManager.GetWord("TutorialMini_7"), Tutorial.SideOpen.Right);
                Tutorial.OpenArrow(wardrobe);
            }
        }
        Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Start", (new Dictionary<string, object> { }));
    }

    public void TriggerOpenMap()
    {
        if (!triggerMap)
        {
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_1"), Tutorial.SideOpen.Right);
            LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").transform.gameObject.SetActive(true);
            Tutorial.Open(LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").transform);
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Trigger map", (new Dictionary<string, object> { }));
            triggerMap = true;
        }
    }
    
    /// <summary>
    /// The first branch runs once after the map trigger. In Tutorial_2 the invisibility check comes
    /// before the grenade check, so the call that sets openInventaryGrenade cannot also show the
    /// second pointer; that needs a later call.
    /// </summary>
    public void OpenInventary()
    {
        if (!openInventary && triggerMap)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_2"), Tutorial.SideOpen.Right, 4f);
            openInventary = true;
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Open inventary", (new Dictionary<string, object> { }));
            StartCoroutine(PointToMapLater());
        }
        if (Tutorial.NameScene() == "Tutorial_2")
        {
            if (useInvisble && !openInventaryInvsible && openInventaryGrenade)
            {
                Tutorial.Close();
                Tutorial.Open(MenuTypeItem.instance.buttons[7].gameObject.transform);
                openInventaryInvsible = true;
            }
            if (useScaner && !openInventaryGrenade)
            {
                Tutorial.Close();
                Tutorial.Open(MenuTypeItem.instance.buttons[2].gameObject.transform);
                openInventaryGrenade = true;
            }
        }
    }

    /// <summary>
    /// Runs four seconds after the inventory first opens. It points at the map button, found by
    /// path in the item-selection canvas.
    /// </summary>
    IEnumerator PointToMapLater()
    {
        yield return new WaitForSeconds(4f);
        if (!closeInventary && openInventary)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_3"), Tutorial.SideOpen.Right);
            Transform sw = LevelUI.instance.transform.parent.Find("CanvasSelectItem").transform.Find("PanelTypeGrenade").transform.Find("ButtonType_MAP").transform;
            Tutorial.Open(sw);
        }
    }

    public void OpenMap()
    {
        if (!openMap && openInventary)
        {
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_4"), Tutorial.SideOpen.Right, 4f);
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_5"), Tutorial.SideOpen.Right, 4f, 0f);
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Open map", (new Dictionary<string, object> { }));
            // Marks the inventory step closed here, so the pending PointToMapLater check no longer fires.
            closeInventary = true;
            openMap = true;
        }
    }

    /// <summary>
    /// Closes the map hint once, after the map has been opened, and unlocks DisableCamera.
    /// </summary>
    public void CloseMap()
    {
        if (!closeMap && openMap)
        {
            Tutorial.Close();
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Change map", (new Dictionary<string, object> { }));
            closeMap = true;
        }
    }

    /// <summary>
    /// Must be started as a coroutine; it waits 1.5 s before asking the level menu to restart the
    /// tutorial.
    /// </summary>
    public IEnumerator _Restart()
    {
        yield return new WaitForSeconds(1.5f);
        LevelMenu.instance.RestartTutorial();
    }

    /// <summary>
    /// Runs once after the map steps are done and points at the camera console.
    /// </summary>
    public void DisableCamera()
    {
        if (!disableCameraArrow && closeMap)
        {
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_6"), Tutorial.SideOpen.Right);
            Tutorial.OpenArrow(ControlGame.instance.consoleCamera.transform);
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Trigger disable camera", (new Dictionary<string, object> { }));
            disableCameraArrow = true;
        }
    }
    /// <summary>
    /// Runs once after the camera arrow was shown and clears both the hint and the level arrow.
    /// </summary>
    public void HackedCamera()
    {
        if (!hacked && disableCameraArrow)
        {
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Hacked camera console", (new Dictionary<string, object> { }));
            Tutorial.Close();
            Tutorial.CloseArrowLevel();
            hacked = true;
        }
    }

    /// <summary>
    /// Destroys any previous enemy and its head arrow before spawning, so at most one tutorial
    /// enemy from this class exists at a time.
    /// </summary>
    void CreateEnemy()
    {
        if (enemy != null)
        {
            CanvasFallow.instance.DestroyArrow(enemy.GetComponent<EnemyController>().head);
            Destroy(enemy);
        }
        enemy = Instantiate(RuntimeResources.assets["scene_objs"].LoadAsset<GameObject>("enemy"), spawnEnemy.position, spawnEnemy.rotation);
        enemy.GetComponent<EnemyController>().roomTutorial = 0;
        enemy.GetComponent<EnemyController>().loadFeatures = false;
        enemy.GetComponent<ItemFind>().tutorial = true;
    }

    /// <summary>
    /// Runs once, only when the saved flag is 1, and clears the wardrobe arrow set in Start.
    /// </summary>
    public void OpenWardrobe()
    {
        if (!openWardrobe && PlayerSave.GetInt("TutorialM_OpenServer") == 1)
        {
            Tutorial.CloseArrowLevel();
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_8"), Tutorial.SideOpen.Left);
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Open wardrobe", (new Dictionary<string, object> { }));
            openWardrobe = true;
        }
    }

    public void DragItem()
    {
        if (!dragItem && openWardrobe)
        {
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Drag item", (new Dictionary<string, object> { }));
            Tutorial.Close();
            dragItem = true;
        }
    }

    public void UseScaner()
    {
        if (!useScaner && dragItem)
        {
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Open use scaner", (new Dictionary<string, object> { }));
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_9"), Tutorial.SideOpen.Right);
            Tutorial.Open(LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").transform);
            useScaner = true;
        }
    }

    public void TargetThrow()
    {
        if (!targetThrow && useScaner)
        {
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Target throw", (new Dictionary<string, object> { }));
            Tutorial.Close();
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_11"), Tutorial.SideOpen.Right);
            Tutorial.Open(LevelUI.instance.panelPlayerButtons.transform.Find("ButtonThrow").transform);
            targetThrow = true;
        }
    }

    /// <summary>
    /// Has no guard, so every call logs the event and closes the current hint.
    /// </summary>
    public void UsedScaner()
    {
        Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Use scaner", (new Dictionary<string, object> { }));
        Tutorial.Close();
    }

    public void UseInvisible()
    {
        if (!useInvisble && useScaner)
        {
            Tutorial.Close();
            Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Open use invisible", (new Dictionary<string, object> { }));
            Tutorial.Open(LocalizationManager.GetWord("TutorialMini_10"), Tutorial.SideOpen.Right);
            Tutorial.Open(LevelUI.instance.panelPlayerButtons.transform.Find("ButtonInventary").transform);
            useInvisble = true;
        }
    }

    public void UsedInvisible()
    {
        Analytics.CustomEvent("Mini " + Tutorial.NameScene() + ": Use invisible", (new Dictionary<string, object> { }));
        Tutorial.Close();
    }

}

namespace TutorialGame
{
    public class TriggerTutorial : MonoBehaviour
    {
        [SerializeField] Type _type;

        /// <summary>
        /// Only colliders tagged "PlayerEvent" count. A trigger typed ShadowWalk needs a
        /// FirstTutorial in the scene, and the other types need a MiniTutorial; None does nothing.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "PlayerEvent")
            {
                if (_type == Type.ShadowWalk)
                {
                    FirstTutorial.instance.EnterTrigger(0);
                }
                if (_type == Type.OpenMap)
                {
                    MiniTutorial.instance.TriggerOpenMap();
                }
                if (_type == Type.DisableCameras)
                {
                    MiniTutorial.instance.DisableCamera();
                }
                if (_type == Type.UseScaner)
                {
                    MiniTutorial.instance.UseScaner();
                }
                if (_type == Type.UseInvisible)
                {
                    MiniTutorial.instance.UseInvisible();
                }
            }
        }

        /// <summary>
        /// Set per trigger in the inspector; Unity stores enum fields by value, so reordering these
        /// members changes which step existing triggers call.
        /// </summary>
        enum Type
        {
            None,
            ShadowWalk,
            OpenMap,
            DisableCameras,
            UseScaner,
            UseInvisible
        }

    }

}
