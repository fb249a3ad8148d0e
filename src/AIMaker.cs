/*
 * Spawns one unit when the scene starts: it pops a unit of the configured color and size from the
 * build card pool at its own position, sets its level, then deactivates itself so it runs only
 * once.
 */
using UnityEngine;

public class AIMaker : MonoBehaviour
{
    #region SERIALIZED FIELDS

    public int Level = 0;

    public ColorEnum GenColor;

    public SizeEnum GenSize;

    #endregion SERIALIZED FIELDS

    private void Start()
    {
        // Past loopEndStage, the serialized Level is replaced by loopEndStage; otherwise the
        // Inspector value is used unchanged.
        if (Singleton<GameManager>.GetInstance.NowStageNumber > Singleton<GameManager>.GetInstance.loopEndStage)
        {
            Level = Singleton<GameManager>.GetInstance.loopEndStage;
        }

        UnitInfo newUnit =
            Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Build].DB_DropCardDatas.GetCardByIndexNumber((int)GenColor, (int)GenSize).TargetPoolManager.PopObject();
        newUnit.ActiveObject(transform.position, false, null);
        newUnit.myAIUnit.SetLevel(Level);
        gameObject.SetActive(false);
    }
}
