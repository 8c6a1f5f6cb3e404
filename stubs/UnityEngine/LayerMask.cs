// Stand-in for the Unity engine's LayerMask: the project's layer names and numbers.
namespace UnityEngine
{
    [System.Serializable]
    public struct LayerMask
    {
        // The built-in layers and the project's own layers (from 8 on), by number.
        static string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Drawing", "Wall", "OnDraw"
        };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(layerNames, layerName);
        }
    }
}
