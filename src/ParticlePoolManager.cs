/*
 * Keeps inactive ParticleObject instances in poolList for reuse. PopObject takes the oldest one,
 * or creates a copy of poolObject under this transform when the list is empty. Each ParticleObject
 * returns itself through PushObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlePoolManager : MonoBehaviour
{
    public ParticleObject poolObject;
    public List<ParticleObject> poolList;

    public ParticleObject PopObject()
    {
        ParticleObject t;
        if (poolList.Count == 0)
        {
            t = Instantiate(poolObject.gameObject).GetComponent<ParticleObject>();
            t.transform.parent = this.transform;
        }
        else
        {
            t = poolList[0];
            poolList.RemoveAt(0);
        }
        return t;
    }

    /// <summary>
    /// Appends to the end, so objects are reused in the order they were returned.
    /// </summary>
    public void PushObject(ParticleObject pushedObject)
    {
        poolList.Add(pushedObject);
    }
}
