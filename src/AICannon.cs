/*
 * Runs a turret that switches between searching for a target and firing projectiles at it, using a
 * state check made every frame. DoGen resets the unit's health, picks player or enemy meshes and
 * enters Search through Init. Each Search frame takes the nearest detected unit, or else the
 * opposing Nexus, and moves to Attack once that target is in range. Attack starts a firing
 * coroutine and turns the head toward the target each frame; a shot attempt against a target with
 * HP at or below zero stops firing and returns to Search. SetLevel sets Power and full HP, and
 * StopOn/StopOff pause firing without changing state.
 */
using System.Collections;
using UnityEngine;

public enum AICannonState
{
    Idle,
    Search,
    Attack,
    Death,
}

public class AICannon : AIObject
{
    /// <summary>
    /// Index into SizeMultiplePowers in SetLevel; the same multiplier scales both level-1 power and
    /// level-1 HP.
    /// </summary>
    public int sizeLevel;

    public Transform myTrf;

    /// <summary>
    /// The part turned toward the target in AttackUpdate, while myTrf is the one measured for
    /// range.
    /// </summary>
    public Transform rotateTrf;

    public bool isPlayerUnit;
    public AICannonState myCannonState;

    public DestroyableUnit myDestroyableUnit;

    public MeshFilter BaseRendererFilter;
    public Mesh playerBaseMesh;
    public Mesh enemyBaseMesh;

    public MeshFilter HeadRendererFilter;
    public Mesh playerHeadMesh;
    public Mesh enemyHeadMesh;

    public ParticlePoolManager myDeathParticle;

    public DestroyableUnit target;
    public Detector myDetector;

    public RangeAttackInfo[] myRangeAttackInfo;

    /// <summary>
    /// Handle of the running fire coroutine, kept so that entering Search or Death can stop it
    /// before another one is started.
    /// </summary>
    public Coroutine shootingC;

    /// <summary>
    /// When true, the first shot skips the 3-second warm-up; DoGen resets it to false, so
    /// TutoModeOn only takes effect when called after DoGen.
    /// </summary>
    private bool TutoMode = false;

    public float level1Power;
    public float Power;
    public float powerGrowthRate;

    public float hpGrowthRate;

    /// <summary>
    /// Added to the target's attackedableRadius to get the firing range in
    /// CalDistanceWithDestroyableUnit.
    /// </summary>
    public float AttackRadius = 16f;

    public float boomParticleSize = 1f;
    private bool isStop;

    public override bool GetIsPalyerUnit()
    {
        return isPlayerUnit;
    }

    public override void DoGen(bool isPlayers)
    {
        TutoMode = false;
        isPlayerUnit = isPlayers;

        if (myDestroyableUnit == null)
        {
            myDestroyableUnit = GetComponent<DestroyableUnit>();
        }

        myDestroyableUnit.Init();

        // Unity runs a coroutine body up to its first yield inside StartCoroutine, so Init and the
        // switch to Search happen before this call returns.
        StartCoroutine(AfterWaitTime());

        if (isPlayers)
        {
            BaseRendererFilter.mesh = playerBaseMesh;
            HeadRendererFilter.mesh = playerHeadMesh;
        }
        else
        {
            BaseRendererFilter.mesh = enemyBaseMesh;
            HeadRendererFilter.mesh = enemyHeadMesh;
        }
    }

    public IEnumerator AfterWaitTime()
    {
        Init();
        yield break;
    }

    /// <summary>
    /// Stopping the old coroutine here is what keeps a later SetAiStateAttack from running two
    /// firing loops at once.
    /// </summary>
    private void SetAiStateSearch()
    {
        myCannonState = AICannonState.Search;
        if (shootingC != null)
        {
            StopCoroutine(shootingC);
        }
    }

    private void SetAiStateAttack()
    {
        myCannonState = AICannonState.Attack;
        shootingC = StartCoroutine(shootCoroutine());
    }

    /// <summary>
    /// Death is handled by neither branch of Update, so after this the cannon no longer searches,
    /// turns or fires.
    /// </summary>
    public void SetAiStateDeath()
    {
        ParticleObject newDeathParticle = myDeathParticle.PopObject();
        newDeathParticle.ActiveObject(transform.position, boomParticleSize);
        myCannonState = AICannonState.Death;
        if (shootingC != null)
        {
            StopCoroutine(shootingC);
        }
    }

    private void Init()
    {
        if (myTrf == null)
        {
            myTrf = transform;
        }
        SetAiStateSearch();
    }

    /// <summary>
    /// A null argument, such as when the detector finds nothing, falls back to the opposing side's
    /// Nexus, so target is never left null by this method.
    /// </summary>
    public void SetTarget(DestroyableUnit unitt)
    {
        if (unitt == null)
        {
            if (isPlayerUnit)
            {
                target = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus;
            }
            else
            {
                target = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus;
            }
        }
        else
        {
            target = unitt;
        }
    }

    /// <summary>
    /// Runs every Search frame, so the target is re-picked each frame until one comes in range.
    /// </summary>
    private void SearchUpdate()
    {
        SetTarget(myDetector.GetNearestUnit());
        if (CalDistanceWithDestroyableUnit())
        {
            SetAiStateAttack();
        }
    }

    public void TutoModeOn()
    {
        TutoMode = true;
    }

    /// <summary>
    /// With one entry, full Power is fired every 3 s. With more, Power is split evenly across them,
    /// e.g. Power 30 over three entries fires three shots of 10 each, 0.1 s apart, then waits 2.7
    /// s, for a 3 s cycle. The single-entry loop never exits, so the split loop only serves other
    /// lengths.
    /// </summary>
    private IEnumerator shootCoroutine()
    {
        if (!TutoMode)
        {
            yield return new WaitForSeconds(3);
        }

        if (myRangeAttackInfo.Length == 1)
        {
            while (true)
            {
                // While paused, this yields one frame at a time and rechecks, so firing resumes on
                // the first frame after StopOff.
                if (isStop)
                {
                    yield return null;
                    continue;
                }
                ShootMissileToTarget(0);
                yield return new WaitForSeconds(3);
            }
        }

        while (true)
        {
            if (isStop)
            {
                yield return null;
                continue;
            }
            for (int i = 0; i < myRangeAttackInfo.Length; i++)
            {
                ShootMissileToTarget(i, Power / myRangeAttackInfo.Length);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(2.7f);
        }
    }

    /// <summary>
    /// Fires with the full Power; the HP check before each shot is what ends an attack when its
    /// target dies.
    /// </summary>
    private void ShootMissileToTarget(int n)
    {
        if (target.HP <= 0)
        {
            SetAiStateSearch();
        }
        else
        {
            Singleton<SoundManager>.GetInstance.redCanonFireSound.Play();
            Projecttile newProjecttile = myRangeAttackInfo[n].myProjectTilePoolManager.PopObject();
            newProjecttile.ActiveObject(myRangeAttackInfo[n].missileStartTrf.position, null);
            newProjecttile.SetPower(Power);
            newProjecttile.myTrf.eulerAngles = myRangeAttackInfo[n].missileStartTrf.eulerAngles;
            newProjecttile.ShootToTarget(target, myRangeAttackInfo[n].Speed);
        }
    }

    /// <summary>
    /// Same as the one-argument overload except the projectile receives rePower, the split share of
    /// Power.
    /// </summary>
    private void ShootMissileToTarget(int n, float rePower)
    {
        if (target.HP <= 0)
        {
            SetAiStateSearch();
        }
        else
        {
            Singleton<SoundManager>.GetInstance.redCanonFireSound.Play();
            Projecttile newProjecttile = myRangeAttackInfo[n].myProjectTilePoolManager.PopObject();
            newProjecttile.ActiveObject(myRangeAttackInfo[n].missileStartTrf.position, null);
            newProjecttile.SetPower(rePower);
            newProjecttile.myTrf.eulerAngles = myRangeAttackInfo[n].missileStartTrf.eulerAngles;
            newProjecttile.ShootToTarget(target, myRangeAttackInfo[n].Speed);
        }
    }

    /// <summary>
    /// Range is not rechecked here, so the cannon keeps tracking this target until a shot finds its
    /// HP at or below zero. The direction is flattened to the horizontal plane, and the lerp factor
    /// 10 × deltaTime moves about a sixth of the way each frame at 60 fps.
    /// </summary>
    private void AttackUpdate()
    {
        Vector3 targetDirection = target.myTrf.position - transform.position;
        targetDirection.y = 0;

        Quaternion targetRotation = Quaternion.FromToRotation(transform.forward, targetDirection);
        rotateTrf.rotation = Quaternion.Lerp(rotateTrf.rotation, targetRotation, 10f * Time.deltaTime);
    }

    /// <summary>
    /// Compares horizontal distance between local positions, e.g. AttackRadius 16 and
    /// attackedableRadius 2 give range 18: a distance of 17.5 returns true and exactly 18 returns
    /// false.
    /// </summary>
    private bool CalDistanceWithDestroyableUnit()
    {
        Vector3 cannonPos = myTrf.localPosition;
        cannonPos.y = 0;
        Vector3 targetPos = target.myTrf.localPosition;
        targetPos.y = 0;

        float dist = Vector3.Distance(cannonPos, targetPos);

        float targetDist = AttackRadius + target.attackedableRadius;
        if (dist < targetDist)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Idle and Death states do nothing per frame.
    /// </summary>
    private void Update()
    {
        if (myCannonState == AICannonState.Search)
        {
            SearchUpdate();
        }
        else if (myCannonState == AICannonState.Attack)
        {
            AttackUpdate();
        }
    }

    /// <summary>
    /// Left empty, so the cannon ignores stuns.
    /// </summary>
    public override void DoStun(float stunTime)
    {
    }

    /// <summary>
    /// Outside the tutorial, Power = level1Power × (1 + level × powerGrowthRate), multiplied by the
    /// red gem percentage for player units, e.g. 10 × (1 + 5 × 0.1) = 15 for an enemy at level 5;
    /// HP uses the same form. The branch reads isPlayerUnit, so DoGen must set it first. The
    /// tutorial ignores targetLevel.
    /// </summary>
    public override void SetLevel(int targetLevel)
    {
        AiUnitStatus currentBuildStatus = Singleton<GameControllUIPanel>.GetInstance.GetBuildStatus(ColorEnum.Red);

        level1Power = currentBuildStatus.Level1Power * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        powerGrowthRate = currentBuildStatus.PowerGrowthRate;

        myDestroyableUnit.level1HP = currentBuildStatus.Level1Hp * Singleton<GameControllUIPanel>.GetInstance.myPowerInformations.SizeMultiplePowers[sizeLevel].multiplePower;
        hpGrowthRate = currentBuildStatus.HpGrowthRate;

        if (Singleton<GameManager>.GetInstance.isTutorialScene)
        {
            Power = level1Power;
            myDestroyableUnit.FullHP = myDestroyableUnit.level1HP;
        }
        else
        {
            if (isPlayerUnit)
            {
                Power = level1Power * Singleton<ValueManager>.GetInstance.GetGemPercantage(ColorEnum.Red) * (1f + targetLevel * powerGrowthRate);
            }
            else
            {
                Power = level1Power * (1f + targetLevel * powerGrowthRate);
            }

            if (isPlayerUnit)
            {
                myDestroyableUnit.FullHP = myDestroyableUnit.level1HP * Singleton<ValueManager>.GetInstance.GetGemPercantage(ColorEnum.Red) * (1f + targetLevel * hpGrowthRate);
            }
            else
            {
                myDestroyableUnit.FullHP = myDestroyableUnit.level1HP * (1f + targetLevel * hpGrowthRate);
            }
        }
    }

    /// <summary>
    /// There is no idle behaviour; this sends the cannon back to Search, stopping any firing
    /// coroutine.
    /// </summary>
    public override void SetUnitStateIdle()
    {
        SetAiStateSearch();
    }

    /// <summary>
    /// Only checked inside shootCoroutine; searching and turning still run while stopped.
    /// </summary>
    public override void StopOn()
    {
        isStop = true;
    }

    public override void StopOff()
    {
        isStop = false;
    }
}
