// Stand-in for the ClockStone audio plug-in's AudioController (no sound): knows which audio items
// play, whether audio is paused and each category's volume. Items whose id ends in "_Lp" loop and
// play until stopped; other items play once and end at once (they are only logged). The host may
// give an item its category and looping with DefineItem, so that StopCategory stops it.
using System.Collections.Generic;

public class AudioController : ClockStone.SingletonMonoBehaviour<AudioController>
{
    /// <summary>Host side: every item played, in order.</summary>
    public static List<string> PlayLog { get; private set; } = new List<string>();
    /// <summary>Host side: looping items playing now (an item played twice is listed twice).</summary>
    public static IReadOnlyList<string> Playing { get { return playing; } }
    /// <summary>Host side: PauseAll was called and UnpauseAll not since.</summary>
    public static bool Paused { get; private set; }

    static List<string> playing = new List<string>();
    static Dictionary<string, string> itemCategories = new Dictionary<string, string>();
    static Dictionary<string, bool> itemLoops = new Dictionary<string, bool>();
    static Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();

    /// <summary>Host call: the item's category and whether it loops.</summary>
    public static void DefineItem(string audioID, string category, bool loop)
    {
        itemCategories[audioID] = category;
        itemLoops[audioID] = loop;
    }

    public static void Play(string audioID)
    {
        PlayLog.Add(audioID);
        bool loop;
        if (!itemLoops.TryGetValue(audioID, out loop))
        {
            loop = audioID.EndsWith("_Lp");
        }
        if (loop)
        {
            playing.Add(audioID);
        }
    }

    public static void Stop(string audioID)
    {
        playing.RemoveAll(id => id == audioID);
    }

    public static bool IsPlaying(string audioID)
    {
        return playing.Contains(audioID);
    }

    public static void StopCategory(string categoryName, float fadeOut = 0)
    {
        playing.RemoveAll(id => itemCategories.TryGetValue(id, out string category) && category == categoryName);
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        categoryVolumes[name] = volume;
    }

    public static float GetCategoryVolume(string name)
    {
        return categoryVolumes.TryGetValue(name, out float volume) ? volume : 1f;
    }

    public static void PauseAll(float fadeOut = 0)
    {
        Paused = true;
    }

    public static void UnpauseAll(float fadeIn = 0)
    {
        Paused = false;
    }
}
