using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    static void StartQuiet(string stage)
    {
        Play.Start(stage);
        Engine.Run(0.1f);
        Battle.EnemyNexus.SetUnitStateIdle();
    }

    static ColorEnum[] EnemyUnits => Play.Enemy.DestroyableUnitList.Select(u => u.myAiUnit).OfType<AIUnit>().Select(u => u.myColor).ToArray();

    [Fact]
    public void SpawnersInTheirStagesMakeEnemiesAroundThemselvesInOrderAtTheirGapOrBuildingsAtTheirPlace()
    {
        StartQuiet("stage004");
        Engine.Run(1.1f);
        var generators = Object.FindObjectsOfType<AIGeneratorBuild>();
        Assert.Equal(2, generators.Length);
        Assert.All(generators, g => Assert.Contains(Play.Enemy.DestroyableUnitList, u => u.myAiUnit is AIUnit && Vector3.Distance(u.myTrf.position, g.transform.position) < 5));
        foreach (var g in generators) g.myDestroyableUnit.BeAttacked(g.myDestroyableUnit.FullHP);
        Assert.Equal(2, Object.FindObjectsOfType<ParticleObject>().Count(p => p.myPoolManager == CommonParticleManager.GetInstance.YellowBoomEffect));
        int count = EnemyUnits.Length;
        Engine.Run(12);
        Assert.Equal(count, EnemyUnits.Length);

        StartQuiet("stage006");
        Engine.Run(16);
        Assert.Equal(new[] { ColorEnum.Red, ColorEnum.Green, ColorEnum.Blue, ColorEnum.Yellow }, EnemyUnits);

        StartQuiet("stage008");
        Assert.Equal(new[] { false, false }, Engine.AllObjects.Where(g => g.GetComponent<AIMaker>() != null).Select(g => g.activeSelf));
        Assert.Equal(new[] { "AICannon (-8, 38)", "AIGreenTree (8, 38)" }, Play.Enemy.DestroyableUnitList.Select(u => $"{u.myAiUnit.GetType().Name} ({u.myTrf.position.x}, {u.myTrf.position.z})"));

        StartQuiet("stage010");
        var first = Play.Enemy.DestroyableUnitList.Single().myTrf.position;
        Assert.InRange(first.x, -10, 10);
        Assert.InRange(first.z, 28, 40);
        Engine.Run(10);
        Assert.Equal(2, EnemyUnits.Length);
    }

    [Fact]
    public void ADebugStartInAStageLoadsTheTitleThenReturnsToTheStageReadyToPlay()
    {
        var host = Play.Start("stage005");
        Assert.Equal("MainTitle", Engine.ActiveScene);
        Engine.Run(1);
        Assert.Equal("stage005", Engine.ActiveScene);
        Assert.Equal(GameState.Gaming, GameManager.GetInstance.gameState);
        Assert.True(GameControllUIPanel.GetInstance.ControllerPanel.activeSelf);
        Assert.Equal(3000f, Play.Player.Nexus.HP);
        Assert.NotNull(Play.Enemy.Nexus);
        Battle.Place(host, CardCategory.Unit, ColorEnum.Blue, 0, -44);
        Assert.Single(Play.Player.DestroyableUnitList);
    }
}
