/*
 * Runs one side's base. DoGen binds the base to the player or the enemy, sets its full HP and HP
 * bar, and for an enemy outside the tutorial starts a coroutine that spawns units from myGenInfos,
 * either at random or in list order. StopOn and StopOff pause that spawning, while
 * SetUnitStateIdle and StopCor end it. If the base is destroyed during play, it ends gaming mode,
 * swings the camera, shakes, then explodes and reports defeat or victory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class AINexus : AIObject
{
    public bool isPlayerNexus;
    public DestroyableUnit myDestoryableUnit;
    public Sprite NexusSprite;
    public MeshFilter myMesh;
    public Mesh enemyMesh;
    public NavMeshObstacle myNavObstacle;

    private HPBar myHpBar;
    private ParticleObject boomParticle;

    public bool isLoop = true;
    public bool isRandomGen = true;

    public int myLevel;
    [HideInInspector]
    public int myPrice;
    /// <summary>
    /// Spawn points are drawn uniformly from this rectangle, which is centred at the nexus position
    /// offset by PivotX and PivotZ.
    /// </summary>
    public GenRectangleInfo enemyGenArea; 
    /// <summary>
    /// In each entry, category picks the card slot, GenColor and GenSize pick the card, and genTime
    /// sets the wait that goes with that spawn.
    /// </summary>
    public PoolManagerAndFloat[] myGenInfos;
    /// <summary>
    /// The handle is kept so that StopCor and SetUnitStateIdle can stop the spawn coroutine.
    /// </summary>
    private Coroutine GenCor; 
    private int index;
    /// <summary>
    /// StopOn sets this and StopOff clears it; while it is true, both spawn loops wait frame by
    /// frame at their pause checks.
    /// </summary>
    private bool isStop;

    
    /// <summary>
    /// Sets myLevel from PlusLevelValue, then copies mesh, obstacle size, attack radius and magic
    /// damage rate from the matching levelNexuses template. A level past the end of the array uses
    /// the last template; for example, with three templates, level 5 uses entry 2.
    /// </summary>
    public void SettLevelInformation()
    {
        int levelCount = Singleton<FiledObjectManager>.GetInstance.levelNexuses.Length;
        myLevel = Singleton<GameManager>.GetInstance.PlusLevelValue;
        if(myLevel< levelCount)
        {
            myMesh.mesh = Singleton<FiledObjectManager>.GetInstance.levelNexuses[myLevel].enemyMesh;
            myNavObstacle.size = Singleton<FiledObjectManager>.GetInstance.levelNexuses[myLevel].myNavObstacle.size;
            myDestoryableUnit.attackedableRadius = Singleton<FiledObjectManager>.GetInstance.levelNexuses[myLevel].myDestoryableUnit.attackedableRadius;
            myDestoryableUnit.GetMagicDamageRate = Singleton<FiledObjectManager>.GetInstance.levelNexuses[myLevel].myDestoryableUnit.GetMagicDamageRate;
        }
        else
        {
            myMesh.mesh = Singleton<FiledObjectManager>.GetInstance.levelNexuses[levelCount-1].enemyMesh;
            myNavObstacle.size = Singleton<FiledObjectManager>.GetInstance.levelNexuses[levelCount - 1].myNavObstacle.size;
            myDestoryableUnit.attackedableRadius = Singleton<FiledObjectManager>.GetInstance.levelNexuses[levelCount - 1].myDestoryableUnit.attackedableRadius;
            myDestoryableUnit.GetMagicDamageRate = Singleton<FiledObjectManager>.GetInstance.levelNexuses[levelCount - 1].myDestoryableUnit.GetMagicDamageRate;
        }
    }

    /// <summary>
    /// Assigns the side first, because SetLevel below branches on isPlayerNexus.
    /// </summary>
    public override void DoGen(bool isPlayers)
    {
        isPlayerNexus = isPlayers;
        // Each empty inspector reference falls back to the component on this object.
        if(myDestoryableUnit == null)
        {
            myDestoryableUnit = GetComponent<DestroyableUnit>();
        }
                
        if(myMesh == null)
        {
            myMesh = GetComponent<MeshFilter>();
        }

        if (myNavObstacle == null)
        {
            myNavObstacle = GetComponent<NavMeshObstacle>();
        }

        if (isPlayerNexus)
        {
            // The player's nexus takes its HP from the upgraded NexusLevel rather than from
            // myLevel.
            myDestoryableUnit.FullHP= Singleton<FiledObjectManager>.GetInstance.levelToHP(Singleton<FiledObjectManager>.GetInstance.NexusLevel.GetValue());
            Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus = myDestoryableUnit;
            // HPSet runs after FullHP is assigned so that it works from the new maximum.
            myDestoryableUnit.HPSet();
            myHpBar = Singleton<FiledObjectManager>.GetInstance.playerNexusHpBar;
            
        }
        else
        {
            Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus = myDestoryableUnit;
            // Uses whatever myLevel already holds, such as the value set by SettLevelInformation.
            SetLevel(myLevel);
            myDestoryableUnit.HPSet();
            myHpBar = Singleton<FiledObjectManager>.GetInstance.enemyNexusHpBar;
            // In the tutorial the enemy nexus does not spawn on its own; GenStart can still be
            // called directly.
            if (!Singleton<GameManager>.GetInstance.isTutorialScene)
            {
                GenStart();
            }
            
        }
        NexusInit();
    }

    public void GenStart()
    {
        if (isRandomGen)
        {
            GenCor = StartCoroutine(RamdomGenStart());
        }
        else
        {
            GenCor = StartCoroutine(PatternGenStart());
        }

    }

    public void SetHpBarPosition()
    {
        // Converts the nexus's world position to viewport coordinates, and passes the side along
        // with them to the bar.
        myHpBar.SetHpBarPosition(Camera.main.WorldToViewportPoint(myDestoryableUnit.myTrf.position), isPlayerNexus);
    }
    /// <summary>
    /// Refreshes the bar every frame and relies on DoGen having assigned myHpBar.
    /// </summary>
    private void Update()
    {
        myHpBar.SetHpBarValue(myDestoryableUnit.HpRate());
    }

    public override void DoStun(float stunTime)
    {

    }

    public override bool GetIsPalyerUnit()
    {
        return isPlayerNexus;
    }


    /// <summary>
    /// Activates the nexus and snaps it to y = 0, keeping its x and z.
    /// </summary>
    public void NexusInit()
    {
        
        gameObject.SetActive(true);
        
        Vector3 NexusPosition = transform.position;
        NexusPosition.y = 0;
        transform.position = NexusPosition;
    }

    /// <summary>
    /// Called through GameManager.callDelegates, where DestoryParticleOn registers it. It returns
    /// the explosion particle and clears boomParticle, so a later call does nothing.
    /// </summary>
    private void DisableParticle()
    {
        if (boomParticle != null)
        {
            boomParticle.DisableObject();
            boomParticle = null;
        }
    }

    public void NexusDestroy()
    {
        // Destruction plays out only while the state is Gaming.
        if (Singleton<GameManager>.GetInstance.gameState == GameState.Gaming)
        {            
            StopCor();
            Singleton<GameManager>.GetInstance.OffGamingMode(isPlayerNexus);
            
            // 카메라 앵글 조정
            Vector3 newPosition = transform.position + new Vector3(0f, 30f, -30f);
            // The camera moves over 2 seconds to 30 units above and 30 behind the nexus on z, the
            // same span as the shake, so the explosion comes as both finish.
            Camera.main.transform.DOMove(newPosition, 2f);
            
            // 흔들림과 사라짐 & 파티클 폭파
            transform.DOShakePosition(2f, 0.2f).OnComplete(DestoryParticleOn).SetEase(Ease.Linear);
        }
    }
    
    
    
    /// <summary>
    /// Runs when the shake ends. It spawns the explosion, removes the nexus from unit tracking,
    /// then calls GameOver for the player's nexus or GameClear for the enemy's.
    /// </summary>
    private void DestoryParticleOn()
    {
        boomParticle = Singleton<CommonParticleManager>.GetInstance.NexusBoomEffect.PopObject();
        boomParticle.ActiveObject(transform.position, null, false);
        Singleton<GameManager>.GetInstance.callDelegates += DisableParticle;
        myDestoryableUnit.RemoveUnitInfo();
        myDestoryableUnit.AfterDestroy();
        if (isPlayerNexus)
        {
            Singleton<GameManager>.GetInstance.GameOver();
        }
        else
        {
            Singleton<GameManager>.GetInstance.GameClear();
        }
        Singleton<SoundManager>.GetInstance.nexusDestroySound.Play();
    }
    
    
    /// <summary>
    /// Enemy HP grows linearly with the stage as Level1Hp × (1 + (RealStageValue − 1) ×
    /// HpGrowthRate). For example, 1000 HP at rate 0.5 gives 2000 at stage 3, and stage 1 gives the
    /// base 1000.
    /// </summary>
    public override void SetLevel(int targetLevel)
    {
        myLevel = targetLevel;
        if(myDestoryableUnit== null)
        {
            myDestoryableUnit = GetComponent<DestroyableUnit>();
        }       

        if (isPlayerNexus)
        {
            myDestoryableUnit.FullHP = Singleton<FiledObjectManager>.GetInstance.levelToHP(myLevel);
        }
        else
        {
            myDestoryableUnit.FullHP = Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.EnemyNexusHpBalance.Level1Hp
                * (1f+(Singleton<GameManager>.GetInstance.RealStageValue-1) * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.EnemyNexusHpBalance.HpGrowthRate);
        }
        // Price follows myLevel for both sides.
        myPrice = Singleton<FiledObjectManager>.GetInstance.levelToPrice(myLevel);
    }

    public override void SetUnitStateIdle()
    {
        if (GenCor != null)
        {
            StopCoroutine(GenCor);
        }
    }

    
    /// <summary>
    /// Each cycle waits 1 second, waits out any pause, picks a random entry, waits that entry's
    /// genTime, then spawns. A pause that begins during genTime does not cancel that spawn, and an
    /// empty list ends the coroutine.
    /// </summary>
    private IEnumerator RamdomGenStart()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            if (myGenInfos.Length == 0) yield break;
            while (isStop)
            {
                yield return null;
            }
            index =  Random.Range(0, myGenInfos.Length);
            yield return new WaitForSeconds(myGenInfos[index].genTime);
            // The spawn point is the nexus position plus the pivot, with x within ±genWidth/2 and
            // z within ±genHeight/2; a genWidth of 10 gives x offsets from -5 to 5.
            EnemyGenByGenInfos(transform.position + new Vector3(enemyGenArea.PivotX, 0, enemyGenArea.PivotZ) +
                Vector3.right * Random.Range(- enemyGenArea.genWidth / 2f, enemyGenArea.genWidth / 2f)+
                Vector3.forward * Random.Range(- enemyGenArea.genHeight / 2f, enemyGenArea.genHeight / 2f), index);
        }
        
    }

    /// <summary>
    /// Spawns the current entry first and then waits its genTime. For example, three entries with
    /// genTime 2, 3 and 4 spawn at 1, 3 and 6 seconds after start; at 10 seconds the list restarts
    /// at entry 0 if isLoop is set, and otherwise the coroutine stops.
    /// </summary>
    private IEnumerator PatternGenStart()
    {
        yield return new WaitForSeconds(1f);

        index = 0;
        if (myGenInfos.Length == 0) yield break;

        while (true)
        {
            while (isStop)
            {
                yield return null;
            }
            
            EnemyGenByGenInfos(transform.position + new Vector3(enemyGenArea.PivotX, 0, enemyGenArea.PivotZ) +
                Vector3.right * Random.Range(-enemyGenArea.genWidth / 2f, enemyGenArea.genWidth / 2f) +
                Vector3.forward * Random.Range(-enemyGenArea.genHeight / 2f, enemyGenArea.genHeight / 2f), index);
            yield return new WaitForSeconds(myGenInfos[index].genTime);

            if (index + 1 == myGenInfos.Length)
            {
                if (isLoop)
                {
                    index = 0;
                }
                else
                {
                    yield break;
                }
            }
            else
            {
                index++;
            }
        }
    } 

    public void StopCor()
    {
        // The yellow burst appears at the nexus even when no spawn coroutine is running.
        ParticleObject stopParticle = Singleton<CommonParticleManager>.GetInstance.YellowBoomEffect.PopObject();
        stopParticle.ActiveObject(transform.position, 5f);

        if (GenCor!= null)
        {
            StopCoroutine(GenCor);
        }
    }
    
    /// <summary>
    /// The entry's category, cast to int, selects the card slot, and its color and size select the
    /// card. The unit is made at myLevel.
    /// </summary>
    public void EnemyGenByGenInfos(Vector3 GenPosition, int index)
    {
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)myGenInfos[index].category].DB_DropCardDatas.GetCardByIndexNumber((int)myGenInfos[index].GenColor, (int)myGenInfos[index].GenSize).MakeEnemyUnit(GenPosition, myLevel);
    }
    
    /// <summary>
    /// Always uses card slot 0 and takes the color and size directly.
    /// </summary>
    public void EnemyGen(Vector3 GenPosition, ColorEnum Color, int sizeLevel)
    {
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Unit].DB_DropCardDatas.GetCardByIndexNumber((int)Color, sizeLevel).MakeEnemyUnit(GenPosition, myLevel);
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
