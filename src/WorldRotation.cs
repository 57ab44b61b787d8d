/*
 * Animates a globe. Open starts a fast spin, Stop makes it decelerate, and once the speed drops
 * below zero it places buttons at random surface points, hands rotation to the player's drag and
 * slides the world image into its target rectangle for three seconds. Five button objects are
 * created once in Start and reused on each Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WorldRotation : MonoBehaviour,IPointerDownHandler
                                    ,IPointerUpHandler
                                    , IDragHandler
{
    public static WorldRotation instance;

    [SerializeField] Transform sphere;

    [SerializeField] float speed = 20.0f;
    [SerializeField] float speedStop;

    /// <summary>
    /// True during the automatic spin; dragging has no effect until it turns false.
    /// </summary>
    bool autoRotate = true;
    /// <summary>
    /// Rate before Deg2Rad scaling: 30000 turns the sphere about 524 degrees per second.
    /// </summary>
    float speedAuto = 30000;

    bool stop;

    [SerializeField] float speedPosition = 5;
    /// <summary>
    /// While true, Update animates; _Stop clears it three seconds after the spin ends, freezing the
    /// image where it is.
    /// </summary>
    bool changedPosition=true;

    [SerializeField] RectTransform imgWorld;
    [SerializeField] RectTransform spawnTransform;

    [SerializeField] LayerMask mask;
    [SerializeField] GameObject prefabButton;

    List<GameObject> buttons = new List<GameObject>();
    int currentButton;

    [SerializeField] RectTransform _canvas;
    [SerializeField] Camera _camera;

    private void Awake()
    {
        instance = this;    
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!autoRotate)
        {
            float rotX = Input.GetAxis("Mouse X") * speed * Time.deltaTime * Mathf.Deg2Rad;
            float rotY = Input.GetAxis("Mouse Y") * speed * Time.deltaTime * Mathf.Deg2Rad;
            
            sphere.Rotate(Vector3.up, -rotX);
        }
    }

    void Start()
    {
        // Buttons are parented to the sphere so they turn with it; Open and SetPos only toggle
        // them.
        for (int i = 0; i < 5; i++)
        {
            GameObject g = Instantiate(prefabButton, sphere);
            buttons.Add(g);
        }
    }

    public void Open()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetActive(false);
        }
        // Cancels a pending _Stop so its delayed flag change can't end the new spin.
        StopAllCoroutines();
        changedPosition = true;
        speedAuto = 30000;
        autoRotate = true;
        stop = false;
        // The image returns to 20 units below centre at 512 by 512 before each spin.
        imgWorld.localPosition = Vector2.zero - new Vector2(0,20);
        imgWorld.sizeDelta = new Vector2(512,512);

    }

    void Update()
    {
        if(changedPosition)
        {

            if (autoRotate)
            {
                float rotX = 1 * speedAuto * Time.deltaTime * Mathf.Deg2Rad;
                
                sphere.Rotate(Vector3.up, -rotX);

                // After Stop, speed falls by speedStop per second, e.g. 30000 at 10000 per second
                // reaches zero after three seconds.
                if (stop) speedAuto -= Time.deltaTime * speedStop;

                // The coroutine runs up to its first yield at once, clearing autoRotate, so only
                // one is started.
                if (speedAuto < 0) StartCoroutine(_Stop());
            }
            else
            {
                // Each frame covers deltaTime times speedPosition of the remaining gap, about 8
                // percent at 60 fps with speed 5.
                imgWorld.localPosition = Vector2.Lerp(imgWorld.localPosition, spawnTransform.localPosition, Time.deltaTime * speedPosition);
                imgWorld.sizeDelta = Vector2.Lerp(imgWorld.sizeDelta, spawnTransform.sizeDelta, Time.deltaTime * speedPosition);
            }
        }
    }

    public void Stop()
    {
        stop = true;
    }
    IEnumerator _Stop()
    {
        SetPos();
        autoRotate = false;
        yield return new WaitForSeconds(3);
        changedPosition = false;
    }

    void SetPos()
    {
        RaycastHit hit;
        for (int i = 0; i < buttons.Count; i++)
        {
            Vector3 Size = Random.insideUnitSphere;
            // Each button casts from the sphere's centre in a random direction up to 100 units
            // against mask; on a miss that button stays hidden, so fewer than five may appear.
            if (Physics.Raycast(sphere.position, Size, out hit,100,mask))
            {
                buttons[i].SetActive(true);
                buttons[i].GetComponentInChildren<ButtonAttack>().SetStart(sphere,hit.point,_camera);
            }
        }
    }

    public void SetPoint(int value)
    {
        // Only records the chosen button index.
        currentButton = value;
    }
}
