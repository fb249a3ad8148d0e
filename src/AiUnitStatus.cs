/// <summary>
/// Level-1 power and HP, each with its growth rate, set in the inspector.
/// </summary>
[System.Serializable]
public class AiUnitStatus
{
    public float Level1Power;
    public float PowerGrowthRate;
    public float Level1Hp;
    public float HpGrowthRate;
}
