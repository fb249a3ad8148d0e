/// <summary>
/// Cooldown settings: the maximum level, the level-1 cooldown and a reduction time.
/// </summary>
[System.Serializable]
public class CoolTimeStatus
{
    public int MaxLevel;
    public float Level1CoolTime;
    public float ReduceTime;
}
