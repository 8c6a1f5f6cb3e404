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
        Launch(() => PlayerPrefs.SetInt("EorProgress", 3));
        PNL_MainMenu.Inst.BtnTapToPlay(); Wait(3);
        Game.Inst.StartRound(2); Wait(3);
        var seg = Game.Inst.CurrentLevelSegment;
        o.WriteLine($"pickup {seg.scratchiePickup} active {seg.scratchiePickup.gameObject.activeInHierarchy} eor {Game.EorProgress} freq {RemoteSync.ScratchieLevelFrequency}");
        var r = Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), seg.scratchiePickup.GetComponent<Collider2D>());
        Wait(1);
        o.WriteLine($"contact {r} collected {Game.ScratchieTicketCollected} active {seg.scratchiePickup.gameObject.activeInHierarchy}");
    }
}
