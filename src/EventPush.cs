/*
 * Logs each event key and, on Android only, passes it to the current activity's pushEvent method.
 * The UnityPlayer Java class handle is created on first use and cached, but the activity is looked
 * up again on every call.
 */
using UnityEngine;

public class EventPush
{
    static AndroidJavaClass unityPlayer;

    public static void PushEvent(string key)
    {
        Debug.Log($"event:{key}");
        if (Application.platform == RuntimePlatform.Android)
        {
            //获取当前activity并执行方法
            getCurrentActivity().Call("pushEvent", key);
        }
    }

    public static void PushEventAdjust(string token)
    {
    }

    static AndroidJavaClass getUnityPlayer()
    {
        if (unityPlayer == null)
        {
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        return unityPlayer;
    }

    static AndroidJavaObject getCurrentActivity() => getUnityPlayer().GetStatic<AndroidJavaObject>("currentActivity");
}
