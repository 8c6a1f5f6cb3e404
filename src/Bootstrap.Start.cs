using UnityEngine;

public static partial class Bootstrap
{
    // The start scene's own objects: App (frame rate, FPS figure, on-screen log) and the play time
    // tracker that AnalyticsManager and Purchaser read.
    static partial void MakeStartScene(Transform managers)
    {
        Add<App>("App", managers);
        Add<PlayTimeTracker>("PlayTimeTracker", managers);
    }
}
