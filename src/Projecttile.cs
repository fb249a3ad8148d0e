/*
 * Pooled projectile. ActiveObject places and shows it, optionally reparenting it. ShootToTarget
 * tweens it to the target's waist position taken at launch, applies Power on arrival and returns
 * it to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class Projecttile : MonoBehaviour
{
    public ProjecttilePoolManager myPoolManager;
    public Transform myTrf;
    public GameObject myObj;
    public float Power;

    private void Awake()
    {
        if (myTrf == null)
        {
            myTrf = this.transform;
        }
        if (myObj == null)
        {
            myObj = this.gameObject;
        }
    }

    public void SetPower(float p)
    {
        Power = p;
    }

    public void ActiveObject(Vector3 Position, Transform parent = null)
    {
        if (parent != null)
        {
            myTrf.parent = parent;
        }
        myTrf.position = Position;
        myObj.SetActive(true);
    }

    public void ShootToTarget(DestroyableUnit target, float speed, AIUnit shooter = null)
    {
        // SetSpeedBased makes speed a rate in units per second, not a duration. When BeAttacked
        // returns true and the shooter is not dead, the shooter switches to moving. DisableObject
        // then moves the projectile back under the pool.
        myTrf.DOMove(target.waistTrf.position, speed).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
        {
            if (target.BeAttacked(Power) && shooter != null && shooter.nowState != AIUnitState.Death)
            {
                shooter.SetUnitStateMove();
            }
            DisableObject();
        });
    }

    public void DisableObject()
    {
        myTrf.SetParent(myPoolManager.transform);
        myObj.SetActive(false);
        myPoolManager.PushObject(this);
    }
}
