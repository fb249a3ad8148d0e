using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YellowMagicCircle : AIObject
{
    public int sizeLevel;

    public UnitInfo myUnitInfo;

    public GameObject myCircleParticle;

    public bool RedOn = false;

    public bool GreenOn = false;

    public bool BlueOn = false;

    public bool isPlayers;

    public float BuffTime = 7f;

    public float FullTime = 0.5f;

    public float DelayTime = 1f;

    public float AttackGap = 0.05f;

    public override void DoGen(bool isPlayers)
    {
        GameObject tmp = myCircleParticle;
        myCircleParticle = myUnitInfo.myPoolManager.GhostObject;
        myCircleParticle.transform.parent = transform;
        tmp.transform.parent = myUnitInfo.myPoolManager.transform;
        myUnitInfo.myPoolManager.GhostObject = tmp;
        myUnitInfo.myPoolManager.GhostObject.SetActive(false);
        this.isPlayers = isPlayers;
        StartCoroutine(AttackStart());
    }

    IEnumerator AttackStart()
    {
        yield return new WaitForSeconds(DelayTime);
        List<DestroyableUnit> getBuildUnits;
        getBuildUnits = Singleton<AIUnitInCircleManager>.GetInstance.GetAIUnitInArea(transform.position, 2.5f);
        
        float tmpTime;
        if (AttackGap * getBuildUnits.Count > FullTime)
        {
            tmpTime = FullTime / getBuildUnits.Count;
        }
        else
        {
            tmpTime = AttackGap;
        }

        for (int i = 0; i < getBuildUnits.Count; i++)
        {
            if (getBuildUnits[i].HP > 0)
            {
                if (Singleton<GameManager>.GetInstance.gameState == GameState.Playing)
                {
                    getBuildUnits[i].AddBuff(this, BuffTime);
                    ParticleObject particleObject = Singleton<CommonParticleManager>.GetInstance.YellowHealPool.PopObject();
                    particleObject.ActiveObject(getBuildUnits[i].waistTrf.position, getBuildUnits[i].myTrf);
                }
            }
            
            yield return new WaitForSeconds(tmpTime); 
        }
        
        yield return new WaitForSeconds(DelayTime / 2f);
        myUnitInfo.DisableObject();
    }
    
    public override bool GetIsPalyerUnit()
    {
        return isPlayers;
    }

    public override void DoStun(float stunTime)
    {
        
    }

    public override void SetLevel(int targetLevel)
    {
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
