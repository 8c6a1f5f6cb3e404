using System;
using System.Linq;
using AppicPlay;
using DWTD4;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using PopupIDs = PopupWindowContainer.PopupIDs;

public class ScratchStoreTmp : GameTest
{
    readonly ITestOutputHelper o;
    public ScratchStoreTmp(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Explore()
    {
        Launch(() => Engine.SetEditor(true));
        PNL_MainMenu.Inst.BtnTapToPlay();
        o.WriteLine("banner " + BannerPlaceholder.Inst.gameObject.activeSelf);
        Wait(3);
        Game.Inst.StartQuickPlay(0, 1, 7);
        Wait(3);
        o.WriteLine("level " + (Game.Inst.CurrentSketchbookStartLevel + Game.Inst.CurrentLevelIndex + 1));
        Wait(61);
        int before = APSDKHost.Calls.Count(c => c.StartsWith("showInterstitial"));
        var spikes = Game.Inst.CurrentLevelSegment.transform.Find("Spikes");
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), spikes.GetComponent<Collider2D>());
        Wait(6);
        o.WriteLine("deaths " + Game.levelDeaths + " shown " + (APSDKHost.Calls.Count(c => c.StartsWith("showInterstitial")) - before) + " paused " + AudioController.Paused + " flag " + Game.Inst.m_IsShowInAdTime);
    }
}
