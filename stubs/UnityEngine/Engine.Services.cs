// Stand-in host calls for the engine's services (remote settings, system info, analytics, the
// Android bridge and the immediate-mode GUI).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Custom analytics events in the order sent: name and data (null when none).</summary>
        public static List<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents { get; private set; } = new List<KeyValuePair<string, IDictionary<string, object>>>();

        /// <summary>Calls made through AndroidJavaObject, e.g. "com.unity3d.player.UnityPlayer.currentActivity.pushEvent(x)".</summary>
        public static List<string> AndroidCalls { get; private set; } = new List<string>();

        /// <summary>Labels drawn by GUILayout in the latest frame that drew any.</summary>
        public static List<string> GuiLabels { get; private set; } = new List<string>();
        static int guiLabelsFrame = -1;

        /// <summary>Remote settings have arrived: raises RemoteSettings.Updated (values stay the callers' defaults).</summary>
        public static void RaiseRemoteSettingsUpdated()
        {
            RemoteSettings.RaiseUpdated();
        }

        public static void SetOperatingSystem(string operatingSystem)
        {
            SystemInfo.operatingSystem = operatingSystem;
        }

        internal static void RecordGuiLabel(string text)
        {
            if (guiLabelsFrame != Time.frameCount)
            {
                guiLabelsFrame = Time.frameCount;
                GuiLabels.Clear();
            }
            GuiLabels.Add(text);
        }
    }
}
