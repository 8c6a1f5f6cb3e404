using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts from a fresh launch with its own save folder, and builds the scene through
/// Bootstrap as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected void Launch(Action beforeLoad = null)
    {
        Engine.Reset();
        Engine.SetPersistentDataPath(dataDir);
        beforeLoad?.Invoke();
        Bootstrap.Load();
        Engine.RunSeconds(2f);
    }

    protected static void Wait(float seconds)
    {
        Engine.RunSeconds(seconds);
    }

    protected static bool Shown(PanelID id)
    {
        return PanelManager.Instance.IsScreenEnabled(id);
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataDir))
            Directory.Delete(dataDir, true);
    }
}
