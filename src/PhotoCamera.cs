/*
 * Provides a keyboard-and-mouse free camera and high-resolution screenshots. Each frame, Update
 * reads keys. O takes manual control and disables the FallowCamera component, P hands control
 * back, Space saves a numbered PNG, and Q and E pause and resume time. A screenshot runs as a
 * coroutine that renders this camera into an off-screen texture of width by height and writes the
 * encoded pixels to disk. The counter is loaded from PlayerSave in Start and written back after
 * every shot, so numbering continues across sessions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhotoCamera : MonoBehaviour
{
    Vector3 vec;
    public string path;
    public string nameImg;
    public int currentFile;
    enum TypeControl { None, This }
    [SerializeField] TypeControl type;
    public float speed = 5;
    public float mouseSpeed = 2;
    public float damping = 1f;
    public int height = 2048;
    public int width = 2732;
    public float speedCam = 0.2f;
    FallowCamera fallow;
    // Start is called before the first frame update
    void Start()
    {
        fallow = GetComponent<FallowCamera>();
        currentFile = PlayerSave.GetInt("PhotoNumber", false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("p"))
            type = TypeControl.None;

        if (Input.GetKeyDown("o"))
            type = TypeControl.This;
        // FallowCamera runs only in None mode, so it and the manual controls never move the camera
        // at the same time.
        fallow.enabled = type == TypeControl.None ? true : false;

        if (type == TypeControl.This)
        {
            //Move Model Camera
            if (Input.GetKey("w"))
                transform.position += transform.forward * speed;

            // Movement is speed units per frame and is not multiplied by deltaTime, so travel
            // speed follows the frame rate.
            if (Input.GetKey("a"))
                transform.position -= transform.right * speed;

            if (Input.GetKey("d"))
                transform.position += transform.right * speed;

            if (Input.GetKey("s"))
                transform.position -= transform.forward * speed;

            if (Input.GetMouseButton(0))
            {
                // Mouse Y drives pitch, negated so that dragging upward tilts the view up, and
                // Mouse X drives yaw; roll is kept as it is.
                vec = new Vector3(-Input.GetAxis("Mouse Y") * mouseSpeed, Input.GetAxis("Mouse X") * mouseSpeed);
                transform.rotation = Quaternion.Euler(transform.eulerAngles.x + vec.x, transform.eulerAngles.y + vec.y, transform.eulerAngles.z);
            }
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            print("screen");
            // The file name is built before currentFile increments: with path "Shots/", nameImg
            // "img" and currentFile 3, the file is Shots/img3.png and 4 is saved for the next
            // shot.
            StartCoroutine(SaveScreenshot_RenderToTexAsynch(path + nameImg + currentFile.ToString() + ".png"));
            currentFile++;
            PlayerSave.SetInt("PhotoNumber", currentFile, true);
        }

        // timeScale 0 freezes time-scaled motion, but this camera moves per frame and keeps
        // responding while paused.
        if (Input.GetKeyDown("q"))
            Time.timeScale = 0;
        if (Input.GetKeyDown("e"))
            Time.timeScale = 1;
    }

    IEnumerator SaveScreenshot_RenderToTexAsynch(string filePath)
    {
        // Waiting for the end of the frame lets the current frame finish before the manual render.
        yield return new WaitForEndOfFrame();

        //create a temporary RenderTexture with the configured size
        RenderTexture rt = new RenderTexture(width, height, 24);
        //create a temporary Texture2D with the same size as the texture we want to save to file
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        //We need reference to the camera so we can manually render it.
        Camera cam = GetComponent<Camera>();
        //set the active RenderTexture to the temporary one     
        cam.targetTexture = rt;
        //Start the camera rendering to the temporary RenderTexture
        cam.Render();
        // Clearing the target right after Render returns the camera to drawing on screen; the
        // captured image stays in rt.
        cam.targetTexture = null;
        //Without this line you only get black
        RenderTexture.active = rt;
        //Read the pixels from the RenderTexture and save to the temporary Texture2D
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        //Remember to reset everything to how they were

        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        //Write the Pixels in the texture to the chosen file path.
        yield return 0;
        // The yield just before this defers encoding and the disk write to the next frame;
        // WriteAllBytes overwrites any existing file with the same name.
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        System.IO.File.WriteAllBytes(filePath, bytes);
    }
}
