// Stand-in for the Unity engine's MeshRenderer (no rendering).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
