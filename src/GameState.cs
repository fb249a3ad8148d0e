/// <summary>
/// Two states telling whether a match is running.
/// </summary>
public enum GameState
{
    NotGaming,
    Gaming,
}
