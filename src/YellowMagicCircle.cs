/*
 * Casts a one-shot buff spell on its own side. DoGen swaps the circle's particle object with its
 * pool's ghost object and starts CheckNearbyUpdate. CheckNearbyUpdate buffs the units on the
 * caster's side within Area right away, plays a sound if any were found, and returns the circle to
 * its pool after two seconds. SetLevel computes myBuffInfo.Power from the yellow magic status, the
 * size multiplier and the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YellowMagicCircle : AIObject
{
    public int sizeLevel;
    public Transform myTrf;
    public UnitInfo myUnitInfo;

    public GameObject myParticle;

    bool isPlayerUnit;
    public float BuffTime = 5;
    public SplashAttackInfo myBuffInfo;
    public float powerGrowthRate = 0.2f;
    public override void DoGen(bool isPlayers)
    {
        GameObject tmp = myParticle;
        myParticle = myUnitInfo.myPoolManager.GhostObject;
        myParticle.transform.parent = this.transform;

        tmp.transform.parent = myUnitInfo.myPoolManager.transform;
        myUnitInfo.myPoolManager.GhostObject = tmp;
        myUnitInfo.myPoolManager.GhostObject.SetActive(false);

        this.isPlayerUnit = isPlayers;
        StartCoroutine(CheckNearbyUpdate());
        
    }
    public override void DoStun(float stunTime)
    {
        
    }
    public override bool GetIsPalyerUnit()
    {
        return this.isPlayerUnit;
    }
    public List<DestroyableUnit> tmpDestroyableUnits;
    IEnumerator CheckNearbyUpdate() {

        tmpDestroyableUnits = null;
        // Unlike the other circles, this one picks units from the caster's own side.
        if (isPlayerUnit)
        {
            tmpDestroyableUnits = FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(this.transform.position, myBuffInfo.Area);
        }
        else {
            tmpDestroyableUnits = FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(this.transform.position, myBuffInfo.Area);
        }
        int tmpCount = tmpDestroyableUnits.Count;
        for (int i = 0; i < tmpCount; i++)
        {
            // The buff is passed along with this circle. DestroyableUnit applies it only to owners
            // whose type is exactly AIUnit.
            tmpDestroyableUnits[i].AddBuff(this, BuffTime);
        }
        // The sound plays only when at least one unit was in range.
        if (tmpCount > 0)
        {
            SoundManager.GetInstance.YellowMagicStunSound.Play();
        }
        yield return new WaitForSeconds(2);
        myUnitInfo.DisableObject();
    }

    public override void SetLevel(int targetLevel)
    {
        MagicStatus myStatus = GameControllUIPanel.GetInstance.GetMagicStatus(ColorEnum.Yellow);

        myBuffInfo.level1Power = myStatus.Level1Power * GameControllUIPanel.GetInstance.myPowerInformations.SizeMultiplePowers[this.sizeLevel].multiplePower;

        this.powerGrowthRate = myStatus.PowerGrowthRate;

        if (GameManager.GetInstance.isTutorialScene)
        {
            myBuffInfo.Power = myBuffInfo.level1Power;
        } else {
            // Example: level1Power 10 with the default growth 0.2 at level 3 gives 16.
            myBuffInfo.Power = myBuffInfo.level1Power * (1 + targetLevel * this.powerGrowthRate);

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
