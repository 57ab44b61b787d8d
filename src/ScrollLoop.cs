/*
 * Keeps a scrolling list of ItemBlackMarcket entries light by switching items off when they drift
 * far from a center marker and back on when they come near. Open copies the items and starts a
 * coroutine that activates the first ones and, after a short delay, records each item's state and
 * arms scroll handling. From then on every ScrollRect value change runs UpdateList until Close
 * disarms it. Drag events also set a shared drag flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollLoop : MonoBehaviour, IDragHandler, IPointerUpHandler{

    [SerializeField]
    BlackMarcket blackMarcket;
    ItemBlackMarcket[] itemList;
    ScrollRect scrollRect;
    [SerializeField]
    RectTransform center;
    RectTransform panelRect;
    float[] distance;
    [SerializeField]
    GridLayoutGroup group;
    [SerializeField]
    ContentSizeFitter contentSize;
    bool active = false;
    float height;
    [SerializeField]
    float distanceOff = 450;
    /// <summary>
    /// Grid layout and size fitter are turned off so item positions stay where they were laid out
    /// while children are hidden. The serialized distanceOff is replaced by screen height / 1.4,
    /// e.g. 1920 gives about 1371.
    /// </summary>
    void Start () {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(ListenerMethod);
        panelRect = GetComponent<RectTransform>();
        group.enabled = false;
        contentSize.enabled = false;
        height = Screen.height;
        distanceOff = height / 1.4f;
    }

    public void Open(int lenght,List<ItemBlackMarcket> list){
        // Disarms scrolling until the coroutine has refilled the arrays, so UpdateList never runs
        // against half-built data.
        active = false;
        itemList = new ItemBlackMarcket[list.Count];
        distance = new float[list.Count];
        StartCoroutine(_Active(lenght, list));
    }
    IEnumerator _Active(int lenght, List<ItemBlackMarcket> list)
    {
        for (int i = 0; i < list.Count; i++) {
            itemList[i] = list[i];
        }
        // lenght must not exceed list.Count, or indexing past the array throws.
        for (int i = 0; i < lenght; i++){
            itemList[i].gameObject.SetActive(true);
            if (itemList[i].gameObject.activeSelf)
                itemList[i].Open();
        }
        // Only after this delay are the flags and start positions captured and scroll handling
        // armed.
        yield return new WaitForSeconds(0.35f);
        active = true;
        for (int i = 0; i < itemList.Length; i++){
            // setActive is true for items currently hidden, so UpdateList only toggles items whose
            // state has to change.
            itemList[i].setActive = !itemList[i].gameObject.activeSelf;
            itemList[i].startPos = itemList[i].transform.localPosition;
        }
    }
    public void Close() {
        active = false;
    }
    public void ListenerMethod(Vector2 value){
        if (active)
        UpdateList();
    }
    void UpdateList(){
        for (int i = 0; i < itemList.Length; i++){
            // Vertical world distance to the center: with center at 960 and item at 2500 the
            // distance is 1540, above 1371, so the item is hidden.
            distance[i] = Mathf.Abs(center.transform.position.y - itemList[i].transform.position.y );
            if (distance[i] < distanceOff){
                if (itemList[i].setActive){
                    itemList[i].gameObject.SetActive(true);
                    itemList[i].setActive = false;
                }
            }else{
                if (!itemList[i].setActive) {
                    itemList[i].gameObject.SetActive(false);
                    itemList[i].setActive = true;
                }
            }
            // Every visible item gets Open again on each scroll change, not only when it
            // reappears.
            if (itemList[i].gameObject.activeSelf){
                    itemList[i].Open();
            }
        }
    }
    public virtual void OnDrag(PointerEventData dat){
        // The shared flag is true only when vertical movement in this event exceeds 1 unit in
        // either direction.
        Reference.Reference.instance.drag = dat.delta.y > 1 || dat.delta.y < -1 ? true : false;
    }
    public virtual void OnPointerUp(PointerEventData dat){

    }
}
