/*
 * Tracks per-room limits on guns, barrels and cameras placed in the base and shows them as colored
 * "count / limit" texts. SetDataRoom rebuilds the list of camera objects inside every room's
 * boxes, compares the given gun and barrel counts with the room's maxRoom and the camera total
 * with limitCameras, and flags PositionObject when any is over. The Free methods tell whether an
 * object already sits in a room's lists, and the CheckAllRooms methods whether any room is over
 * its limit. Rooms come from ControlGame's baseObject.listMaxRoom.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MaxRoomUI : MonoBehaviour {

    public static MaxRoomUI instance;
    [SerializeField] Text maxRoomText;
    [SerializeField] Text maxCamera;
    public Text maxBarrel;
    [SerializeField] Color access;
    [SerializeField] Color notAccess;
    /// <summary>
    /// Rebuilt from scratch by every CheckCamera call; holds each counted camera object once across
    /// all rooms.
    /// </summary>
    [HideInInspector] public List<GameObject> listCamera = new List<GameObject>();
    /// <summary>
    /// Values from the last UI update; SetDataRoom rewrites texts and colors only when one of them
    /// differs.
    /// </summary>
    string lastString;
    string textRoomString;
    string lastStringBarrel;
    string textRoomStringBarrel;
    string lastStringCamera;
    string textRoomStringCamera;
    int lastIdRoom;
    int idRoom;
    /// <summary>
    /// One limit for all rooms together, set through SetLimitCameras; it stays 0 until then, so any
    /// counted camera is over it.
    /// </summary>
    int limitCameras;

    void Awake() {
        instance = this;
    }

    public delegate void MyUpdate();
    public static event MyUpdate myUpdate;

    /// <summary>
    /// gun and barrel are counts for room id, which indexes listMaxRoom. E.g. gun 3 and barrel 5
    /// with maxRoom 4 give "3 / 4" in the access color, "5 / 4" in notAccess, and limitRoom true.
    /// </summary>
    public void SetDataRoom(int gun, int id, int barrel) {
        CheckCamera();
        idRoom = id;
        textRoomString = gun + " / " + ControlGame.instance.baseObject.listMaxRoom[idRoom].maxRoom;
        textRoomStringBarrel = barrel + " / " + ControlGame.instance.baseObject.listMaxRoom[idRoom].maxRoom;
        textRoomStringCamera = listCamera.Count + " / " + limitCameras;
        // limitRoom is set on every call, even when the texts below stay unchanged.
        PositionObject.instance.limitRoom = gun > ControlGame.instance.baseObject.listMaxRoom[idRoom].maxRoom || barrel > ControlGame.instance.baseObject.listMaxRoom[idRoom].maxRoom || listCamera.Count > limitCameras;
        if (lastString != textRoomString || idRoom != lastIdRoom || lastStringBarrel != textRoomStringBarrel || lastStringCamera != textRoomStringCamera) {
            maxRoomText.color = (gun <= ControlGame.instance.baseObject.listMaxRoom[idRoom].maxRoom) ? access : notAccess;
            maxRoomText.text = textRoomString;
            maxBarrel.color = (barrel <= ControlGame.instance.baseObject.listMaxRoom[idRoom].maxRoom) ? access : notAccess;
            maxBarrel.text = textRoomStringBarrel;
            maxCamera.color = (listCamera.Count <= limitCameras) ? access : notAccess;
            maxCamera.text = textRoomStringCamera;
            lastString = textRoomString;
            lastStringBarrel = textRoomStringBarrel;
            lastStringCamera = textRoomStringCamera;
            lastIdRoom = idRoom;
            CheckWarning();
        }
    }


    /// <summary>
    /// Boxes use identity rotation, so they are axis-aligned, and each room's own targetMask. An
    /// object counts if its ObjectImgPosition has _camera set; FreeCam skips one already added, so
    /// an object inside two boxes or two rooms counts once.
    /// </summary>
    void CheckCamera() {
        listCamera.Clear();
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            if(ControlGame.instance.baseObject.listMaxRoom[j].secondCollider) {
                Collider[] hitColliders = Physics.OverlapBox(ControlGame.instance.baseObject.listMaxRoom[j].center2, ControlGame.instance.baseObject.listMaxRoom[j].size2,
                                                                                                                                Quaternion.Euler(Vector3.zero), (int) ControlGame.instance.baseObject.listMaxRoom[j].targetMask);
                for (int i = 0; i < hitColliders.Length; i++) {
                    if(hitColliders[i].gameObject.GetComponent<ObjectImgPosition>() != null && hitColliders[i].gameObject.GetComponent<ObjectImgPosition>()._camera && FreeCam(hitColliders[i].gameObject)) {
                        listCamera.Add(hitColliders[i].gameObject);
                    }
                }
            }

            Collider[] hitColliders1 = Physics.OverlapBox(ControlGame.instance.baseObject.listMaxRoom[j].center, ControlGame.instance.baseObject.listMaxRoom[j].size,
                                                                                                                            Quaternion.Euler(Vector3.zero), (int) ControlGame.instance.baseObject.listMaxRoom[j].targetMask);
            for (int i = 0; i < hitColliders1.Length; i++) {
                if(hitColliders1[i].gameObject.GetComponent<ObjectImgPosition>() != null && hitColliders1[i].gameObject.GetComponent<ObjectImgPosition>()._camera && FreeCam(hitColliders1[i].gameObject)) {
                    listCamera.Add(hitColliders1[i].gameObject);
                }
            }
        }
    }

    public void SetLimitCameras(int value) {
        limitCameras = value;
    }

    /// <summary>
    /// Gives every room the same objCamera.
    /// </summary>
    public void SetListObjectCamera(GameObject obj) {
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            ControlGame.instance.baseObject.listMaxRoom[j].objCamera = obj;
        }
    }

    /// <summary>
    /// Editor-only; logs when fewer than 10 distinct room ids are found in listMaxRoom.
    /// </summary>
    void CheckWarning() {
        if (Application.isEditor) {
            List<int> listTest = new List<int>();
            for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
                listTest.Add(ControlGame.instance.baseObject.listMaxRoom[j].id);
            }
            if(listTest.Distinct().Count() < 10) {
                Debug.Log("Same ID in MaxRoom script!");
            }
        }
    }

    /// <summary>
    /// True only when obj is in no room's listObj; FreeBarrel and FreeCamera do the same for
    /// listObjBarrel and listCamera.
    /// </summary>
    public bool FreeGun(GameObject obj) {
        bool free = true;
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            for (int i = 0; i < ControlGame.instance.baseObject.listMaxRoom[j].listObj.Count; i++) {
                if(obj ==  ControlGame.instance.baseObject.listMaxRoom[j].listObj[i]) {
                    free = false;
                }
            }
        }
        return free;
    }

    public bool FreeBarrel(GameObject obj) {
        bool free = true;
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            for (int i = 0; i < ControlGame.instance.baseObject.listMaxRoom[j].listObjBarrel.Count; i++) {
                if(obj == ControlGame.instance.baseObject.listMaxRoom[j].listObjBarrel[i]) {
                    free = false;
                }
            }
        }
        return free;
    }

    public bool FreeCamera(GameObject obj) {
        bool free = true;
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            for (int i = 0; i < ControlGame.instance.baseObject.listMaxRoom[j].listCamera.Count; i++) {
                if(obj == ControlGame.instance.baseObject.listMaxRoom[j].listCamera[i]) {
                    free = false;
                }
            }
        }
        return free;
    }

    /// <summary>
    /// Checks the list built by CheckCamera, not the rooms' own lists.
    /// </summary>
    public bool FreeCam(GameObject obj) {
        bool free = true;
        for (int i = 0; i < listCamera.Count; i++) {
            if(obj == listCamera[i]) {
                free = false;
            }
        }
        return free;
    }

    /// <summary>
    /// True when any room's Check count is above its maxRoom; the barrel variant uses the same
    /// limit, while the camera variant compares each room's count with the shared limitCameras.
    /// </summary>
    public bool CheckAllRooms() {
        bool test = false;
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {   
            if(ControlGame.instance.baseObject.listMaxRoom[j].Check() > ControlGame.instance.baseObject.listMaxRoom[j].maxRoom) {
                test = true;
            }
        }
        return test;
    }

    public bool CheckAllRoomsBarrel() {
        bool test = false;
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            if(ControlGame.instance.baseObject.listMaxRoom[j].CheckBarrel() > ControlGame.instance.baseObject.listMaxRoom[j].maxRoom) {
                test = true;
            }
        }
        return test;
    }

    public bool CheckAllRoomsCamera() {
        bool test = false;
        for (int j = 0; j < ControlGame.instance.baseObject.listMaxRoom.Length; j++) {
            if(ControlGame.instance.baseObject.listMaxRoom[j].CheckCamera() > limitCameras) {
                test = true;
            }
        }
        return test;
    }

    /// <summary>
    /// Raises the static myUpdate event for its subscribers.
    /// </summary>
    public void Move() {
        myUpdate();
    }
}
