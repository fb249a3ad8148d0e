/*
 * An asset of upgrade price settings for units, buildings, magic, cooldowns and the nexus, plus
 * the stage reward values. Each setting is a level-1 price and a growth rate. These are plain
 * classes with no Serializable attribute, so they are saved through Odin's
 * SerializedScriptableObject.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;

public class LvUpPrice
{
    public float Level1Price;
    public float PriceGrowthRate;
}

public class RewardPrice
{
    public float Stage1Price;
    public float PriceGrowthValue;
    public float PriceGrowthRate;
}

[CreateAssetMenu]
public class UpgradeLevelInformation : SerializedScriptableObject
{
    public LvUpPrice UnitUpgradePriceBalance;

    public LvUpPrice BuildUpgradePriceBalacance;

    public LvUpPrice MagicUpgradePriceBalance;

    public LvUpPrice CoolTimeUpgradePriceBalance;

    public LvUpPrice NexusUpgradePriceBalance;

    public LvUpPrice StageRewardPriceValues;
}
