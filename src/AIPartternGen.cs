/*
 * Runs a spawner that works through myGenInfos in order instead of at random. DoGen takes the
 * level from the game manager, registers the DestroyableUnit, resets the pattern to its first
 * entry and starts GenStart. Start calls DoGen as well. Each step spawns the current entry at a
 * random spot within GenArea and waits its genTime. After the last entry the loop either wraps
 * back to the first entry or ends, depending on isLoop. StopOn and StopOff pause and resume the
 * loop through the isStop flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIPartternGen : AIObject
{

    public DestroyableUnit myDestroyableUnit;

    public float GenArea = 10;
    
    public bool isLoop = true;
    
    public bool isPlayers;
    
    public int Level = 0;

    private Coroutine GenCor;

    public PoolManagerAndFloat[] myGenInfos;
    
    private int index;
    
    private bool isStop;
    
    public override void DoGen(bool isPlayers)
    {
        Level = Singleton<GameManager>.GetInstance.PlusLevelValue;
        this.isPlayers = isPlayers;
        if (myDestroyableUnit == null)
        {
            myDestroyableUnit = GetComponent<DestroyableUnit>();
        }
        myDestroyableUnit.Init();
        // Resetting index makes each DoGen replay the pattern from its first entry.
        index = 0;
        // The loop starts even in tutorial scenes.
        GenCor = StartCoroutine(GenStart());

        Vector3 pos = transform.position;
        pos.y = 0f;
        transform.position = pos;
    }

    void Start()
    {
        DoGen(isPlayers);
    }

    private IEnumerator GenStart()
    {
        yield return new WaitForSeconds(1f);
        if (myGenInfos.Length == 0)
        {
            yield break;
        }

        while (true)
        {
            if (isStop)
            {
                yield return null;
                continue;
            }
            Vector2 pos = UnityEngine.Random.insideUnitCircle * GenArea;
            EnemyGen(transform.position + Vector3.right * pos.x + Vector3.forward * pos.y, index);
            yield return new WaitForSeconds(myGenInfos[index].genTime);
            // The index advances only after the wait. With 3 entries and isLoop false, entries 0,
            // 1 and 2 spawn, and the coroutine ends after entry 2's genTime.
            if (index + 1 == myGenInfos.Length)
            {
                if (isLoop)
                {
                    index = 0;
                }
                else
                {
                    break;
                }
            }
            else
            {
                index++;
            }
        }
    }

    /// <summary>
    /// The parameter index hides the field of the same name. The coroutine passes the field in.
    /// </summary>
    private void EnemyGen(Vector3 GenPosition, int index)
    {
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Unit].DB_DropCardDatas.GetCardByIndexNumber(
            (int)myGenInfos[index].GenColor, (int)myGenInfos[index].GenSize).MakeEnemyUnit(GenPosition, Level);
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
        StopCoroutine(GenCor);
    }

    public override void DoStun(float stunTime)
    {
			
    }

    public override bool GetIsPalyerUnit()
    {
        return isPlayers;
    }

    /// <summary>
    /// This method is empty, so FullHP keeps whatever value the DestroyableUnit component already
    /// has.
    /// </summary>
    public override void SetLevel(int targetLevel)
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
