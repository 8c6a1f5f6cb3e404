// Stand-in for the Unity engine's RenderTexture: a render target that nothing renders into here.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The render target that ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }
    }
}
