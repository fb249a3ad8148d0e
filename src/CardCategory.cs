/// <summary>
/// Card kinds; UpgradeCardButton casts this to index its card slot array.
/// </summary>
public enum CardCategory
{
    Unit,
    Build,
    Skill,
}
