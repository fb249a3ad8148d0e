/// <summary>
/// Serializable class with no fields, so its instances hold no data.
/// </summary>
[System.Serializable]
public class BlueMagicCircleInfo
{
}
