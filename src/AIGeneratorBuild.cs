/*
 * Runs a spawner building that keeps spawning enemy units near itself. DoGen sets up the building:
 * it takes the level from the game manager, registers its DestroyableUnit, sizes its HP and,
 * outside tutorial scenes, starts the GenStart loop. Start calls DoGen as well. The loop picks a
 * random entry of myGenInfos, spawns that entry's unit through the unit card slot's drop card data
 * at a random spot within GenArea, and then waits that entry's genTime. StopOn and StopOff only
 * pause the loop. StopCor and SetUnitStateIdle end it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGeneratorBuild : AIObject
{

    public DestroyableUnit myDestroyableUnit;

    public float GenArea = 10;

    public bool isPlayers;

    public int Level = 0;

    private Coroutine GenCor;

    public PoolManagerAndFloat[] myGenInfos;

    private float hpGrowthRate;
    
    private bool isStop;
    
    public override void DoGen(bool isPlayers)
    {
        // Level is taken from the game manager every time, so any value set in the inspector or
        // through the isPlayers argument does not affect it.
        Level = Singleton<GameManager>.GetInstance.PlusLevelValue;
        this.isPlayers = isPlayers;
        if (myDestroyableUnit == null)
        {
            myDestroyableUnit = GetComponent<DestroyableUnit>();
        }
        // Init registers this unit in the player or enemy list by calling GetIsPalyerUnit, which
        // reads isPlayers. That is why isPlayers is assigned first.
        myDestroyableUnit.Init();
        SetLevel(Level);

        // Tutorial scenes get no spawn loop here; GenStartt can start it later.
        if (!Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            GenCor = StartCoroutine(GenStart());
        }

        // Flattens the building onto the y = 0 plane.
        Vector3 pos = transform.position;
        pos.y = 0f;
        transform.position = pos;
    }

    void Start()
    {
        DoGen(isPlayers);
    }

    public void GenStartt()
    {
        GenCor = StartCoroutine(GenStart());
    }
    
    private IEnumerator GenStart()
    {
        yield return new WaitForSeconds(1f);
        // An empty myGenInfos ends the coroutine after the first second, and no unit is spawned.
        if (myGenInfos.Length == 0)
        {
            yield break;
        }
        while (true)
        {
            // While paused, the loop waits one frame at a time and checks again. Spawning resumes
            // on the first frame after StopOff.
            if (isStop)
            {
                yield return null;
                continue;
            }
            int index = UnityEngine.Random.Range(0, myGenInfos.Length);
            // insideUnitCircle times GenArea gives a point inside a disc of radius GenArea. Its x
            // maps to world right and its y to world forward. For example, GenArea 10 and pos (3,
            // -4) spawn 3 units right and 4 units back of the building.
            Vector2 pos = UnityEngine.Random.insideUnitCircle * GenArea;
            RandomEnemyGen(transform.position + Vector3.right * pos.x + Vector3.forward * pos.y, index);
            // The delay after each spawn is the genTime of the entry that was just spawned.
            yield return new WaitForSeconds(myGenInfos[index].genTime);
        }
    }
    
    private void RandomEnemyGen(Vector3 GenPosition, int index)
    {
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Unit].DB_DropCardDatas.GetCardByIndexNumber(
            (int)myGenInfos[index].GenColor, (int)myGenInfos[index].GenSize).MakeEnemyUnit(GenPosition, Level);
    }

    /// <summary>
    /// GenPosition here is an offset from the building, not a world position.
    /// </summary>
    public void EnemyGen(Vector3 GenPosition, ColorEnum Color, int sizeLevel)
    {
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Unit].DB_DropCardDatas.GetCardByIndexNumber(
            (int)Color, sizeLevel).MakeEnemyUnit(transform.position + GenPosition, Level);
    }
		
    public void StopCor()
    {
        ParticleObject particle = Singleton<CommonParticleManager>.GetInstance.YellowBoomEffect.PopObject();
        particle.ActiveObject(transform.position, 5f);
        if (GenCor != null)
        {
            StopCoroutine(GenCor);
        }
    }

    public override void SetUnitStateIdle()
    {
        if (GenCor != null)
        {
            StopCoroutine(GenCor);
        }
    }

    public override void DoStun(float stunTime)
    {
			
    }

    public override bool GetIsPalyerUnit()
    {
        return isPlayers;
    }

    /// <summary>
    /// The yellow build status and the medium size multiplier are used no matter what the building
    /// is. Example: Level1Hp 200 with multiplier 1.5 gives level1HP 300; with HpGrowthRate 0.1 at
    /// level 5, FullHP is 300 × 1.5 = 450.
    /// </summary>
    public override void SetLevel(int targetLevel)
    {
        var myAiUnitStatus = Singleton<GameControllUIPanel>.GetInstance.GetBuildStatus(ColorEnum.Yellow);
        myDestroyableUnit.level1HP = myAiUnitStatus.Level1Hp * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[(int)SizeEnum.medium].multiplePower;
        hpGrowthRate = myAiUnitStatus.HpGrowthRate;
        myDestroyableUnit.FullHP = myDestroyableUnit.level1HP * (1 + targetLevel * hpGrowthRate);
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
