using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The raid minimap, shown in MenuTypeItem's "PanelMap": the plan lights only the rooms opened on
/// the attacked base, and guards and targets found by the drone scanner get an avatar that follows
/// them on the plan.
/// </summary>
public class MapController : MonoBehaviour
{
    public enum Type { Enemy, Target }

    public static MapController instance;

    /// <summary>
    /// Room images of the plan, indexed by room number as in the "Room_" save keys (PlanBase.room).
    /// </summary>
    [SerializeField] private Image[] rooms;
    [SerializeField] private RectTransform plan;
    /// <summary>
    /// Avatar prefabs, indexed by Type.
    /// </summary>
    [SerializeField] private GameObject[] avatarPrefab;
    /// <summary>
    /// Plan units per world unit; the base object's position is the centre of the plan.
    /// </summary>
    [SerializeField] private float scale = 10;

    private List<Transform> targets = new List<Transform>();
    private List<RectTransform> avatars = new List<RectTransform>();

    void Awake()
    {
        // Lives on the game canvas kept across scene loads, like LevelUI.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void SetActiveRooms(int room, bool open)
    {
        rooms[room].enabled = open;
    }

    public void CreateAvatar(Type type, Transform target)
    {
        GameObject obj = Instantiate(avatarPrefab[(int)type], plan);
        targets.Add(target);
        avatars.Add(obj.GetComponent<RectTransform>());
        Place(avatars.Count - 1);
    }

    public void DestroyAvatar(Transform target)
    {
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (targets[i] == target)
            {
                Remove(i);
            }
        }
    }

    public void Open()
    {
        MenuTypeItem.instance.transform.Find("PanelMap").gameObject.SetActive(true);
    }

    void LateUpdate()
    {
        if (!plan.gameObject.activeInHierarchy) return;
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            // A guard removed from the level takes its avatar with it.
            if (targets[i] == null)
            {
                Remove(i);
            }
            else
            {
                Place(i);
            }
        }
    }

    /// <summary>
    /// Top view: world x goes to plan x and world z to plan y.
    /// </summary>
    void Place(int i)
    {
        Vector3 offset = (targets[i].position - ControlGame.instance.baseObject.transform.position) * scale;
        avatars[i].anchoredPosition = new Vector2(offset.x, offset.z);
    }

    void Remove(int i)
    {
        Destroy(avatars[i].gameObject);
        avatars.RemoveAt(i);
        targets.RemoveAt(i);
    }
}
