using UnityEngine;

public static partial class Bootstrap
{
    // The jackpot wheel over the end-of-round screen: eight segments of 45°, two for each
    // multiplier, each angle the centre of its segment.
    static partial void MakeJackpot(Panel[] panels)
    {
        var panel = panels[(int)PanelID.Jackpot];
        var jackpot = Screen<PNL_Jackpot>(panel, null, "anim");
        jackpot.anim = panel.gameObject.AddComponent<Animator>();
        Engine.SetAnimatorClips(jackpot.anim, null, new AnimClip("Spin", 3f, new AnimEvent(2.5f, "ShowSpin")));
        jackpot.multipliers = new[]
        {
            Multiplier(1.5f, 0.4f, 22.5f, 202.5f),
            Multiplier(2, 0.3f, 67.5f, 247.5f),
            Multiplier(3, 0.2f, 112.5f, 292.5f),
            Multiplier(5, 0.1f, 157.5f, 337.5f),
        };
    }

    static PNL_Jackpot.MultiplierSpec Multiplier(float multiplier, float probability, params float[] wheelRotations)
    {
        return new PNL_Jackpot.MultiplierSpec { multiplier = multiplier, probability = probability, wheelRotations = wheelRotations };
    }
}
