/// <summary>
/// Three sizes with small as 0, usable as indexes into per-size arrays.
/// </summary>
public enum SizeEnum
{
    small,
    medium,
    large,
}
