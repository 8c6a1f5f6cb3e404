// Stand-in for the Unity engine's AndroidJavaClass (no Java bridge): a named Java class whose
// calls are recorded like AndroidJavaObject's.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
