/*
 * Every GenGap seconds, spawns an enemy at a random point between MinV2 and MaxV2 on the x and z
 * axes, at height 0. The enemy comes from a UnitPoolManager picked at random. Start runs as a
 * coroutine that loops for as long as the object lives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomGenerator : MonoBehaviour
{
    public UnitPoolManager[] enemyCardInfos;
    public Transform MaxV2, MinV2;
    public float GenGap;

    // Use this for initialization
    IEnumerator Start()
    {
        while (true)
        {
            RandomEnemyGen(new Vector3(UnityEngine.Random.Range(MinV2.position.x, MaxV2.position.x), 0, UnityEngine.Random.Range(MinV2.position.z, MaxV2.position.z)));
            yield return new WaitForSeconds(GenGap);
        }
    }

    void RandomEnemyGen(Vector3 GenPosition)
    {
        // The integer form of Range excludes its maximum, so every pool index is equally likely.
        int aiRand = UnityEngine.Random.Range(0, enemyCardInfos.Length);
        UnitInfo unit = enemyCardInfos[aiRand].PopObject();
        unit.ActiveObject(GenPosition, false, null);
    }
}
