using UnityEngine;

/// <summary>
/// Asks the store for the game's review prompt.
/// </summary>
public class RateMe : MonoBehaviour
{
    public void ShowRateMe()
    {
        iOSReviewRequest.Request();
    }
}
