/*
 * These tests check the boot path and stage selection from the title: the intro bar, which stage
 * buttons are tappable with empty progress, the select-then-start double tap, and the bonus stage
 * that doubles pay. Each test starts a fresh game through Play and advances time with Engine.Run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartFillsTheIntroBarThenShowsTheTitleWithOnlyTheNextStageLit()
    {
        Play.Start();
        // At 2.1 s the Intro bar is partly filled, and by 8.1 s the title is shown.
        Engine.Run(2.1f);
        Assert.Equal("Intro", Engine.ActiveScene);
        Assert.InRange(Object.FindObjectOfType<Intro>().progressBar.fillAmount, 0.01f, 0.99f);
        Engine.Run(6);
        Assert.Equal("MainTitle", Engine.ActiveScene);
        var select = Object.FindObjectOfType<StageSelectPanel>();
        // With empty progress every tutorial button is tappable, but among the stage buttons only
        // stage 1 is. The first tutorial is targeted, and the curtain's alpha is 0.
        Assert.All(select.myTutorialStageSelectButtons, b => Assert.True(b.myImage.raycastTarget));
        Assert.Equal(new[] { 1 }, select.myStageSelectButtons.Where(b => b.myImage.raycastTarget).Select(b => b.myStageValue));
        Assert.Same(select.myTutorialStageSelectButtons[0], select.targetButton);
        Assert.Equal(0f, select.LeftCutton.color.a);
    }

    [Fact]
    public void TappingALitStageSelectsItThenStartsIt()
    {
        var host = Play.Title();
        // Stage2 is locked, and the first Stage1 tap only selects it, leaving the scene unchanged.
        // The second tap loads stage001.
        Assert.False(host.Tap("Stage2"));
        Assert.True(host.Tap("Stage1"));
        Assert.Equal("1", Object.FindObjectOfType<StageSelectPanel>().stageText.text);
        Assert.Equal("MainTitle", Engine.ActiveScene);
        host.Tap("Stage1");
        Engine.Run(2);
        Assert.Equal("stage001", Engine.ActiveScene);
        Assert.Equal(1, GameManager.GetInstance.NowStageNumber);
        Assert.True(GameControllUIPanel.GetInstance.ControllerPanel.activeSelf);
        Assert.Equal(2500f, Play.Enemy.Nexus.FullHP);
        Assert.Equal(3000f, Play.Player.Nexus.HP);

        // With four stages cleared, some title loads draw a cleared stage as a bonus that pays twice.
        ValueManager.GetInstance.lastClearStageNumberSaver.SetValue(4);
        host.Tap("SettingButton");
        host.Tap("PauseHome");
        Engine.Run(8);
        // The bonus panel appears on some loads only, so the loop reloads the title up to 20
        // times. Single throws unless exactly one button is then marked as the bonus stage.
        for (int i = 0; i < 20 && !Object.FindObjectOfType<StageSelectPanel>().BounsPanel.gameObject.activeSelf; i++)
        {
            host.Tap("MoveStage1");
            Engine.Run(8);
        }
        var bonus = Object.FindObjectOfType<StageSelectPanel>().myStageSelectButtons.Single(b => b.isBonusStage);
        Assert.Contains($" {bonus.myStageValue}(X2)", host.Show());
        host.Tap(bonus.name);
        host.Tap(bonus.name);
        Engine.Run(2);
        int reward = GameManager.GetInstance.inGameInfos.RewardMoney / 2;
        int paid = reward + (int)(reward * GameManager.GetInstance.inGameInfos.Percentage());
        Play.End(true);
        // The bonus stage doubles the normal win pay, so 150 becomes 300 on a fresh save.
        Assert.Equal(paid * 2, ValueManager.GetInstance.GetMoneyValue());
    }
}
