/// <summary>
/// Which title panel is showing; set by TitleUIPannel's slide tweens.
/// </summary>
public enum TitleUIPannelState
{
    Basic,
    Upgrade,
}
