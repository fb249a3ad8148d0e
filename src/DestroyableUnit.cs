/*
 * Holds the HP and side registration of anything that can be hit. Init registers the unit in the
 * player or enemy list according to its owner AI and fills HP. BeAttacked and BeMagicAttacked
 * lower HP and show a damage number. When HP hits zero they invoke DeathAnimation and unregister
 * the unit. AfterDestroy sinks the object and then returns it to its pool or deactivates it. Stun,
 * buff, poison and stop requests are passed on to the owner AI.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class DestroyableUnit : MonoBehaviour
{
    public UnitInfo myUnitInfo;

    public AIObject myAiUnit;

    public Transform myTrf;
    public Transform waistTrf;

    public float level1HP = 100;
    public float FullHP = 100;
    public float HP;

    public float attackedableRadius = 1f;

    [HideInInspector] public float tmpDistance = 0;

    [SerializeField] public UnityEvent DeathAnimation;

    /// <summary>
    /// This is a divisor on magic damage: at 2, magic deals half damage. At 0, magic subtracts
    /// nothing and shows no number.
    /// </summary>
    public float GetMagicDamageRate = 1f;
    
    public void Init()
    {
        if (myTrf == null)
        {
            myTrf = transform;
        }
        if (myAiUnit != null)
        {
            if (myAiUnit.GetIsPalyerUnit())
            {
                Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.AddDestroyableUnit(this);
            }
            else
            {
                Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.AddDestroyableUnit(this);
            }
        }
        HPSet();
    }

    public void HPSet()
    {
        HP = FullHP;
    }

    public float HpRate()
    {
        // Example: HP 30 of FullHP 120 gives 0.25. After RemoveUnitInfo, HP is -1, so the rate
        // goes negative.
        return HP / FullHP * 1f;
    }

    public bool BeMagicAttacked(float getDamage)
    {
        // A unit whose HP is already zero or below is left unchanged, and true is returned as if
        // it had been killed.
        if (HP > 0f)
        {
            if (GetMagicDamageRate != 0f)
            {
                // Example: 40 magic damage with a rate of 2 removes 20 HP.
                HP -= getDamage / GetMagicDamageRate;
                DamageFont damage = Singleton<CommonParticleManager>.GetInstance.damageFontPoolManager.PopObject();
                damage.ActiveObject(myTrf, getDamage / GetMagicDamageRate);
            }
            if (HP <= 0f)
            {
                // HP is clamped to 0 here, but BeforeDestroy then sets it to -1 through
                // RemoveUnitInfo.
                HP = 0f;
                BeforeDestroy();
                return true;
            }

            return false;
        }

        return true;
    }
    
    public bool BeAttacked(float getDamage)
    {
        if (HP > 0f)
        {
            HP -= getDamage;
            DamageFont damage = Singleton<CommonParticleManager>.GetInstance.damageFontPoolManager.PopObject();
            // Normal hits show the damage number at waistTrf; magic hits show it at myTrf.
            damage.ActiveObject(waistTrf, getDamage);
            if (HP <= 0f)
            {
                HP = 0f;
                BeforeDestroy();
                return true;
            }

            return false;
        }

        return true;
    }

    public void BeforeDestroy()
    {
        DeathAnimation.Invoke();
        RemoveUnitInfo();
    }

    public void RemoveUnitInfo()
    {
        // HP -1 marks the unit as removed, so later hits return true without changing it.
        HP = -1;
        if (myAiUnit != null)
        {
            if (myAiUnit.GetIsPalyerUnit())
            {
                Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.RemoveDestroyableUnit(this);
            }
            else
            {
                Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.RemoveDestroyableUnit(this);
            }
        }
    }

    /// <summary>
    /// Removes the unit at once, with no death animation.
    /// </summary>
    public void instantPush()
    {
        if (myUnitInfo == null)
        {
            RemoveUnitInfo();
            gameObject.SetActive(false);
        }
        else
        {
            RemoveUnitInfo();
            myUnitInfo.DisableObject();
        }
    }

    public void AfterDestroy()
    {
        // SetSpeedBased turns 4 into a speed, so the sink moves at 4 units per second down to y =
        // -5. Starting from y = 0 it takes 1.25 s.
        myTrf.DOMoveY(-5f, 4f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
        {
            if (myUnitInfo == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                myUnitInfo.DisableObject();
            }
        });
    }
    
    public void SetIdle()
    {
        myAiUnit.SetUnitStateIdle();
    }

    public void SetStopOn()
    {
        myAiUnit.StopOn();
    }

    public void SetStopOff()
    {
        myAiUnit.StopOff();
    }

    public void SetStun(float stunTime)
    {
        // The type check is exact, so stuns reach only an owner of type AIUnit itself, not a
        // subclass.
        if (myAiUnit.GetType() == typeof(AIUnit))
        {
            myAiUnit.DoStun(stunTime);
        }
    }
    
    public void AddBuff(YellowMagicCircle yMC, float BuffTime)
    {
        if (myAiUnit != null)
        {
            if (myAiUnit.GetType() == typeof(AIUnit))
            {
                AIUnit aIUnit = myAiUnit as AIUnit;
                aIUnit.AddBuff(yMC, BuffTime);
            }
        }
    }

    public void AddPoison(float Damage, float GapTime, int loopCount)
    {
        if (myAiUnit != null)
        {
            if (myAiUnit.GetType() == typeof(AIUnit))
            {
                AIUnit aIUnit = myAiUnit as AIUnit;
                aIUnit.AddPoisionStack(Damage, GapTime, loopCount);
            }
        }
    }
}
