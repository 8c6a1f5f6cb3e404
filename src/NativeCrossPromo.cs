using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using AppicPlay;

[RequireComponent(typeof(Image))]
public class NativeCrossPromo : MonoBehaviour
{
    [SerializeField] private Camera camera;
    [SerializeField]private float videoRatio = 1.2702702f;
    [SerializeField] private float x;
    [SerializeField] private float y;
    [SerializeField] private float width;
    [SerializeField] private float height;
    [SerializeField] private float widthFactor;
    [SerializeField] private float heightFactor;


    [SerializeField] private RectTransform rect;
    [SerializeField] private Image image;

    [Header("Canvas property")] [SerializeField]
    private Canvas canvas;
    [SerializeField] private RectTransform canvasTransform;
    [SerializeField] private Vector2 canvasSize;

#if UNITY_IOS
    [DllImport("__Internal", EntryPoint = "setVideoPosition")]
    static extern void setVideoPosition(float x, float y, float width, float height);
#endif

    //Init Appic Cross Promotion SDK.
    public static void InitNativeExpress(string slotId)
    {
    }

    void Awake()
    {
        ScreenOrientationChecker.OnScreenRotated += OnScreenRotate;

        if (!camera)
        {
            camera = Camera.main;
        }

        if (image == null)
        {
            image = GetComponent<Image>();
        }
        image.enabled = Application.isEditor;

        if (rect == null)
        {
            rect = GetComponent<RectTransform>();
        }

        if (canvasTransform == null)
        {
            canvas = GetComponentInParent<Canvas>();
            if (canvas)
            {
                canvasTransform = canvas.GetComponent<RectTransform>();
            }
            else
            {
                Debug.LogError("No valid canvas detected. Please put the cross promotion object under a valid canvas.");
            }
        }
    }

    void SetTransform()
    {
        Vector2 size = rect.sizeDelta;
        width = size.x;
        height = width * videoRatio;
        rect.sizeDelta = new Vector2(width, height);
        //Get canvas size
        canvasSize = canvasTransform.sizeDelta;
        widthFactor = width / canvasSize.x;
        heightFactor = height / canvasSize.y;

        if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            x = transform.position.x / Screen.width; 
            y = transform.position.y / Screen.height;
        }
        else
        {
            Vector3 screenPos = camera.WorldToScreenPoint(transform.position);
            x = screenPos.x / Screen.width; 
            y = screenPos.y / Screen.height;
        }

        if (canvas.renderMode == RenderMode.WorldSpace)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                widthFactor = width * canvasTransform.localScale.x * 100 / Screen.width;
                heightFactor = height * canvasTransform.localScale.y * 100 / Screen.height;
            }
            else if (Screen.orientation == ScreenOrientation.Portrait)
            {
                widthFactor = width * canvasTransform.localScale.y * 100 / Screen.height;
                heightFactor = height * canvasTransform.localScale.x * 100 / Screen.width;
            }
            Debug.Log(Screen.width);
            Debug.Log(Screen.height);
            return;
        }

        widthFactor = width / canvasSize.x;
        heightFactor = height / canvasSize.y;
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        RecycleNativeExpress();
        ScreenOrientationChecker.OnScreenRotated -= OnScreenRotate;
    }

    //This method shows the cross  promotion ad. You can call it during an appropriate time in your game.
    public void ShowNativeExpress()
    {
        SetTransform();
        Debug.Log(string.Format("x:{0}, y:{1}, width:{2}, height:{3}", x, y, widthFactor, heightFactor));
    }

    //Reset the position of cross promotion ad.
    private void ResetPosition()
    {
        SetTransform();
    }

    //This method recycle the cross  promotion ad. You can call it during an appropriate time in your game.
    public void RecycleNativeExpress()
    {

    }

    //Called when the device screen is rotated. This function is only a demo to illustrate how to setting up the cross promotion showing position.
    void OnScreenRotate(ScreenOrientation orientation)
    {
        ResetPosition();
    }
}
