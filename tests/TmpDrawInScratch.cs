using UnityEngine;
using Xunit;
public class TmpDrawInScratch : GameTest
{
    [Fact]
    public void Pages()
    {
        Launch(() => { Engine.SetScreenSize(1024, 768); for (int i = 0; i < 7; i++) PlayerPrefs.SetInt("DrawIn_StarRating_" + i, 1); });
        PanelManager.Instance.SwitchToScreen(PanelID.MainMenu, PanelID.DrawInSelect);
        Wait(0.1f);
        var s = PNL_DrawInSelect.Inst;
        System.Console.WriteLine("P " + s.levelText.textLabel.text + " " + s.LevelButtonInstances.Count + " " + s.leftButton.activeSelf + s.rightButton.activeSelf);
        s.PageDown();
        System.Console.WriteLine("P " + s.levelText.textLabel.text + " " + s.leftButton.activeSelf + s.rightButton.activeSelf);
        s.PageUp(); s.PageUp();
        System.Console.WriteLine("P " + s.levelText.textLabel.text + " " + s.leftButton.activeSelf + s.rightButton.activeSelf);
        DrawIn.CurrentLevelIndex = 0; s.GoToCurrent();
        System.Console.WriteLine("P " + s.levelText.textLabel.text);
        s.LevelButtonInstances[5].BtnPlayLevel();
        Wait(0.1f);
        System.Console.WriteLine("P " + DrawIn.CurrentLevelIndex + " " + PanelManager.Instance.IsScreenEnabled(PanelID.DrawIn));
        PNL_DrawIn.Inst.BtnRestart(); Wait(0.1f);
        DrawIn.CurrentLevelIndex = 11; PNL_DrawIn.Inst.BtnNextLevel(); Wait(0.1f);
        System.Console.WriteLine("P " + PanelManager.Instance.IsScreenEnabled(PanelID.DrawInSelect));
    }
}
