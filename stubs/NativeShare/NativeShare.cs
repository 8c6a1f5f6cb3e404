// Stand-in for the NativeShare plug-in (no OS share sheet): each share is recorded with its text
// and file.
using System.Collections.Generic;

public static class NativeShare
{
    /// <summary>Host side: shares in order, as (text, file path).</summary>
    public static List<KeyValuePair<string, string>> Shared { get; private set; } = new List<KeyValuePair<string, string>>();

    public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
    {
        Shared.Add(new KeyValuePair<string, string>(body, filePath));
    }
}
