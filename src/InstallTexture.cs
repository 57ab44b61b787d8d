/*
 * Runs the texture picker panel for a drone, enemy, turret or player UI. A caller registers one
 * target through a SetUI overload and sets type, then calls Open with 0 for drones, 1 for enemies
 * or turrets, or 2 for the player model. Open clears the previous icons. A coroutine then waits
 * one second and instantiates an icon, one per frame, for index 0 and for every index whose
 * TextureShow save flag is 1; the list stays hidden behind a loader until this finishes. Select
 * previews a texture on the target, Set installs it and Close restores the default. Both Set and
 * Close park the selection marker back on the list container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SaveOptions;
using BaseSaveSystem;
using FileData;

public class InstallTexture : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened picker is the one reachable through it.
    /// </summary>
    public static InstallTexture instance;
    [SerializeField] private GameObject panel;
    [SerializeField] private Transform parent;
    [SerializeField] private Transform select;
    [SerializeField] private GameObject imgLoad;

    /// <summary>
    /// Part of every TextureShow save key and the drone type for drone icons, so it must be set
    /// before Open.
    /// </summary>
    [HideInInspector]
    public string type;

    private GameObject prefab;

    /// <summary>
    /// Index of the last texture picked with Select; Open resets it to -1.
    /// </summary>
    private int current;

    private List<GameObject> icons = new List<GameObject>();
    private UiDrone uiDrone;
    private UIEnemy uiEnemy;
    private TurretUI uiTurret;
    private PlayerUI uiPlayer;


    private void Awake()
    {
        instance = this;
    }

    public void Open(int value)
    {
        panel.SetActive(true);
        select.gameObject.SetActive(false);
        imgLoad.SetActive(true);
        current = -1;

        // The list container, the grandparent of parent, stays hidden while icons are built and is
        // shown again at the end of _Open.
        parent.transform.parent.transform.parent.gameObject.SetActive(false);

        for (int i = 0; i < icons.Count; i++)
        {
            // Icons from the previous opening are destroyed so that sets from different targets do
            // not mix.
            Destroy(icons[i]);
        }
        icons.Clear();

        StartCoroutine(_Open(value));
    }

    private IEnumerator _Open(int value)
    {
        if (prefab == null)
        {
            // Loaded on the first Open only and reused afterwards.
            prefab = Resources.Load("UI/ModelUI/Drones/PrefabIconTexture") as GameObject;
        }

        if (value == 0)
        {
            yield return new WaitForSeconds(1);
            // Drone indices 0 to 34 are checked. Each icon's object name is its index as a string.
            for (int i = 0; i < 35; i++)
            {
                // Index 0 is always listed; any other index needs its saved TextureShow flag to
                // equal 1.
                if (i == 0 || PlayerSave.GetInt("TextureShow" + type + i) == 1)
                {
                    GameObject obj = Instantiate(prefab, parent);
                    obj.name = i.ToString();
                    obj.GetComponent<Image>().sprite = RuntimeResources.IconDrone(type, i.ToString());
                    icons.Add(obj);
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        if (value == 1)
        {
            yield return new WaitForSeconds(1);

            if (uiEnemy != null)
            {
                // Enemies check 34 indices when _type is 0 and 68 big-enemy indices otherwise.
                for (int i = 0; i < (uiEnemy._type == 0 ? 34 : 68); i++)
                {
                    if (i == 0 || PlayerSave.GetInt("TextureShow" + type + i) == 1)
                    {
                        GameObject obj = Instantiate(prefab, parent);
                        obj.name = i.ToString();
                        obj.GetComponent<Image>().sprite = uiEnemy._type == 0 ? RuntimeResources.IconEnemy(i.ToString()) : RuntimeResources.IconEnemyBig(i.ToString());
                        icons.Add(obj);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
            

            // Both target checks run under value 1, but SetUI leaves at most one of them non-null,
            // so only one set is built.
            if (uiTurret != null)
            {
                // Turrets check 51 indices when _type is 0 and 41 laser-turret indices otherwise.
                for (int i = 0; i < (uiTurret._type == 0 ? 51 : 41); i++)
                {
                    if (i == 0 || PlayerSave.GetInt("TextureShow" + type + i) == 1)
                    {
                        GameObject obj = Instantiate(prefab, parent);
                        obj.name = i.ToString();
                        obj.GetComponent<Image>().sprite = uiTurret._type == 0 ? RuntimeResources.IconTurret(i.ToString()) : RuntimeResources.IconTurretLaser(i.ToString());
                        icons.Add(obj);
                        yield return new WaitForEndOfFrame();
                    }
                }
            }
        }

        if (value == 2)
        {
            // The skin view is opened before the wait; Set and Close call CloseSelectSkin when the
            // target is the player.
            Statistic.instance.OpenSelectSkin();

            yield return new WaitForSeconds(1);

            for (int i = 0; i < 36; i++)
            {
                if (i == 0 || PlayerSave.GetInt("TextureShow" + type + i) == 1)
                {
                    GameObject obj = Instantiate(prefab, parent);
                    obj.name = i.ToString();

                    // Player icons are loaded by index name from the player_model_icon entry in
                    // RuntimeResources.assets.
                    obj.GetComponent<Image>().sprite = RuntimeResources.assets["player_model_icon"].LoadAsset<Sprite>(i.ToString());
                    icons.Add(obj);
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        
        // Reached after any branch, and directly for any other value, so the loader is hidden and
        // the list shown again in every case.
        imgLoad.SetActive(false);
        parent.transform.parent.transform.parent.gameObject.SetActive(true);

    }

    /// <summary>
    /// Takes a texture index and the icon transform that was clicked: the marker is moved onto that
    /// icon and the texture is previewed on the registered target.
    /// </summary>
    public void Select(int value, Transform parent)
    {
        select.gameObject.SetActive(true);
        select.SetParent(parent);
        select.localPosition = Vector3.zero;

        // Set installs current as it was last selected; each Open clears it, and Set without a pick only closes.
        current = value;

        AudioManager.Play("Button");

        if(uiDrone != null)
        {
            uiDrone.SetTexture(value);
        }

        if (uiEnemy != null)
        {
            uiEnemy.SetTexture(value);
        }

        if(uiTurret != null)
        {
            uiTurret.SetTexture(value);
        }

        if(uiPlayer != null)
        {
            uiPlayer.SetTexture(value);
        }
    }

    /// <summary>
    /// Enemy and turret targets also move MoreUIControl back to defaultPos, and a player target
    /// closes the skin view.
    /// </summary>
    public void Set()
    {
        if (current < 0) { Close(); return; }
        if(uiDrone != null)
        {
            uiDrone.Install(current);
        }

        if (uiEnemy != null)
        {
            uiEnemy.Install(current);
            MoreUIControl.instance.TargetChange(MoreUIControl.instance.defaultPos);
        }

        if(uiTurret != null)
        {
            uiTurret.Install(current);
            MoreUIControl.instance.TargetChange(MoreUIControl.instance.defaultPos);
        }

        if(uiPlayer != null)
        {
            uiPlayer.Install(current);
            Statistic.instance.CloseSelectSkin();
        }

        // Moves the marker off the icon so it is not destroyed along with the icons on the next
        // Open.
        select.SetParent(parent.transform.parent.transform.parent);
    }

    /// <summary>
    /// Restores the target's default texture without installing, with the same camera and skin-view
    /// cleanup as Set.
    /// </summary>
    public void Close()
    {
        select.SetParent(parent.transform.parent.transform.parent);

        if (uiDrone != null)
        {
            uiDrone.SetDefault();
        }

        if(uiEnemy != null)
        {
            uiEnemy.SetDefault();
            MoreUIControl.instance.TargetChange(MoreUIControl.instance.defaultPos);
        }

        if(uiTurret != null)
        {
            uiTurret.SetDefault();
            MoreUIControl.instance.TargetChange(MoreUIControl.instance.defaultPos);
        }

        if(uiPlayer != null)
        {
            uiPlayer.SetDefault();
            Statistic.instance.CloseSelectSkin();
        }
    }

    /// <summary>
    /// Each overload keeps one target and clears the other three, so Select, Set and Close act on a
    /// single UI.
    /// </summary>
    public void SetUI(UiDrone ui)
    {
        uiDrone = ui;
        uiEnemy = null;
        uiTurret = null;
        uiPlayer = null;
    }

    public void SetUI(UIEnemy ui)
    {
        uiEnemy = ui;
        uiDrone = null;
        uiTurret = null;
        uiPlayer = null;
    }

    public void SetUI(TurretUI ui)
    {
        uiTurret = ui;
        uiDrone = null;
        uiEnemy = null;
        uiPlayer = null;
    }

    public void SetUI(PlayerUI ui)
    {
        uiPlayer = ui;
        uiDrone = null;
        uiEnemy = null;
        uiTurret = null;    
    }
}
