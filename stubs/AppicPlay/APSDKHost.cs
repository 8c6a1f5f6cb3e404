// Stand-in host side of the AppicPlay ads and payments SDK: how the ad network answers and what
// the game asked of the SDK.
using System.Collections.Generic;

namespace AppicPlay
{
    public enum AdResult
    {
        Reward,     // ads available; a reward video presents and completes, an interstitial presents and closes
        Skip,       // ads available; a reward video presents and is skipped, an interstitial presents and closes
        None        // no ad available: loads and shows fail
    }

    public static class APSDKHost
    {
        /// <summary>How every ad request is answered until changed.</summary>
        public static AdResult NextAdResult { get; set; } = AdResult.Reward;

        /// <summary>Every SDK call in order, e.g. "showRewardVideoAD", "showInterstitial slot", "pay id order".</summary>
        public static List<string> Calls { get; private set; } = new List<string>();
    }
}
