/*
 * Counts the limited guns, barrels and cameras inside one or two axis-aligned trigger boxes of a
 * base room, for room-capacity checks in MaxRoomUI. While enabled, _Update is subscribed to
 * MaxRoomUI.myUpdate and, in ChangeBase mode only, rebuilds the gun and barrel lists and reports
 * their counts with id when the object being placed, the furniture ghost or the camera object is
 * in the room. Check, CheckBarrel and CheckCamera each recount one category on demand.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaxRoom : MonoBehaviour
{
    [Space(10)]
    public int maxRoom;
    public int id;
    /// <summary>
    /// Only colliders on these layers are found by the box queries.
    /// </summary>
    public LayerMask targetMask;


    [Space(15)]
    [Header("First collider")]
    public Vector3 center;
    public Vector3 size;
    [Space(15)]
    public bool secondCollider;
    public Vector3 center2;
    public Vector3 size2;

    [HideInInspector]
    public List<GameObject> listObj = new List<GameObject>();

    [HideInInspector]
    public List<GameObject> listObjBarrel = new List<GameObject>();

    [HideInInspector]
    public List<GameObject> listCamera = new List<GameObject>();

    /// <summary>
    /// Compared with each collider found while the follow camera has a collider, to detect that the
    /// camera is in this room.
    /// </summary>
    [HideInInspector]
    public GameObject objCamera;

    /// <summary>
    /// True when the object being moved, the ghost or the camera lies in a box; only then is the
    /// room's data sent.
    /// </summary>
    bool send;

    private void OnEnable()
    {
        // Paired with OnDisable so a disabled room gets no updates and is never left subscribed.
        MaxRoomUI.myUpdate += _Update;
    }

    private void OnDisable()
    {
        MaxRoomUI.myUpdate -= _Update;
    }

    void _Update()
    {
        if (ControlGame._typeGame != ControlGame.TypeGame.ChangeBase)
        {
            return;
        }

        listObj.Clear();
        listObjBarrel.Clear();
        // Reset every pass so a report needs a match in this pass.
        send = false;

        // The second box is scanned only when enabled; an object overlapping both boxes is added
        // once for each box.
        if (secondCollider)
        {
            Collider[] col = Physics.OverlapBox(center2, size2, Quaternion.Euler(Vector3.zero), targetMask);
            for (int i = 0; i < col.Length; i++)
            {
                if(col[i].gameObject.GetComponent<ObjectImgPosition>() != null)
                {
                    if (col[i].gameObject.GetComponent<ObjectImgPosition>().limit && MaxRoomUI.instance.FreeGun(col[i].gameObject))
                    {
                        listObj.Add(col[i].gameObject);
                    }

                    if(col[i].gameObject.GetComponent<ObjectImgPosition>().barrel && MaxRoomUI.instance.FreeBarrel(col[i].gameObject))
                    {
                        listObjBarrel.Add(col[i].gameObject);
                    }
                }
               
            }

            for (int i = 0; i < col.Length; i++)
            {
                if (col[i].gameObject.GetComponent<ObjectImgPosition>() != null)
                {
                    if(PositionObject.instance.ImgOject() != null)
                    {
                        if (col[i].gameObject.GetComponent<ObjectImgPosition>() == PositionObject.instance.ImgOject())
                        {
                            send = true;
                        }
                    }

                    if (CreateFurniture.instance.ImgGhost() != null)
                    {
                        if (col[i].gameObject.GetComponent<ObjectImgPosition>() == CreateFurniture.instance.ImgGhost())
                        {
                            send = true;
                        }
                    }
                }

                if (FallowCamera.instance.ColliderCamera() != null)
                {
                    if (objCamera == col[i].gameObject)
                    {
                        send = true;
                    }
                }
            }
        }

        Collider[] colsmall = Physics.OverlapBox(center, size, Quaternion.Euler(Vector3.zero), targetMask);
        for (int i = 0; i < colsmall.Length; i++)
        {
            if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>().limit && MaxRoomUI.instance.FreeGun(colsmall[i].gameObject))
                {
                    listObj.Add(colsmall[i].gameObject);
                }

                if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>().barrel && MaxRoomUI.instance.FreeBarrel(colsmall[i].gameObject))
                {
                    listObjBarrel.Add(colsmall[i].gameObject);
                }
            }         
        }

        for(int i = 0; i < colsmall.Length; i++)
        {
            if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if (PositionObject.instance.ImgOject() != null)
                {
                    if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() == PositionObject.instance.ImgOject())
                    {
                        send = true;
                    }
                }

                if (CreateFurniture.instance.ImgGhost() != null)
                {
                    if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() == CreateFurniture.instance.ImgGhost())
                    {
                        send = true;
                    }
                }
            }


            if (FallowCamera.instance.ColliderCamera() != null)
            {
                if (objCamera == colsmall[i].gameObject)
                {
                    send = true;
                }
            }
        }

        // Only the room the player is working in reports, so MaxRoomUI receives the counts of that
        // room.
        if (send)
        {
            MaxRoomUI.instance.SetDataRoom(listObj.Count, id, listObjBarrel.Count);
        }  

        // Called on every ChangeBase pass, whether or not this room reported.
        FallowCamera.instance.SetObjCollider();
    }

    /// <summary>
    /// Scans the second box even when secondCollider is false, unlike _Update; returns the number
    /// of limited guns MaxRoomUI.FreeGun accepts.
    /// </summary>
    public int Check()
    {
        listObj.Clear();
        Collider[] col = Physics.OverlapBox(center2, size2, Quaternion.Euler(Vector3.zero),targetMask);
        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if(col[i].gameObject.GetComponent<ObjectImgPosition>().limit && MaxRoomUI.instance.FreeGun(col[i].gameObject))
                {
                    listObj.Add(col[i].gameObject);
                }
            }
        }

        Collider[] colsmall = Physics.OverlapBox(center, size, Quaternion.Euler(Vector3.zero), targetMask);
        for (int i = 0; i < colsmall.Length; i++)
        {
            if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>().limit && MaxRoomUI.instance.FreeGun(colsmall[i].gameObject))
                {
                    listObj.Add(colsmall[i].gameObject);
                }
            }
        }

        return listObj.Count;
    }

    /// <summary>
    /// Same scan as Check, but for barrel objects accepted by MaxRoomUI.FreeBarrel.
    /// </summary>
    public int CheckBarrel()
    {
        listObjBarrel.Clear();
        Collider[] col = Physics.OverlapBox(center2, size2, Quaternion.Euler(Vector3.zero), targetMask);
        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if ( col[i].gameObject.GetComponent<ObjectImgPosition>().barrel && MaxRoomUI.instance.FreeBarrel(col[i].gameObject))
                {
                    listObjBarrel.Add(col[i].gameObject);
                }
            }
        }

        Collider[] colsmall = Physics.OverlapBox(center, size, Quaternion.Euler(Vector3.zero), targetMask);
        for (int i = 0; i < colsmall.Length; i++)
        {
            if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if ( colsmall[i].gameObject.GetComponent<ObjectImgPosition>().barrel && MaxRoomUI.instance.FreeBarrel(colsmall[i].gameObject))
                {
                    listObjBarrel.Add(colsmall[i].gameObject);
                }
            }
        }

        return listObjBarrel.Count;
    }

    /// <summary>
    /// Same scan for camera objects accepted by MaxRoomUI.FreeCamera; the result is stored in
    /// listCamera.
    /// </summary>
    public int CheckCamera()
    {
        listCamera.Clear();
        Collider[] col = Physics.OverlapBox(center2, size2, Quaternion.Euler(Vector3.zero), targetMask);
        for (int i = 0; i < col.Length; i++)
        {
            if (col[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if (col[i].gameObject.GetComponent<ObjectImgPosition>()._camera && MaxRoomUI.instance.FreeCamera(col[i].gameObject))
                {
                    listCamera.Add(col[i].gameObject);
                }
            }
        }

        Collider[] colsmall = Physics.OverlapBox(center, size, Quaternion.Euler(Vector3.zero), targetMask);
        for (int i = 0; i < colsmall.Length; i++)
        {
            if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>() != null)
            {
                if (colsmall[i].gameObject.GetComponent<ObjectImgPosition>()._camera && MaxRoomUI.instance.FreeCamera(colsmall[i].gameObject))
                {
                    listCamera.Add(colsmall[i].gameObject);
                }
            }
        }

        return listCamera.Count;
    }

    private void OnDrawGizmosSelected()
    {
        DrawPhysicsBox.Draw(center, size, Quaternion.Euler(Vector3.zero), Color.cyan);
        if(secondCollider)
          DrawPhysicsBox.Draw(center2, size2, Quaternion.Euler(Vector3.zero), Color.cyan);
        else
        {
            // With no second box, the second box is copied from the first, but only while the
            // object is selected in the editor and gizmos draw.
            center2 = center;
            size2 = size;
        }
    }
}
