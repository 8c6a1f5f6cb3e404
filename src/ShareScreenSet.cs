/*
 * Renders the camera once into a square texture as wide as the screen and copies it into a new
 * Texture2D that the caller owns.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenSet : MonoBehaviour
{
    #region Static
    public static ShareScreenSet Inst { get; private set; }
    #endregion
    #region Fields
    public Camera cam;
    public Text scoreText;
    #endregion

    #region Init
    private void Awake()
    {
        Inst = this;
    }
    #endregion

    #region ScreenShot
    public Texture2D TakeScreenShot()
    {
        int width = Screen.width;
        cam.rect = new Rect(0, 0, width, width);
        RenderTexture rt = new RenderTexture(width, width, 24);
        RenderTexture.active = rt;
        float fieldOfView = cam.fieldOfView;
        cam.targetTexture = rt;
        cam.Render();
        cam.targetTexture = null;
        cam.fieldOfView = fieldOfView;

        Texture2D texture2D = new Texture2D(width, width, TextureFormat.ARGB32, false);
        // ReadPixels copies from RenderTexture.active, which is why rt is made active before
        // rendering.
        texture2D.ReadPixels(new Rect(0, 0, width, width), 0, 0, false);
        texture2D.Apply();

        Destroy(rt);

        return texture2D;
    }
    #endregion
}
