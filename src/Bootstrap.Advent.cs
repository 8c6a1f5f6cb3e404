/*
 * Fills the advent calendar with parts built in code: labels on its claim and play buttons, blank
 * icons under four resource paths, a reward prefab, and a card prefab whose fields are set by name
 * before the card is handed to the calendar. The card's red and green faces are built in one loop,
 * with their field names formed from the face name.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Bootstrap
{
    // The calendar's cards (a red and a green face, one shown by the day) and its icons.
    static partial void MakeAdvent(UI_AdventCalendar calendar)
    {
        Label(Get<GameObject>(calendar, "claimButton"), "Claim");
        Label(Get<GameObject>(calendar, "playButton"), "Play");
        foreach (var icon in new[] { "Advent/Day", "Advent/Coins", "Advent/Hints", "Advent/Pens" })
            Engine.RegisterResource(icon, blank);

        // The reward prefab is made before the card, which keeps it in rewardsPrefab.
        var reward = Prefab("AdventReward").AddComponent<AdventReward>();
        Fill(reward);

        var go = Child("AdventCard", prefabs);
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 600);
        var card = go.AddComponent<AdventCard>();
        Set(card, "gameIcons", new[] { blank, blank, blank, blank });
        Set(card, "rewardsPrefab", reward.gameObject);
        foreach (var face in new[] { "red", "green" })
        {
            var root = Child(face + "Card", go.transform);
            // Field names come from the face: "red" gives redCard, redActive, redCompleted and so
            // on.
            Set(card, face + "Card", root);
            Set(card, face + "Active", Child(face + "Active", root.transform));
            Set(card, face + "Completed", Label(Child(face + "Completed", root.transform), "claimed").gameObject);
            Set(card, face + "DayTitle", Add<Text>(face + "DayTitle", root.transform));
            Set(card, face + "Subtitle", Add<Text>(face + "Subtitle", root.transform));
            Set(card, face + "RewardsContainer", Child(face + "Rewards", root.transform).transform);
            Set(card, face + "GameIconImage", Add<Image>(face + "GameIcon", root.transform));
            Set(card, face + "MainImage", Add<Image>(face + "MainImage", root.transform));
            // The red face's reward fields carry no suffix (rewardIcon); the green face's carry
            // "Green" (rewardGreenIcon).
            var suffix = face == "red" ? "" : "Green";
            Set(card, "reward" + suffix + "Icon", Add<Image>("Reward" + suffix + "Icon", root.transform));
            Set(card, "reward" + suffix + "Amount", Add<Text>("Reward" + suffix + "Amount", root.transform));
            Set(card, "rewardsParent" + suffix, Child("RewardsParent" + suffix, root.transform).transform);
        }
        Set(calendar, "adventCardPrefab", go);
    }

    static T Get<T>(object target, string field) where T : class
    {
        // Reads a private instance field; "as T" gives null when the value is not a T, while an
        // unknown name throws on GetValue.
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target) as T;
    }
}
