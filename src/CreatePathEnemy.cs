/*
 * Lets the player edit the patrol path of the enemy object held by the PositionObject on the same
 * GameObject, drawing it with the LineRenderer and a marker prefab per point. OpenPoint copies the
 * EnemyController path into a local list, and AddPoint, RemovePoint and mouse dragging in Update
 * then change it. The point list, the marker list, the line positions and the marker names are
 * kept in step by index. SetPos colours a marker red when it is outside the enemy's room or within
 * 4 units of another marker, and white otherwise. SavePoint writes the path back only when there
 * are at least two markers and none is red; ClosePoint destroys the markers and restores the
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CreatePathEnemy : MonoBehaviour
{
    public static CreatePathEnemy instance;

    private PositionObject positionObj;

    [SerializeField]
    private GameObject panelPoint;
    [SerializeField]
    private GameObject buttonFurniture;
    [SerializeField]
    private GameObject buttonSave;
    [SerializeField]
    private GameObject buttonGraffiti;
    [SerializeField]
    private GameObject buttonOnWarehouse;

    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private LayerMask floorMask;
    [SerializeField]
    private LayerMask pointMask;
    [SerializeField]
    private LayerMask roomMask;

    /// <summary>
    /// Index of the selected marker, set by a click in Update and used by RemovePoint, which clamps
    /// it because earlier removals can leave it past the end.
    /// </summary>
    private int currentPoint;

    /// <summary>
    /// Parallel to pointSphere: point[i] is the position of pointSphere[i], and each marker's name
    /// is its index, which Update parses back on a click.
    /// </summary>
    private List<Vector3> point = new List<Vector3>();
    LineRenderer _line;

    private List<Transform> pointSphere = new List<Transform>();
    /// <summary>
    /// Marker being dragged while the mouse button is held; null when no drag is in progress.
    /// </summary>
    Transform pointTransform;

    /// <summary>
    /// Name of the parent of the room collider under the enemy; markers in any other room are
    /// coloured red.
    /// </summary>
    private string idRoom;

    private Vector3 posStartEnemy;

    public Material white;
    public Material red;

    private void Awake() 
    {
        instance = this;
    }

    private void Start() 
    {
        positionObj = GetComponent<PositionObject>();
        _line = GetComponent<LineRenderer>();
        _line.enabled = false;
    }

    public void OpenPoint() 
    {
        _line.enabled = true;
        // The lists are emptied so they can be rebuilt from the enemy's current path.
        point.Clear();
        pointSphere.Clear();
        panelPoint.SetActive(true);
        SetButtonSave(false);
        _line.positionCount = positionObj.obj.GetComponent<EnemyController>().path.Count;
        // Must run before the loop, because SetPos compares each marker's room with idRoom.
        GetEnemyRoomId();
        for (int i = 0; i < positionObj.obj.GetComponent<EnemyController>().path.Count; i++)
        {
            point.Add(positionObj.obj.GetComponent<EnemyController>().path[i]);
            GameObject a = Instantiate(prefab, point[i], Quaternion.identity);
            a.name = i.ToString();
            pointSphere.Add(a.transform);
            _line.SetPosition(i, point[i]);
            // BadDistance only sees markers already added to pointSphere, so each marker here is
            // checked against earlier markers only.
            SetPos(a.transform);
        }
        Teleport.instance.SetZone(true);
    }

    public void GetEnemyRoomId() 
    {
        RaycastHit hit;
        // Casts straight down up to 2000 units on roomMask; if nothing is hit, idRoom keeps its
        // previous value.
        if (Physics.Raycast(positionObj.obj.position, -Vector3.up, out hit, 2000, roomMask))
        {
            idRoom = hit.collider.transform.parent.gameObject.name;
        }
    }

    /// <summary>
    /// A marker turns white only when a room lies below it, that room's parent name matches idRoom,
    /// and no other marker is closer than 4 units; every other case gives red.
    /// </summary>
    void SetPos(Transform obj) 
    {
        RaycastHit hit;
        
        if (Physics.Raycast(obj.position, -Vector3.up, out hit, 2000, roomMask))
        {
            if (hit.collider.transform.parent.gameObject.name == idRoom)
            {
                if (!BadDistance(obj))
                {
                    obj.gameObject.GetComponent<Renderer>().material = white;
                }
                else 
                {
                    obj.gameObject.GetComponent<Renderer>().material = red;
                }
            }
            else 
            {
                obj.gameObject.GetComponent<Renderer>().material = red;
            }

             Debug.DrawLine(obj.position, hit.point, Color.white);
        }
        else 
        {
            obj.gameObject.GetComponent<Renderer>().material = red;
        }
    }

    private bool BadDistance(Transform obj) 
    {
        // Counts the other markers closer than 4 units, skipping obj itself by reference. For
        // example, markers 3 units apart make g = 1, so the result is true.
        int g = 0;
        for (int i = 0; i < pointSphere.Count; i++)
        {
            if (Vector3.Distance(pointSphere[i].position, obj.position) < 4f && obj != pointSphere[i])
            {
                g++;
            }
        }
        
        return (g > 0);
    }

    public void AddPoint()
    {
        RaycastHit hit;
        // Casts along the camera's forward direction onto floorMask; if nothing is hit, no point
        // is added.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward * 2000, out hit, 2000, floorMask))
        {
            GameObject a = Instantiate(prefab, hit.point + new Vector3(0, 0.5f, 0), Quaternion.identity);
            // The name is the count before the add, which is the new marker's index.
            a.name = point.Count.ToString();
            pointSphere.Add(a.transform);
            point.Add(a.transform.position);
            _line.positionCount = point.Count;
            _line.SetPosition(point.Count - 1, point[point.Count - 1]);
            SetPos(a.transform);
        }
    }

    public void RemovePoint() 
    {
        if (pointSphere.Count > 0)
        {
            if (currentPoint >= pointSphere.Count)
            {
                // Clamps a stale selection to the last marker so the removal stays in range.
                currentPoint = pointSphere.Count - 1;
            }
            Destroy(pointSphere[currentPoint].gameObject);
            pointSphere.RemoveAt(currentPoint);
            point.RemoveAt(currentPoint);
            _line.positionCount = point.Count;
            // Indices after the removed one shift down by one, so the line positions and names are
            // rewritten; otherwise a click would parse an outdated index.
            for (int i = 0; i < pointSphere.Count; i++)
            {
            _line.SetPosition(i, point[i]);
                pointSphere[i].name = i.ToString();
            }
        }
    }

    public void SavePoint() 
    {
        // A path needs at least two points; with zero or one, the message with that key is shown
        // instead.
        if (pointSphere.Count <= 1)
        {
            GetComponent<CreateFurniture>().OpenTextScreen("NoPointsPath");
        }
        else
        {
            int countBadPos = 0;
            for (int i = 0; i < pointSphere.Count; i++)
            {
                // Renderer.material returns a per-renderer copy whose name gets the " (Instance)"
                // suffix, so both forms count as red.
                string nameMat = pointSphere[i].gameObject.GetComponent<Renderer>().material.name;
                if (nameMat == red.name + " (Instance)" || nameMat == red.name)
                {
                    countBadPos++;
                }
            }
            if (countBadPos>0)
            {
                GetComponent<CreateFurniture>().OpenTextScreen("Change_BadPlace");
            }
            else
            {
                positionObj.enemyPatrolStart = false;
                // Replaces the enemy's path with a copy of the edited points, in order.
                positionObj.obj.GetComponent<EnemyController>().path.Clear();
                for (int i = 0; i < point.Count; i++)
                {
                    positionObj.obj.GetComponent<EnemyController>().path.Add(point[i]);
                }
                // The first marker's room id is passed along; GetIdRoom gives 0 when no room lies
                // below it.
                positionObj.obj.GetComponent<EnemyController>().SavePath(pointSphere.Count > 0 ? GetIdRoom(pointSphere[0]) : 0);
                PositionObject.instance.CloseType(panelPoint.GetComponent<AnimationMenu>());
                ClosePoint();
            }
        }
    }

    public float GetIdRoom(Transform tr) 
    {
        float g = 0;
        RaycastHit hit;
        if (Physics.Raycast(tr.position, -Vector3.up, out hit, 2000, roomMask))
        {
            // The room parent's name is parsed as an invariant-culture float; a non-numeric name
            // makes float.Parse throw FormatException.
            g = float.Parse(hit.collider.transform.parent.gameObject.name, CultureInfo.InvariantCulture);
        }
        return g;
    }

    public void ClosePoint()
    {
        _line.enabled = false;
        for (int i = 0; i < pointSphere.Count; i++)
        {
            // Unity reports destroyed objects as null, so markers already destroyed are skipped.
            if (pointSphere[i] != null)
            {
                Destroy(pointSphere[i].gameObject);
            }
        }
        SetButtonSave(true);
        Teleport.instance.SetZone(false);
    }

    private void Update()
    {
        // Mouse input is handled only while the point panel is open.
        if (panelPoint.activeSelf)
        {
            if (Input.GetMouseButtonDown(0)) 
            {


                RaycastHit hit;
                // Casts from the camera toward the world point 4000 units in front of the cursor,
                // limited to 2000 units, hitting markers only.
                if (Physics.Raycast(Camera.main.transform.position, Camera.main.ScreenToWorldPoint((Input.mousePosition + new Vector3(0, 0, 4000))) - Camera.main.transform.position, out hit, 2000, pointMask))
                {
                    for (int i = 0; i < pointSphere.Count; i++)
                    {
                        // Hides the "Select" child on every marker, then shows it on the clicked
                        // one.
                        pointSphere[i].transform.Find("Select").gameObject.SetActive(false);
                    }
                    currentPoint = int.Parse(hit.collider.gameObject.name);
                    pointSphere[currentPoint].transform.Find("Select").gameObject.SetActive(true);
                    pointTransform = hit.collider.transform;
                    // Stops camera movement during the drag; it is turned back on when the button
                    // is released.
                    FallowCamera.move = false;
                }
            }

            if (Input.GetMouseButton(0) && pointTransform != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.transform.position, Camera.main.ScreenToWorldPoint((Input.mousePosition + new Vector3(0, 0, 4000))) - Camera.main.transform.position, out hit, 2000, floorMask))
                {

                    // Only x and z follow the floor under the cursor, so the marker keeps its
                    // height.
                    pointTransform.position = new Vector3(hit.point.x, pointTransform.position.y, hit.point.z);

                    _line.SetPosition(currentPoint, pointTransform.position);
                    point[currentPoint] = pointTransform.position;
                }
                // Recolours the marker every frame of the drag, even when the floor ray misses.
                SetPos(pointSphere[currentPoint]);
            }

            if (Input.GetMouseButtonUp(0)) 
            {
                pointTransform = null;
                FallowCamera.move = true;
            }
        }
    }

    public void SetButtonSave(bool value) 
    {
        // The four editing buttons are always shown or hidden together.
        buttonFurniture.SetActive(value);
        buttonSave.SetActive(value);
        buttonGraffiti.SetActive(value);
        buttonOnWarehouse.SetActive(value);
    }
}
