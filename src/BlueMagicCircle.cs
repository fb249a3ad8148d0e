/*
 * Casts a one-shot stun spell. DoGen swaps the circle's particle object with its pool's ghost
 * object and starts AttackStart. After DelayTime, AttackStart collects the opposing units within
 * Area and stuns them one after another, spaced so the whole sequence fits in FullTime. It then
 * waits half of DelayTime and returns the circle to its pool. SetLevel computes
 * BlueSkillInfo.Power, which is passed as the stun time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlueMagicCircle : AIObject
{
    public int sizeLevel;

    public UnitInfo myUnitInfo;

    public GameObject myCircleParticle;

    public bool isPlayerUnit;

    public SplashAttackInfo BlueSkillInfo;

    public float FullTime = 0.5f;

    public float DelayTime = 1f;

    public float AttackGap = 0.05f;

    public float powerGrowthRate = 0.1f;

    public override void DoGen(bool isPlayers)
    {
        // The pool's ghost object becomes this circle's particle. The circle's previous particle
        // goes back under the pool as the new ghost and is hidden.
        GameObject tmp = myCircleParticle;
        myCircleParticle = myUnitInfo.myPoolManager.GhostObject;
        myCircleParticle.transform.parent = transform;
        tmp.transform.parent = myUnitInfo.myPoolManager.transform;
        myUnitInfo.myPoolManager.GhostObject = tmp;
        myUnitInfo.myPoolManager.GhostObject.SetActive(false);
        isPlayerUnit = isPlayers;
        StartCoroutine(AttackStart());
    }
		
    private void DisableThis()
    {
        myUnitInfo.DisableObject();
    }
    
    public override bool GetIsPalyerUnit()
    {
        return isPlayerUnit;
    }

    IEnumerator AttackStart()
    {
        yield return new WaitForSeconds(DelayTime);
        List<DestroyableUnit> getDestroyableUnits;
        if (isPlayerUnit)
        {
            getDestroyableUnits = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(transform.position, BlueSkillInfo.Area);
        }
        else
        {
            getDestroyableUnits = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(transform.position, BlueSkillInfo.Area);
        }
        float stunGap;

        // Example: AttackGap 0.05 and FullTime 0.5 with 20 units gives 1.0 > 0.5, so the gap is
        // 0.025 and all stuns fit in 0.5 s. With 5 units the gap stays 0.05. With no units the
        // comparison fails, so there is no division by zero.
        if (AttackGap * getDestroyableUnits.Count > FullTime)
        {
            stunGap = FullTime / getDestroyableUnits.Count;
        }
        else
        {
            stunGap = AttackGap;
        }

        for (int i = 0; i < getDestroyableUnits.Count; i++)
        {
            StunToDestroyableUnit(getDestroyableUnits[i]);
            yield return new WaitForSeconds(stunGap);
        }
        
        yield return new WaitForSeconds(DelayTime / 2f);
        DisableThis();
    }

    public void StunToDestroyableUnit(DestroyableUnit targetUnit)
    {
        // Stuns and effects happen only while the game state is Gaming.
        if (Singleton<GameManager>.GetInstance.gameState == GameState.Gaming)
        {
            Vector3 hitpos = targetUnit.myTrf.position;
            hitpos.y = 0f;
            ParticleObject particleObject = BlueSkillInfo.myParticlePool.PopObject();
            particleObject.ActiveObject(hitpos);
            // The power value is passed on as the stun time. DestroyableUnit forwards it only when
            // the owner's type is exactly AIUnit.
            targetUnit.SetStun(BlueSkillInfo.Power);
            Singleton<SoundManager>.GetInstance.blueMagicStunSound.Play();
        }
    }

    public override void DoStun(float stunTime)
    {
        
    }

    public override void SetLevel(int targetLevel)
    {
        var myAiUnitStatus = Singleton<GameControllUIPanel>.GetInstance.GetMagicStatus(ColorEnum.Blue);
        // Example: Level1Power 2, size multiplier 1 and growth 0.1 at level 3 give 2 × 1.3 = 2.6.
        // In tutorial scenes the growth term is skipped.
        BlueSkillInfo.level1Power = myAiUnitStatus.Level1Power * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        powerGrowthRate = myAiUnitStatus.PowerGrowthRate;
        if (Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            BlueSkillInfo.Power = BlueSkillInfo.level1Power;
        }
        else
        {
            BlueSkillInfo.Power = BlueSkillInfo.level1Power * (1 + targetLevel * powerGrowthRate);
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
