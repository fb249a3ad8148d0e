/*
 * Sets up a battle stage. When no GameManager exists yet, Awake goes through scene index 1 and
 * then reloads this stage. Otherwise Start spawns the enemy nexus, fills in the in-game info,
 * places both nexus HP bars, starts the rate erase and sends Google Analytics events that differ
 * for tutorial stages and normal stages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour
{
    public AINexus EnemyNexus;
    public int rewardMoney = 100;

    void Awake()
    {
        // Null means the stage was opened on its own, so SceneTest reloads it after scene 1 has
        // loaded.
        if (GameManager.GetInstance == null)
        {
            StartCoroutine(SceneTest());
        }
    }

    void Start()
    {
        // Every step below reads GameManager.GetInstance, so without one this instance does
        // nothing and waits for the reload that SceneTest starts.
        if (GameManager.GetInstance == null)
        {
            return;
        }
        DoAddNexus();
        GameManager.GetInstance.SetInGameInfos();
        HpBarPostionOn();
        GameManager.GetInstance.StartRateErase();

        if (GameManager.GetInstance.isTutorialScene)
        {
            if (!ValueManager.GetInstance.CheckTutorialStageFirst(GameManager.GetInstance.RealStageValue))
                GoogleAnalyticsV3.instance.LogEvent("STGAE_TRACKING", "STAGE_START_FIRST", "Tutorial Stage Name: " + GameManager.GetInstance.RealStageValue, 0);

        }
        else
        {
            // The try count is raised before GetStrageTryCount is read for the try-count event
            // below.
            ValueManager.GetInstance.PlusGetStrageTryCount(GameManager.GetInstance.RealStageValue);

            if (!ValueManager.GetInstance.CheckStageFirst(GameManager.GetInstance.RealStageValue))
                GoogleAnalyticsV3.instance.LogEvent("STGAE_TRACKING", "STAGE_START_FIRST", "Stage Name: " + GameManager.GetInstance.RealStageValue, 0);

            GoogleAnalyticsV3.instance.LogEvent("STGAE_TRACKING", "STAGE_TRY_COUNT", "Stage Name: " + GameManager.GetInstance.RealStageValue, ValueManager.GetInstance.GetStrageTryCount(GameManager.GetInstance.RealStageValue));
        }
    }

    public void DoAddNexus()
    {
        EnemyNexus.DoGen(false);
        EnemyNexus.SettLevelInformation();
    }

    void HpBarPostionOn()
    {
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.GetComponent<AINexus>().SetHpBarPosition();
        FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.Nexus.GetComponent<AINexus>().SetHpBarPosition();
    }

    IEnumerator SceneTest()
    {
        string sceneName = SceneManager.GetActiveScene().name;
        // LoadScene takes effect on the next frame, so GetActiveScene below still returns this
        // stage's own scene.
        SceneManager.LoadScene(1);
        GameManager.tmpSceneName = SceneManager.GetActiveScene().name;
        yield return null; SceneManager.LoadScene(sceneName);
    }
}
