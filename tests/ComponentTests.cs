/*
 * These tests cover enemy spawners in several stages, the debug start from a stage scene, and the
 * title's preview corner. Each test drives the running game with Play and Engine.Run and then
 * inspects scene objects. StartQuiet loads a stage and idles the enemy nexus, so only the stage's
 * own spawners add enemies after that. EnemyUnits gives the colors of enemy AIUnits in list order,
 * which lets a test compare a whole spawn sequence.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Runs 0.1 s before looking up the nexus, which gives the stage time to load before
    /// Battle.EnemyNexus searches for its StageManager with FindObjectOfType.
    /// </summary>
    static void StartQuiet(string stage)
    {
        Play.Start(stage);
        Engine.Run(0.1f);
        Battle.EnemyNexus.SetUnitStateIdle();
    }

    /// <summary>
    /// OfType keeps only AI that is an AIUnit, dropping buildings and nulls, and Select keeps the
    /// list order that the spawn-order assertions compare.
    /// </summary>
    static ColorEnum[] EnemyUnits => Play.Enemy.DestroyableUnitList.Select(u => u.myAiUnit).OfType<AIUnit>().Select(u => u.myColor).ToArray();

    [Fact]
    public void SpawnersInTheirStagesMakeEnemiesAroundThemselvesInOrderAtTheirGapOrBuildingsAtTheirPlace()
    {
        StartQuiet("stage004");
        Engine.Run(1.1f);
        var generators = Object.FindObjectsOfType<AIGeneratorBuild>();
        Assert.Equal(2, generators.Length);
        // Each of the two generators must have an AIUnit within 5 units of its own position after
        // 1.1 s.
        Assert.All(generators, g => Assert.Contains(Play.Enemy.DestroyableUnitList, u => u.myAiUnit is AIUnit && Vector3.Distance(u.myTrf.position, g.transform.position) < 5));
        // Dealing FullHP as damage destroys each generator, which shows as two yellow boom
        // effects, and the unit count must then stay flat for 12 s.
        foreach (var g in generators) g.myDestroyableUnit.BeAttacked(g.myDestroyableUnit.FullHP);
        Assert.Equal(2, Object.FindObjectsOfType<ParticleObject>().Count(p => p.myPoolManager == CommonParticleManager.GetInstance.YellowBoomEffect));
        int count = EnemyUnits.Length;
        Engine.Run(12);
        Assert.Equal(count, EnemyUnits.Length);

        StartQuiet("stage006");
        Engine.Run(16);
        // The stage006 spawner must make exactly these four colors in this order within 16 s.
        Assert.Equal(new[] { ColorEnum.Red, ColorEnum.Green, ColorEnum.Blue, ColorEnum.Yellow }, EnemyUnits);

        StartQuiet("stage008");
        // Both AIMaker objects start inactive, yet the list already holds a cannon and a green
        // tree, printed as type name with x and z.
        Assert.Equal(new[] { false, false }, Engine.AllObjects.Where(g => g.GetComponent<AIMaker>() != null).Select(g => g.activeSelf));
        Assert.Equal(new[] { "AICannon (-8, 38)", "AIGreenTree (8, 38)" }, Play.Enemy.DestroyableUnitList.Select(u => $"{u.myAiUnit.GetType().Name} ({u.myTrf.position.x}, {u.myTrf.position.z})"));

        StartQuiet("stage010");
        // Single throws unless stage010 starts with exactly one enemy. That enemy must lie inside
        // x -10..10 and z 28..40, and a second one appears within 10 s.
        var first = Play.Enemy.DestroyableUnitList.Single().myTrf.position;
        Assert.InRange(first.x, -10, 10);
        Assert.InRange(first.z, 28, 40);
        Engine.Run(10);
        Assert.Equal(2, EnemyUnits.Length);
    }

    [Fact]
    public void ADebugStartInAStageLoadsTheTitleThenReturnsToTheStageReadyToPlay()
    {
        // Starting with a scene name passes through MainTitle first. One second later the
        // requested stage is active and in Gaming state, and a dragged card adds one player unit.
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

    [Fact]
    public void TheTitlesPreviewCornerAnimatesShootsRollsLoadsAndReloadsTheTitle()
    {
        var host = Play.Title();
        // Tap returns whether the tap was taken. After PreviewDead, attack and walk taps are
        // refused until PreviewIdle is tapped.
        string Shown(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
        host.Tap("PreviewAttack");
        Engine.Run(1);
        Assert.Equal("Attack, hit", Shown("PreviewPose"));
        Engine.Run(0.6f);
        Assert.Equal("Idle", Shown("PreviewPose"));
        host.Tap("PreviewDead");
        Assert.False(host.Tap("PreviewAttack"));
        Assert.False(host.Tap("PreviewWalk"));
        host.Tap("PreviewIdle");
        Assert.True(host.Tap("PreviewWalk"));

        host.Tap("PreviewShoot");
        Engine.Run(2.5f);
        // The shot bullet is reported at this offset after 2.5 s, and none remain after 5.1 s in
        // all.
        Assert.Equal("(6 ahead, 8.5 up)", Shown("PreviewBullets"));
        Engine.Run(2.6f);
        Assert.Equal("none", Shown("PreviewBullets"));

        host.Tap("RollDice");
        Engine.Run(0.5f);
        Assert.Contains(Shown("DiceFace"), new[] { "Red", "Green", "Blue", "Yellow" });

        host.Tap("LoadingTest");
        Engine.Run(0.5f);
        Assert.InRange(Object.FindObjectOfType<LoadingBar>().LoadingBarImage.fillAmount, 0.4f, 0.6f);
        Engine.Run(0.6f);
        Assert.False(Object.FindObjectOfType<LoadingBar>().myGameObject.activeSelf);

        // The panel is captured before the reload. Unity's == reports a destroyed object as null,
        // so the check shows the old panel is gone while a new one exists.
        var title = Object.FindObjectOfType<TitleUIPannel>();
        host.Tap("MoveStage1");
        Engine.Run(1);
        Assert.True(title == null);
        Assert.Equal("MainTitle", Engine.ActiveScene);
        Assert.NotNull(Object.FindObjectOfType<TitleUIPannel>());
    }
}
