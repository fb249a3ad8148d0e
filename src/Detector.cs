/*
 * Finds the nearest unit on the opposite side. It asks the FiledObjectManager's enemy or player
 * list, depending on its owner's side, and passes itself and DetectLayerMask.
 */
using UnityEngine;

public class Detector : MonoBehaviour
{
    public LayerMask DetectLayerMask;

    public float SeekArea = 10f;
    
    public AIObject myAiUnit;

    public Transform myTrf;
    
    public DestroyableUnit GetNearestUnit()
    {
        if (myAiUnit.GetIsPalyerUnit())
        {
            return Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.GetNearestUnit(this, DetectLayerMask);
        }
        else
        {
            return Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.GetNearestUnit(this, DetectLayerMask);
        }
    }
}
