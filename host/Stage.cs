// The stage template (stage001-stage050) and the tutorial scenes built on it: camera, ground,
// StageManager and the enemy AINexus with what it spawns.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static PoolManagerAndFloat Spawn(CardCategory category, ColorEnum color, SizeEnum size, float time) =>
        new PoolManagerAndFloat { category = category, GenColor = color, GenSize = size, genTime = time };

    /// <summary>The field every stage shares; returns the enemy nexus.</summary>
    static AINexus Battlefield(int stage)
    {
        MainCamera(new Vector3(0, 70, -90), new Vector3(50, 0, 0));
        var ground = Ui.Node3D("Ground", null, new Vector3(0, -0.5f, 0));
        ground.layer = GroundLayer;
        Ui.Add<BoxCollider>(ground, c => c.size = new Vector3(40, 1, 140));
        var enemy = Ui.Node3D("EnemyNexus", null, new Vector3(0, 0, 50));
        enemy.layer = UnitLayer;
        var nexus = Nexus(enemy, false, 3f);
        Ui.Add<StageManager>(Ui.Node3D("StageManager", null, Vector3.zero), s => { s.EnemyNexus = nexus; s.rewardMoney = 100 * stage; });
        return nexus;
    }

    static void Stage(int stage)
    {
        var nexus = Battlefield(stage);
        var size = (SizeEnum)Mathf.Min(2, (stage - 1) / 10);
        nexus.isRandomGen = stage % 2 == 1;
        nexus.myGenInfos = new[]
        {
            Spawn(CardCategory.Unit, ColorEnum.Blue, size, 6f),
            Spawn(CardCategory.Unit, ColorEnum.Red, size, 7f),
            Spawn(CardCategory.Unit, (ColorEnum)(stage % 4), SizeEnum.small, 6f),
            Spawn(CardCategory.Build, ColorEnum.Red, SizeEnum.small, 9f),
        }.Take(stage < 3 ? 2 : 4).ToArray();
        StageExtras(stage, nexus);
    }

    /// <summary>What some stages hold besides the template (Extras.cs).</summary>
    static partial void StageExtras(int stage, AINexus nexus);
}
