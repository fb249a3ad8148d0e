/// <summary>
/// Splash settings: radius, power, level-1 power and a particle pool.
/// </summary>
[System.Serializable]
public class SplashAttackInfo
{
    public float Area;
    public float Power;
    public float level1Power;
    public ParticlePoolManager myParticlePool;
}
