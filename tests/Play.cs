// Runs the game in-process through the host's builders and commands, each test with its own
// saved progress (GAME_PREFS) and a fresh engine.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>The Debug.Log lines of the running game (the stand-in services log there too).</summary>
    public static readonly System.Collections.Generic.List<string> Log = new System.Collections.Generic.List<string>();

    /// <summary>Starts the game with empty progress (or the given prefs file) and runs it to the title.</summary>
    public static GameHost Start(string scene = null, string prefs = null)
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Log.Clear();
        Debug.Output = Log.Add;
        return GameHost.Start(scene);
    }

    public static GameHost Title(string prefs = null)
    {
        var host = Start(null, prefs);
        Engine.Run(8);
        return host;
    }

    /// <summary>From the title, selects and starts a stage button (e.g. "Stage1", "Tutorial2").</summary>
    public static GameHost Stage(string button, string prefs = null)
    {
        var host = Title(prefs);
        host.Tap(button);
        host.Tap(button);
        Engine.Run(2);
        return host;
    }

    /// <summary>Ends the stage as a win or a loss, as the fight would, and waits for its panel.</summary>
    public static void End(bool win)
    {
        var nexus = win ? Enemy.Nexus : Player.Nexus;
        nexus.BeAttacked(nexus.FullHP);
        Engine.Run(6);
    }

    public static DestroyableUnitsInfo Player => FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo;
    public static DestroyableUnitsInfo Enemy => FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo;
    public static UnitCardSlot Slot(CardCategory c) => GameControllUIPanel.GetInstance.unitCardSlots[(int)c];
}

public static class Battle
{
    /// <summary>A stage with no random dealing and no enemy spawning, for placing cards by hand.</summary>
    public static GameHost Quiet(string button = "Stage1", string prefs = null)
    {
        var host = Play.Stage(button, prefs);
        GameControllUIPanel.GetInstance.GenCardLock();
        GameControllUIPanel.GetInstance.ClearAllCard();
        EnemyNexus.SetUnitStateIdle();
        return host;
    }

    public static AINexus EnemyNexus => UnityEngine.Object.FindObjectOfType<StageManager>().EnemyNexus;

    /// <summary>Deals a card to its slot and drags it onto the field at (x, z).</summary>
    public static void Place(GameHost host, CardCategory category, ColorEnum color, float x, float z, SizeEnum size = SizeEnum.small)
    {
        var slot = Play.Slot(category);
        slot.AddUnitCard(color, size);
        Engine.Run(0.5f);
        host.Drag(category.ToString(), slot.haveCardStack.Count - 1, x, z);
    }

    /// <summary>An enemy unit or building made by the enemy nexus, as its spawning does.</summary>
    public static void Enemy(CardCategory category, ColorEnum color, float x, float z) =>
        Play.Slot(category).DB_DropCardDatas.GetCardByIndexNumber((int)color, 0).MakeEnemyUnit(new Vector3(x, 0, z), 0);
}
