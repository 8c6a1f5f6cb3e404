using UnityEngine;

/// <summary>
/// The game camera; levels and death scenes tint its background, ResetBackGround undoes that.
/// </summary>
public class MainCam : MonoBehaviour
{
    public static MainCam Inst { get; private set; }

    public Camera cam { get; private set; }

    private Color startBackgroundColor;

    void Awake()
    {
        Inst = this;
        cam = GetComponent<Camera>();
        startBackgroundColor = cam.backgroundColor;
    }

    public void ResetBackGround()
    {
        cam.backgroundColor = startBackgroundColor;
    }
}
