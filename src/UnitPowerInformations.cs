/*
 * An asset of balance tables for units, buildings, magic, cooldowns, size multipliers and AI unit
 * speed, plus nexus health settings for the player and the enemy. TableList shows each list as a
 * table in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;

[CreateAssetMenu]
public class UnitPowerInformations : SerializedScriptableObject
{
    [TableList]
    public List<AiUnitStatus> UnitPowerBalance;

    [TableList]
    public List<AiUnitStatus> BuildPowerBalance;

    [TableList]
    public List<MagicStatus> MagicPowerBalance;

    [TableList]
    public List<CoolTimeStatus> CoolTimeBalance;

    [TableList]
    public List<SizePower> SizeMultiplePowers;

    [TableList]
    public List<AiUnitSpeed> aiUnitSpeed;

    public NexusStatus NexusHpBalance;
    public NexusStatus EnemyNexusHpBalance;
}
