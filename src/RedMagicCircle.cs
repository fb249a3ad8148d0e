/*
 * A spell unit that rains fireballs around its position. DoGen sets the side and starts the
 * AttackStart coroutine. That coroutine drops attackCount fireballs, AttackGap seconds apart, from
 * the FireBall pool. Each fireball moves for AttackDur seconds to a random point inside the area.
 * On landing it splash-damages the opposing side's units and spawns an explosion particle. A
 * delayed DisableThis returns the unit to its pool after the last fireball has landed. SetLevel
 * sets the splash Power from the red magic status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RedMagicCircle : AIObject
{
    public int sizeLevel;
    public int attackCount = 2;
    public float AttackGap = 0.3f;
    public float AttackDur = 0.3f;
    public float powerGrowthRate = 0.2f;

    public UnitInfo myUnitInfo;

    public GameObject myParticle;

    bool isPlayerUnit;
    public SplashAttackInfo FireBallDamageInfos;
    public FireBallPoolManager myFireBallPoolManager;
    public override void DoGen(bool isPlayers)
    {
        this.isPlayerUnit = isPlayers;
        
        // For player units the particle is swapped with the pool's GhostObject: the ghost becomes
        // this circle's particle, and the old particle goes back under the pool as the new hidden
        // ghost.
        if (isPlayers)
        {
            GameObject tmp = myParticle;
            myParticle = myUnitInfo.myPoolManager.GhostObject;
            myParticle.transform.parent = this.transform;

            tmp.transform.parent = myUnitInfo.myPoolManager.transform;
            myUnitInfo.myPoolManager.GhostObject = tmp;
            myUnitInfo.myPoolManager.GhostObject.SetActive(false);
        }
        else
        {
            myParticle.gameObject.SetActive(true);
        }

        StartCoroutine(AttackStart());

    }
    public override bool GetIsPalyerUnit()
    {
        return this.isPlayerUnit;
    }
    /// <summary>
    /// A field, not a local, used as the coroutine's loop counter.
    /// </summary>
    int index;
    IEnumerator AttackStart() {
        // With the defaults this is 0.3*2+0.3 = 0.9s. Fireballs start at 0s and 0.3s and land at
        // 0.3s and 0.6s, so the last one lands before the disable.
        Invoke("DisableThis", AttackGap * attackCount + AttackDur);

        for (index = 0; index < attackCount; index++)
        {
            RandomMeteorParticleGen();

            yield return new WaitForSeconds(AttackGap);

        }
    }
    void RandomMeteorParticleGen() {
        FireBall tmpFireBall = myFireBallPoolManager.PopObject();

        tmpFireBall.gameObject.SetActive(true);

        // Scaling a unit-circle point by Area/2 treats Area as a diameter; the point is mapped
        // onto the XZ plane.
        Vector2 posRange = Random.insideUnitCircle * FireBallDamageInfos.Area/2;

        Vector3 targetPosition = this.transform.position + new Vector3(posRange.x, 0, posRange.y);
        // The fireball starts 48 units along every axis from its target, faces the target, and is
        // then tilted -90 degrees on X.
        tmpFireBall.transform.position = targetPosition +new Vector3(48, 48, 48);


        tmpFireBall.transform.LookAt(targetPosition); 
        tmpFireBall.transform.eulerAngles += new Vector3(-90, 0, 0);

        

        tmpFireBall.transform.DOMove(targetPosition, AttackDur)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                tmpFireBall.DisableObject();
                // Damage is centered on the circle's own position, not the landing point; only the
                // particle uses the landing point.
                SplashDamageAttack(this.transform.position, targetPosition);
            });

    }
    void DisableThis() {
        myUnitInfo.DisableObject();
    }

    void SplashDamageAttack(Vector3 BoomPosition, Vector3 ParticlePosition)
    {

        SoundManager.GetInstance.redmagicExplosionSound.Play();

        List<DestroyableUnit> tmpList;

        // A player circle damages enemy units, and an enemy circle damages player units.
        if (isPlayerUnit)
        {
            tmpList = FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(BoomPosition, FireBallDamageInfos.Area);
        }
        else {
            tmpList = FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(BoomPosition, FireBallDamageInfos.Area);
        }
        for (int i = 0; i < tmpList.Count; i++)
        {
            // Every unit in range takes the full Power; there is no falloff with distance.
            tmpList[i].BeMagicAttacked(FireBallDamageInfos.Power);
        }


        ParticleObject tmpParticle = FireBallDamageInfos.myParticlePool.PopObject();
        tmpParticle.ActiveObject(ParticlePosition, null, true);
        
    }

    /// <summary>
    /// This spell ignores stun, idle and stop requests.
    /// </summary>
    public override void DoStun(float stunTime)
    {
        
    }

    public override void SetLevel(int targetLevel)
    {
        MagicStatus myStatus = GameControllUIPanel.GetInstance.GetMagicStatus(ColorEnum.Red);

        FireBallDamageInfos.level1Power = myStatus.Level1Power;
        this.powerGrowthRate = myStatus.PowerGrowthRate;

        if (GameManager.GetInstance.isTutorialScene)
        {
            FireBallDamageInfos.Power = FireBallDamageInfos.level1Power;
        }
        else
        {
            // For example, level1Power 100 at level 3 with rate 0.2 and a gem factor of 1 gives
            // 100 * 1.6 = 160. The tutorial ignores both the level and the gem factor.
            FireBallDamageInfos.Power = FireBallDamageInfos.level1Power * (1 + targetLevel * this.powerGrowthRate) * ValueManager.GetInstance.GetGemPercantage(ColorEnum.Red);
        }
    }

    public override void SetUnitStateIdle()
    {
        
    }

    public override void StopOn()
    {  
        
    }

    public override void StopOff()
    {
        
    }

    
}
