// Stand-in for the Unity engine's LayerMask: a bit mask of layers, and the project's layer names.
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

        public int value;

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(layerNames, layerName);
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }
}
