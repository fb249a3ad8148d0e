/*
 * Loads a scene by build index, then hides this panel and shows two other objects; the level
 * buttons call UpgradeLevel with +1 or -1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UnitManagePanel : MonoBehaviour
{
    public GameObject myObject;
    public GameObject myObject2;
    public Text[] texts;

    public void MoveStage(int i)
    {
        SceneManager.LoadScene(i);

        gameObject.SetActive(false);
        myObject.SetActive(true);
        myObject2.SetActive(true);
    }

    public void DebugLevelUp(int targetIndex)
    {
        UpgradeLevel(targetIndex, 1);
    }

    public void DebugLevelDown(int targetIndex)
    {
        UpgradeLevel(targetIndex, -1);
    }

    public void UpgradeLevel(int targetIndex, int plusValue)
    {
    }
}
