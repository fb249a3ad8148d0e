/*
 * Defines the contract each AI unit implements, so callers can generate, level, stun, idle and
 * pause units without knowing their concrete type.
 */
using UnityEngine;

public abstract class AIObject : MonoBehaviour
{
    public abstract bool GetIsPalyerUnit();

    public abstract void DoGen(bool isPlayers);

    public abstract void DoStun(float stunTime);

    public abstract void SetLevel(int targetLevel);

    public abstract void SetUnitStateIdle();

    public abstract void StopOn();

    public abstract void StopOff();
}
