/*
 * Pools FireBall objects. PopObject takes the oldest pushed instance, or creates a new one under
 * this transform when the list is empty; PushObject returns an instance for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireBallPoolManager : MonoBehaviour
{
    public FireBall poolObject;
    public List<FireBall> poolList;

    public FireBall PopObject() {
        if (poolList.Count == 0)
        {
            FireBall newObj = Instantiate(poolObject.gameObject).GetComponent<FireBall>();
            newObj.transform.parent = this.transform;
            return newObj;
        }
        else {
            FireBall returnObj = poolList[0];
            poolList.RemoveAt(0);
            return returnObj;
        }
    }
    /// <summary>
    /// There is no duplicate check, so pushing the same object twice lets PopObject hand it out
    /// twice.
    /// </summary>
    public void PushObject(FireBall pushedObject) {
        poolList.Add(pushedObject);
    }
}
