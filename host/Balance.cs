// The balance assets (UnitPowerInformations, UpgradeLevelInformation) with plain numbers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Balance
{
    /// <summary>
    /// Every unit and building status built through this helper shares the same 0.1 growth rate for
    /// power and for HP, so only the level-1 power and HP tell the entries apart.
    /// </summary>
    static AiUnitStatus Status(float power, float hp) => new AiUnitStatus { Level1Power = power, PowerGrowthRate = 0.1f, Level1Hp = hp, HpGrowthRate = 0.1f };

    public static UnitPowerInformations Power()
    {
        // Each call creates a new instance, so two calls give separate objects whose lists can be
        // changed independently.
        var p = ScriptableObject.CreateInstance<UnitPowerInformations>();
        // Red, Green, Blue, Yellow (ColorEnum order).
        p.UnitPowerBalance = new List<AiUnitStatus> { Status(30, 260), Status(60, 180), Status(40, 420), Status(30, 220) };
        // The building list has the same four positions as the unit list above. Its third entry
        // has a level-1 HP of only 1, and its fourth has a power of 0.
        p.BuildPowerBalance = new List<AiUnitStatus> { Status(60, 700), Status(25, 600), Status(160, 1), Status(0, 800) };
        p.MagicPowerBalance = new List<MagicStatus>
        {
            new MagicStatus { Level1Power = 120, PowerGrowthRate = 0.1f },
            new MagicStatus { Level1Power = 100, PowerGrowthRate = 0.1f },
            new MagicStatus { Level1Power = 3, PowerGrowthRate = 0.1f },
            new MagicStatus { Level1Power = 1.5f, PowerGrowthRate = 0.05f },
        };
        // Unit, Build, Skill.
        p.CoolTimeBalance = new List<CoolTimeStatus>
        {
            new CoolTimeStatus { MaxLevel = 10, Level1CoolTime = 4, ReduceTime = 0.3f },
            new CoolTimeStatus { MaxLevel = 10, Level1CoolTime = 7, ReduceTime = 0.5f },
            new CoolTimeStatus { MaxLevel = 10, Level1CoolTime = 9, ReduceTime = 0.6f },
        };
        // There are three multipliers, one for each size value 0 to 2. Extras derives the size as
        // Mathf.Min(2, stage / 20), so the index never passes 2.
        p.SizeMultiplePowers = new[] { 1f, 1.8f, 3f }.Select(m => new SizePower { multiplePower = m }).ToList();
        // There are four walk speeds, the same count as the four ColorEnum values that Extras
        // casts from 0 to 3. All four share a 0.4 attack wait gap.
        p.aiUnitSpeed = new[] { 3.5f, 4.5f, 3.5f, 3f }.Select(s => new AiUnitSpeed { WalkSpeed = s, attackWaitGap = 0.4f }).ToList();
        p.NexusHpBalance = new NexusStatus { Level1Hp = 3000, HpGrowthRate = 0.25f };
        // The enemy nexus starts 500 HP lower than the player's and grows by 0.15 instead of 0.25.
        p.EnemyNexusHpBalance = new NexusStatus { Level1Hp = 2500, HpGrowthRate = 0.15f };
        return p;
    }

    static LvUpPrice Price(float first, float rate) => new LvUpPrice { Level1Price = first, PriceGrowthRate = rate };

    public static UpgradeLevelInformation Prices()
    {
        var p = ScriptableObject.CreateInstance<UpgradeLevelInformation>();
        p.UnitUpgradePriceBalance = Price(100, 0.5f);
        p.BuildUpgradePriceBalacance = Price(150, 0.5f);
        p.MagicUpgradePriceBalance = Price(200, 0.5f);
        p.CoolTimeUpgradePriceBalance = Price(300, 0.5f);
        // The nexus upgrade uses a growth rate of 1, twice the 0.5 of the other upgrade prices.
        p.NexusUpgradePriceBalance = Price(500, 1f);
        p.StageRewardPriceValues = Price(200, 0.1f);
        return p;
    }
}
