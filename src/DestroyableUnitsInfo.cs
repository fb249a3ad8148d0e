/*
 * Tracks one side's destroyable units and its nexus, and answers range queries over them.
 * Distances ignore height, because FlatDistance zeroes y before measuring. The nearest-unit
 * searches start with the range as the best distance, so only units strictly inside it can win,
 * and null comes back when none do. Splash searches also take units exactly on the edge. The
 * methods ending in All pass one state call to every listed unit.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DestroyableUnitsInfo
{
    public DestroyableUnit Nexus;
    public List<DestroyableUnit> DestroyableUnitList;

    public void AddDestroyableUnit(DestroyableUnit unit)
    {
        DestroyableUnitList.Add(unit);
    }

    public void RemoveDestroyableUnit(DestroyableUnit unit)
    {
        DestroyableUnitList.Remove(unit);
    }

    float FlatDistance(Vector3 a, Vector3 b)
    {
        a.y = 0;
        b.y = 0;
        return Vector3.Distance(a, b);
    }

    /// <summary>
    /// A unit counts only if the bit for its layer is set in layerMask. For example, a unit on
    /// layer 9 needs bit 1 &lt;&lt; 9 = 512.
    /// </summary>
    public DestroyableUnit GetNearestUnit(Detector detector, LayerMask layerMask)
    {
        DestroyableUnit nearest = null;
        float nearestDistance = detector.SeekArea;
        for (int i = 0; i < DestroyableUnitList.Count; i++)
        {
            if ((layerMask.value & (1 << DestroyableUnitList[i].gameObject.layer)) == 0)
            {
                continue;
            }
            float distance = FlatDistance(detector.myTrf.position, DestroyableUnitList[i].myTrf.position);
            if (distance < nearestDistance)
            {
                nearest = DestroyableUnitList[i];
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    /// <summary>
    /// There is no layer filter here, so any listed unit within area can be returned.
    /// </summary>
    public DestroyableUnit GetNearestUnit(Vector3 position, float area)
    {
        DestroyableUnit nearest = null;
        float nearestDistance = area;
        for (int i = 0; i < DestroyableUnitList.Count; i++)
        {
            float distance = FlatDistance(position, DestroyableUnitList[i].myTrf.position);
            if (distance < nearestDistance)
            {
                nearest = DestroyableUnitList[i];
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    public List<DestroyableUnit> getSplashDamageUnits(Vector3 position, float area)
    {
        List<DestroyableUnit> units = new List<DestroyableUnit>();
        for (int i = 0; i < DestroyableUnitList.Count; i++)
        {
            if (FlatDistance(position, DestroyableUnitList[i].myTrf.position) <= area)
            {
                units.Add(DestroyableUnitList[i]);
            }
        }
        return units;
    }

    /// <summary>
    /// Searches around the target and then removes it, so the main target is left out of the splash
    /// list. Remove drops only its first occurrence.
    /// </summary>
    public List<DestroyableUnit> getSplashDamageUnits(DestroyableUnit target, float area)
    {
        List<DestroyableUnit> units = getSplashDamageUnits(target.myTrf.position, area);
        units.Remove(target);
        return units;
    }

    public void IdleAll()
    {
        for (int i = 0; i < DestroyableUnitList.Count; i++)
        {
            DestroyableUnitList[i].SetIdle();
        }
    }

    public void StopOnAll()
    {
        for (int i = 0; i < DestroyableUnitList.Count; i++)
        {
            DestroyableUnitList[i].SetStopOn();
        }
    }

    public void StopOffAll()
    {
        for (int i = 0; i < DestroyableUnitList.Count; i++)
        {
            DestroyableUnitList[i].SetStopOff();
        }
    }
}
