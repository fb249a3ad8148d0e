/*
 * Pool of projectiles. PopObject takes the oldest pushed item, or instantiates a copy of
 * poolObject under this transform when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjecttilePoolManager : MonoBehaviour
{
    public Projecttile poolObject;
    public List<Projecttile> poolList;

    public Projecttile PopObject()
    {
        Projecttile t;
        if (poolList.Count == 0)
        {
            t = Instantiate(poolObject.gameObject).GetComponent<Projecttile>();
            t.transform.parent = this.transform;
        }
        else
        {
            t = poolList[0];
            poolList.RemoveAt(0);
        }
        return t;
    }

    public void PushObject(Projecttile pushedObject)
    {
        poolList.Add(pushedObject);
    }
}
