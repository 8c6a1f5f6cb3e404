// Stand-in for the Unity engine's PhysicsMaterial2D (no simulation): an asset to assign.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
    }
}
