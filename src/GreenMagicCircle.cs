/*
 * Casts a one-shot poison spell. DoGen swaps the circle's particle object with its pool's ghost
 * object and starts AttackStart. After one second, AttackStart poisons the opposing units within
 * Area and deals magic damage to them. Two seconds later it returns the circle to its pool.
 * SetLevel sets greenSkillInfo.Power from the green magic status, the size multiplier and the
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GreenMagicCircle : AIObject
{
    public int sizeLevel;

    public UnitInfo myUnitInfo;

    public GameObject myCircleParticle;
    
    private bool isPlayerUnit;

    public SplashAttackInfo greenSkillInfo;

    public float powerGrowthRate = 0.1f;

    public float FullTime= 0.5f;

    public float DelayTime = 1f;

    public float AttackGap = 0.05f;

    public override void DoGen(bool isPlayers)
    {
        // The pool's ghost object becomes this circle's particle, and the old particle becomes the
        // pool's hidden ghost.
        GameObject tmp = myCircleParticle;
        myCircleParticle = myUnitInfo.myPoolManager.GhostObject;
        myCircleParticle.transform.parent = transform;
        tmp.transform.parent = myUnitInfo.myPoolManager.transform;
        myUnitInfo.myPoolManager.GhostObject = tmp;
        myUnitInfo.myPoolManager.GhostObject.SetActive(false);
        isPlayerUnit = isPlayers;
        StartCoroutine(AttackStart());
    }

    IEnumerator AttackStart()
    {
        yield return new WaitForSeconds(1f);
        SplashPoisonAttack();
        yield return new WaitForSeconds(2f);
        DisableThis();
    }
    
    public void SplashPoisonAttack()
    {
        List<DestroyableUnit> splashDamageUnits;
        if (GetIsPalyerUnit())
        {
            splashDamageUnits = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(transform.position,
                greenSkillInfo.Area);
        }
        else
        {
            splashDamageUnits = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(transform.position,
                greenSkillInfo.Area);
        }
			
        for (int i = 0; i < splashDamageUnits.Count; i++)
        {
            // Example: Power 80 gives poison ticks of 10 (0.5 gap, 4 loops) and 40 of magic
            // damage. That damage is then divided by each unit's GetMagicDamageRate.
            splashDamageUnits[i].AddPoison(greenSkillInfo.Power / 8f, 0.5f, 4);
            splashDamageUnits[i].BeMagicAttacked(greenSkillInfo.Power / 2f);
        }
			
        var particleObject = greenSkillInfo.myParticlePool.PopObject();
        particleObject.ActiveObject(transform.position);
        Singleton<SoundManager>.GetInstance.greenMagicSound.Play();
    }
    
    private void DisableThis()
    {
        myUnitInfo.DisableObject();
    }
    
    public override bool GetIsPalyerUnit()
    {
        return isPlayerUnit;
    }

    public override void DoStun(float stunTime)
    {
        
    }

    public override void SetLevel(int targetLevel)
    {
        var myAiUnitStatus = Singleton<GameControllUIPanel>.GetInstance.GetMagicStatus(ColorEnum.Green);
        // Example: Level1Power 10 with multiplier 2 gives 20. At level 5 with growth 0.1, Power is
        // 30. Tutorial scenes keep 20.
        greenSkillInfo.level1Power = myAiUnitStatus.Level1Power * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        powerGrowthRate = myAiUnitStatus.PowerGrowthRate;
        if (Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            greenSkillInfo.Power = greenSkillInfo.level1Power;
        }
        else
        {
            greenSkillInfo.Power = greenSkillInfo.level1Power * (1 + targetLevel * powerGrowthRate);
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
