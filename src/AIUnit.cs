/*
 * Drives one spawned combat unit through the states Idle, Move, Attack and Death. Move and Attack
 * each run one polling coroutine held in playingCoroutine, and SetUnitState stops that coroutine
 * before the next state starts. DoGen sets speed, attack pause and mesh for the owning side, then
 * after one second Init enters Move. Move re-targets every searchTime seconds, using the nearest
 * detected unit or else the opposing Nexus, and switches to Attack once in range. Stun, stop and
 * attack-wait each freeze the Animator by zeroing its speed. Buffs multiply and later divide
 * Attacker.Power, poison ticks damage through DestroyableUnit, and SetLevel scales power and HP.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AIUnit : AIObject
{
    public ColorEnum myColor;
    public int sizeLevel;
    public Attacker myAttacker;
    public Animator myAnimator;
    public Detector myDetector;
    public Transform myTrf;
    public Transform myHeadTrf;
    public AIUnitState nowState;
    public DestroyableUnit myDestroyalbeUnit;
    public bool isPlayerUnit;

    AIUnitState lastState;
    public SkinnedMeshRenderer myRen;
    public Mesh playerMesh;
    public Mesh enemyMesh;


    float searchTime = 0.5f;
    public float AttackRadius = 1;
    public float attackWaitTime = 1f;
    WaitForSeconds ws;
    /// <summary>
    /// Built once in Awake so that MoveUpdate and AttackUpdate reuse one wait object on every poll.
    /// </summary>
    WaitForSeconds searchWait;
    public bool ChangeCheck;
    Coroutine playingCoroutine;
    public DestroyableUnit target;
    public NavMeshAgent myNavAgent;
    public NavMeshObstacle myNavMeshObstacle;

    public override bool GetIsPalyerUnit()
    {
        return isPlayerUnit;
    }

    public override void DoGen(bool isPlayers)
    {
        // Awake is called directly so that the cached waits, myTrf and myAttacker are set before
        // the lookups below.
        Awake();

        isPlayerUnit = isPlayers;
        // myColor is cast to an index into aiUnitSpeed, so that table needs an entry for every
        // colour a unit can have.
        myNavAgent.speed = Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.aiUnitSpeed[(int)myColor].WalkSpeed;
        attackWaitTime = Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.aiUnitSpeed[(int)myColor].attackWaitGap;
        if (isPlayerUnit)
        {
            myRen.sharedMesh = playerMesh;
        }
        else
        {
            myRen.sharedMesh = enemyMesh;
        }
        myAnimator.Play("Entry");
        OnNav();
        myDestroyalbeUnit.Init();

        // Init runs only if the game is still in Gaming and the unit still has HP after the
        // one-second entry delay, so a unit killed during its entry never starts moving.
        StartCoroutine(AfterWaitTime());
    }

    public IEnumerator AfterWaitTime()
    {
        yield return new WaitForSeconds(1);
        if(Singleton<GameManager>.GetInstance.gameState == GameState.Gaming && myDestroyalbeUnit.HP > 0)
        {
            Init();
        }
    }

    void Awake()
    {
        ws = new WaitForSeconds(attackWaitTime);
        searchWait = new WaitForSeconds(searchTime);
        if(myTrf == null)
        {
            myTrf = transform;
        }
        if(myAttacker == null)
        {
            myAttacker = GetComponent<Attacker>();
        }
    }
    public void Init()
    {
        // The handle is cleared so that SetUnitState has no earlier coroutine to stop when Move
        // begins.
        playingCoroutine = null;
        nowState = AIUnitState.Idle;
        OnNav();
        SetUnitStateMove();

    }
    public void SetUnitState(AIUnitState targetState)
    {
        // Any state change first cancels an attack-wait freeze and the running state coroutine, so
        // only one state loop is active at a time.
        if (isWait)
        {
            isWait = false;
            myAnimator.speed = 1;
        }
        if(playingCoroutine != null)
        {
            StopCoroutine(playingCoroutine);
        }
       
        lastState = nowState;
        nowState = targetState;
        // Only enemy units raise ChangeCheck, and only on an Attack to Move transition.
        if (lastState == AIUnitState.Attack && nowState == AIUnitState.Move && !isPlayerUnit)
        {
            ChangeCheck = true;
        }
    }

    public override void SetUnitStateIdle()
    {
        SetUnitState(AIUnitState.Idle);
        // A unit dances when the opposing side's Nexus has no HP left and idles otherwise. Buffs
        // and stun are then cleared and the agent is halted, since Idle starts no coroutine.
        if (isPlayerUnit)
        {
            if (Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus.HP <= 0)
            {
                myAnimator.SetTrigger("DoDance");
            }
            else
            {
                myAnimator.SetTrigger("DoIdle");
            }
        }
        else
        {
            if (Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus.HP <= 0)
            {
                myAnimator.SetTrigger("DoDance");
            }
            else
            {
                myAnimator.SetTrigger("DoIdle");
            }
        }
        RemoveAllBuff();
        OffStun();
        NavStop();
    }
    IEnumerator IdleUpdate()
    {
        while (true)
        {

            yield return null;
        }
    }

    public void SetTarget(DestroyableUnit unitt)
    {
        target = unitt;
        // A null target is stored but not navigated to. The destination is only updated while the
        // agent is enabled, and stoppingDistance makes the agent halt AttackRadius short of the
        // target centre.
        if (unitt != null&& myNavAgent.enabled)
        {
            myNavAgent.stoppingDistance = AttackRadius;
            myNavAgent.destination = target.myTrf.position;
        }
    }
    public void SetUnitStateMove()
    {
        // Outside a game the unit falls back to Idle instead of moving.
        if(Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming)
        {
            SetUnitStateIdle();
            return;
        }
        
        // While a stop effect is active the agent stays halted even in Move, so that StopOff can
        // resume it later.
        if (isStop)
        {
            NavStop();
        }
        else
        {
            OnNav();
        }
        SetUnitState(AIUnitState.Move);
        myAnimator.SetTrigger("DoWalk");
        playingCoroutine = StartCoroutine(MoveUpdate());
    }
    IEnumerator MoveUpdate()
    {
        // Each pass re-targets to the nearest detected unit, falls back to the opposing Nexus, and
        // enters Attack once in reach. Entering Attack stops this coroutine inside SetUnitState,
        // so the loop ends at its next yield.
        while (true)
        {
            if (isWait)
            {
                isWait = false;
                myAnimator.speed = 1;
                myAnimator.SetTrigger("DoWalk");
            }
            SetTarget(myDetector.GetNearestUnit());
            if (target == null)
            {
                if (isPlayerUnit)
                {
                    SetTarget(Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus);
                }
                else
                {
                    SetTarget(Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus);
                }
            }
            if (CalDistanceWithDestroyableUnit())
            {
                SetUnitStateAttack();
            }

            yield return searchWait;
        }
    }
    bool CalDistanceWithDestroyableUnit()
    {
        // Heights are zeroed so that only ground distance counts. Example: unit at (0,5,0), target
        // at (3,0,0), AttackRadius 1 and target radius 2.5 give distance 3, which is below 3.5, so
        // the result is true. target must be non-null.
        Vector3 myPos = myTrf.position;
        myPos.y = 0;
        Vector3 targetPos = target.myTrf.position;
        targetPos.y = 0;
        float dist = Vector3.Distance(myPos, targetPos);
        float atkDist = AttackRadius + target.attackedableRadius;
        if (dist < atkDist)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The same ground distance, but it is true only beyond twice the combined reach. With reach
    /// 3.5 it fires past 7, so between 3.5 and 7 a unit already attacking keeps attacking instead
    /// of flickering back to Move.
    /// </summary>
    bool CalDistanceWithDestroyableUnitX2()
    {
        Vector3 myPos = myTrf.position;
        myPos.y = 0;
        Vector3 targetPos = target.myTrf.position;
        targetPos.y = 0;
        float dist = Vector3.Distance(myPos, targetPos);
        float atkDist = AttackRadius + target.attackedableRadius;
        if (dist > atkDist * 2)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 18-10-24:attack이 변경되면 호출해줘야함
    /// </summary>
    IEnumerator AttackUpdate()
    {
        // Waits one frame after the DoAttack trigger before reading the Animator state.
        yield return 0;
        while (true)
        {
            // If the Animator is back in Walking during Attack, the attack is re-triggered when
            // the target is still in reach.
            if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Walking"))
            {
                if (CalDistanceWithDestroyableUnit())
                {
                    SetUnitStateAttack();
                }
                if (isPlayerUnit)
                {
                    if (target == Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus)
                    {
                        // When the target is the opposing Nexus, polls spent walking are counted,
                        // and on the fifth (count reaches 5) the unit returns to Move to
                        // re-target. The counter is shared between both branches and is reset only
                        // here.
                        if (4 < ++nexusWalkCount)
                        {
                            nexusWalkCount = 0;
                            SetUnitStateMove();
                        }
                    }
                }
                else
                {
                    if (target == Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus)
                    {
                        if (4 < ++nexusWalkCount)
                        {
                            nexusWalkCount = 0;
                            SetUnitStateMove();
                        }
                    }
                }

            }
            else if (CalDistanceWithDestroyableUnitX2())
            {
                SetUnitStateMove();
            }
            yield return searchWait;
        }
    }
    public void SetUnitStateAttack()
    {
        if (Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming)
        {
            SetUnitStateIdle();
            return;
        }
        // The agent is halted before the state changes, so Attack never slides along the old path.
        NavStop();
        SetUnitState(AIUnitState.Attack);
       
        myAnimator.SetTrigger("DoAttack");
        playingCoroutine = StartCoroutine(AttackUpdate());
    }
    public void LookTarget()
    {
        // Requires a non-null target.
        myTrf.LookAt(target.myTrf);
    }
    /// <summary>
    /// Clears the wait freeze, stun, state coroutine and buffs without going through SetUnitState.
    /// It then disables the agent entirely, and the Death state it sets is what PoisonCor and
    /// SelfDestructAttack check.
    /// </summary>
    public void PlayDeathAnimation()
    {
        if (isWait)
        {
            isWait = false;
            myAnimator.speed = 1;
        }
        if (isStun)
        {
            OffStun();
        }
        if(playingCoroutine != null)
        {
            StopCoroutine(playingCoroutine);
        }
        
        Singleton<SoundManager>.GetInstance.unitDieSound.Play();
        RemoveAllBuff();
        
        myAnimator.SetTrigger("DoDead");
        nowState = AIUnitState.Death;
        AllNavOff();
    }

    bool isStun;
    ParticleObject stunParticle;
    Coroutine offTimer;
    public override void DoStun(float stunTime)
    {
        // Each call restarts the off-timer, so the latest duration wins. Example: a 3 s stun at
        // t=0 followed by a 1 s stun at t=1 ends at t=2.
        isStun = true;
        OnStun();

        if (offTimer == null)
        {
            offTimer = StartCoroutine(OffStunAfterTime(stunTime));
        }
        else
        {
            StopCoroutine(offTimer);
            offTimer = StartCoroutine(OffStunAfterTime(stunTime));
        }
    }
    public void OnStun()
    {
        // Only one stun particle exists per stun, placed 1 unit above the head.
        if (stunParticle == null)
        {
            stunParticle = Singleton<CommonParticleManager>.GetInstance.BlueStunEffect.PopObject();
            stunParticle.ActiveObject(myHeadTrf.position + new Vector3(0, 1f, 0));
        }
        myAnimator.speed = 0;
        NavStop();
    }
    public void OffStun()
    {
        // Animator speed and agent movement come back only if no stop effect is active, and the
        // agent resumes only in Move. The particle reference is dropped so that the next stun
        // fetches a new one.
        if (isStun)
        {
            isStun = false;
            if (!isStop)
            {
                myAnimator.speed = 1;
                if (nowState == AIUnitState.Move)
                {
                    NavPlay();
                }
            }
            stunParticle.DisableObject();
            stunParticle = null;
        }
    }
    IEnumerator OffStunAfterTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        OffStun();
    }
    /// <summary>
    /// Disabling removes the agent from navigation, unlike NavStop, which only sets isStopped.
    /// OnNav re-enables the agent and clears isStopped.
    /// </summary>
    void AllNavOff()
    {
        myNavAgent.enabled = false;
    }
    void OnNav()
    {
        myNavAgent.enabled = true;
        myNavAgent.isStopped = false;
    }
    void NavPlay()
    {
        myNavAgent.isStopped = false;
    }
    void NavStop()
    {
        myNavAgent.isStopped = true;
    }
    public void SelfDestructAttack()
    {
        // BeforeDestroy is skipped for a unit already in Death, but the splash poison attack
        // always fires.
        if (nowState != AIUnitState.Death)
        {
            myDestroyalbeUnit.BeforeDestroy();
        }
        myAttacker.SplashPoisonAttack();
    }

    Vector3 LastCorner;
    int nexusWalkCount;

    #region BuffSection
    /// <summary>
    /// One shared effect is shown while any buff is active. It is switched on by the first buff and
    /// off by the last removal.
    /// </summary>
    ParticleObject buffParticle;

    public List<YellowMagicCircle> myBuffs;
    public void BuffEffectOn()
    {
        buffParticle = Singleton<CommonParticleManager>.GetInstance.BuffEffects[sizeLevel].PopObject();
        buffParticle.ActiveObject(myTrf.position, myTrf);
    }
    public void BuffEffectOff()
    {
        buffParticle.DisableObject();
    }
    public void AddBuff(YellowMagicCircle ymC, float BuffTime)
    {
        if(myBuffs.Count == 0)
        {
            BuffEffectOn();
        }

        // Buffs multiply together. Example: Power 10 with buffs 1.5 and 2 gives 30, and removing
        // the 1.5 buff divides back to 20. Each buff gets its own expiry coroutine.
        myAttacker.Power *= ymC.myBuffInfo.Power;

        myBuffs.Add(ymC);
        StartCoroutine(RemoveBuffC(ymC, BuffTime));
    }
    IEnumerator RemoveBuffC(YellowMagicCircle ymC, float BuffTime)
    {
        yield return new WaitForSeconds(BuffTime);
        RemoveBuff(ymC);
    }
    public void RemoveBuff(YellowMagicCircle ymC)
    {
        // The Contains check means an expiry timer firing after RemoveAllBuff or a manual removal
        // changes nothing.
        if (myBuffs.Contains(ymC))
        {
            myAttacker.Power *= 1 / ymC.myBuffInfo.Power;

            myBuffs.Remove(ymC);
            if (myBuffs.Count == 0)
            {
                BuffEffectOff();
            }
        }
    }
    public void RemoveBuff(int i)
    {
        myAttacker.Power *= 1 / myBuffs[i].myBuffInfo.Power;

        myBuffs.RemoveAt(i);
        if (myBuffs.Count == 0)
        {
            BuffEffectOff();
        }
    }
    private void RemoveAllBuff()
    {
        // The count is captured first and index 0 is removed each time, since the list shrinks on
        // every removal. An empty list does nothing.
        int buffCount = myBuffs.Count;
        for (int i = 0; i < buffCount; ++i)
        {
            RemoveBuff(0);
        }
    }
    #endregion
    public float powerGrowthRate;
    public float hpGrowthRate;
    public override void SetLevel(int targetLevel)
    {
        // Awake guarantees myAttacker is resolved. Example: Level1Power 10 with size multiplier 2
        // gives level1Power 20, and an enemy at level 4 with growth 0.25 gets 20 × (1 + 1) = 40.
        // Player units are additionally scaled by the gem percentage for their colour.
        Awake();
        AiUnitStatus targetLevelStatus = Singleton<GameControllUIPanel>.GetInstance.GetUnitStatus(myColor);

        myAttacker.level1Power = targetLevelStatus.Level1Power * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        powerGrowthRate = targetLevelStatus.PowerGrowthRate;
        myDestroyalbeUnit.level1HP = targetLevelStatus.Level1Hp * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        hpGrowthRate = targetLevelStatus.HpGrowthRate;

        // The tutorial ignores level and gem scaling and uses the base values.
        if (Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            myAttacker.SetPower(myAttacker.level1Power);
            myDestroyalbeUnit.FullHP = myDestroyalbeUnit.level1HP;
            myDestroyalbeUnit.HPSet();
        }
        else
        {
            if (isPlayerUnit)
            {
                myAttacker.SetPower(myAttacker.level1Power * Singleton<ValueManager>.GetInstance.GetGemPercantage(myColor) * (1 + (targetLevel * powerGrowthRate)));
            }
            else
            {
                myAttacker.SetPower(myAttacker.level1Power * (1 + (targetLevel * powerGrowthRate)));
            }

            if (isPlayerUnit)
            {
                myDestroyalbeUnit.FullHP = myDestroyalbeUnit.level1HP * Singleton<ValueManager>.GetInstance.GetGemPercantage(myColor) * (1 + (hpGrowthRate * targetLevel));

            }
            else
            {
                myDestroyalbeUnit.FullHP = myDestroyalbeUnit.level1HP * (1 + (hpGrowthRate * targetLevel));
            }
            myDestroyalbeUnit.HPSet();
        }
    }

    public ParticleObject TmpParticle2;
    int poisonDamageCount;

    public void PoisonEffectOn()
    {
        // Reference-counted, so stacked poisons share one particle above the head, and only the
        // first stack creates it.
        if (poisonDamageCount == 0 && TmpParticle2 == null)
        {
            TmpParticle2 = Singleton<CommonParticleManager>.GetInstance.PoisonEffect.PopObject();
            TmpParticle2.ActiveObject(myHeadTrf.position + new Vector3(0, 1f, 0), myHeadTrf);
        }
        poisonDamageCount++;
    }
    public void PoisonEffectOff()
    {
        // Only the last stack ending disables the particle and restores its scale.
        poisonDamageCount--;
        if (poisonDamageCount == 0)
        {
            TmpParticle2.DisableObject();
            TmpParticle2.myTrf.localScale = Vector3.one;
            TmpParticle2 = null;
        }
    }
    public void AddPoisionStack(float Damage, float GapTime, int loopCount)
    {
        // Each call runs its own independent stack.
        StartCoroutine(PoisonCor(Damage, GapTime, loopCount));
    }
    public bool isWait;
    public void AttackWaitOn()
    {
        // Freezes the Animator for attackWaitTime, but only during Attack.
        if (nowState == AIUnitState.Attack)
        {
            myAnimator.speed = 0;
            isWait = true;
            Invoke(nameof(AttackWaitOff), attackWaitTime);
        }
    }
    public void AttackWaitOff()
    {
        // Speed is restored only if no stun or stop effect is also active. SetUnitState and
        // MoveUpdate clear isWait as well.
        if (isWait)
        {
            isWait = false;
            if (!isStun && !isStop)
            {
                myAnimator.speed = 1;
            }
        }
    }

    IEnumerator PoisonCor(float Damage, float GapTime, int loopCount)
    {
        // The wait comes before each hit. Example: 3 loops at 0.5 s deal damage at 0.5, 1.0 and
        // 1.5 s. Death is checked before each wait, and leaving early still releases the effect
        // count.
        PoisonEffectOn();
        WaitForSeconds wait = new WaitForSeconds(GapTime);
        for (int i = 0; i < loopCount; ++i)
        {
            if (nowState == AIUnitState.Death)
            {

                PoisonEffectOff();
                yield break;
            }
            yield return wait;
            myDestroyalbeUnit.BeAttacked(Damage);
        }
        PoisonEffectOff();
    }

    public bool isStop = false;
    public override void StopOn()
    {
        isStop = true;
        // The agent is halted only in Move, since Attack has already stopped it.
        if (nowState == AIUnitState.Move)
        {
            NavStop();
        }
        myAnimator.speed = 0;
    }
    public override void StopOff()
    {
        isStop = false;
        // Movement resumes only in Move without a stun. The Animator resumes only when neither
        // stun nor attack-wait is active.
        if (nowState == AIUnitState.Move && !isStun)
        {
            NavPlay();
        }
        if (!isStun && !isWait)
        {
            myAnimator.speed = 1;
        }
    }
}
