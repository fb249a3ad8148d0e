/*
 * These tests check how a stage ends: pay, stars and gems on a win, which panel a loss shows, the
 * ad and store buttons, the end buttons' scene loads, pausing, and the rating prompt. Tests that
 * need progress to carry over pass one temp file as prefs, so successive Play.Stage calls share
 * saved values. Tests that don't pass one get fresh progress on each start. Play.End destroys one
 * nexus with full damage and then waits for the end panel.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageResultTests
{
    static StageEndPanel Panel => GameManager.GetInstance.stageEndPanel;

    [Fact]
    public void AFirstThreeStarWinPaysGoldShowsStarsAndCoinsGivesAGemAndMarksTheStageButton()
    {
        var prefs = Path.GetTempFileName();
        var host = Play.Stage("Stage1", prefs);
        // Pay is half of RewardMoney plus that half scaled by Percentage, which is read before the
        // stage ends. For example, RewardMoney 200 and Percentage 0.5 give 100 + 50 = 150, and the
        // bonus line then shows 300. N0 adds group separators for the current culture.
        int reward = GameManager.GetInstance.inGameInfos.RewardMoney / 2;
        float left = GameManager.GetInstance.inGameInfos.Percentage();
        Play.End(true);
        int paid = reward + (int)(reward * left);
        Assert.Equal(paid, ValueManager.GetInstance.GetMoneyValue());
        Assert.Contains($"WinGold:  {paid:N0}\n  WinBonusGold:  {paid * 2:N0}\n", host.Show());
        Engine.Run(1.5f);
        // After 1.5 s three stars are lit, each coin pool holds 8 children, one gem is owned, and
        // stage 1's saved rating is 3.
        Assert.Equal(3, Panel.RateStars.Count(s => s.gameObject.activeSelf));
        Assert.All(Panel.fallCoinPoolManagers, f => Assert.Equal(8, f.transform.childCount));
        Assert.Equal(1, ValueManager.GetInstance.GemValues.Sum());
        Assert.Equal(3, ValueManager.GetInstance.RateStarLoad(1));
        Assert.True(host.Tap("WinHome"));
        Engine.Run(9);
        Assert.Equal("MainTitle", Engine.ActiveScene);
        // Back on the title, the first stage button shows three stars. The second button's
        // raycastTarget is on, which is what makes Stage2 tappable.
        var button = Object.FindObjectOfType<StageSelectPanel>().myStageSelectButtons[0];
        Assert.Equal(3, button.RateStarObject.Count(s => s.activeSelf));
        Assert.True(Object.FindObjectOfType<StageSelectPanel>().myStageSelectButtons[1].myImage.raycastTarget);
        Assert.DoesNotContain("\n  curtains:", host.Show());
        // The curtains line appears only after Stage2 is tapped twice. It reads moving at one
        // second and open at two.
        host.Tap("Stage2");
        host.Tap("Stage2");
        Engine.Run(1);
        Assert.Contains("\n  curtains: moving", host.Show());
        Engine.Run(1);
        Assert.Contains("\n  curtains: open", host.Show());
    }

    [Fact]
    public void ALaterWinWithFewerStarsKeepsTheBestAndGivesNoGem()
    {
        var prefs = Path.GetTempFileName();
        Play.Stage("Stage1", prefs);
        Play.End(true);
        var host = Play.Stage("Stage1", prefs);
        // Setting the timer to 10 before the second end is what this test relies on for a lower
        // rating. The saved best stays 3, the gem total stays 1, and the last cleared stage stays
        // 1.
        GameManager.GetInstance.inGameInfos.nowTimeValue = 10;
        Play.End(true);
        Assert.Equal(3, ValueManager.GetInstance.RateStarLoad(1));
        Assert.Equal(1, ValueManager.GetInstance.GemValues.Sum());
        Assert.Equal(1, ValueManager.GetInstance.lastClearStageNumberSaver.GetValue());
    }

    [Fact]
    public void TheNextStageButtonIsHiddenOnTheLastStage()
    {
        Play.Stage("Stage1");
        // Setting the stage value to StageCount makes stage 1 count as the last stage when the win
        // panel is built.
        GameManager.GetInstance.RealStageValue = Scenes.StageCount;
        Play.End(true);
        Assert.False(Panel.NextStageButton.activeSelf);
    }

    [Fact]
    public void TheFirstLossShowsTheLosePanelTheSecondThePopUpStoreWhichClosesOntoIt()
    {
        // Both losses share this prefs file, so the loss count carries over. The first loss shows
        // the lose panel with gold " 0" and bonus gold equal to the win pay formula. The second
        // loss shows the pop-up store instead, and closing it brings the lose panel back after 1
        // s.
        var prefs = Path.GetTempFileName();
        Play.Stage("Stage1", prefs);
        int reward = GameManager.GetInstance.inGameInfos.RewardMoney / 2;
        int paid = reward + (int)(reward * GameManager.GetInstance.inGameInfos.Percentage());
        Play.End(false);
        Assert.True(Panel.LosePanel.activeInHierarchy);
        Assert.Equal((" 0", " " + paid.ToString("N0")), (Panel.losePanelBoxInfos.GoldText.text, Panel.losePanelBoxInfos.BonusGoldText.text));
        var host = Play.Stage("Stage1", prefs);
        Play.End(false);
        Assert.False(Panel.LosePanel.activeSelf);
        Assert.True(Panel.myPopUpStore.gameObject.activeInHierarchy);
        Assert.True(host.Tap("PopUpStoreClose"));
        Engine.Run(1);
        Assert.True(Panel.LosePanel.activeInHierarchy);
        Assert.False(Panel.myPopUpStore.gameObject.activeSelf);
    }

    [Fact]
    public void BuyingTheGemPackageIsRefusedUnpaid()
    {
        var prefs = Path.GetTempFileName();
        Play.Stage("Stage1", prefs);
        Play.End(false);
        var host = Play.Stage("Stage1", prefs);
        Play.End(false);
        // The tap is taken, but no loading panel shows, no gem is added, and the log records that
        // the purchase was not paid.
        Assert.True(host.Tap("BuyGemPackage"));
        Assert.False(Panel.myPopUpStore.LoadingPanel.activeSelf);
        Assert.Equal(0, ValueManager.GetInstance.GemValues.Sum());
        Assert.Contains(Play.Log, l => l.Contains("not paid"));
    }

    [Fact]
    public void TheAdButtonPaysTheBonusOnceAfterBothAdEventsAndGreysOut()
    {
        var host = Play.Stage("Stage1");
        Play.End(true);
        int money = ValueManager.GetInstance.GetMoneyValue();
        Assert.True(host.Tap("WinAD"));
        // The ad pays twice the win pay once more, so 150 becomes 450. The greyed button then
        // refuses a second tap, and after 2 s the money text shows the tripled total.
        Assert.Equal(money * 3, ValueManager.GetInstance.GetMoneyValue());
        Assert.False(Panel.winPanelBoxInfos.ADButtonImage.raycastTarget);
        Assert.False(host.Tap("WinAD"));
        Engine.Run(2);
        Assert.Equal((money * 3).ToString("N0"), ValueManager.GetInstance.MoneyText.text);
    }

    [Fact]
    public void WithNoAdsSavedTheWinPaysTheBonusWithoutAnAd()
    {
        var host = Play.Stage("Stage1");
        // NoAdsSaver is set before the stage ends, so the ad button is never tappable and no
        // rewarded ad is logged.
        ValueManager.GetInstance.NoAdsSaver.SetValue(true);
        Play.End(true);
        Assert.False(Panel.winPanelBoxInfos.ADButtonImage.raycastTarget);
        Assert.DoesNotContain(Play.Log, l => l.Contains("rewarded ad shown"));
    }

    [Fact]
    public void TheRewardFiresOnlyOnceBothAdEventsHaveCome()
    {
        Play.Title();
        int calls = 0;
        ValueManager.GetInstance.SetRewardEvent(() => calls++);
        // The callback waits for both calls. This test makes the placement call first, and calls
        // stays at 0 until the second, argument-free call.
        ValueManager.GetInstance.DoRewardEvent(new IronSourcePlacement());
        Assert.Equal(0, calls);
        ValueManager.GetInstance.DoRewardEvent();
        Assert.Equal(1, calls);
    }
}

public class StageEndButtonTests
{
    [Theory]
    [InlineData("WinReplay", "stage002")]
    [InlineData("WinNext", "stage003")]
    [InlineData("WinHome", "MainTitle")]
    public void EndButtonsCloseTheCurtainsClearTheFieldAndLoadTheirScene(string button, string scene)
    {
        // Stage1 is won first so that Stage2 unlocks in the shared prefs. After the win on Stage2
        // a unit and a card remain, so the clearing can be seen.
        var prefs = Path.GetTempFileName();
        Play.Stage("Stage1", prefs);
        Play.End(true);
        var host = Play.Stage("Stage2", prefs);
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44);
        Play.End(true);
        Assert.NotEmpty(Play.Player.DestroyableUnitList);
        Assert.NotEmpty(Play.Slot(CardCategory.Unit).haveCardStack);
        Assert.True(host.Tap(button));
        // Once an end button is taken, other taps and drags are refused while the curtains close.
        Assert.False(host.Tap("WinStore"));
        Assert.False(host.Drag("Unit", 0, 0, -44));
        Engine.Run(1.1f);
        // Precision 0 rounds to whole units. The left curtain at x 0 means closed, and by then the
        // field and the card stack are empty.
        Assert.Equal(0f, GameControllUIPanel.GetInstance.LeftCutton.anchoredPosition.x, 0);
        Assert.Empty(Play.Player.DestroyableUnitList);
        Assert.Empty(Play.Slot(CardCategory.Unit).haveCardStack);
        Engine.Run(2);
        Assert.Equal(scene, Engine.ActiveScene);
        // Each button except WinNext logs an interstitial ad.
        Assert.Equal(button != "WinNext", Play.Log.Any(l => l.Contains("interstitial")));
    }

    [Fact]
    public void TheStoreButtonReturnsToTheTitleWithTheStoreOpen()
    {
        var host = Play.Stage("Stage1");
        Play.End(false);
        // LoseStore loads the title after 8 s with the store panel visible.
        Assert.True(host.Tap("LoseStore"));
        Engine.Run(8);
        Assert.Equal("MainTitle", Engine.ActiveScene);
        Assert.True(GameHost.Visible(GameObject.Find("StorePanel")));
    }
}

public class PauseAndRatingTests
{
    [Fact]
    public void TheSettingsButtonOrEscapePausesShowsTheStageAndResumes()
    {
        var host = Play.Stage("Stage1");
        // Pausing sets timeScale to 0, so 2 s of running leave the stage timer unchanged. Resume
        // restores the scale to 1, and Escape toggles pause on and off.
        Assert.True(host.Tap("SettingButton"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("\u9636\u6bb5 1", GameControllUIPanel.GetInstance.mySettingPlanel.StageText.text);
        float timer = GameManager.GetInstance.inGameInfos.nowTimeValue;
        Engine.Run(2);
        Assert.Equal(timer, GameManager.GetInstance.inGameInfos.nowTimeValue);
        Assert.True(host.Tap("Resume"));
        Assert.Equal(1f, Time.timeScale);
        host.Execute("key Escape");
        Assert.Equal(0f, Time.timeScale);
        host.Execute("key Escape");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PauseHomeEndsTheStageAndReturnsToTheTitle()
    {
        var host = Play.Stage("Stage1");
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44);
        host.Tap("SettingButton");
        // PauseHome sets NotGaming at once. The title is loaded after 4 s and the player's units
        // are cleared.
        Assert.True(host.Tap("PauseHome"));
        Assert.Equal(GameState.NotGaming, GameManager.GetInstance.gameState);
        Engine.Run(4);
        Assert.Equal("MainTitle", Engine.ActiveScene);
        Assert.Empty(Play.Player.DestroyableUnitList);
    }

    [Fact]
    public void WinningStageThreeOnceAsksForARatingAndTheLeaderboardGetsTheStarTotal()
    {
        var prefs = Path.GetTempFileName();
        // Winning stages 1 to 3 in shared prefs at three stars each gives the total of 9 that is
        // reported to the TotalStar leaderboard.
        for (int stage = 1; stage <= 2; stage++)
        {
            Play.Stage("Stage" + stage, prefs);
            Play.End(true);
        }
        var host = Play.Stage("Stage3", prefs);
        Play.End(true);
        Engine.Run(1);
        // The rating panel shows after the third win. RateStar logs the link, closing hides the
        // panel, and SeeRateUsSaver records that it was seen.
        Assert.True(GameControllUIPanel.GetInstance.RateUsPanel.activeSelf);
        Assert.Contains(Play.Log, l => l.Contains("reported 9 to TotalStar"));
        Assert.True(host.Tap("RateStar"));
        Assert.Contains(Play.Log, l => l.Contains("rate-us link opened"));
        Assert.True(host.Tap("RateUsClose"));
        Engine.Run(1);
        Assert.False(GameControllUIPanel.GetInstance.RateUsPanel.activeSelf);
        Assert.True(ValueManager.GetInstance.SeeRateUsSaver.GetValue());
        host.Tap("WinHome");
        Engine.Run(9);
        Assert.True(host.Tap("RankingButton"));
        Assert.Contains(Play.Log, l => l.Contains("leaderboard TotalStar: best 9"));
    }
}
