/*
 * Runs an explosive box. Once an opposing unit comes within blueBoxDamageInfo.Area, the box blinks
 * for startDelayTime seconds, then deals Power to every opposing unit in that area and disables
 * itself. DoGen sets the side, orientation and mesh and starts watching; SetLevel computes Power
 * from build balance, size multiplier and level; SetUnitStateIdle cancels everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AIBlueBox : AIObject
{
    public int sizeLevel;
    public Transform myTrf;
    public UnitInfo myUnitInfo;

    public MeshFilter BaseRendererFilter;
    public Mesh playerBaseMesh;
    public Mesh enemyBaseMesh;

    bool isPlayerUnit, isOriginForm;
    public Transform LightTrf;
    public MeshRenderer originRen;
    public GameObject lightRen;
    /// <summary>
    /// Seconds between swaps of the normal and lit renderers while the box blinks.
    /// </summary>
    public float blankGap = 0.1f;

    Coroutine blankCor;
    Coroutine boomCor;

    public SplashAttackInfo blueBoxDamageInfo;

    /// <summary>
    /// Seconds from first detection to the explosion.
    /// </summary>
    public float startDelayTime = 1f;
    public float powerGrowthRate = 0.2f;

    public override void DoGen(bool isPlayers)
    {
        

        myTrf = transform;
        isPlayerUnit = isPlayers;
        // Coroutines left over from an earlier use are stopped first, so a reused box starts
        // fresh.
        if (blankCor != null) StopCoroutine(blankCor);
        if (boomCor != null) StopCoroutine(boomCor);
        blankCor = StartCoroutine(DoBlank());

        if (isPlayers)
        {
            // Player boxes turn the body -90 degrees on x and keep the light at zero; enemy boxes
            // do the reverse.
            LightTrf.localEulerAngles = Vector3.zero;
            myTrf.localEulerAngles = Vector3.left * 90f;
            BaseRendererFilter.mesh = playerBaseMesh;
        }
        else
        {
            myTrf.localEulerAngles = Vector3.zero;
            LightTrf.localEulerAngles = Vector3.left * 90f;
            BaseRendererFilter.mesh = enemyBaseMesh;
        }
    }

    
    public override void DoStun(float stunTime)
    {

    }

    public override bool GetIsPalyerUnit()
    {
        return isPlayerUnit;
    }

    /// <summary>
    /// Each frame it checks for the nearest opposing unit inside Area; finding one, or the game
    /// leaving play, ends the wait. It then starts DoBoom and swaps renderers every blankGap until
    /// DoBoom stops this coroutine.
    /// </summary>
    private IEnumerator DoBlank()
    {
        DestroyableUnit nearestUnit = null;
        originRenOn();
        while (true)
        {
            if (isPlayerUnit)
            {
                nearestUnit = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.GetNearestUnit(myTrf.position, blueBoxDamageInfo.Area);
            }
            else
            {
                nearestUnit = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.GetNearestUnit(myTrf.position, blueBoxDamageInfo.Area);
            }

            if (nearestUnit != null)
            {
                break;
            }
            if (Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming)
            {
                break;
            }
            yield return null;
        }

        boomCor = StartCoroutine(DoBoom());
        while (true)
        {
            yield return new WaitForSeconds(blankGap);
            ChangeRen();
        }
        
    }

    /// <summary>
    /// This runs as its own coroutine, so stopping blankCor here does not end it.
    /// </summary>
    private IEnumerator DoBoom()
    {
        yield return new WaitForSeconds(startDelayTime);
        StopCoroutine(blankCor);
        Boom();
    }

    private void Boom()
    {
        SplashDamageAttack();
        // The sound plays only while gaming, but damage and the particle always happen.
        if (Singleton<GameManager>.GetInstance.gameState == GameState.Gaming)
        {
            Singleton<SoundManager>.GetInstance.blueBoxBoomSound.Play();
        }
        ParticleObject myParticle = blueBoxDamageInfo.myParticlePool.PopObject();
        myParticle.ActiveObject(transform.position, null, true);
        myUnitInfo.DisableObject();
    }

    public void SplashDamageAttack()
    {
        List<DestroyableUnit> tmpList;
        if (isPlayerUnit)
        {
            tmpList = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(transform.position, blueBoxDamageInfo.Area);
        }
        else
        {
            tmpList = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(transform.position, blueBoxDamageInfo.Area);
        }

        // Every unit in Area takes the full Power, with no falloff by distance.
        for(int i=0; i<tmpList.Count; i++)
        {
            tmpList[i].BeAttacked(blueBoxDamageInfo.Power);
        }
    }

    private void ChangeRen()
    {
        if (isOriginForm)
        {
            lightRenOn();
        }
        else
        {
            originRenOn();
        }
    }

    private void originRenOn()
    {
        isOriginForm = true;
        originRen.enabled = true;
        lightRen.SetActive(false);
    }
    private void lightRenOn()
    {
        isOriginForm = false;
        originRen.enabled = false;
        lightRen.SetActive(true);
    }


    /// <summary>
    /// Power = Level1Power × size multiplier × (1 + targetLevel × PowerGrowthRate), further
    /// multiplied by the gem percentage for the player. For example, an enemy at level 2 with
    /// Level1Power 100, multiplier 1.5 and rate 0.2 gets 100 × 1.5 × 1.4 = 210. It reads
    /// isPlayerUnit, so DoGen must run first.
    /// </summary>
    public override void SetLevel(int targetLevel)
    {
        AiUnitStatus myStatus = Singleton<GameControllUIPanel>.GetInstance.GetBuildStatus(ColorEnum.Blue);
        blueBoxDamageInfo.level1Power = myStatus.Level1Power * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        powerGrowthRate = myStatus.PowerGrowthRate;

        if (isPlayerUnit)
        {
            blueBoxDamageInfo.Power = blueBoxDamageInfo.level1Power * Singleton<ValueManager>.GetInstance.GetGemPercantage(ColorEnum.Blue)*(1f + targetLevel * powerGrowthRate);
        }
        else
        {
            blueBoxDamageInfo.Power = blueBoxDamageInfo.level1Power * (1f + targetLevel * powerGrowthRate);
        }
    }

    /// <summary>
    /// Cancels the blinking and any pending explosion, then disables the box without dealing
    /// damage.
    /// </summary>
    public override void SetUnitStateIdle()
    {
        if (blankCor != null) StopCoroutine(blankCor);
        if (boomCor != null) StopCoroutine(boomCor);
        myUnitInfo.DisableObject();
    }

    public override void StopOn()
    {

    }

    public override void StopOff()
    {

    }
}
