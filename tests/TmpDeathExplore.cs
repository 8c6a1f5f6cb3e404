using System;
using System.Linq;
using DWTD4;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TmpDeathExplore : GameTest
{
    readonly ITestOutputHelper o;
    public TmpDeathExplore(ITestOutputHelper o) { this.o = o; }

    static void Draw(float x0, float y0, float x1, float y1)
    {
        var from = Camera.main.WorldToScreenPoint(new Vector3(x0, y0, 0));
        var to = Camera.main.WorldToScreenPoint(new Vector3(x1, y1, 0));
        Engine.SetMouse(from.x, from.y, true);
        Wait(0.1f);
        Engine.SetMouse(to.x, to.y);
        Wait(0.1f);
        Engine.SetMouseButton(false);
        Wait(0.1f);
    }
    static Collider2D C(string name) => Engine.AllGameObjects().First(g => g.activeInHierarchy && g.name.StartsWith(name) && g.GetComponent<Collider2D>()).GetComponent<Collider2D>();

    [Fact]
    public void Explore2()
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay(); Wait(3);
        Draw(-4, 1.6f, 0, 1.6f);
        Game.PlayerInstance.walkSpeed = 0;
        Wait(1.1f);
        Console.WriteLine($"countdown {PNL_HUD.Inst.countdownText.enabled} '{PNL_HUD.Inst.countdownText.text}' deaths {Game.levelDeaths}");
        Wait(2);
        Console.WriteLine($"countdown {PNL_HUD.Inst.countdownText.enabled} '{PNL_HUD.Inst.countdownText.text}' deaths {Game.levelDeaths}");
        Wait(2);
        for (int i = 0; i < 4; i++) { PNL_HUD.Inst.ResetLevel(); Wait(3); Console.WriteLine($"deaths {Game.levelDeaths} prompt {Game.Inst.CurrentLevelSegment.additionalHintPrompt.activeSelf} pfx {PNL_HUD.Inst.hintPfx.activeSelf} lead {Game.LeadLeft}"); }
        Game.Inst.StartRound(3); Wait(3);
        Console.WriteLine($"hint {Game.Inst.CurrentLevelSegment.HintEnabled}");
        PNL_HUD.Inst.ResetLevel(); Wait(3); PNL_HUD.Inst.ResetLevel(); Wait(3);
        Console.WriteLine($"hint {Game.Inst.CurrentLevelSegment.HintEnabled}");
    }

    [Fact]
    public void Explore()
    {
        Launch();
        PNL_MainMenu.Inst.BtnTapToPlay(); Wait(3);
        Game.Inst.StartRound(2); Wait(3);
        var seg = Game.Inst.CurrentLevelSegment;
        var links = seg.GetComponentsInChildren<ChainLink>();
        Console.WriteLine($"links {links.Length} sim {links.Count(l => l.GetComponent<Rigidbody2D>().simulated)}");
        Draw(-4, 1.6f, 0, 1.6f);
        Console.WriteLine($"started {Game.LevelStarted} sim {links.Count(l => l.GetComponent<Rigidbody2D>().simulated)}");
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), C("Boulder"), 1);
        Wait(0.1f);
        Console.WriteLine($"deaths {Game.levelDeaths} splats {UnityEngine.Object.FindObjectsOfType<BloodSplat>().Length}");
        Wait(3);
        Console.WriteLine($"deaths {Game.levelDeaths} started {Game.LevelStarted}");

        Game.Inst.StartRound(3); Wait(3);
        seg = Game.Inst.CurrentLevelSegment;
        var spray = seg.GetComponentInChildren<BeerAudio>(true);
        Console.WriteLine($"spray {spray.gameObject.activeSelf}");
        Game.Inst.CurrentLevelSegment.HintUsed = true;
        Draw(-4, 1.6f, 0, 1.6f);
        Wait(2.5f);
        Console.WriteLine($"spray {spray.gameObject.activeSelf} keg {AudioController.PlayLog.Contains("SFX_Obstacle_Keg_Erupt")}");
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), C("HintTrigger"));
        Wait(1);
        Console.WriteLine($"paused {Game.Paused} hintIdx {seg.CurrentHintIndex} hintEnabled {seg.HintEnabled}");
        Draw(3.5f, 0.5f, 3.5f, -2.4f);
        Wait(0.5f);
        Console.WriteLine($"paused {Game.Paused} lead used {Game.LeadUsed} lines {DrawingManager.Inst.LineInstances.Count}");
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), C("Sword"));
        Wait(0.1f);
        Console.WriteLine($"hud {PanelManager.Instance.IsScreenEnabled(PanelID.HUD)} bars {ViewportBars.Inst.gameObject.activeSelf} player {(bool)Game.PlayerInstance} segActive {seg.gameObject.activeSelf} cutscene {(bool)Game.CurrentDeathScene}");
        Wait(3);
        Console.WriteLine($"hud {PanelManager.Instance.IsScreenEnabled(PanelID.HUD)} bars {ViewportBars.Inst.gameObject.activeSelf} player {(bool)Game.PlayerInstance} segActive {seg.gameObject.activeSelf} cutscene {(bool)Game.CurrentDeathScene} spray {spray.gameObject.activeSelf} deaths {Game.levelDeaths}");

        Game.Inst.StartQuickPlay(0, 1, 4); Wait(3);
        seg = Game.Inst.CurrentLevelSegment;
        Console.WriteLine($"hint shown at start {seg.HintEnabled}");
        Draw(-4, -2.4f, 4, -2.4f);
        Wait(0.5f);
        Engine.ReportContact(Game.PlayerInstance.GetComponent<Collider2D>(), C("EraserHintTrigger"));
        Wait(1);
        Console.WriteLine($"ftue {PNL_HUD.EraserFtueActive} ts {Time.timeScale} paused {Game.Paused} fader {Fader.Inst.gameObject.activeSelf}");
        PNL_HUD.Inst.BtnSetErasing();
        Wait(0.5f);
        var te = DrawingManager.Inst.ftueEraserInstance;
        Console.WriteLine($"ftue {PNL_HUD.EraserFtueActive} ts {Time.timeScale} tut eraser {te.gameObject.activeSelf} {te.transform.position}");
        Draw(1, 0, 1, -3);
        Console.WriteLine($"ftue {PNL_HUD.EraserFtueActive} paused {Game.Paused} lines {DrawingManager.Inst.LineInstances.Count} tut {te.gameObject.activeSelf}");
    }
}
