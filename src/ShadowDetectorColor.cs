/*
 * Hooks _Update into TiminigUpdate.myUpdate while enabled. In Game or TestBase mode it also
 * redirects this object's camera into a 4×4 render texture and creates a texture of the same size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowDetectorColor : MonoBehaviour
{
    Texture2D texture;
    Color _color;
    public float delta;
    int resWidths = 4;
    int resHeights = 4;
    RenderTexture renderTexture;
    bool once;
    Vector3 lastPosition;

    private void OnEnable()
    {
        TiminigUpdate.myUpdate += _Update;
    }
    private void OnDisable()
    {

        // Unsubscribing here stops the delegate from calling into a disabled or destroyed
        // component.
        TiminigUpdate.myUpdate -= _Update;
    }
    void Start()
    {
        // In any other game type the camera keeps rendering normally and both textures stay null.
        if (ControlGame._typeGame != ControlGame.TypeGame.Game && ControlGame._typeGame != ControlGame.TypeGame.TestBase)
            return;

        renderTexture = new RenderTexture(resWidths, resHeights, 24);
        GetComponent<Camera>().targetTexture = renderTexture;
        texture = new Texture2D(resWidths, resHeights, TextureFormat.RGB24, false);
    }

    public void _Update()
    {
        
    }
}
