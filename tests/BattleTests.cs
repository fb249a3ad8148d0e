/*
 * xUnit tests that play the game headlessly. Each test builds a battle with Play.Stage or
 * Battle.Quiet, places the player's cards with Battle.Place, passing the host that Battle.Quiet
 * returned, and spawns enemies with Battle.Enemy. It then advances simulated seconds with
 * Engine.Run. Finally it asserts on unit lists, hit points, card stacks, panels, game state and
 * the sound names collected in AudioSource.Played.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void SlotsDealEquippedColoursMergeEqualNeighboursAndCountOverflow()
    {
        Play.Stage("Stage1");
        var slot = Play.Slot(CardCategory.Unit);
        // Three cool-down periods of simulated time let the slot deal cards on its own. The test
        // expects between one and four of them, each in a colour listed among the slot's equipped
        // card numbers.
        Engine.Run(slot.nowCoolTimeValue * 3);
        Assert.InRange(slot.haveCardStack.Count, 1, 4);
        Assert.All(slot.haveCardStack, c => Assert.Contains(c.unitSlotColorNumber, slot.DB_DropCardDatas.equipCardNumbers));

        // After the lock and the clear, the assertions below expect the stack to hold only cards
        // added here. Two small reds leave a single card of size level 1 once two seconds have
        // run.
        GameControllUIPanel.GetInstance.GenCardLock();
        slot.CardClear();
        slot.AddUnitCard(ColorEnum.Red, SizeEnum.small);
        slot.AddUnitCard(ColorEnum.Red, SizeEnum.small, true);
        Engine.Run(2);
        Assert.Equal(new[] { 1 }, slot.haveCardStack.Select(c => c.unitSizeLevel));
        // Alternating blue and green keeps neighbours unequal, so nothing merges. With the merged
        // red that makes six cards, and the overflow text is expected to read "+2".
        foreach (var color in new[] { ColorEnum.Blue, ColorEnum.Green, ColorEnum.Blue, ColorEnum.Green, ColorEnum.Blue })
            slot.AddUnitCard(color, SizeEnum.small);
        Assert.Equal("+2", slot.OverCardText.text);
    }

    [Fact]
    public void DraggedCardsDeployOnTheAreaClampToItsEdgeAndSkillsGoAnywhere()
    {
        var host = Battle.Quiet();
        // The card is placed at x -3, z -48. The unit must stand at z -48, to whole units, and the
        // card must leave the slot.
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, -3, -48);
        var unit = Assert.Single(Play.Player.DestroyableUnitList);
        Assert.Equal(-48f, unit.myTrf.position.z, 0);
        Assert.Empty(Play.Slot(CardCategory.Unit).haveCardStack);

        // A building placed at z -20 is expected to end up at the deploy area's last z, to one
        // decimal.
        Battle.Place(host, CardCategory.Build, ColorEnum.Green, 3, -20);
        Assert.Equal(FiledObjectManager.GetInstance.myGenArea.GenAreaLastZposi(), Play.Player.DestroyableUnitList[1].myTrf.position.z, 1);

        // At x 40 nothing is deployed: the player still has two units and the card stays in the
        // slot.
        Battle.Place(host, CardCategory.Unit, ColorEnum.Red, 40, -48);
        Assert.Equal(2, Play.Player.DestroyableUnitList.Count);
        Assert.Single(Play.Slot(CardCategory.Unit).haveCardStack);

        // A skill card at z 20, on the enemy's side, is still used up, so skills are not bound to
        // the deploy area.
        Battle.Place(host, CardCategory.Skill, ColorEnum.Red, 0, 20);
        Assert.Empty(Play.Slot(CardCategory.Skill).haveCardStack);
    }
}

public class FightTests
{
    [Theory]
    [InlineData(ColorEnum.Blue)]
    [InlineData(ColorEnum.Red)]
    [InlineData(ColorEnum.Green)]
    [InlineData(ColorEnum.Yellow)]
    public void EachColourWalksToItsEnemyAndHitsItWithItsOwnAttack(ColorEnum color)
    {
        var host = Battle.Quiet();
        Battle.Place(host, CardCategory.Unit, color, 0, -44);
        var unit = Play.Player.DestroyableUnitList.Single();
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 0);
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 2, 0);
        var enemies = Play.Enemy.DestroyableUnitList.ToList();
        Play.Enemy.StopOnAll();
        Engine.Run(20);
        Assert.True(enemies[0].HP < enemies[0].FullHP);
        string sound = color switch { ColorEnum.Blue => "bluenitHitSound", ColorEnum.Red => "redUnitHitSound", ColorEnum.Green => "greenUnitBoomSound", _ => "yellowUnitHitSound" };
        Assert.Contains(sound, AudioSource.Played);
        if (color == ColorEnum.Red || color == ColorEnum.Green) Assert.True(enemies[1].HP < enemies[1].FullHP);
        if (color == ColorEnum.Green) Assert.DoesNotContain(unit, Play.Player.DestroyableUnitList);
    }

    [Fact]
    public void AUnitThatDiesPlaysItsDeathThenSinksBackIntoItsPool()
    {
        var host = Battle.Quiet();
        // A large blue unit against one enemy: within 25 seconds the enemy must leave the list,
        // its info must be back in its pool's list and its object must be inactive.
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44, SizeEnum.large);
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 0);
        var enemy = Play.Enemy.DestroyableUnitList.Single();
        Engine.Run(25);
        Assert.Empty(Play.Enemy.DestroyableUnitList);
        Assert.Contains(enemy.myUnitInfo, enemy.myUnitInfo.myPoolManager.poolList);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Contains("unitDieSound", AudioSource.Played);
    }

    [Fact]
    public void TheEnemyNexusSpawnsItsUnitsNearItself()
    {
        // After 15 seconds of Stage1 at least one enemy unit exists, and none of them is flagged
        // as a player unit.
        Play.Stage("Stage1");
        Engine.Run(15);
        Assert.NotEmpty(Play.Enemy.DestroyableUnitList);
        Assert.All(Play.Enemy.DestroyableUnitList, u => Assert.False(((AIUnit)u.myAiUnit).isPlayerUnit));
    }
}

public class BuildingAndSpellTests
{
    /// <summary>
    /// Spawns an enemy and takes the last one listed. It lets 1.5 seconds pass before StopOnAll
    /// halts every enemy, so the returned unit stays near the given spot.
    /// </summary>
    static DestroyableUnit StoppedEnemy(float x, float z)
    {
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, x, z);
        var enemy = Play.Enemy.DestroyableUnitList.Last();
        Engine.Run(1.5f);
        Play.Enemy.StopOnAll();
        return enemy;
    }

    [Fact]
    public void TheCannonShootsMissilesAtEnemiesInRange()
    {
        // The enemy stands 9 units in front of the cannon, at z -35 against -44. Eight seconds
        // must bring a fire sound and damage.
        var host = Battle.Quiet();
        Battle.Place(host, CardCategory.Build, ColorEnum.Red, 0, -44);
        var enemy = StoppedEnemy(0, -35);
        Engine.Run(8);
        Assert.Contains("redCanonFireSound", AudioSource.Played);
        Assert.True(enemy.HP < enemy.FullHP);
    }

    [Fact]
    public void TheTreeHitsEnemiesAroundIt()
    {
        // The near enemy is 3 units from the tree. The far one, at (8, -20), is about 25.3 units
        // away and must keep full HP after 3 seconds.
        var host = Battle.Quiet();
        Battle.Place(host, CardCategory.Build, ColorEnum.Green, 0, -44);
        var near = StoppedEnemy(0, -41);
        var far = StoppedEnemy(8, -20);
        Engine.Run(3);
        Assert.True(near.HP < near.FullHP);
        Assert.Equal(far.FullHP, far.HP);
    }

    [Fact]
    public void TheBlueBoxBlinksThenExplodesWhenAnEnemyComesNear()
    {
        // The enemy stops 4 units from the box. Within 2 seconds the boom sound must play, the
        // box's object must turn inactive and the enemy must be hurt.
        var host = Battle.Quiet();
        Battle.Place(host, CardCategory.Build, ColorEnum.Blue, 0, -44);
        var box = Object.FindObjectsOfType<AIBlueBox>().Single();
        var enemy = StoppedEnemy(0, -40);
        Engine.Run(2);
        Assert.Contains("blueBoxBoomSound", AudioSource.Played);
        Assert.False(box.gameObject.activeSelf);
        Assert.True(enemy.HP < enemy.FullHP);
    }

    [Fact]
    public void AYellowTowerWidensTheDeployAreaUntilItFalls()
    {
        // One yellow tower raises NowGenArea to 1 and moves the area's last z to -34. Killing the
        // tower with damage equal to its full HP must drop NowGenArea back to 0.
        var host = Battle.Quiet();
        var area = FiledObjectManager.GetInstance.myGenArea;
        Battle.Place(host, CardCategory.Build, ColorEnum.Yellow, 0, -44);
        Assert.Equal(1, area.NowGenArea);
        Assert.Equal(-34f, area.GenAreaLastZposi());
        var tower = Play.Player.DestroyableUnitList.Single();
        tower.BeAttacked(tower.FullHP);
        Assert.Equal(0, area.NowGenArea);

        // After Init and a placed unit, the area's own object must be hidden.
        area.Init();
        Engine.Run(1);
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44);
        Engine.Run(1);
        Assert.False(area.myObj.activeSelf);
    }

    [Fact]
    public void MeteorsAndPoisonHurtEnemiesInTheCircle()
    {
        // Each skill lands on its own enemy, 12 units apart. Poison must keep lowering HP during
        // the 2 seconds after the first hit.
        var host = Battle.Quiet();
        var burnt = StoppedEnemy(-6, 20);
        var poisoned = StoppedEnemy(6, 20);
        Battle.Place(host, CardCategory.Skill, ColorEnum.Red, -6, 20);
        Battle.Place(host, CardCategory.Skill, ColorEnum.Green, 6, 20);
        Engine.Run(1.5f);
        Assert.True(burnt.HP < burnt.FullHP);
        float afterHit = poisoned.HP;
        Assert.True(afterHit < poisoned.FullHP);
        Engine.Run(2);
        Assert.True(poisoned.HP < afterHit);
    }

    [Fact]
    public void BlueStunFreezesEnemiesForItsPowerInSeconds()
    {
        // The stun is aimed at the enemy's current z. After 1.2 seconds its animator speed must be
        // 0, its navigation must be stopped and a blue stun particle must be live. Three more
        // seconds must bring the speed back to 1.
        var host = Battle.Quiet();
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 20);
        var enemy = (AIUnit)Play.Enemy.DestroyableUnitList.Single().myAiUnit;
        Engine.Run(1.5f);
        Battle.Place(host, CardCategory.Skill, ColorEnum.Blue, 0, enemy.myTrf.position.z);
        Engine.Run(1.2f);
        Assert.Equal(0f, enemy.myAnimator.speed);
        Assert.True(enemy.myNavAgent.isStopped);
        Assert.Contains(Object.FindObjectsOfType<ParticleObject>(), p => p.myPoolManager == CommonParticleManager.GetInstance.BlueStunEffect);
        Engine.Run(3);
        Assert.Equal(1f, enemy.myAnimator.speed);
    }

    [Fact]
    public void YellowBuffMultipliesAttackForItsTimeThenRestoresIt()
    {
        // The unit is stopped so its attack power is read in one state. The buff must multiply it
        // by 1.5 at once, for example 40 becomes 60, and 5.5 seconds later the old value must be
        // back.
        var host = Battle.Quiet();
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44);
        var unit = (AIUnit)Play.Player.DestroyableUnitList.Single().myAiUnit;
        Play.Player.StopOnAll();
        float power = unit.myAttacker.Power;
        Battle.Place(host, CardCategory.Skill, ColorEnum.Yellow, 0, -44);
        Assert.Equal(power * 1.5f, unit.myAttacker.Power, 2);
        Engine.Run(5.5f);
        Assert.Equal(power, unit.myAttacker.Power, 2);
    }
}

public class StageEndTests
{
    [Fact]
    public void TheStarTimerRunsDownAndAtZeroThePlayersNexusFallsAndTheLosePanelOpens()
    {
        // Placing a unit is expected to have started the timer, so time left is below the total
        // and the third star is not full. With 0.5 seconds left, one second ends the game and
        // clears the player's units. Six more seconds open the lose panel, not the win panel.
        var host = Battle.Quiet();
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44);
        var info = GameManager.GetInstance.inGameInfos;
        Assert.True(info.nowTimeValue < info.TotalTimeValue);
        Assert.True(GameControllUIPanel.GetInstance.RateStars[2].fillAmount < 1);
        GameManager.GetInstance.inGameInfos.nowTimeValue = 0.5f;
        Engine.Run(1);
        Assert.Equal(GameState.NotGaming, GameManager.GetInstance.gameState);
        Assert.Empty(Play.Player.DestroyableUnitList);
        Engine.Run(6);
        Assert.True(GameManager.GetInstance.stageEndPanel.LosePanel.activeInHierarchy);
        Assert.False(GameManager.GetInstance.stageEndPanel.WinPanel.activeSelf);
    }

    [Fact]
    public void DestroyingTheEnemyNexusKillsItsUnitsShakesAndOpensTheWinPanelAdvancingTheStage()
    {
        // Killing the enemy nexus must empty the enemy list at once, even though a unit was just
        // spawned. Within 2.5 seconds the main camera must have moved, the destroy sound must have
        // played and the saved last cleared stage must be 1. 3.5 seconds more open the win panel.
        Battle.Quiet();
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 20);
        var camera = Camera.main.transform.position;
        Play.Enemy.Nexus.BeAttacked(Play.Enemy.Nexus.FullHP);
        Assert.Empty(Play.Enemy.DestroyableUnitList);
        Engine.Run(2.5f);
        Assert.NotEqual(camera, Camera.main.transform.position);
        Assert.Contains("nexusDestroySound", AudioSource.Played);
        Assert.Equal(1, ValueManager.GetInstance.lastClearStageNumberSaver.GetValue());
        Engine.Run(3.5f);
        Assert.True(GameManager.GetInstance.stageEndPanel.WinPanel.activeInHierarchy);
    }
}

public class BattleRuleTests
{
    [Fact]
    public void NearestUnitIsWithinTheSeekAreaOnTheMaskAndSplashLeavesTheTargetOut()
    {
        // Enemies stand at z 0, 5 and 30. Searching 1 unit from units[1] with radius 2 finds it.
        // From z 15 with radius 4 nothing is found, since the nearest unit is 10 away. The
        // detector on units[2] finds its own unit only on the unit layer, and does so with a seek
        // area of 10 as well as 100. Splash around units[0] with radius 6 leaves the target out
        // and gives units[1], 5 away, while the position overload counts both units.
        Battle.Quiet();
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 0);
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 5);
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 30);
        var units = Play.Enemy.DestroyableUnitList;
        var detector = units[2].GetComponent<Detector>();
        Assert.Same(units[1], Play.Enemy.GetNearestUnit(units[1].myTrf.position + Vector3.right, 2));
        Assert.Null(Play.Enemy.GetNearestUnit(new Vector3(0, 0, 15), 4));
        detector.SeekArea = 100;
        Assert.Same(units[2], Play.Enemy.GetNearestUnit(detector, 1 << Scenes.UnitLayer));
        Assert.Null(Play.Enemy.GetNearestUnit(detector, 1 << 3));
        detector.SeekArea = 10;
        Assert.Same(units[2], Play.Enemy.GetNearestUnit(detector, 1 << Scenes.UnitLayer));
        Assert.Equal(new[] { units[1] }, Play.Enemy.getSplashDamageUnits(units[0], 6));
        Assert.Equal(2, Play.Enemy.getSplashDamageUnits(units[0].myTrf.position, 6).Count);
    }

    [Fact]
    public void CardsMergeOnlyWithAnEqualNeighbourBelowTheLargestSizeAndNotWhileDragged()
    {
        // The stack starts as sizes large, large, small, small, small in red, red, blue, red, red.
        // While index 4 is dragged nothing merges. Afterwards the two small reds merge into level
        // 1, but the two large reds stay apart, giving 2, 2, 0, 1.
        Battle.Quiet();
        var slot = Play.Slot(CardCategory.Unit);
        slot.AddUnitCard(ColorEnum.Red, SizeEnum.large);
        slot.AddUnitCard(ColorEnum.Red, SizeEnum.large);
        slot.AddUnitCard(ColorEnum.Blue, SizeEnum.small);
        slot.AddUnitCard(ColorEnum.Red, SizeEnum.small);
        slot.AddUnitCard(ColorEnum.Red, SizeEnum.small);
        slot.haveCardStack[4].isDragMode = true;
        slot.CardMixCheck(0);
        Assert.Equal(5, slot.haveCardStack.Count);
        slot.haveCardStack[4].isDragMode = false;
        slot.CardMixCheck(0);
        Assert.Equal(new[] { 2, 2, 0, 1 }, slot.haveCardStack.Select(c => c.unitSizeLevel));
    }

    [Fact]
    public void UnitLevelsScalePowerAndHpWithGemsForThePlayerOnly()
    {
        // For the player, level 2 with 50 blue gems gives power 40 × 1.8 × 1.5 × 1.2 = 129.6 and
        // full HP 420 × 3.24 = 1360.8. An enemy at level 2 gets only ×1.2, that is 48 and 504. In
        // a tutorial scene the player's power at level 2 becomes 40 × 1.8 = 72.
        var host = Battle.Quiet();
        ValueManager.GetInstance.GemPlus(ColorEnum.Blue, 50);
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44, SizeEnum.medium);
        var player = (AIUnit)Play.Player.DestroyableUnitList.Single().myAiUnit;
        player.SetLevel(2);
        Assert.Equal(40 * 1.8f * 1.5f * 1.2f, player.myAttacker.Power, 2);
        Assert.Equal(420 * 1.8f * 1.5f * 1.2f, player.myDestroyalbeUnit.FullHP, 2);
        Battle.Enemy(CardCategory.Unit, ColorEnum.Blue, 0, 20);
        var enemy = (AIUnit)Play.Enemy.DestroyableUnitList.Single().myAiUnit;
        enemy.SetLevel(2);
        Assert.Equal(40 * 1.2f, enemy.myAttacker.Power, 2);
        Assert.Equal(420 * 1.2f, enemy.myDestroyalbeUnit.HP, 2);
        GameManager.GetInstance.isTutorialScene = true;
        player.SetLevel(2);
        Assert.Equal(40 * 1.8f, player.myAttacker.Power, 2);
    }

    [Theory]
    [InlineData(210f, 3)]
    [InlineData(140f, 3)]
    [InlineData(139.9f, 2)]
    [InlineData(1f, 1)]
    public void StarsCountTheThirdsOfTimeLeftRoundedUp(float left, int stars)
    {
        // With 210 seconds in total the star steps fall every 70 seconds. 210 and 140 seconds left
        // both give 3 stars, 139.9 gives 2, and 1 second still gives 1.
        Battle.Quiet();
        GameManager.GetInstance.inGameInfos.TotalTimeValue = 210;
        GameManager.GetInstance.inGameInfos.nowTimeValue = left;
        Assert.Equal(stars, GameManager.GetInstance.IntRateStarCount(3));
    }
}
