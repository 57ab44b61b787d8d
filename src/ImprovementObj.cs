/*
 * Builds a labelled group of improvement panels inside a scroll view, but only once the group
 * scrolls into view. Set stores the parameter list and key, subscribes UpdatePosition to the
 * scroll event, and checks visibility once straight away. The first time isVisible reports the
 * rect visible against rectParent while create is still set, the _Set coroutine starts. It
 * instantiates one PanelImprovement per parameter, 0.15 s apart, and then picks a header icon from
 * the key. ListPanels switches creation off for the group and for every panel built so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using SaveOptions;
using FileData;
using BaseSaveSystem;

public class ImprovementObj : MonoBehaviour
{
    [SerializeField] private Text labelText;
    [SerializeField] private Transform parent;
    [SerializeField] private Image img;
    /// <summary>
    /// Cleared by the first successful UpdatePosition or by ListPanels, so _Set starts at most once
    /// per instance.
    /// </summary>
    private bool create = true;
    private string key = string.Empty;
    private List<Improvement.Param> param;
    private RectTransform rect;
    private RectTransform rectParent;

    [SerializeField] private bool isFullyVisible;
    [SerializeField] private ScrollRect scrollRect;

    private List<PanelImprovement> panels = new List<PanelImprovement>();

    public void Set(string label, List<Improvement.Param> param, ScrollRect.ScrollRectEvent scroll, string key = "")
    {
        rect = GetComponent<RectTransform>();
        // The visibility reference is the grandparent's rect, so this object needs a parent and a
        // grandparent to be set up.
        rectParent = transform.parent.transform.parent.GetComponent<RectTransform>();
        if(labelText != null)
        {
            labelText.text = label;
        }
        this.key = key;
        // Registered before the first check so that a group that starts out of view can still be
        // built by a later scroll.
        scroll.AddListener(UpdatePosition);
        // Any exception from the first visibility check is only logged, and the scroll listener
        // stays registered.
        try
        {
            this.param = param;
            UpdatePosition(Vector2.zero);
        }
        catch(Exception e)
        {
            Debug.Log("e: " + e);
        }
    }

    private IEnumerator _Set(string label, List<Improvement.Param> param, string key)
    {
        for(int i = 0; i < param.Count; i++)
        {
            // Each panel gets this object's own scrollRect event so it can run its own lazy fill,
            // and the 0.15 s wait spreads the instantiation over time.
            GameObject obj = UnityEngine.Object.Instantiate(RuntimeResources.Load("UI/Imp/PanelImprove"), parent);
            obj.GetComponent<PanelImprovement>().Set(param[i], scrollRect.onValueChanged);
            panels.Add(obj.GetComponent<PanelImprovement>());
            yield return new WaitForSeconds(0.15f);
        }
        // An empty key hides the icon; otherwise the first matching branch picks the sprite. The
        // texture-based branches read param[0].id, so a keyed group needs at least one parameter.
        img.enabled = key != string.Empty;
        if(img.enabled)
        {
            if(TypeDrone(key))
            {
                img.sprite = RuntimeResources.IconDrone(FindEnemy.instance.TypeDrone(key), PlayerSave.GetInt("Drone_texture_" + param[0].id).ToString());
            }
            else if(TypeGrenade(key))
            {
                img.sprite = Improvement.instance.spriteGrenade[SpriteGrenade(key)];
                // Grenade icons are drawn at native size divided by 1.2, e.g. a 120×60 sprite
                // becomes 100×50.
                float num = 1.2f;
                img.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.spriteGrenade[SpriteGrenade(key)].rect.width / num, Improvement.instance.spriteGrenade[SpriteGrenade(key)].rect.height / num);
            }
            else if(key == "enemy")
            {
                img.sprite = RuntimeResources.IconEnemy(BaseSave.GetInt("Enemy_texture_" + param[0].id).ToString());
            }
            else if(key == "turret")
            {
                img.sprite = RuntimeResources.IconTurret(BaseSave.GetInt("Turret_texture_" + param[0].id).ToString());
            }
            else if(key == "turretLaser")
            {
                img.sprite = RuntimeResources.IconTurretLaser(BaseSave.GetInt("TurretLaser_texture_" + param[0].id).ToString());
            }
            else if(key == "enemyBig")
            {
                img.sprite = RuntimeResources.IconEnemyBig(BaseSave.GetInt("EnemyBig_texture_" + param[0].id).ToString());
            }
            else if(int.Parse(key, CultureInfo.InvariantCulture) <= 8)
            {
                img.sprite = Improvement.instance.otherSprite[int.Parse(key, CultureInfo.InvariantCulture)];
                float num = 1.2f;

                // Key "8" shrinks more: a 250-pixel-wide sprite is shown 100 wide instead of about
                // 208.
                if(key == "8")
                {
                    num = 2.5f;
                }

                img.GetComponent<RectTransform>().sizeDelta = new Vector2(Improvement.instance.otherSprite[int.Parse(key, CultureInfo.InvariantCulture)].rect.width / num, Improvement.instance.otherSprite[int.Parse(key, CultureInfo.InvariantCulture)].rect.height / num);
            }
        }

    }

    private bool TypeDrone(string key)
    {        
        return key == "Item10" || key == "Item27" || key == "Item28" || key == "Item29" || key == "Item30" || key == "Item31" || key == "Item32";
    }
    private bool TypeGrenade(string key)
    {
        return key == "BM_SoundGrenade" || key == "BM_CombatGrenade" || key == "BM_ScanerGreande" || key == "BM_ElectroGrenade" || key == "BM_TimerSound" || key == "BM_TimerLaser";
    }
    /// <summary>
    /// Gives each grenade key its index in spriteGrenade, in the same order TypeGrenade checks
    /// them; any other key gives -1, but only keys accepted by TypeGrenade reach this call.
    /// </summary>
    private int SpriteGrenade(string key)
    {
        int num = -1;
        if(key == "BM_SoundGrenade")
        { num = 0; }
        if(key == "BM_CombatGrenade")
        { num = 1; }
        if(key == "BM_ScanerGreande")
        { num = 2; }
        if(key == "BM_ElectroGrenade")
        { num = 3; }
        if(key == "BM_TimerSound")
        { num = 4; }
        if(key == "BM_TimerLaser")
        { num = 5; }
        return num;
    }
    
    public void ListPanels()
    {
        for(int i = 0; i < panels.Count; i++)
        {
            panels[i].createItem = false;
        }
        create = false;
    }

    public void UpdatePosition(Vector2 vector)
    {
        // Runs on every scroll change; after the build has started, only isFullyVisible keeps
        // being updated.
        isFullyVisible = rect.isVisible(rectParent, true);
        if (isFullyVisible && create)
        {
            StartCoroutine(_Set(labelText != null ? labelText.text : string.Empty, param, key));
            create = false;
        }
    }
    
}
