/*
 * Sets up a yellow structure. When spawned it initializes its DestroyableUnit, raises itself by
 * StartRelativePosition and widens the shared generation area by addLevel. AfterDestroy takes a
 * particle from myDeathParticle and subtracts the same addLevel, so the two calls balance the area
 * change. The stun, idle and stop overrides do nothing, and SetLevel sets only HP from the yellow
 * build status.
 */
using UnityEngine;

public class AIYellowBox : AIObject
{
    public int sizeLevel;
    public DestroyableUnit myDestroyableUnit;
    public ParticlePoolManager myDeathParticle;
    public bool isPlayerUnit;
    public float hpGrowthRate;
    public Vector3 StartRelativePosition = new Vector3(0, 5f, 0);
    public int addLevel = 1;
    public float boomParticleSize = 1f;

    public override void DoGen(bool isPlayers)
    {
        isPlayerUnit = isPlayers;
        if (myDestroyableUnit == null)
        {
            myDestroyableUnit = GetComponent<DestroyableUnit>();
        }
        myDestroyableUnit.Init();
        transform.position += StartRelativePosition;
        Singleton<FiledObjectManager>.GetInstance.myGenArea.PlusGenArea(addLevel);
        Singleton<SoundManager>.GetInstance.yellowTowerGenSound.Play();
    }

    public void AfterDestroy()
    {
        ParticleObject boomParticle = myDeathParticle.PopObject();
        boomParticle.ActiveObject(transform.position, boomParticleSize);
        Singleton<FiledObjectManager>.GetInstance.myGenArea.PlusGenArea(-addLevel);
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
        // Example: Level1Hp 100 with size multiplier 1.5 gives level1HP 150, and at level 2 with
        // growth 0.5 FullHP is 150 × (1 + 1) = 300. The tutorial keeps 150.
        AiUnitStatus targetLevelStatus = Singleton<GameControllUIPanel>.GetInstance.GetBuildStatus(ColorEnum.Yellow);


        myDestroyableUnit.level1HP = targetLevelStatus.Level1Hp * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        hpGrowthRate = targetLevelStatus.HpGrowthRate;

        if (Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            myDestroyableUnit.FullHP = myDestroyableUnit.level1HP;
        }
        else
        {
            myDestroyableUnit.FullHP = myDestroyableUnit.level1HP * (1 + (targetLevel * hpGrowthRate));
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
