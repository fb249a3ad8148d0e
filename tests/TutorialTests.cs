/*
 * Plays the three tutorial stages by following the on-screen drag icon the way a player would. The
 * tests also check how each tutorial hands over to normal play, what its win pays, and where it
 * leads. Time only advances through Engine.Run, so the helpers poll conditions in small engine
 * steps. FollowIcon reads the icon's private target point, projects it onto the ground plane, and
 * drags the matching card there. The last test checks that leaving or losing mid-tutorial stops
 * the script.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static TutorialPanel Panel => GameControllUIPanel.GetInstance.tutorialPanel;
    static bool IconShown => Panel.DragIconImg.gameObject.activeSelf;

    /// <summary>
    /// Polls done, then advances the engine 0.1 s at a time, and returns false once seconds have
    /// passed without success. If done is already true, no time passes.
    /// </summary>
    static bool Until(Func<bool> done, float seconds = 120)
    {
        for (float t = 0; !done(); t += 0.1f)
        {
            if (t >= seconds) return false;
            Engine.Run(0.1f);
        }
        return true;
    }

    /// <summary>Waits for the drag icon, then drags the card it shows to the field point it points at.</summary>
    static void FollowIcon(GameHost host)
    {
        Assert.True(Until(() => IconShown));
        // targetPosition is private, so it is read by reflection. It is in canvas units and is
        // scaled by the canvas size into camera pixels.
        var target = (Vector2)typeof(TutorialPanel).GetField("targetPosition", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Panel);
        var camera = Camera.main;
        var ray = camera.ScreenPointToRay(new Vector3(target.x / Panel.myCanvas.sizeDelta.x * camera.pixelWidth, target.y / Panel.myCanvas.sizeDelta.y * camera.pixelHeight));
        // Hits the ray against the ground plane y = 0. For example, origin y 10 and direction y
        // −0.5 give a step of −20, and origin − direction × (−20) has y 10 − 10 = 0.
        var point = ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
        // A card matches when it shows the icon's sprite and is unlocked. Exactly one slot may
        // hold such a card, or Single throws.
        Predicate<UnitCard> shown = c => c.myImage.sprite == Panel.DragIconImg.sprite && !c.isLock;
        var slot = GameControllUIPanel.GetInstance.unitCardSlots.Single(s => s.haveCardStack.Exists(shown));
        Assert.True(host.Drag(slot.myCategory.ToString(), slot.haveCardStack.FindIndex(shown), point.x, point.z));
    }

    /// <summary>Waits for the slot's cards to be dealt and settle (merge), then drags the first.</summary>
    static void DragWhenDealt(GameHost host, CardCategory category, float x, float z)
    {
        Assert.True(Until(() => Play.Slot(category).haveCardStack.Count > 0));
        // The two extra seconds let the dealt cards settle before index 0 is dragged.
        Engine.Run(2);
        host.Drag(category.ToString(), 0, x, z);
    }

    static void AssertNormalPlay()
    {
        // Normal play means the tutorial flag is off, no icon shows, and every slot can generate
        // again.
        Assert.False(GameManager.GetInstance.isTutorialScene);
        Assert.False(IconShown);
        Assert.All(GameControllUIPanel.GetInstance.unitCardSlots, s => Assert.True(s.isGenUnlock));
    }

    static void Win(GameHost host)
    {
        Play.End(true);
        Assert.True(GameManager.GetInstance.stageEndPanel.WinPanel.activeInHierarchy);
    }

    [Fact]
    public void Tutorial1TeachesUnitsBuildingsAndSkillsThenItsWinPaysAndLeadsToTutorial2()
    {
        var host = Play.Stage("Tutorial1");
        FollowIcon(host);
        // The first icon puts a unit near (−8, 0, −50). An explain panel must then be closed
        // before the next icons appear.
        Assert.True(Vector3.Distance(new Vector3(-8, 0, -50), Play.Player.DestroyableUnitList.Single().myTrf.position) < 0.5f);
        Assert.True(Until(() => Panel.isExplainPanelOn));
        Assert.True(host.Tap("ExplainClose"));
        FollowIcon(host);
        FollowIcon(host);
        FollowIcon(host);
        Assert.NotNull(Play.Player.DestroyableUnitList.Single().GetComponent<AICannon>());
        FollowIcon(host);
        Assert.True(Until(() =>
        {
            // While the tutorial lasts, each poll drags a skill onto the first enemy whenever both
            // exist, until the script ends.
            if (Play.Enemy.DestroyableUnitList.Count > 0 && Play.Slot(CardCategory.Skill).haveCardStack.Count > 0)
                host.Drag("Skill", 0, Play.Enemy.DestroyableUnitList[0].myTrf.position.x, Play.Enemy.DestroyableUnitList[0].myTrf.position.z);
            return !GameManager.GetInstance.isTutorialScene;
        }));
        AssertNormalPlay();
        Assert.True(Until(() => Play.Enemy.DestroyableUnitList.Count > 0, 20));

        Win(host);
        // The first tutorial win pays 300 money and one red gem. It stores a tutorial rating of 1
        // to 3 stars and leaves the normal stage 1 rating at 0.
        Assert.Equal(300, ValueManager.GetInstance.MoenySaver.GetValue());
        Assert.Equal(1, ValueManager.GetInstance.GetGemValue(ColorEnum.Red));
        Assert.InRange(ValueManager.GetInstance.TutorialRRateStarLoad(1), 1, 3);
        Assert.Equal(0, ValueManager.GetInstance.RateStarLoad(1));
        host.Tap("WinNext");
        Engine.Run(4);
        Assert.Equal("tutorial002", Engine.ActiveScene);
        Assert.True(GameManager.GetInstance.isTutorialScene);
    }

    [Fact]
    public void Tutorial2ClearsThePrePlacedBuildingsWidensTheAreaAndBuffsTheBlueUnitThenItsStarsShowOnItsButton()
    {
        var host = Play.Stage("Tutorial2");
        // The tutorial starts with five enemy objects. After the first unit drag, two remain.
        Assert.Equal(5, Play.Enemy.DestroyableUnitList.Count);
        DragWhenDealt(host, CardCategory.Unit, 0, -48);
        Assert.True(Until(() => Play.Slot(CardCategory.Unit).haveCardStack.Count > 0));
        Assert.Equal(2, Play.Enemy.DestroyableUnitList.Count);
        DragWhenDealt(host, CardCategory.Unit, 0, -48);
        DragWhenDealt(host, CardCategory.Build, -6, -55);
        host.Drag("Build", 0, 6, -55);
        // The two buildings widen the generation area to 6.
        Assert.Equal(6, FiledObjectManager.GetInstance.myGenArea.NowGenArea);
        FollowIcon(host);
        Assert.True(Vector3.Distance(new Vector3(8, 0, 0), Play.Player.DestroyableUnitList[2].myTrf.position) < 0.5f);
        DragWhenDealt(host, CardCategory.Unit, 0, -48);
        FollowIcon(host);
        var blue = (AIUnit)Play.Player.DestroyableUnitList[3].myAiUnit;
        Assert.NotEmpty(blue.myBuffs);
        AssertNormalPlay();

        Win(host);
        host.Tap("WinHome");
        Engine.Run(4);
        var button = UnityEngine.Object.FindObjectOfType<StageSelectPanel>().myTutorialStageSelectButtons[1];
        // Tutorial 2's button shows as many active stars as its saved rating, and that rating is
        // not zero.
        Assert.Equal(ValueManager.GetInstance.TutorialRRateStarLoad(2), button.RateStarObject.Count(o => o.activeSelf));
        Assert.NotEqual(0, ValueManager.GetInstance.TutorialRRateStarLoad(2));
    }

    [Fact]
    public void Tutorial3StunsAndBlowsUpTheGeneratorsUnitsThenBothGeneratorsSpawnAndNextGoesToStage1()
    {
        var host = Play.Stage("Tutorial3");
        // Generator positions are saved now, because enemy units are later matched against them by
        // distance.
        var generators = Play.Enemy.DestroyableUnitList.Select(u => u.myTrf.position).ToArray();
        Assert.Equal(2, generators.Length);
        FollowIcon(host);
        FollowIcon(host);
        // The stun shows as the third enemy's animator speed dropping to 0 within 3 seconds. The
        // next icon should then bring the enemy count back to 2 within 5 seconds.
        Assert.True(Until(() => ((AIUnit)Play.Enemy.DestroyableUnitList[2].myAiUnit).myAnimator.speed == 0, 3));
        FollowIcon(host);
        Assert.True(Until(() => Play.Enemy.DestroyableUnitList.Count == 2, 5));
        FollowIcon(host);
        AssertNormalPlay();
        // Normal play resumes when both generators have each spawned an AI unit within 6 units of
        // them.
        Assert.True(Until(() => generators.All(g => Play.Enemy.DestroyableUnitList.Any(u => u.myAiUnit is AIUnit && Vector3.Distance(u.myTrf.position, g) < 6)), 3));

        Win(host);
        host.Tap("WinNext");
        Engine.Run(4);
        Assert.Equal("stage001", Engine.ActiveScene);
        Assert.False(GameManager.GetInstance.isTutorialScene);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LeavingOrLosingMidTutorialEndsTheScript(bool leave)
    {
        var host = Play.Stage("Tutorial1");
        Assert.True(Until(() => IconShown));
        if (leave)
        {
            host.Tap("SettingButton");
            host.Tap("PauseHome");
        }
        else Play.Player.Nexus.BeAttacked(Play.Player.Nexus.HP);
        Engine.Run(0.5f);
        Assert.False(GameManager.GetInstance.isTutorialScene);
        Assert.False(IconShown);
        // Six more seconds confirm that the icon does not come back after the script ends.
        Engine.Run(6);
        Assert.False(IconShown);
        if (leave)
        {
            Assert.Equal("MainTitle", Engine.ActiveScene);
            Assert.Empty(Play.Enemy.DestroyableUnitList);
        }
        else Assert.True(GameManager.GetInstance.stageEndPanel.LosePanel.activeInHierarchy);
    }
}
