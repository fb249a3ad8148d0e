/*
 * Holds balance tables for units, buildings, magic, cooldowns, size multipliers and AI speeds,
 * each edited as an inspector table, plus a single nexus HP setting.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu]
public class UnitPowerInformations1 : ScriptableObject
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
}
