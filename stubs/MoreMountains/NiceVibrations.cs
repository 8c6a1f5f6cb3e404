// Stand-in for the Nice Vibrations plug-in (no device): haptics and vibrations are recorded.
// HapticTypes sits in the global namespace, where the game's callers find it without a using.
using System.Collections.Generic;

public enum HapticTypes
{
    LightImpact
}

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        /// <summary>Host side: haptics played, in order.</summary>
        public static List<HapticTypes> Haptics { get; private set; } = new List<HapticTypes>();
        /// <summary>Host side: number of plain vibrations.</summary>
        public static int Vibrations { get; private set; }

        public static void Haptic(HapticTypes type)
        {
            Haptics.Add(type);
        }

        public static void Vibrate()
        {
            Vibrations++;
        }
    }
}
