// Stand-in for the Unity engine's Screen: a landscape phone screen of 1920x1080 unless the host
// says otherwise (Engine.SetScreenSize).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;

        public static ScreenOrientation orientation => width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Engine.SetScreenSize(width, height);
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }
}
