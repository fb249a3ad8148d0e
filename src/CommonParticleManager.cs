/*
 * Singleton that holds the shared particle pools and the damage-number pool, so any script can
 * reach them through one instance.
 */
using UnityEngine;

public class CommonParticleManager :Singleton<CommonParticleManager>
{
    public ParticlePoolManager YellowBoomEffect;
    public ParticlePoolManager BlueStunEffect;
    public ParticlePoolManager PoisonEffect;
    public ParticlePoolManager[] BuffEffects;
    public ParticlePoolManager NexusBoomEffect;
    public DamageFontPoolManager damageFontPoolManager;
}
