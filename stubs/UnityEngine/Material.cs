// Stand-in for the Unity engine's Material: keeps the shader and the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of source with its name and values.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            ints = new Dictionary<string, int>(source.ints);
            textureScales = new Dictionary<string, Vector2>(source.textureScales);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        public Shader shader { get; set; }

        public void SetInt(string name, int value) { ints[name] = value; }
        public int GetInt(string name) { return ints.TryGetValue(name, out int v) ? v : 0; }

        public void SetTextureScale(string name, Vector2 value) { textureScales[name] = value; }

        public void SetTextureOffset(string name, Vector2 value) { textureOffsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return textureOffsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }
}
