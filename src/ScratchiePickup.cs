/*
 * A pooled pickup that, on first trigger contact with a Player-tagged object, hides itself, shows
 * the HUD flyout, flags the ticket collected and logs analytics.
 */
using UnityEngine;

public class ScratchiePickup : PooledObject
{
    #region Variables
    private bool collected = false;
    #endregion

    private void OnEnable()
    {
        // Resetting on enable lets a recycled pickup be collected again.
        collected = false;
    }

    #region Collecting
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collected)
        {
            return;
        }

        if (collision.tag == "Player")
        {
            collected = true;
            gameObject.SetActive(false);
            PNL_HUD.Inst.ScratchieFlyout(transform.position);
            DWTD4.Game.ScratchieTicketCollected = true;
            AnalyticsManager.SendGameAnalyticEvent($"ScratchieCollected:{DWTD4.Game.Inst.OverallLevelIndex}");
        }
    }
    #endregion
}
