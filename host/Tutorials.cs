// The tutorial scenes (tutorial001-003): the stage template with Tutorial01/02/03 and what each
// script expects to find.
using UnityEngine;

public static partial class Scenes
{
    static void Tutorial(int tutorial)
    {
        var nexus = Battlefield(tutorial);
        nexus.myGenInfos = new[] { Spawn(CardCategory.Unit, ColorEnum.Blue, SizeEnum.small, 8f), Spawn(CardCategory.Unit, ColorEnum.Red, SizeEnum.small, 10f) };
        var script = Ui.Node3D("Tutorial", null, Vector3.zero);
        if (tutorial == 1) Ui.Add<Tutorial01>(script, t => t.enemyNexus = nexus);
        else if (tutorial == 2)
        {
            Ui.Add<Tutorial02>(script, t => t.enemyNexus = nexus);
            // Trees the red unit's splash clears at once, a mine that ends it, two cannons for the yellow unit and then the red building.
            foreach (var (color, size, x, z) in new[] { (ColorEnum.Green, 0, -1.5f, -6f), (ColorEnum.Green, 0, 1.5f, -6f), (ColorEnum.Green, 0, 0f, -8.5f),
                (ColorEnum.Blue, 1, 0f, 2f), (ColorEnum.Red, 0, 4f, 14f), (ColorEnum.Red, 0, 10f, 14f) })
                Ui.Add<AIMaker>(Ui.Node3D($"EnemyMaker{color}", null, new Vector3(x, 0, z)), m => { m.GenColor = color; m.GenSize = (SizeEnum)size; });
        }
        else
            Ui.Add<Tutorial03>(script, t =>
            {
                t.enemyNexus = nexus;
                t.enemyGenerLeft = Generator("EnemyGeneratorLeft", new Vector3(-10, 0, 25), Spawn(CardCategory.Unit, ColorEnum.Blue, SizeEnum.small, 7f), Spawn(CardCategory.Unit, ColorEnum.Green, SizeEnum.small, 9f));
                t.enemyGenerRight = Generator("EnemyGeneratorRight", new Vector3(10, 0, 25), t.enemyGenerLeft.myGenInfos);
                // Magic does not hurt them: the meteor step aims at one, and both spawn afterwards.
                t.enemyGenerLeft.myDestroyableUnit.GetMagicDamageRate = t.enemyGenerRight.myDestroyableUnit.GetMagicDamageRate = 0f;
            });
    }

    /// <summary>An enemy generator building at its level-1 HP (its SetLevel keeps HP), spawning within 4 of itself.</summary>
    static AIGeneratorBuild Generator(string name, Vector3 position, params PoolManagerAndFloat[] spawns)
    {
        var generator = Ui.Add<AIGeneratorBuild>(Ui.Node3D(name, null, position));
        var power = Balance.Power();
        generator.myDestroyableUnit = EnemyBuilding(generator, power.BuildPowerBalance[(int)ColorEnum.Yellow].Level1Hp * power.SizeMultiplePowers[1].multiplePower, generator.StopCor);
        generator.GenArea = 4f;
        generator.myGenInfos = spawns;
        return generator;
    }
}
