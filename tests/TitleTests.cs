/*
 * Tests driven through the Play, Engine and GameHost helpers. They tap named UI objects on the
 * title, upgrade, settings and store screens, then check money, labels, sprites, saved values and
 * later battles. Tests that pass a temporary prefs file reload it with Play.Title or Play.Stage,
 * so anything bought or toggled must survive a restart. Each test sets its own money through
 * ValueManager before tapping, so prices and refusals can be checked against exact totals.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks unit card, cooldown and castle upgrades, and the gem percentage labels, all reached
/// through the upgrade panel.
/// </summary>
public class UpgradeTests
{
    /// <summary>
    /// Opens the title, sets the wallet, then opens the upgrade panel and runs the engine one
    /// second so the panel is ready before any tap. A null prefs means the test does not check
    /// persistence.
    /// </summary>
    static GameHost UpgradePanel(int money, string prefs = null)
    {
        var host = Play.Title(prefs);
        ValueManager.GetInstance.SetMoneyValue(money);
        host.Tap("UpgradeButton");
        Engine.Run(1);
        return host;
    }

    /// <summary>
    /// Looks up a card button by its object name. Each upgrade card is its own scene object, such
    /// as UpgradeUnitRed.
    /// </summary>
    static UpgradeCardButton Button(string name) => GameObject.Find(name).GetComponent<UpgradeCardButton>();

    [Fact]
    public void AnEquippedCardLevelsUpWhenTheMoneySufficesAndItsUnitsUseTheLevel()
    {
        // With 150 money the red upgrade at price 100 leaves 50. Green then costs more than 50, so
        // its price is not drawn in white and its tap leaves the money at 50.
        var prefs = Path.GetTempFileName();
        var host = UpgradePanel(150, prefs);
        Assert.True(host.Tap("UpgradeUnitRed"));
        Assert.Equal(50, ValueManager.GetInstance.GetMoneyValue());
        // The level label is the escaped prefix followed by ".2", because one upgrade from the
        // first level makes level 2.
        Assert.Equal("\u7b49\u7ea7.2", Button("UpgradeUnitRed").ViewLevelText.text);
        Assert.NotEqual(Color.white, Button("UpgradeUnitGreen").ViewPriceText.color);
        host.Tap("UpgradeUnitGreen");
        Assert.Equal(50, ValueManager.GetInstance.GetMoneyValue());

        // The same prefs carry the red level into a battle, where a level-2 red unit attacks with
        // 30 × 1.1 = 33 power.
        host = Battle.Quiet("Stage1", prefs);
        Battle.Place(host, CardCategory.Unit, ColorEnum.Red, 0, -44);
        Assert.Equal(30 * 1.1f, ((AIUnit)Play.Player.DestroyableUnitList.Single().myAiUnit).myAttacker.Power, 2);
    }

    [Fact]
    public void TappingAnUnequippedColourThenAnEquippedOneSwapsThemAndTheSlotDealsTheNewColour()
    {
        var prefs = Path.GetTempFileName();
        // With zero money, tapping an unequipped colour only selects it, and the equipped red card
        // switches to its changeSprite. The second tap swaps the two equip marks.
        var host = UpgradePanel(0, prefs);
        host.Tap("UpgradeUnitYellow");
        Assert.Equal(Button("UpgradeUnitRed").changeSprite, Button("UpgradeUnitRed").myImage.sprite);
        host.Tap("UpgradeUnitRed");
        Assert.False(Button("UpgradeUnitRed").equipMark.activeSelf);
        Assert.True(Button("UpgradeUnitYellow").equipMark.activeSelf);

        Play.Stage("Stage1", prefs);
        // The swap is saved, so the unit slot's equip list becomes {3, 1, 2}, and 40 seconds of
        // dealing produce no red card.
        Assert.Equal(new[] { 3, 1, 2 }, Play.Slot(CardCategory.Unit).DB_DropCardDatas.equipCardNumbers);
        Engine.Run(40);
        Assert.DoesNotContain(Play.Slot(CardCategory.Unit).haveCardStack, c => c.unitSlotColorNumber == (int)ColorEnum.Red);
    }

    [Fact]
    public void CooldownUpgradesShortenTheSlotUntilLevelMax()
    {
        var host = UpgradePanel(100000);
        var slot = Play.Slot(CardCategory.Unit);
        host.Tap("CoolTimeUnit");
        // One cooldown upgrade costs 300 and cuts the unit slot from 4 s by 0.3 s. The next price
        // label reads 450.
        Assert.Equal(4 - 0.3f, slot.nowCoolTimeValue, 3);
        Assert.Equal(100000 - 300, ValueManager.GetInstance.GetMoneyValue());
        Assert.Equal("450", GameObject.Find("CoolTimeUnitPrice").GetComponent<UnityEngine.UI.Text>().text);
        // Twelve more taps make 13 in all, but the level stops at 10 and the label switches to
        // Level Max.
        for (int i = 0; i < 12; i++) host.Tap("CoolTimeUnit");
        Assert.Equal(10, slot.CoolTimeLevelValueSaver.GetValue());
        Assert.Equal("Level Max", GameObject.Find("CoolTimeUnitLevelUp").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void TheCastleUpgradeRaisesTheNextStagesNexusHpAndStopsAtTheLastLevel()
    {
        var prefs = Path.GetTempFileName();
        var host = UpgradePanel(100000, prefs);
        // The first castle upgrade costs 1000 and raises NexusLevel to 1. In the next stage the
        // nexus has 3750 HP, which is 3000 × 1.25.
        host.Tap("CastleUpgrade");
        Assert.Equal(1, FiledObjectManager.GetInstance.NexusLevel.GetValue());
        Assert.Equal(100000 - 1000, ValueManager.GetInstance.GetMoneyValue());
        Play.Stage("Stage1", prefs);
        Assert.Equal(3750f, Play.Player.Nexus.HP);
        host = UpgradePanel(100000, prefs);
        // Five more taps run past the last level, so GetNextNexus gives null. The label shows
        // NexusLevel + 1 after the escaped prefix.
        for (int i = 0; i < 5; i++) host.Tap("CastleUpgrade");
        Assert.Null(FiledObjectManager.GetInstance.GetNextNexus());
        Assert.Equal("\u7b49\u7ea7." + (FiledObjectManager.GetInstance.NexusLevel.GetValue() + 1), GameObject.Find("CastleLevel").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void GemPercentagesAreShown()
    {
        var host = Play.Title();
        // Adding 7 green gems makes the green label read 7 followed by the escaped marker.
        ValueManager.GetInstance.GemPlus(ColorEnum.Green, 7);
        host.Tap("UpgradeButton");
        Assert.Equal("7%\u25b2", GameObject.Find("GreenGemPercent").GetComponent<UnityEngine.UI.Text>().text);
    }
}

/// <summary>
/// Covers the settings toggles and the store.
/// </summary>
public class SettingsAndStoreTests
{
    [Fact]
    public void SoundTogglesSwitchIconsMuteAndStayAfterARestartAndGraphicsSetTheQuality()
    {
        var prefs = Path.GetTempFileName();
        var host = Play.Title(prefs);
        // Show() returns a text dump of the host state, and its music line reports whether the BGM
        // plays.
        Assert.Contains("\n  music: playing", host.Show());
        host.Tap("SettingButton");
        host.Tap("Music");
        host.Tap("Effects");
        Assert.Contains("\n  music: muted", host.Show());
        var settings = GameControllUIPanel.GetInstance.mySettingPlanel;
        Assert.Equal(settings.BGMOffImage, settings.TitleBGMButton.sprite);
        Assert.True(SoundManager.GetInstance.bgmSound.mute);
        // The played-sound log is cleared first, so the empty check proves that choosing a
        // graphics level plays no button sound. That choice sets quality level 2 and ticks check
        // mark 2.
        AudioSource.Played.Clear();
        host.Tap("GraphicsHigh");
        Assert.Empty(AudioSource.Played);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(settings.CheckButtons[2].activeSelf);

        // After the restart the mute flags, the effect-off sprite and the graphics tick are all
        // expected back from the prefs file.
        host = Play.Title(prefs);
        Assert.False(SoundManager.GetInstance.isBgmOn);
        Assert.True(SoundManager.GetInstance.btnSound.mute);
        host.Tap("SettingButton");
        settings = GameControllUIPanel.GetInstance.mySettingPlanel;
        Assert.Equal(settings.EffectOffImage, settings.TitleEffectButton.sprite);
        Assert.True(GameControllUIPanel.GetInstance.mySettingPlanel.CheckButtons[2].activeSelf);
        Assert.Contains("\n  music: muted", host.Show());

        host = Play.Stage("Stage1", prefs);
        host.Tap("SettingButton");
        // The in-stage music button turns music back on, separately from the title screen's
        // button.
        host.Tap("GameMusic");
        Assert.Contains("\n  music: playing", host.Show());
    }

    [Fact]
    public void TheStoreRefusesPurchasesUnpaidShowsConsumedItemsAndCountsAdsToFive()
    {
        var prefs = Path.GetTempFileName();
        var host = Play.Title(prefs);
        Assert.True(host.Tap("StoreButton"));
        Engine.Run(1);
        // The tap lands, but the purchase is only logged as not paid, and NoAdsSaver stays false.
        Assert.True(host.Tap("NoAdsPackage"));
        Assert.Contains(Play.Log, l => l.Contains("not paid"));
        Assert.False(ValueManager.GetInstance.NoAdsSaver.GetValue());
        // Each green-card ad tap counts once, up to 5/5. The sixth tap is expected to return
        // false.
        for (int i = 0; i < 5; i++) Assert.True(host.Tap("GreenCardAd"));
        Assert.Contains("\n  GreenCardAdCount: 5/5\n", host.Show());
        Assert.False(host.Tap("GreenCardAd"));

        // Once no-ads is owned, the package is faded to alpha 0.8 and ad taps are refused. The
        // upgrade panel shows the same 5/5 counter.
        ValueManager.GetInstance.NoAdsSaver.SetValue(true);
        host = Play.Title(prefs);
        host.Tap("StoreButton");
        Engine.Run(1);
        Assert.Equal(0.8f, GameObject.Find("NoAdsFade").GetComponent<UnityEngine.UI.Image>().color.a, 2);
        Assert.False(host.Tap("GreenCardAd"));
        host.Tap("StoreClose");
        Engine.Run(1);
        host.Tap("UpgradeButton");
        Engine.Run(1);
        Assert.Contains("\n  GreenCardAdCountUpgrade: 5/5\n", host.Show());
    }
}

/// <summary>
/// Checks that a stage clear and several upgrades all reload from one prefs file.
/// </summary>
public class ProgressTests
{
    [Fact]
    public void ProgressIsTheSameAfterARestartWithTheSamePrefs()
    {
        var prefs = Path.GetTempFileName();
        // Winning Stage1 should store last cleared stage 1, a 3-star rating and one gem. Later
        // this test reloads and checks these values.
        Play.Stage("Stage1", prefs);
        Play.End(true);
        var host = Play.Title(prefs);
        ValueManager.GetInstance.SetMoneyValue(5000);
        host.Tap("UpgradeButton");
        Engine.Run(1);
        host.Tap("UpgradeBuildBlue");
        host.Tap("CoolTimeSkill");
        host.Tap("CastleUpgrade");
        host.Tap("UpgradeSkillYellow");
        host.Tap("UpgradeSkillRed");
        // The money left after five purchases is recorded so the reload can be compared with it
        // exactly.
        int money = ValueManager.GetInstance.GetMoneyValue();

        Play.Title(prefs);
        Assert.Equal(money, ValueManager.GetInstance.GetMoneyValue());
        Assert.Equal(1, ValueManager.GetInstance.lastClearStageNumberSaver.GetValue());
        Assert.Equal(3, ValueManager.GetInstance.RateStarLoad(1));
        Assert.Equal(1, ValueManager.GetInstance.GemValues.Sum());
        Assert.Equal(1, Play.Slot(CardCategory.Build).DB_DropCardDatas.colorContentsInfos[(int)ColorEnum.Blue].Level);
        Assert.Equal(1, Play.Slot(CardCategory.Skill).CoolTimeLevelValueSaver.GetValue());
        Assert.Equal(1, FiledObjectManager.GetInstance.NexusLevel.GetValue());
        Assert.Equal(new[] { 3, 1, 2 }, Play.Slot(CardCategory.Skill).DB_DropCardDatas.equipCardNumbers);
    }
}

/// <summary>
/// Checks the price and cooldown formulas, and the timer keys in ValueManager.
/// </summary>
public class PriceRuleTests
{
    [Fact]
    public void PricesGrowLinearlyFromTheFirstLevelsPrice()
    {
        Play.Title();
        var panel = Object.FindObjectOfType<UpgradePanel>();
        // Init is called directly because the panel is found without opening it by a tap.
        panel.Init();
        // Unit prices rise linearly by 50 per level from 100, so level 3 costs 100 + 3 × 50 = 250.
        Assert.Equal(100, panel.CalculateUpgradePrice(CardCategory.Unit, 0));
        Assert.Equal(250, panel.CalculateUpgradePrice(CardCategory.Unit, 3));
        Assert.Equal(600, panel.CalculateUpgradePrice(CardCategory.Skill, 4));
        Assert.Equal(750, panel.CalculateCoolTimeUpgradePrice(CardCategory.Build, 3));
        Assert.Equal(1500, FiledObjectManager.GetInstance.levelToPrice(2));
        // Castle level 2 costs 1500 and gives 3000 × 1.5 = 4500 HP.
        Assert.Equal(3000 * 1.5f, FiledObjectManager.GetInstance.levelToHP(2));
    }

    [Fact]
    public void CooldownNeverFallsBelowOneSecond()
    {
        Play.Title();
        var slot = Play.Slot(CardCategory.Skill);
        slot.CoolTimeLevelValueSaver.SetValue(13);
        slot.SetCoolTimeByLevel();
        // Skill cooldown is 9 − 0.6 × level, so level 13 gives 1.2 s. Level 14 would give 0.6,
        // which is held at 1 s.
        Assert.Equal(9 - 13 * 0.6f, slot.nowCoolTimeValue, 3);
        slot.CoolTimeLevelValueSaver.SetValue(14);
        slot.SetCoolTimeByLevel();
        Assert.Equal(1f, slot.nowCoolTimeValue);
    }

    [Fact]
    public void TimersCountSecondsSinceTheirKeyWasAddedAndCanBeMovedOrRemoved()
    {
        Play.Title();
        Assert.False(ValueManager.HasKey("gift"));
        // Asking for a missing key starts its timer, so the key exists afterwards and reads about
        // 0 seconds.
        Assert.InRange(ValueManager.GetPassedSeconds("gift"), 0, 1);
        Assert.True(ValueManager.HasKey("gift"));
        // Moving the start back by 100 seconds makes the elapsed time read about 100.
        ValueManager.AddSeconds("gift", -100);
        Assert.InRange(ValueManager.GetPassedSeconds("gift"), 100, 101);
        ValueManager.RemoveKey("gift");
        Assert.False(ValueManager.HasKey("gift"));
    }
}
