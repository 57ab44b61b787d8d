/*
 * Drives a single scene camera in two ways, chosen each frame from ControlGame._typeGame. In Game
 * and TestBase it trails the player or the drone; in Menu, ChangeBase and WatchBase it pans and
 * orbits over a base. Hidden helper transforms (playerTarget, droneTarget, fingerTarget) hold the
 * pose the camera should reach. Update turns them with touch or mouse-scroll input, then snaps the
 * camera to them when its rotation changed and eases it toward them otherwise. Gameplay modes rely
 * on _Start having built these helpers. In Menu and ChangeBase, DownClick and UpClick raycast a
 * button layer and open UI only when press and release hit the same named object.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;

public class FallowCamera : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken camera is the one other scripts reach.
    /// </summary>
    public static FallowCamera instance;


    /// <summary>
    /// The transform currently followed in Game/TestBase; Update compares it with the player and
    /// drone transforms to decide which helper the camera moves toward.
    /// </summary>
    [HideInInspector]
    public Transform target;
    private Camera cam;
    private Transform lastTarget;

    /// <summary>
    /// Child of the camera, placed distance units ahead along the camera's forward when _Start
    /// runs.
    /// </summary>
    [HideInInspector]
    public Transform centerCameraView;
    /// <summary>
    /// Child of the camera with a fixed local pose set at the end of _Start.
    /// </summary>
    [HideInInspector]
    public Transform forwardCamera;

    private bool clickMenu;
    /// <summary>
    /// Created on first call to SetObjCollider; null until then unless assigned in the inspector.
    /// </summary>
    public GameObject objCollider;

    /// <summary>
    /// Serves both as the trailing distance behind the followed point and as the fixed camera
    /// height in the pan modes (Move, MoveLevel, SetMoveCamera and the console placement).
    /// </summary>
    public float distance = 10f;
    /// <summary>
    /// Pitch in degrees that Update forces onto the helper each frame, keeping only its yaw and
    /// roll.
    /// </summary>
    public float rotX = 50f;
    public float rotY;

    /// <summary>
    /// Awake overwrites this with 50, so the serialized value is replaced at runtime.
    /// </summary>
    public float speedRotArround = 100f;
    /// <summary>
    /// In the editor, true orbits with the scroll wheel and false orbits with TouchPanel input;
    /// builds outside the editor always use TouchPanel.
    /// </summary>
    [SerializeField]
    private bool mouseRotation = true;

    /// <summary>
    /// Multiplied by 10 to give the per-second lerp rate used when following the player or drone.
    /// </summary>
    public float speedChange = 1f;
    /// <summary>
    /// Lerp rate used when the camera's rotation did not change this frame; Awake sets it to 10.
    /// </summary>
    public float speedFinger = 1f;

    public float speedDeltaMouse = 10f;
    /// <summary>
    /// Scale applied to drag deltas in Move and MoveLevel.
    /// </summary>
    [SerializeField]
    private float speed = 10f;
    /// <summary>
    /// x and y are the min and max X; w is the min Z and z is the max Z, matching the Clamp
    /// arguments in Move.
    /// </summary>
    [Header("Border")]
    [SerializeField]
    private Vector4 border;
    /// <summary>
    /// Stores the latest horizontal touch delta during gameplay orbiting.
    /// </summary>
    [SerializeField]
    private float deltaPos;

    /// <summary>
    /// Raises the trailing point along the helper's up axis.
    /// </summary>
    public float offsetY;

    private Vector3 offsetM;
    /// <summary>
    /// Pose target for the camera when following the player, and the pan target in the non-gameplay
    /// modes.
    /// </summary>
    private Transform playerTarget;
    /// <summary>
    /// Pose target while the drone is followed; it is also turned along with playerTarget so both
    /// keep the same yaw.
    /// </summary>
    private Transform droneTarget;
    /// <summary>
    /// Pan target bounded by StartMove and moved by MoveLevel.
    /// </summary>
    private Transform fingerTarget;

    /// <summary>
    /// Name of the button hit on press; set to empty when the press hits a collider without the
    /// ButtonObj tag.
    /// </summary>
    private string nameDownClick = string.Empty;
    [SerializeField]
    private LayerMask layerButton;
    /// <summary>
    /// Set by a press on a button; cleared by Move, by small MoveLevel deltas in ChangeBase, and at
    /// the end of UpClick, so a drag cancels the pending click.
    /// </summary>
    private bool openPanel = false;
    /// <summary>
    /// Seconds spent following the player; only accumulates while Update is running in gameplay.
    /// </summary>
    public float timeHumam;
    public float timeDrone;
    public float allTime;
    private Vector3 dronePos;
    private Vector3 playerPos;
    /// <summary>
    /// The camera rotation at the end of the previous update, used to tell orbiting frames from
    /// still frames.
    /// </summary>
    private Quaternion lastRotation;
    [HideInInspector]
    public bool button = true;
    [HideInInspector]
    public bool finger = false;
    [HideInInspector]
    public bool fingerMove = false;

    [HideInInspector]
    public bool setMoveCamera;

    [SerializeField]
    private bool tutorial;

    /// <summary>
    /// Bounds for fingerTarget on X and Z, set by StartMove; the m suffix marks the minimum.
    /// </summary>
    private float maxX, maxXm, maxZ, maxZm;

    /// <summary>
    /// Orbit pivot in the pan modes: the point distance units along playerTarget's view direction.
    /// It is also where SetObjCollider places its sphere.
    /// </summary>
    private Vector3 posRotaCamera;

    /// <summary>
    /// Runs before any Start, so instance and cam are ready when Start or other scripts call in.
    /// </summary>
    private void Awake()
    {

        instance = this;
        //set fps PC
        if (!Application.isEditor)
        {
            // A saved "30FPS" value of 1 selects 30, any other value 60; the editor keeps its
            // default frame rate.
            Application.targetFrameRate = PlayerSave.GetInt("30FPS") == 1 ? 30 : 60;
        }
        cam = GetComponent<Camera>();

        // move is static, so it is reset here; otherwise a false left by an earlier scene would
        // block input in the new one.
        move = true;
        speedRotArround = 50f;
        speedFinger = 10f;
        
        // Post-processing is toggled from SettingGame.effectCamera only when the component is
        // present.
        if(GetComponent<PostProcessingBehaviour>() != null)
        {
            GetComponent<PostProcessingBehaviour>().enabled = SettingGame.effectCamera;
        }
    }
    /// <summary>
    /// Only the menu and watch modes build their target here; Game and TestBase wait for an outside
    /// call to _Start.
    /// </summary>
    private void Start()
    {
        if(ControlGame._typeGame == ControlGame.TypeGame.Menu || ControlGame._typeGame == ControlGame.TypeGame.WatchBase)
        {
            SetTargetConsole();
        }
    }
    /// <summary>
    /// Requires PlayerController.instance to exist. It creates the three helpers used by gameplay
    /// Update, so Update in Game or TestBase depends on this call.
    /// </summary>
    public void _Start()
    {
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
        {
            target = PlayerController.instance.transform;
            lastTarget = target;

            // The helpers are created as root objects, so camera movement does not drag them
            // along.
            playerTarget = new GameObject("PlayerTargetCamera").transform;
            droneTarget = new GameObject("DroneTargetCamera").transform;
            fingerTarget = new GameObject("FingerTargetCamera").transform;

            //Tạo ra 1 object follow nhân vật chính để làm target cho camera
            playerTarget.position = new Vector3(PlayerController.instance.transform.position.x, 0, PlayerController.instance.transform.position.z);
            // A new transform has identity rotation, so forward is +Z and up is +Y. With the
            // player at (5,2,7), distance 10 and offsetY 0, the point flattens to (5,0,7) and then
            // becomes (5,0,-3).
            playerTarget.position = playerTarget.position - playerTarget.forward * distance + playerTarget.up * offsetY;
            // Pitch is applied after positioning, so this first offset uses world axes; from the
            // next Update on, the offset follows the helper's own rotation.
            playerTarget.rotation = Quaternion.Euler(rotX, rotY, 0);
            //Tạo ra 1 object follow vào drone để làm target cho camera
            droneTarget.position = new Vector3(PlayerController.instance.transform.position.x, 0, PlayerController.instance.transform.position.z);
            droneTarget.position = droneTarget.position - droneTarget.forward * distance + droneTarget.up * offsetY;
            droneTarget.rotation = Quaternion.Euler(rotX, rotY, 0);

            PlayerController.instance.listener.enabled = true;

            // Snaps the camera at once so the first frames do not lerp from its scene position.
            transform.position = playerTarget.position;

            centerCameraView = new GameObject("CenterView").transform;
            // Uses the camera's own forward at this moment, not playerTarget's, because the
            // camera's rotation has not yet been copied from the helper.
            centerCameraView.position = playerTarget.position + distance * transform.forward;
            centerCameraView.rotation = Quaternion.identity;
            // Parented so the point moves and turns with the camera.
            centerCameraView.SetParent(transform);

            forwardCamera = new GameObject("forwardCamera").transform;
            // The final SetParent keeps the world pose and is then overwritten, so forwardCamera
            // ends with a local pose relative to the camera that does not depend on
            // centerCameraView.
            forwardCamera.SetParent(centerCameraView);
            forwardCamera.localRotation = Quaternion.identity;
            forwardCamera.localPosition = Vector3.zero;
            forwardCamera.SetParent(transform);
            forwardCamera.localRotation = Quaternion.Euler(-58f, 0, 0);
            forwardCamera.localPosition = new Vector3(0f, 3.585f, 12.839f);
        }
    }

    /// <summary>
    /// Places the pan-mode target above a saved console position or, failing that, above the
    /// ControlConsole object. WatchBase then rebuilds it over the first room.
    /// </summary>
    public void SetTargetConsole()
	{
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)
        {
            playerTarget = new GameObject("PlayerTargetCamera").transform;

            // A stored position of exactly Vector3.zero counts as "nothing saved", so a console
            // saved at the origin also takes the fallback.
            if (PlayerSave.GetPosition("PosControlConsole") != Vector3.zero)
            {
                playerTarget.position = new Vector3(PlayerSave.GetPosition("PosControlConsole").x, distance, PlayerSave.GetPosition("PosControlConsole").z);
            }
            else
            {
                Transform pos = null;

                if (ControlConsole.instance != null)
                {
                    pos = ControlConsole.instance.transform;
                }

                playerTarget.position = new Vector3(pos.position.x, distance, pos.position.z);
            }

            // The helper still has identity rotation here, so this shifts it 6 units toward -Z and
            // 4 toward +X. A console at (0,_,0) with distance 10 gives (4,10,-6). Only the yaw is
            // set now; Update adds the rotX pitch.
            playerTarget.position = playerTarget.position - playerTarget.forward * 6 + playerTarget.right * 4;
            playerTarget.rotation = Quaternion.Euler(0, rotY, 0);

            transform.position = playerTarget.position;
        }
        // WatchBase also passes the check above, so playerTarget is reassigned here to a new
        // helper over room[0] of the first BaseObject found.
        if (ControlGame._typeGame == ControlGame.TypeGame.WatchBase)
        {            
            playerTarget = new GameObject("PlayerTargetCamera").transform;
            Transform pos = FindObjectOfType<BaseObject>().room[0].transform;
            playerTarget.position = new Vector3(pos.position.x, distance, pos.position.z);

            playerTarget.position = playerTarget.position - playerTarget.forward * 6 + playerTarget.right * 4;
            playerTarget.rotation = Quaternion.Euler(0, rotY, 0);

            transform.position = playerTarget.position;
        }
    }

    /// <summary>
    /// Static switch; while true, the pan-mode orbit and the copying of rotation onto the camera
    /// are both skipped.
    /// </summary>
    public static bool editorBaseRotation;

    /// <summary>
    /// The pan-mode block and the gameplay block exclude each other by mode. TestBase and Game use
    /// the second block, which also handles the Q time-scale key.
    /// </summary>
    private void Update()
    {
        if (ControlGame._typeGame == ControlGame.TypeGame.Menu || ControlGame._typeGame == ControlGame.TypeGame.ChangeBase 
            || ControlGame._typeGame == ControlGame.TypeGame.WatchBase)
        {
            if (playerTarget != null)
            {
                // Forces the pitch each frame while keeping the yaw built up by RotateAround.
                playerTarget.rotation = Quaternion.Euler(rotX, playerTarget.eulerAngles.y, playerTarget.eulerAngles.z);
                // Example: at height 10 with rotX 50, forward has a y of about -0.766, so the
                // pivot sits about 7.66 lower, at y ≈ 2.34, straight ahead of the view.
                posRotaCamera = playerTarget.position + playerTarget.forward * distance;
                //Xử lí điều khiển xoay camera menu hoặc base
                if (move && !editorBaseRotation)
                {
                    if (!Application.isEditor)
                    {
                        // The angle in degrees this frame is delta × speed × deltaTime, so the
                        // turn rate does not depend on frame rate.
                        playerTarget.RotateAround(posRotaCamera, Vector3.up, TouchPanel.DeltaRotation() * speedRotArround * Time.deltaTime);
                    }
                    else
                    {
                        if (mouseRotation)
                        {
                            // Example: a scroll of 1 with speed 50 at 0.02 s per frame turns 1 × 2
                            // × 50 × 0.02 = 2 degrees.
                            playerTarget.RotateAround(posRotaCamera, Vector3.up, Input.mouseScrollDelta.y * 2 * speedRotArround * Time.deltaTime);
                        }
                        else
                        {
                            playerTarget.RotateAround(posRotaCamera, Vector3.up, TouchPanel.DeltaRotation() * speedRotArround * Time.deltaTime);
                        }
                    }
                    // The rotation is copied only while move is true; otherwise the camera keeps
                    // its old rotation and still moves toward the helper below.
                    transform.rotation = playerTarget.rotation;
                }
                //Xử lí di chuyển camera
                if (transform.rotation != lastRotation)
                {
                    // While orbiting, the camera snaps to the helper so it stays locked on the
                    // pivot. On still frames it eases instead, which makes Move pans glide.
                    transform.position = playerTarget.position;
                }
                else
                {
                    // Example: with speedFinger 10 at 0.02 s per frame, the camera covers 0.2 of
                    // the remaining gap each frame.
                    transform.position = Vector3.Lerp(transform.position, playerTarget.position, Time.deltaTime * speedFinger);
                }
                // Stored after moving, so the next frame compares against this frame's final
                // rotation.
                lastRotation = transform.rotation;
            }
        }
        if(ControlGame._typeGame == ControlGame.TypeGame.Game || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
		{
            if (target != null)
            {
                // Following the drone also moves the audio listener from the player to the drone
                // every frame.
                if (DroneController.instance != null && DroneController.instance.transform == target)
                {
                    
                    // Example: speedChange 1 at 0.02 s per frame gives a factor of 0.2. Later in
                    // the frame this position may be overwritten by the drone block's snap or
                    // ease.
                    transform.position = Vector3.Lerp(transform.position, droneTarget.position, Time.deltaTime * (speedChange * 10));
                    timeDrone += Time.deltaTime;
                    PlayerController.instance.listener.enabled = false;
                    DroneController.instance.listener.enabled = true;
                }

                if (PlayerController.instance.transform == target)
                {
                    transform.position = Vector3.Lerp(transform.position, playerTarget.position, Time.deltaTime * (speedChange * 10));//close up camera--------
                    // Keeps fingerTarget on the player view while the player is followed.
                    fingerTarget.position = playerTarget.position;
                    timeHumam += Time.deltaTime;
                    PlayerController.instance.listener.enabled = true;
                    if (DroneController.instance != null)
                    {
                        DroneController.instance.listener.enabled = false;
                    }

                }
                // Counts every frame with a non-null target, including frames where the target is
                // neither the player nor the drone.
                allTime += Time.deltaTime;
            }
            //player----
            if (PlayerController.instance != null && target == PlayerController.instance.transform && setMoveCamera == false)
            {
                // Rebuilt from the player each frame. Unlike _Start, the offset now uses the
                // helper's current rotation, so the trailing point follows the chosen yaw and
                // pitch.
                playerTarget.position = new Vector3(PlayerController.instance.transform.position.x, 0, PlayerController.instance.transform.position.z);
                playerTarget.position = playerTarget.position - playerTarget.forward * distance + playerTarget.up * offsetY;
                playerTarget.rotation = Quaternion.Euler(rotX, playerTarget.eulerAngles.y, playerTarget.eulerAngles.z);
                // The drone helper keeps trailing the drone while the player is followed, so
                // switching targets starts close to the right pose.
                if (DroneController.instance != null && droneTarget != null)
                {
                    droneTarget.position = new Vector3(DroneController.instance.transform.position.x, 0, DroneController.instance.transform.position.z);
                    droneTarget.position = droneTarget.position - droneTarget.forward * distance + droneTarget.up * offsetY;
                }

                if (move)
                {
                    if (!fingerMove)
                    {
                        if (!Application.isEditor)
                        {
                            // Both helpers turn by the same angle around the player so they share
                            // a yaw; the rate comes from the saved "SensivityGameCamera" value.
                            playerTarget.RotateAround(PlayerController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                            droneTarget.RotateAround(PlayerController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                            deltaPos = TouchPanel.DeltaMove().x;
                        }
                        else
                        {
                            if (mouseRotation)
                            {
                                playerTarget.RotateAround(PlayerController.instance.transform.position, Vector3.up, Input.mouseScrollDelta.y * 2 * speedRotArround * Time.deltaTime);
                                droneTarget.RotateAround(PlayerController.instance.transform.position, Vector3.up, Input.mouseScrollDelta.y * 2 * speedRotArround * Time.deltaTime);
                            }
                            else
                            {
                                playerTarget.RotateAround(PlayerController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                                droneTarget.RotateAround(PlayerController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                                deltaPos = TouchPanel.DeltaMove().x;
                            }
                        }
                    }


                    // Copied every frame while move is true, even when fingerMove skipped the
                    // input.
                    transform.rotation = playerTarget.rotation;

                    //Xử lí di chuyển camera

                    if (transform.rotation != lastRotation)
                    {
                        transform.position = playerTarget.position;
                    }
                    else
                    {
                        transform.position = Vector3.Lerp(transform.position, playerTarget.position, Time.deltaTime * speedFinger);
                    }

                    lastRotation = transform.rotation;
                }
            }
            //drone-----
            if (DroneController.instance != null && droneTarget != null)
            {
                // Mirrors the player block with the drone as the orbit pivot. It turns both
                // helpers so the yaw still matches after switching back.
                if (target == DroneController.instance.transform)
                {
                    droneTarget.position = new Vector3(DroneController.instance.transform.position.x, 0, DroneController.instance.transform.position.z);
                    droneTarget.position = droneTarget.position - droneTarget.forward * distance + droneTarget.up * offsetY;
                    droneTarget.rotation = Quaternion.Euler(rotX, droneTarget.eulerAngles.y, droneTarget.eulerAngles.z);

                    if (move)
                    {
                        if (!fingerMove)
                        {
                            if (!Application.isEditor)
                            {
                                playerTarget.RotateAround(DroneController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                                droneTarget.RotateAround(DroneController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                                deltaPos = TouchPanel.DeltaMove().x;

                            }
                            else
                            {
                                if (mouseRotation)
                                {
                                    droneTarget.RotateAround(DroneController.instance.transform.position, Vector3.up, Input.mouseScrollDelta.y * 2 * speedRotArround * Time.deltaTime);
                                    playerTarget.RotateAround(DroneController.instance.transform.position, Vector3.up, Input.mouseScrollDelta.y * 2 * speedRotArround * Time.deltaTime);
                                }
                                else
                                {
                                    playerTarget.RotateAround(DroneController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                                    droneTarget.RotateAround(DroneController.instance.transform.position, Vector3.up, TouchPanel.DeltaMove().x * PlayerSave.GetFloat("SensivityGameCamera") * Time.deltaTime);
                                }
                            }
                        }

                        // The camera takes the drone helper's rotation, which carries the rotX
                        // pitch forced above.
                        transform.rotation = droneTarget.rotation;

                        //Xử lí di chuyển camera
                        if (transform.rotation != lastRotation)
                        {
                            // Snaps while orbiting and eases otherwise, the same as in the player
                            // block.
                            transform.position = droneTarget.position;
                        }
                        else
                        {
                            transform.position = Vector3.Lerp(transform.position, droneTarget.position, Time.deltaTime * speedFinger);
                        }

                        lastRotation = transform.rotation;
                    }
                }
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                // Toggles between normal speed and 0.3; any time scale other than 1 goes back to
                // 1.
                Time.timeScale = Time.timeScale == 1 ? 0.3f : 1;
            }
        }
	}

    /// <summary>
    /// Drag handler for the pan modes; ignored in gameplay modes and while move is false.
    /// </summary>
    public void Move(Vector2 posDelta)
    {
        if (ControlGame._typeGame == ControlGame.TypeGame.Game || !move || ControlGame._typeGame == ControlGame.TypeGame.TestBase)
            return;

        // Cleared before the multi-touch check, so any drag, including a two-finger one, cancels a
        // pending button click.
        openPanel = false;

        // Multi-touch drags do not pan.
        if (Input.touchCount > 1)
            return;
        // Translate works in the helper's local space, so dragging follows the view's yaw and the
        // deltas are negated so the scene follows the finger. With rotX 50, local forward dips
        // downward, so only about cos 50 ≈ 0.64 of a forward drag survives the height reset below.
        playerTarget.Translate(Vector3.right * -posDelta.x * speed);
        playerTarget.Translate(Vector3.forward * -posDelta.y * speed);

        // Clamps X and Z to the border box and puts the height back to distance.
        playerTarget.position = new Vector3(Mathf.Clamp(playerTarget.position.x, border.x, border.y), distance, Mathf.Clamp(playerTarget.position.z, border.w, border.z));
        if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase)
        {
            MaxRoomUI.instance.Move();
        }
    }

    /// <summary>
    /// Puts the camera target behind the given point along the helper's current view, then fixes
    /// the height. Example: with identity rotation, distance 10 and offsetY 0, the point (3,_,8)
    /// becomes (3,10,-2).
    /// </summary>
    public void SetMoveCamera(Vector3 position)
    {
        playerTarget.position = new Vector3(position.x, 0, position.z);
        playerTarget.position = playerTarget.position - playerTarget.forward * distance + playerTarget.up * offsetY;
        playerTarget.position = new Vector3(playerTarget.position.x, distance, playerTarget.position.z);
    }

    /// <summary>
    /// Pans fingerTarget inside the box from StartMove when both finger flags are set. The height
    /// is forced to distance just as in Move.
    /// </summary>
    public void MoveLevel(Vector2 posDelta)
    {
        if (finger && fingerMove)
        {
            fingerTarget.Translate(Vector3.right * -posDelta.x * speed);
            fingerTarget.Translate(Vector3.forward * -posDelta.y * speed);

            fingerTarget.position = new Vector3(Mathf.Clamp(fingerTarget.position.x, maxXm, maxX), distance, Mathf.Clamp(fingerTarget.position.z, maxZm, maxZ));
        }
        // In ChangeBase, a delta shorter than 1 unit clears the pending click.
        if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && posDelta.magnitude < 1)
        {
            openPanel = false;
        }
    }

    /// <summary>
    /// Builds a square around the player whose half-width is radiusGrenade + 1. Example: a radius
    /// of 5 with the player at x 20 bounds X to 14..26, and Z the same way.
    /// </summary>
    public void StartMove()
    {
        if (finger)
        {
            Debug.Log("Tutorial: " + this);
            Vector3 posStartMove = PlayerController.instance.transform.position;
            posStartMove.y = 10;
            float offsetMove = PlayerController.instance.radiusGrenade + 1f;
            maxX = posStartMove.x + offsetMove;
            maxXm = posStartMove.x - offsetMove;
            maxZ = posStartMove.z + offsetMove;
            maxZm = posStartMove.z - offsetMove;
        }
    }

    /// <summary>
    /// Press half of a click. It records which tagged button is under the cursor so UpClick can
    /// check that the release lands on the same one. A ray that hits nothing leaves the earlier
    /// name and openPanel unchanged.
    /// </summary>
    public void DownClick()
    {
        
        if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && button)
        {
            RaycastHit hitB;
            // The ray runs through the cursor, and only hits on the button layer within 2000 units
            // count; the name stored here must match the name hit again on release for the menu to
            // open.
            if (Physics.Raycast(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 2000)) - transform.position, out hitB, 2000, layerButton))
            {
                if (hitB.collider.gameObject.CompareTag("ButtonObj"))
                {
                    nameDownClick = hitB.collider.gameObject.name;
                    openPanel = true;
                }
                else
                {
                    nameDownClick = string.Empty;
                }
            }
        }
        
        // Same raycast as ChangeBase, for the main menu.
        if(ControlGame._typeGame == ControlGame.TypeGame.Menu && button)
        {
            RaycastHit hitB;
            if (Physics.Raycast(transform.position, cam.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 2000)) - transform.position, out hitB, 2000, layerButton))
            {
                if (hitB.collider.gameObject.CompareTag("ButtonObj"))
                {
                    nameDownClick = hitB.collider.gameObject.name;
                    openPanel = true;
                }
                else
                {
                    nameDownClick = string.Empty;
                }
            }
        }

    }

    /// <summary>
    /// Release half of a click; it does nothing unless DownClick armed openPanel. The ray comes
    /// from Camera.main, and ScreenPointToRay uses only the x and y of the point.
    /// </summary>
    public void UpClick()
    {
        if (!openPanel)
            return;

        RaycastHit hitB;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.farClipPlane)), out hitB, 2000, layerButton))
        {
            // Each named button acts only if its name matches the one pressed. In ChangeBase it
            // selects the parent object for placement; in Menu it opens that object's panel.
            if (hitB.collider.gameObject.name == "ButtonConsole" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu && openPanel)
                {
                    MainMenu.instance.OpenControlConsole();
                }
            }
            if (hitB.collider.gameObject.name == "BaseDronesButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu && openPanel)
                {
                    BaseDronesMenu.instance.Open();
                }
            }

            if (hitB.collider.gameObject.name == "LaboratoryButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu && openPanel)
                {
                    LaboratoryMenu.Open();
                }
            }
            if (hitB.collider.gameObject.name == "CameraConBut" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
            }
            if (hitB.collider.gameObject.name == "TurretButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                // The Menu checks without openPanel behave the same as those with it, since the
                // method has already returned when openPanel is false.
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "ServerButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu && openPanel)
                {
                    ServerGameMenu.instance.Open(hitB.collider.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "GeneratorButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "TeleportButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
            }
            if (hitB.collider.gameObject.name == "CameraButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "EnemyButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    // The enemy button sets the patrol flag before selecting, so the selection
                    // sees it.
                    PositionObject.instance.enemyPatrolStart = true;
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "BarExButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                // In Menu, a barrel whose parent is named "Barrel_Explosion" does not open the
                // extra panel.
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu && hitB.collider.transform.parent.name != "Barrel_Explosion")
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "BarButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
            }
            if (hitB.collider.gameObject.name == "LaserButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
            if (hitB.collider.gameObject.name == "PillarButton" && nameDownClick == hitB.collider.gameObject.name)
            {
                if (ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && openPanel)
                {
                    PositionObject.instance.SelectObject(hitB.collider.transform.parent.transform, hitB.collider.gameObject.GetComponent<ObjectImgPosition>());
                }
                if (ControlGame._typeGame == ControlGame.TypeGame.Menu)
                {
                    MoreUIControl.instance.Open(hitB.collider.gameObject.transform.parent.GetComponent<BaseSaveSystem.ObjBase>());
                }
            }
        }
        // Disarmed on every release, so one press can trigger at most one action.
        openPanel = false;
    }

    /// <summary>
    /// Tạo ra box quanh nhân vật để check hide object cản tầm nhìn camera
    /// </summary>
    public void SetObjCollider()
    {
        // Creates the sphere only once; later calls keep the existing object.
        if(objCollider == null)
        {
            objCollider = new GameObject("ObjCameraCollider");
            // posRotaCamera is updated only in the pan modes, so in gameplay the sphere starts at
            // the last value held there.
            objCollider.transform.position = posRotaCamera;
            objCollider.transform.SetParent(transform);
            SphereCollider sphereCollider = objCollider.AddComponent<SphereCollider>();

            sphereCollider.isTrigger = true;
            // Ignore Raycast is excluded from Physics.Raycast calls that use the default mask, so
            // this trigger does not block those rays.
            objCollider.layer = LayerMask.NameToLayer("Ignore Raycast");
            MaxRoomUI.instance.SetListObjectCamera(objCollider);
        }        
    }

    /// <summary>
    /// Hàm trả về object collider
    /// </summary>
    public GameObject ColliderCamera()
    {
        // Returns null until SetObjCollider has run, unless the field was assigned in the
        // inspector.
        return objCollider;
    }

    /// <summary>
    /// Static gate shared by every instance: when false it stops orbit input in Update and panning
    /// in Move. Awake resets it to true.
    /// </summary>
    public static bool move = true;
}
