/// <summary>
/// Four colours, cast to int to index per-colour arrays, with Red as 0.
/// </summary>
public enum ColorEnum
{
    Red,
    Green,
    Blue,
    Yellow,
}
