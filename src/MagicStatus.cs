/// <summary>
/// Serializable magic power at level 1 and its growth rate.
/// </summary>
[System.Serializable]
public class MagicStatus
{
    public float Level1Power;
    public float PowerGrowthRate;
}
