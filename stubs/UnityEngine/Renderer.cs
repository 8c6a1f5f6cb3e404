// Stand-in for the Unity engine's Renderer (no rendering): keeps its values; `material` is the
// renderer's own copy, made once from the shared material.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [SerializeField] Material shared;
        [NonSerialized] Material own;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; own = null; }
        }

        public Material material
        {
            get
            {
                if (own == null)
                {
                    own = shared != null ? new Material(shared) : new Material((Shader)null);
                    shared = own;
                }
                return own;
            }
            set { sharedMaterial = value; }
        }
    }
}
