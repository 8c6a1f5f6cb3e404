using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TmpScratchieExplore : GameTest
{
    readonly ITestOutputHelper o;
    public TmpScratchieExplore(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        Launch(() => { for (int l = 0; l < 2; l++) PlayerPrefs.SetInt("StarRating_0_0_" + l, 3); PlayerPrefs.SetInt("EorProgress", 3); });
        PNL_MainMenu.Inst.BtnTapToPlay();
        o.WriteLine($"popup {PanelManager.Instance.popupController.isActiveAndEnabled}");
        PanelManager.Instance.popupController.PopupConfirmed();
        PNL_GameSelect.Inst.BtnOpenCurrentLevel();
        Wait(3);
        var from = Camera.main.WorldToScreenPoint(new Vector3(-4, -2.4f, 0));
        var to = Camera.main.WorldToScreenPoint(new Vector3(3, -2.4f, 0));
        Engine.SetMouse(from.x, from.y, true); Wait(0.1f); Engine.SetMouse(to.x, to.y); Wait(0.1f); Engine.SetMouseButton(false); Wait(0.1f);
        var seg = Game.Inst.CurrentLevelSegment;
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), seg.scratchiePickup.GetComponent<Collider2D>());
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), seg.GetComponentInChildren<GoalArea>().GetComponent<Collider2D>());
        Wait(5);
        o.WriteLine($"eor {PanelManager.Instance.IsScreenEnabled(PanelID.EOR)} ticket {Game.ScratchieTicketCollected} level {Game.Inst.CurrentLevelIndex}");
        for (int seed = 1; seed < 12; seed++)
        {
            UnityEngine.Random.InitState(seed);
            if (seed == 1) PNL_EOR.Inst.BtnNextLevel(); else PNL_Scratchie.Inst.Init();
            var c = PNL_Scratchie.CurrentScratchie;
            o.WriteLine($"seed {seed} card {c.name} layout {c.CurrentLayoutIndex} " + string.Join(" ", c.CurrentSpawners.Select(s => s.name + ":" + s.SpawnInstance.Reward.type + s.SpawnInstance.Reward.quantity)));
            Pooling.Recycle(c);
        }
    }
}
