// Stand-in for the Unity engine's RemoteSettings (no network): every key answers the default the
// caller passes; Updated is raised when the host calls Engine.RaiseRemoteSettingsUpdated().
using System;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static event Action Updated;

        public static int GetInt(string key, int defaultValue)
        {
            return defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return defaultValue;
        }

        internal static void RaiseUpdated()
        {
            if (Updated != null)
            {
                Updated();
            }
        }
    }
}
