/// <summary>
/// Unit behaviour states; Projecttile checks Death before telling a shooter to move.
/// </summary>
public enum AIUnitState
{
    Idle,
    Move,
    Attack,
    Death,
}
