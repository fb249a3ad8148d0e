/*
 * Pool of DamageFont objects. PopObject takes the oldest pushed item, or instantiates a copy of
 * poolObject under this transform when the list is empty. Popped items are not activated here.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageFontPoolManager : MonoBehaviour
{
    public DamageFont poolObject;
    public List<DamageFont> poolList;

    public DamageFont PopObject()
    {
        DamageFont t;
        if (poolList.Count == 0)
        {
            t = Instantiate(poolObject.gameObject).GetComponent<DamageFont>();
            t.transform.parent = this.transform;
        }
        else
        {
            t = poolList[0];
            poolList.RemoveAt(0);
        }
        return t;
    }

    public void PushObject(DamageFont pushedObject)
    {
        poolList.Add(pushedObject);
    }
}
