/*
 * Scene-wide holder for both sides' unit lists, the nexus HP bars and the player's nexus levels.
 * The saved NexusLevel picks the current nexus from levelNexuses and the next one after it, and
 * upgrading only raises that stored number. HP and price grow linearly from level-1 values held in
 * other singletons. The bulk operations walk a copy of the unit list, so the loop is unaffected if
 * the per-unit calls remove units from the original.
 */
using System.Collections.Generic;
using UnityEngine;

public class FiledObjectManager : Singleton<FiledObjectManager>
{
    public DestroyableUnitsInfo PlayerDestroyableUnitsInfo;
    public DestroyableUnitsInfo EnemyDestroyableUnitsInfo;

    public HPBar playerNexusHpBar;
    public HPBar enemyNexusHpBar;

    public GenArea myGenArea;

    public AINexus[] levelNexuses;
    public IntSaver NexusLevel;

    private void Awake()
    {
        // Each nexus gets its array index as its level, so levelNexuses must be ordered from level
        // 0 upward.
        for (int i = 0; i < levelNexuses.Length; i++)
        {
            levelNexuses[i].SetLevel(i);
        }
    }

    public float levelToHP(int level)
    {
        NexusStatus nexusStatus = Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.NexusHpBalance;
        // Level1Hp 1000, growth 0.2 and level 3 give 1000 * (1 + 0.6) = 1600.
        return nexusStatus.Level1Hp * (1 + level * nexusStatus.HpGrowthRate);
    }

    public int levelToPrice(int level)
    {
        float a = Singleton<ValueManager>.GetInstance.PriceBalanceValues.NexusUpgradePriceBalance.Level1Price;
        float b = Singleton<ValueManager>.GetInstance.PriceBalanceValues.NexusUpgradePriceBalance.PriceGrowthRate;
        // Price 100, growth 0.5 and level 2 give 100 + 100 = 200; the cast truncates any fraction.
        return (int)(a + ((level * b) * a));
    }

    public AINexus GetTargetNexus()
    {
        // A stored level outside the array makes this index throw.
        return levelNexuses[NexusLevel.GetValue()];
    }

    public AINexus GetNextNexus()
    {
        // Null means the current nexus is already the last one.
        if (NexusLevel.GetValue() + 1 >= levelNexuses.Length)
        {
            return null;
        }
        return levelNexuses[NexusLevel.GetValue() + 1];
    }

    public void UpgradeNexus()
    {
        NexusLevel.PlusValue(1);
    }

    public void PlayerNexusSet()
    {
        PlayerDestroyableUnitsInfo.Nexus.GetComponent<AINexus>().DoGen(true);
        myGenArea.Init();
    }

    public void DestroyAllPlayer()
    {
        DestroyAll(PlayerDestroyableUnitsInfo.DestroyableUnitList);
    }

    public void DestroyAllEnemy()
    {
        DestroyAll(EnemyDestroyableUnitsInfo.DestroyableUnitList);
    }

    void DestroyAll(List<DestroyableUnit> units)
    {
        List<DestroyableUnit> dyingUnits = new List<DestroyableUnit>(units);
        for (int i = 0; i < dyingUnits.Count; i++)
        {
            dyingUnits[i].BeforeDestroy();
        }
    }

    public void PushAll()
    {
        PushAll(PlayerDestroyableUnitsInfo.DestroyableUnitList);
        PushAll(EnemyDestroyableUnitsInfo.DestroyableUnitList);
    }

    void PushAll(List<DestroyableUnit> units)
    {
        List<DestroyableUnit> pushedUnits = new List<DestroyableUnit>(units);
        for (int i = 0; i < pushedUnits.Count; i++)
        {
            pushedUnits[i].instantPush();
        }
    }
}
