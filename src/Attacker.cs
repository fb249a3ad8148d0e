/*
 * Delivers the attacks of an AIUnit, one strike per call, dealing Power as damage. Most methods
 * act only while the unit's nowState is Attack, and each targets myAiUnit.target or the units
 * around it. The splash methods pick victims from the list of the side opposite the attacker.
 * Ranged attacks come in two forms. One fires a pooled projectile at once. The other happens in
 * two steps: RangeAttackHeadProvide spawns and holds a missile at the launch point, and
 * RangeDamageHeadAttack later detaches it and fires it, sharing it through HeadMissile.
 */
using System.Collections.Generic;
using UnityEngine;

public class Attacker : MonoBehaviour
{

    public AIUnit myAiUnit;

    public float level1Power = 50;
    public float Power = 10;

    public SplashAttackInfo splashAttackInfo;

    public RangeAttackInfo rangeAttackInfo;

    /// <summary>
    /// hitCount goes up once per NormalAttack and is never reset in this class.
    /// </summary>
    public int hitCount;

    private Projecttile HeadMissile;
    
    private void OnEnable()
    {
        // A unit re-enabled from a pool drops any missile it was still holding.
        HeadMissileErase();
    }
    
    public void HeadMissileErase()
    {
        if (HeadMissile != null)
        {
            HeadMissile.DisableObject();
            HeadMissile = null;
        }
    }
    
    public float GetPower()
    {
        return Power;
    }
    
    public void SetPower(float p)
    {
        Power = p;
    }
    
    private void Awake()
    {
        myAiUnit = GetComponent<AIUnit>();
    }
    
    public void NormalAttack()
    {
        if (myAiUnit.nowState == AIUnitState.Attack)
        {
            this.hitCount++;
            myAiUnit.LookTarget();
            // BeAttacked returns true when the target's HP reaches zero or was already at zero or
            // below. In that case the unit goes back to moving to find a new target.
            if (myAiUnit.target.BeAttacked(Power))
            {
                myAiUnit.SetUnitStateMove();
            }
            Singleton<SoundManager>.GetInstance.bluenitHitSound.Play();
        }
    }
    
    public void SplashDamageAttack()
    {
        if (myAiUnit.nowState == AIUnitState.Attack)
        {
            myAiUnit.LookTarget();
            List<DestroyableUnit> splashDamageUnits;
            // A player unit hits the enemy list and an enemy unit hits the player list.
            if (myAiUnit.GetIsPalyerUnit())
            {
                 splashDamageUnits = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(myAiUnit.target, splashAttackInfo.Area);
            }
            else
            {
                 splashDamageUnits = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(myAiUnit.target, splashAttackInfo.Area);
            }
            
            for (int i = 0; i < splashDamageUnits.Count; i++)
            {
                splashDamageUnits[i].BeAttacked(Power);
            }
            ParticleObject particleObject = splashAttackInfo.myParticlePool.PopObject();
            particleObject.ActiveObject(myAiUnit.target.waistTrf.position);
            if (myAiUnit.target.BeAttacked(Power))
            {
                // The unit switches to move only if it has not entered Death in the meantime.
                if (myAiUnit.nowState != AIUnitState.Death)
                {
                    myAiUnit.SetUnitStateMove();
                }
            }
            Singleton<SoundManager>.GetInstance.redUnitHitSound.Play();
        }
    }
		
    /// <summary>
    /// Unlike the other attacks, this one has no Attack-state check, and its splash is centred on
    /// the attacker's own position.
    /// </summary>
    public void SplashPoisonAttack()
    {
        myAiUnit.LookTarget();
        List<DestroyableUnit> units;
        if (myAiUnit.GetIsPalyerUnit())
        {
            units = Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.getSplashDamageUnits(transform.position,
                splashAttackInfo.Area);
            // The opposing Nexus is added to the victims only when it is the current target.
            if (myAiUnit.target == Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus)
            {
                units.Add(Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus);
            }
        }
        else
        {
            units = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.getSplashDamageUnits(transform.position,
                splashAttackInfo.Area);
            if (myAiUnit.target == Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus)
            {
                units.Add(Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus);
            }
        }
			
        for (int i = 0; i < units.Count; i++)
        {
            // Each victim gets a poison stack (Power / 8 per tick, 0.5 gap, 4 loops) plus Power /
            // 2 at once. Example: Power 80 gives 10 per tick and 40 of direct damage.
            units[i].AddPoison(Power / 8f, 0.5f, 4);
            units[i].BeAttacked(Power / 2f);
        }
        var particleObject = splashAttackInfo.myParticlePool.PopObject();
        particleObject.ActiveObject(myAiUnit.myDestroyalbeUnit.waistTrf.position);
        Singleton<SoundManager>.GetInstance.greenUnitBoomSound.Play();
    }
    
    public void RangeAttackHeadProvide()
    {
        if (myAiUnit.nowState == AIUnitState.Attack)
        {
            // Any held missile is disabled first, so at most one missile is held at a time.
            HeadMissileErase();
            myAiUnit.LookTarget();
            HeadMissile = rangeAttackInfo.myProjectTilePoolManager.PopObject();
            HeadMissile.SetPower(Power);
            HeadMissile.ActiveObject(rangeAttackInfo.missileStartTrf.position, rangeAttackInfo.missileStartTrf2);
            HeadMissile.myTrf.eulerAngles = rangeAttackInfo.missileStartTrf.eulerAngles;
        }
    }
    
    public void RangeDamageHeadAttack()
    {
        if (myAiUnit.nowState == AIUnitState.Attack)
        {
            // Clearing the parent lets the missile fly on its own instead of following the unit's
            // transform.
            HeadMissile.myTrf.parent = null;
            HeadMissile.ShootToTarget(myAiUnit.target, rangeAttackInfo.Speed, myAiUnit);
            // Clearing the reference means a later HeadMissileErase will not disable the missile
            // that is already in flight.
            HeadMissile = null;
            Singleton<SoundManager>.GetInstance.yellowUnitHitSound.Play();
        }
    }
    
    public void RangeDamageAttack()
    {
        if (myAiUnit.nowState == AIUnitState.Attack)
        {
            myAiUnit.LookTarget();
            Projecttile missile = this.rangeAttackInfo.myProjectTilePoolManager.PopObject();
            missile.SetPower(Power);
            // The missile starts from an offset of (0, 0.7, 1.25) in world axes from the launch
            // point. Its rotation is the second transform's rotation turned 180 degrees on x.
            missile.ActiveObject(this.rangeAttackInfo.missileStartTrf.position + new Vector3(0, 0.7f, 1.25f));
            missile.myTrf.eulerAngles = this.rangeAttackInfo.missileStartTrf2.eulerAngles + new Vector3(180, 0, 0);
            missile.ShootToTarget(myAiUnit.target, this.rangeAttackInfo.Speed, myAiUnit);
            Singleton<SoundManager>.GetInstance.yellowUnitHitSound.Play();
        }
    }
}
