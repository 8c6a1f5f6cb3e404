// Stand-in for the Unity engine's Shader: a named shader asset (nothing is drawn).
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
