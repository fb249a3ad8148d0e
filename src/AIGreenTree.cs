/*
 * Runs a stationary area attacker that damages every opposing unit in a splash radius when
 * AttackNearObjects is invoked. DoGen resets health, picks player or enemy mesh and starts a
 * coroutine that fires the animator's "DoAttack" trigger after half a second. SetTreeDead plays
 * the death particle, switches the animator to idle and stops that coroutine. SetLevel derives
 * splash power and full HP from the green build status, size multiplier and level, and
 * StopOn/StopOff suppress damage without stopping animation.
 */
using System.Collections;
using UnityEngine;

public enum AiGreenTreeState
{
    idle,
    Attacking,
}

public class AIGreenTree : AIObject
{
    public int sizeLevel;

    public Animator myAnim;

    public AiGreenTreeState myTreeState;
    private bool isPlayerUnit;

    /// <summary>
    /// Handle of AttackAnimtionOn; SetTreeDead stops it, so a tree dying within the first half
    /// second never receives the attack trigger. DoGen must have run first for this to hold a
    /// coroutine.
    /// </summary>
    private Coroutine myCor;

    public DestroyableUnit myDestroyableUnit;

    public SkinnedMeshRenderer myMeshRen;
    public Mesh playerBaseMesh;
    public Mesh enemyBaseMesh;

    public ParticlePoolManager myDeathParticle;
    public SplashAttackInfo greenTreeAttackInfo;

    public float powerGrowthRate;

    public float hpGrowthRate;

    public float boomParticleSize = 1f;
    private bool isStop;

    public override bool GetIsPalyerUnit()
    {
        return isPlayerUnit;
    }

    public override void DoGen(bool isPlayers)
    {
        isPlayerUnit = isPlayers;

        if (myDestroyableUnit == null)
        {
            myDestroyableUnit = GetComponent<DestroyableUnit>();
        }

        myDestroyableUnit.Init();

        myCor = StartCoroutine(AttackAnimtionOn());

        if (isPlayers)
        {
            myMeshRen.sharedMesh = playerBaseMesh;
        }
        else
        {
            myMeshRen.sharedMesh = enemyBaseMesh;
        }
    }

    /// <summary>
    /// The attack trigger is set once; nothing in this coroutine repeats it.
    /// </summary>
    private IEnumerator AttackAnimtionOn()
    {
        myTreeState = AiGreenTreeState.Attacking;
        yield return new WaitForSeconds(0.5f);
        myAnim.SetTrigger("DoAttack");
    }

    /// <summary>
    /// Returns the animator to idle so the attack animation does not keep playing after death.
    /// </summary>
    public void SetTreeDead()
    {
        ParticleObject newDeathParticle = myDeathParticle.PopObject();
        newDeathParticle.ActiveObject(transform.position, boomParticleSize);
        myTreeState = AiGreenTreeState.idle;
        myAnim.SetTrigger("DoIdle");
        StopCoroutine(myCor);
    }

    public override void DoStun(float stunTime)
    {
    }

    /// <summary>
    /// Chooses the opposing side's unit list by ownership, then deals the full Power to each unit
    /// found, e.g. three units in the area each take Power; the sound plays once per call, and only
    /// if at least one unit was hit.
    /// </summary>
    public void AttackNearObjects()
    {
        if (isStop) return;

        System.Collections.Generic.List<DestroyableUnit> attackList;

        if (GetIsPalyerUnit())
        {
            attackList = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(transform.position, greenTreeAttackInfo.Area);
        }
        else
        {
            attackList = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(transform.position, greenTreeAttackInfo.Area);
        }

        int defenderCount = attackList.Count;
        for (int i = 0; i < defenderCount; i++)
        {
            attackList[i].BeAttacked(greenTreeAttackInfo.Power);
        }
        if (defenderCount > 0)
        {
            Singleton<SoundManager>.GetInstance.greenTreeAttackSound.Play();
        }
    }

    /// <summary>
    /// Same formulas as the cannon's SetLevel but with green build status and gem percentage,
    /// storing power in greenTreeAttackInfo; isPlayerUnit must already be set by DoGen.
    /// </summary>
    public override void SetLevel(int targetLevel)
    {
        AiUnitStatus currentBuildStatus = Singleton<GameControllUIPanel>.GetInstance.GetBuildStatus(ColorEnum.Green);

        greenTreeAttackInfo.level1Power = currentBuildStatus.Level1Power * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        powerGrowthRate = currentBuildStatus.PowerGrowthRate;

        myDestroyableUnit.level1HP = currentBuildStatus.Level1Hp * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        hpGrowthRate = currentBuildStatus.HpGrowthRate;

        if (Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            greenTreeAttackInfo.Power = greenTreeAttackInfo.level1Power;
            myDestroyableUnit.FullHP = myDestroyableUnit.level1HP;
        }
        else
        {
            if (isPlayerUnit)
            {
                greenTreeAttackInfo.Power = greenTreeAttackInfo.level1Power * Singleton<ValueManager>.GetInstance.GetGemPercantage(ColorEnum.Green) * (1f + targetLevel * powerGrowthRate);
            }
            else
            {
                greenTreeAttackInfo.Power = greenTreeAttackInfo.level1Power * (1f + targetLevel * powerGrowthRate);
            }

            if (isPlayerUnit)
            {
                myDestroyableUnit.FullHP = myDestroyableUnit.level1HP * Singleton<ValueManager>.GetInstance.GetGemPercantage(ColorEnum.Green) * (1f + targetLevel * hpGrowthRate);
            }
            else
            {
                myDestroyableUnit.FullHP = myDestroyableUnit.level1HP * (1f + targetLevel * hpGrowthRate);
            }
        }
    }

    /// <summary>
    /// Empty, so the tree has no idle transition of its own; DoStun is likewise ignored.
    /// </summary>
    public override void SetUnitStateIdle()
    {
    }

    public override void StopOn()
    {
        isStop = true;
    }

    public override void StopOff()
    {
        isStop = false;
    }
}
