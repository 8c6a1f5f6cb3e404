// Stand-in for the Unity engine's Graphics: texture copies (no rendering).
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>Copies all pixels; both textures have the same size.</summary>
        public static void CopyTexture(Texture src, Texture dst)
        {
            ((Texture2D)dst).SetPixels(((Texture2D)src).GetPixels());
        }
    }
}
