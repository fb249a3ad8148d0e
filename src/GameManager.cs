/*
 * Runs a stage from selection to result. It maps a chosen stage number onto a looping set of
 * scenes, loads the matching "stage" or "tutorial" scene, counts down the timer that drives the
 * star rating, and shows the win or lose panel after a delay. StageSceneLoad starts
 * GameStartSceneario, which sets PlusLevelValue, RealStageValue and NowStageNumber before loading.
 * RealStageValue keeps the unmapped number for replay, next-stage, progress and lose counts. The
 * timer runs only after StartRateErase and stops in OffGamingMode. Tutorial state lives in both
 * isTutorialScene and stageEndPanel.isTutorialStage, and TutorialOn and TutorialOff set both
 * together.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{

	[FoldoutGroup("LoopStage")]public int loopEndStage = 46;
	[FoldoutGroup("LoopStage")]public int loopStartStage = 6;
	[FoldoutGroup("LoopStage")]public int[] loopStageLevels;
	public int RealStageValue;
	public int PlusLevelValue;
	[HideInInspector] public bool viewSuperInit;
	[HideInInspector] public bool viewStorePanel;
	public GameState gameState;
	public int NowStageNumber;

	public static string tmpSceneName;

	[HideInInspector] public int LastTutorialNumber;
	[HideInInspector] public int LastStageNumber;

	public bool isTutorialScene; // 튜토리얼 씬
	public bool isBonusStage; // 보너스 스테이지 모드 온

	public int BonusValue = 5; // 추가 레벨값

	public Vector2 dragUpPosition = new Vector2(0f,128f);
	
	public StageEndPanel stageEndPanel;

	public float waitTime = 3f;

	public InGameInfos inGameInfos; // 인게임 기본 정보

	private string stageLoseCountSaverName = "StageLoseCount";
	
	public float OriginTimer = 210f;
	public float TutorialTimer = 300f;

	
	/// <summary>
	/// Stores the raw number in RealStageValue, then wraps any number past loopEndStage back to
	/// loopStartStage with a period of 41. With the defaults 46 and 6: 46 stays 46; 47 gives (41 %
	/// 41) + 6 = 6; 87 gives 81 % 41 + 6 = 46; 88 gives 6 again.
	/// </summary>
	public int GetStageNumber(int buttonStageNumber)
	{
		RealStageValue = buttonStageNumber;
		if (buttonStageNumber <= loopEndStage)
		{
			return buttonStageNumber;
		}
		else
		{
			return (buttonStageNumber - loopStartStage) % 41 + loopStartStage;
		}
	}

	/// <summary>
	/// Chooses the extra level by which pass through the loop the number falls in. Numbers up to
	/// loopEndStage use index 0. With the defaults, 47 gives 41 / 41 = 1 and 88 gives 82 / 41 = 2,
	/// so loopStageLevels needs an entry for every pass reached, or indexing throws.
	/// </summary>
	public void SetPlusLevelValue(int buttonStageNumber)
	{
		if (buttonStageNumber <= loopEndStage)
		{
			PlusLevelValue = loopStageLevels[0];
		}
		else
		{
			PlusLevelValue = loopStageLevels[(buttonStageNumber - loopStartStage) / 41];
		}
	}

	void Start()
	{
		Debug.Log("GameManager Start");
		
		// Scales the offset from a 2208-pixel reference height to the current camera height. For
		// example, 128 becomes 64 on a 1104-pixel screen.
		dragUpPosition.y = dragUpPosition.y * Camera.main.pixelHeight / 2208f; // 작은 해상도에서도 일부 유닛이 배치가 가능하게 변경
		print(Camera.main.pixelHeight);
		print(dragUpPosition);

		// tmpSceneName is static, so a name set before this object starts loads that scene one
		// frame later through debugSceneLoad.
		if (tmpSceneName != null)
		{
			StartCoroutine(debugSceneLoad());
		}
	}

	public void TutorialOn()
	{
		stageEndPanel.isTutorialStage = true;
		isTutorialScene = true;
	}
	public void TutorialOff()
	{
		stageEndPanel.isTutorialStage = false;
		isTutorialScene = false;
	}

	public void BonusModeOn()
	{
		isBonusStage = true;
	}

	public void BonusModeOff()
	{
		isBonusStage = false;
	}
	
	IEnumerator debugSceneLoad()
	{
		yield return null;
		DebugStageSceneLoad(tmpSceneName);
	}
	public delegate void tmpdel();
	public tmpdel callDelegates;
	public void OnGamingMode()
	{
		gameState = GameState.Gaming;
	}

	public void OffGamingMode(bool isWin)
	{
		FiledObjectManager.GetInstance.enemyNexusHpBar.SetHpBarDisable();
		FiledObjectManager.GetInstance.playerNexusHpBar.SetHpBarDisable();
		gameState = GameState.NotGaming;
		if (isWin)
			FiledObjectManager.GetInstance.DestroyAllPlayer();
		else
			FiledObjectManager.GetInstance.DestroyAllEnemy();
		
		// Stops the countdown so the timer does not keep running, or destroy the nexus, after the
		// round has ended.
		StopRateErase();
	}

	/// <summary>
	/// Sets the total and remaining time to the same value so the rating starts full. Run this
	/// before the countdown or IntRateStarCount reads them.
	/// </summary>
	public void SetInGameInfos()
	{
		float timeValue;
		if (isTutorialScene) timeValue = TutorialTimer;
		else timeValue = OriginTimer;
		
		inGameInfos.TotalTimeValue = timeValue;
		inGameInfos.nowTimeValue = timeValue;
	}


	public void GameOver()
	{
		Debug.Log("GameManager GameOver");
		StartCoroutine(WaitAndLosePanelOn());
	}

	/// <summary>
	/// Each call increments and saves a counter keyed by stage number, so calling it records a
	/// loss. The first loss returns 1.
	/// </summary>
	public int GetLoseCount(int stringNumber)
	{
		int returnValue = ObscuredPrefs.GetInt(stageLoseCountSaverName + stringNumber) + 1;
		ObscuredPrefs.SetInt(stageLoseCountSaverName + stringNumber, returnValue);
		print(returnValue);
		return returnValue;
	}


	IEnumerator WaitAndLosePanelOn()
	{
		yield return new WaitForSeconds(waitTime);

		// The first loss on a stage shows the lose panel; the second and later losses show the
		// store popup instead.
		if (GetLoseCount(RealStageValue) > 1)
		{
			//n번째 실패이상일때
			stageEndPanel.PopUpStoreOn();
		}
		else
		{
			//패배창
			stageEndPanel.LosePanelOn();
		}
		LevelEnd();
	}

	IEnumerator WaitAndWinPanelOn()
	{
		yield return new WaitForSeconds(waitTime);
		stageEndPanel.WinPanelOn();
		LevelEnd();
	}

	public void GameClear()
	{
		if (!GameManager.GetInstance.stageEndPanel.isTutorialStage)
		{
			// Progress advances only when the cleared stage is exactly the next uncleared one, so
			// replaying an older stage changes nothing. Tutorials skip this check.
			if (ValueManager.GetInstance.lastClearStageNumberSaver.GetValue() + 1 == RealStageValue)
			{
				ValueManager.GetInstance.LastClearStageNumberPlus();
			}
		}
		
		StartCoroutine(WaitAndWinPanelOn());
	}

	public void GoMainScene()
	{
		Debug.Log("GameManager GoMainScene");
		SceneManager.LoadScene("MainTitle");
		AppsFlyer.setCurrencyCode("GoMainScene");
	}

	public void StageSceneLoad(int SceneName)
	{
		StartCoroutine(GameStartSceneario(SceneName));
	}

	IEnumerator GameStartSceneario(int SceneNumber)
	{
		Debug.Log("GameManager GameStartSceneario");
		OnGamingMode();

		SetPlusLevelValue(SceneNumber);
		SceneNumber = GetStageNumber(SceneNumber);
		NowStageNumber = SceneNumber;

		FiledObjectManager.GetInstance.PlayerNexusSet();

		GameControllUIPanel.GetInstance.UnitCardSlotSetCoolTimeZero();
		// Pads the mapped number to three digits; for example, 7 loads "stage007".
		var tmpNumberString = string.Format("{0:D3}", SceneNumber);
		

		if (GameManager.GetInstance.stageEndPanel.isTutorialStage)
		{
			GameControllUIPanel.GetInstance.GenCardLock();
			SceneManager.LoadScene("tutorial" + tmpNumberString);
		}
		else
		{
			GameControllUIPanel.GetInstance.GenCardUnlock();
			SceneManager.LoadScene("stage" + tmpNumberString);
		}
		GameControllUIPanel.GetInstance.OnControllerPanel();
		
		// Waits one frame after the load request before changing the controller panel.
		yield return null;
		
		
		GameControllUIPanel.GetInstance.CutttonOff(null);
		AppsFlyer.setCurrencyCode("GameStart");
	}


	public void DebugStageSceneLoad(string SceneName)
	{
		OnGamingMode();
		GameControllUIPanel.GetInstance.OnControllerPanel();
		GameControllUIPanel.GetInstance.UnitCardSlotSetCoolTimeZero();
		GameManager.GetInstance.isTutorialScene = false;
		GameControllUIPanel.GetInstance.GenCardUnlock();
		SceneManager.LoadScene(SceneName);
		FiledObjectManager.GetInstance.PlayerNexusSet();
	}

	public void StartRateErase()
	{
		eraseCor = StartCoroutine(RateEraseCor());
	}

	private Coroutine eraseCor;

	public void StopRateErase()
	{
		if (eraseCor != null)
		{
			StopCoroutine(eraseCor);
		}
	}

	/// <summary>
	/// Converts the fraction of time left into a star count between 1 and RateStars. For example,
	/// with 3 stars and 100 of 210 seconds left, floor(3 × 0.476) = 1, which returns 2. With full
	/// time it returns 3, and with no time left it returns 1.
	/// </summary>
	public int IntRateStarCount(int RateStars)
	{
		Debug.Log("GameManager IntRateStarCount");
		float nowTimeValue = inGameInfos.nowTimeValue;
		float totalTime = inGameInfos.TotalTimeValue;
		float leftValue = nowTimeValue / totalTime;
		int returnValue = Mathf.FloorToInt(RateStars * leftValue);
		if (returnValue < RateStars)
		{
			return returnValue + 1;
		}
		else
		{
			return returnValue;
		}
	}

	IEnumerator RateEraseCor()
	{
		// Draws the rating once, then waits while a tutorial is running; Escape is still handled
		// but time does not count down. After that, it counts down every frame, and at zero it
		// calls BeforeDestroy on the player nexus and ends.
		GameControllUIPanel.GetInstance.RateStarImageSet(inGameInfos.nowTimeValue, inGameInfos.TotalTimeValue);
		
		GameControllUIPanel.GetInstance.RateStarZero();
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			GameControllUIPanel.GetInstance.SettingPanelOnOff();
		}
		// isTutorialScene is read again every frame, so the countdown starts as soon as it becomes
		// false.
		while (GameManager.GetInstance.isTutorialScene)
	    {
		    yield return null;
			if(Input.GetKeyDown(KeyCode.Escape)) 
			{
				GameControllUIPanel.GetInstance.SettingPanelOnOff();
			}
	    }
		GameControllUIPanel.GetInstance.RateStarBumping();

		while (true)
		{
			if(Input.GetKeyDown(KeyCode.Escape)) 
			{
				GameControllUIPanel.GetInstance.SettingPanelOnOff();
			}

			inGameInfos.nowTimeValue -= Time.deltaTime;
			
			if (inGameInfos.nowTimeValue <= 0)
			{
				FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.BeforeDestroy();
				yield break;
			}
				
			
			GameControllUIPanel.GetInstance.RateStarImageSet(inGameInfos.nowTimeValue, inGameInfos.TotalTimeValue);
			
			
			yield return null;
		}
	}

	public void Replay()
	{
		Debug.Log("GameManager Replay");
		AppsFlyer.setCurrencyCode("Replay");
		StartCoroutine(RePlayC());
	}
	
	IEnumerator RePlayC()
	{
		Debug.Log("GameManager RePlayC");
		if (stageEndPanel.isTutorialStage)
		{
			isTutorialScene = true;
		}
		yield return new WaitForSeconds(1f);
		// Replays the raw selected number, so the loop mapping and extra level are worked out
		// again.
		StageSceneLoad(RealStageValue);
	}

	public void GoNextStage()
	{
		Debug.Log("GameManager GoNextStage");
		AppsFlyer.setCurrencyCode("GoNextStage");
		StartCoroutine(GoNextStageC());
	}

	IEnumerator GoNextStageC()
	{
		if (stageEndPanel.isTutorialStage)
		{
			isTutorialScene = true;
		}

		yield return new WaitForSeconds(1);
		
		// After the last tutorial, tutorial mode is turned off and real stage 1 starts; otherwise
		// the next raw number is loaded.
		if(isTutorialScene && RealStageValue == LastTutorialNumber)
		{
			TutorialOff();
			StageSceneLoad(1);
		}
		else
		{
			StageSceneLoad(RealStageValue + 1);
		}

	}

	/// <summary>
	/// Returns an iterator only, so the caller must run it with StartCoroutine for the one-second
	/// delay and PushAll to happen.
	/// </summary>
	public IEnumerator DestroyAll()
	{
		yield return new WaitForSeconds(1f);
		FiledObjectManager.GetInstance.PushAll();
	}
	
	public void LevelEnd()
	{
		Debug.Log("GameManager LevelEnd");
		AppsFlyer.setCurrencyCode("LevelEnd");
	}
}
