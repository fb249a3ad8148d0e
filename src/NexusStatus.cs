/// <summary>
/// Nexus HP at level 1 and its growth rate, both read by levelToHP.
/// </summary>
[System.Serializable]
public class NexusStatus
{
    public float Level1Hp;
    public float HpGrowthRate;
}
