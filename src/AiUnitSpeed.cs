/// <summary>
/// Serializable movement settings: walking speed and the gap between attacks.
/// </summary>
[System.Serializable]
public class AiUnitSpeed
{
    public float WalkSpeed;
    public float attackWaitGap;
}
