/*
 * Serializable ranged-attack settings: the projectile pool, two launch points and the projectile
 * speed.
 */
using UnityEngine;

[System.Serializable]
public class RangeAttackInfo
{
    public ProjecttilePoolManager myProjectTilePoolManager;
    public Transform missileStartTrf;
    public Transform missileStartTrf2;
    public float Speed;
}
