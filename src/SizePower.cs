/// <summary>
/// Serializable multiplier held for each size in the balance data.
/// </summary>
[System.Serializable]
public class SizePower
{
    public float multiplePower;
}
