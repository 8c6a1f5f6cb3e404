// Stand-in for the Unity engine's Camera (no rendering): keeps its settings and maps screen, viewport
// and world points from its transform position, exactly for orthographic cameras.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] private RenderTexture m_TargetTexture;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        /// <summary>Normalised viewport rectangle on the screen, clamped inside 0..1 as the engine does.</summary>
        public Rect rect
        {
            get { return m_Rect; }
            set
            {
                float x = Math.Clamp(value.x, 0f, 1f);
                float y = Math.Clamp(value.y, 0f, 1f);
                m_Rect = new Rect(x, y, Math.Clamp(value.width, 0f, 1f - x), Math.Clamp(value.height, 0f, 1f - y));
            }
        }

        public int pixelWidth { get { return (int)Math.Round(PixelWidth); } }
        public int pixelHeight { get { return (int)Math.Round(PixelHeight); } }
        public float aspect { get { return PixelWidth / PixelHeight; } }

        private float PixelWidth { get { return Screen.width * m_Rect.width; } }
        private float PixelHeight { get { return Screen.height * m_Rect.height; } }

        /// <summary>
        /// Render does nothing in this stub, whereas Unity's Camera.Render draws the camera's view
        /// at once.
        /// </summary>
        public void Render()
        {
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // Only the camera's position is used, and its rotation and scale are ignored, whereas
            // Unity maps points through the full camera transform.
            Vector3 d = position - transform.position;
            Vector2 half = HalfExtents(d.z);
            return new Vector3(d.x / (2f * half.x) + 0.5f, d.y / (2f * half.y) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            return transform.position + new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(Screen.width * m_Rect.x + v.x * PixelWidth, Screen.height * m_Rect.y + v.y * PixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3((position.x - Screen.width * m_Rect.x) / PixelWidth, (position.y - Screen.height * m_Rect.y) / PixelHeight, position.z));
        }

        /// <summary>Half the width and height of the view in world units at a depth in front of the camera.</summary>
        private Vector2 HalfExtents(float depth)
        {
            float halfHeight = m_Orthographic ? m_OrthographicSize : depth * (float)Math.Tan(m_FieldOfView * Math.PI / 360.0);
            return new Vector2(halfHeight * aspect, halfHeight);
        }
    }
}
