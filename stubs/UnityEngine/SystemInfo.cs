// Stand-in for the Unity engine's SystemInfo: a desktop player's operating system string, which
// the host may change with Engine.SetOperatingSystem.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get; internal set; } = "Desktop stand-in";
    }
}
