/// <summary>
/// One spawn entry: card category, colour, size and genTime.
/// </summary>
[System.Serializable]
public class PoolManagerAndFloat
{
    public CardCategory category;
    public ColorEnum GenColor;
    public SizeEnum GenSize;
    public float genTime;
}
