/*
 * Plays haptic feedback through NiceVibrations' MMVibrationManager behind a device check. The
 * check runs once, lazily on the first Play call or through an explicit Init. Play then returns
 * silently when the check failed. Vibrate calls the manager directly without consulting the check.
 */
using System;
using UnityEngine;
using MoreMountains.NiceVibrations;

public static class Haptics
{
    private static bool initialized = false;
    private static bool deviceHapticValid = true;

    public static void Init()
    {
        deviceHapticValid = IsDeviceValid();   
        initialized = true;
    }

    public static void ReleaseHaptics()
    {
    }

    public static void Play(HapticTypes _type)
    {
        if(!initialized)
            Init();

        if(!deviceHapticValid)
            return;

        MoreMountains.NiceVibrations.MMVibrationManager.Haptic(_type);
    }

    public static void Vibrate()
    {
        MMVibrationManager.Vibrate();
    }

    static bool IsDeviceValid()
    {
        if (Application.isEditor)
            return false;

        // Returns false in the editor. Otherwise it takes the OS string after its first '-', up to
        // the next space. It returns true only when that parses as a float of at least 25.
        var osParts = SystemInfo.operatingSystem.Split('-');
        if(osParts.Length > 1 && float.TryParse(osParts[1].Split(' ')[0], out float iosVersion))
        {
            if(iosVersion >= 25)
                return true;
        }

        return false;
    }
}
