/// <summary>
/// Serializable spawn rectangle: a pivot on the X-Z plane plus a width and a height.
/// </summary>
[System.Serializable]
public class GenRectangleInfo
{
    public float PivotX;
    public float PivotZ;
    public float genWidth;
    public float genHeight;
}
