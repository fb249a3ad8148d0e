/*
 * Pool of units. PopObject takes the oldest pushed item, or instantiates a copy of poolObject
 * under this transform when the list is empty; PushObject appends.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitPoolManager : MonoBehaviour
{
    public UnitInfo poolObject;
    public List<UnitInfo> poolList;
    public GameObject GhostObject;

    public UnitInfo PopObject()
    {
        UnitInfo t;
        if (poolList.Count == 0)
        {
            t = Instantiate(poolObject.gameObject).GetComponent<UnitInfo>();
            t.transform.parent = this.transform;
        }
        else
        {
            t = poolList[0];
            poolList.RemoveAt(0);
        }
        return t;
    }

    public void PushObject(UnitInfo pushedObject)
    {
        poolList.Add(pushedObject);
    }
}
