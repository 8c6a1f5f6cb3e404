using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DWTD4;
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

    // A finger stroke between two screen points.
    protected static void Stroke(Vector2 from, Vector2 to)
    {
        Engine.SetMouse(from.x, from.y, true);
        Wait(0.1f);
        Engine.SetMouse(to.x, to.y);
        Wait(0.1f);
        Engine.SetMouseButton(false);
        Wait(0.1f);
    }

    // A stroke between two world points.
    protected static void Draw(float x0, float y0, float x1, float y1)
    {
        Stroke(Camera.main.WorldToScreenPoint(new Vector3(x0, y0, 0)), Camera.main.WorldToScreenPoint(new Vector3(x1, y1, 0)));
    }

    // A stroke along y = -2.4, the height of the levels' hint.
    protected static void Draw(float x0, float x1)
    {
        Draw(x0, -2.4f, x1, -2.4f);
    }

    // Runs the action once under each culture in turn, as when the device's language changes
    // between runs, then restores the one before.
    protected static void UnderCultures(Action action, params string[] cultures)
    {
        var culture = CultureInfo.CurrentCulture;
        try
        {
            foreach (var name in cultures)
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                action();
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // A collider of the current level, by name.
    protected static Collider2D Part(string name)
    {
        return Game.Inst.CurrentLevelSegment.GetComponentsInChildren<Collider2D>(true).First(c => c.name == name);
    }

    // The physics engine reports that two parts of the level (or the player) touched.
    protected static void Touch(string a, string b, float impulse = 0)
    {
        Engine.ReportContact(a == "Player" ? Game.PlayerInstance.GetComponent<Collider2D>() : Part(a), Part(b), impulse);
    }

    // The physics engine reports the player at the goal.
    protected static void ReachGoal(float wait = 5)
    {
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(),
            Game.Inst.CurrentLevelSegment.GetComponentInChildren<GoalArea>().GetComponent<Collider2D>());
        Wait(wait);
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
