/*
 * Builds and animates the stage-select screen. Init first resets every stage button, then
 * activates buttons up to the saved clear count and picks a default target. It may then mark a
 * random cleared stage as a bonus and scrolls the grid toward the latest row. targetButton holds
 * the one selected button, set through TargetStageSet. MoveToStageScene slides the panels
 * off-screen and loads that button's stage when the last tween ends. FirstDirection plays the
 * entry animation, with a curtain intro only the first time GameManager.viewSuperInit is unset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class StageSelectPanel : MonoBehaviour {
	public TitleUIPannel myTitleUiPanel;
	public Sprite Stage_btn;
	public Sprite Selected_Stage_btn;
	public RectTransform myTrf;
	public Text stageText;

	public void Init()
	{
		Singleton<GameManager> .GetInstance.LastTutorialNumber = myTutorialStageSelectButtons.Length;
		Singleton<GameManager> .GetInstance.LastStageNumber = myStageSelectButtons.Length;
		Singleton<GameControllUIPanel> .GetInstance.OffControllerPanel ();
		// BasicButtonSet must run before StageButtonsSet: it sets each button's myStageValue and
		// dims it, and the later steps rely on both.
		BasicButtonSet ();
		TutorialStageButtonSet ();
		StageButtonsSet ();
        GetBonusJam();
        SetButtonsPosition ();
	}
    void GetBonusJam()
    {

    }

	[HideInInspector]
	public StageSelectButton targetButton;
	public StageSelectButton[] myTutorialStageSelectButtons;
	public StageSelectButton[] myStageSelectButtons;

	void BasicButtonSet()
	{
		for (int i = 0; i < myStageSelectButtons.Length; i++) {
			myStageSelectButtons [i].Init (i);
		}

	}

	void StageButtonsSet()
	{
		// Number of cleared regular stages; buttons with indices below it are cleared, and the one
		// at that index is the next playable stage.
		int myMaxClearStage = Singleton<ValueManager> .GetInstance.lastClearStageNumberSaver.GetValue ();

		for (int i = 0; i < myTutorialStageSelectButtons.Length; i++) {
			myTutorialStageSelectButtons [i].ActiveButtonWithClearInfomation ();
		}

		for (int i = 0; i < myMaxClearStage; i++) {
			myStageSelectButtons [i].ActiveButtonWithClearInfomation ();
		}

		// If stages remain, unlock and select the next one; if all are cleared, select the last.
		// Example: 3 buttons and 3 cleared selects index 2.
		if(myMaxClearStage < myStageSelectButtons.Length)
		{
			myStageSelectButtons [myMaxClearStage].ActiveButtonLastStage ();
			myStageSelectButtons [myMaxClearStage].SelectButton ();
		}
		else 
		{
			myStageSelectButtons [myMaxClearStage-1].SelectButton ();
		}
		// With no regular stage cleared and the bonus jam not yet collected, this overrides the
		// earlier selection with the first tutorial stage that has zero stars.
		if(myMaxClearStage == 0 && !Singleton<ValueManager>.GetInstance.GetBonusJam.GetValue())
		{
			for (int i = 0; i < myTutorialStageSelectButtons.Length; i++) {
				if (Singleton<ValueManager> .GetInstance.TutorialRRateStarLoad(i+1) == 0) {
					myTutorialStageSelectButtons [i].SelectButton ();
					break;
				}
			}
		}

        SetBonusStage();
	}

	void TutorialStageButtonSet()
	{
		for (int i = 0; i < myTutorialStageSelectButtons.Length; i++) {
			myTutorialStageSelectButtons [i].ActiveButtonWithClearInfomation ();
		}
	}


	public int bonusPercentage = 30;
	void SetBonusStage()
	{
		int stageNum = Singleton<ValueManager>.GetInstance.lastClearStageNumberSaver.GetValue();
		// Bonus stages need at least 4 cleared stages, since targets are drawn from index 4
		// upward.
		if (stageNum < 4)
		{
			return;
		}

		// Proceeds only for rolls 0 through 30 of 0 to 99, about a 31% chance with the default 30.
		if (Random.Range(0, 100) > bonusPercentage)
		{
			return;
		}
		BounsPanel.gameObject.SetActive(true);
		int bonusTarget = 2;
		// Unity's integer Range excludes the max, so this picks a cleared stage index from 4 below
		// stageNum. Example: stageNum 7 gives 4, 5 or 6.
		int targetStage = Random.Range(4, stageNum);
		myStageSelectButtons[targetStage].isBonusStage = true;
		Singleton<GameManager>.GetInstance.BonusValue = bonusTarget;
		// Reparents the badge onto the chosen button and zeroes its anchored position so it sits
		// on that button.
		BounsPanel.parent = myStageSelectButtons[targetStage].GetComponent<RectTransform>();
		BounsPanel.anchoredPosition = Vector2.zero;
		BounsPanelText.text = "X" + bonusTarget;
	}

    [FoldoutGroup("BonusStage")]
    public RectTransform BounsPanel;
    [FoldoutGroup("BonusStage")]
    public Text BounsPanelText;

	public void TargetStageSet(StageSelectButton btn)
	{
		// Restores the normal sprite on the previous target before switching, so only one button
		// looks selected.
		if (targetButton != null) {
			targetButton.DisableTargetButton ();
		}

		if (Singleton<GameManager>.GetInstance.isTutorialScene == true) {
			stageText.text = "T" + btn.myStageValue;	
		} else {
			stageText.text = btn.myStageValue.ToString ();
		}
		targetButton = btn;
	}

	public RectTransform stagePanelTrf;
	public RectTransform levelUpPanelTrf;
	public RectTransform fixingPanelTrf;
	public RectTransform fixingLowButtonsTrf;

	public void FirstDirection()
	{
		// Starts all three panels off-screen, with the low buttons 640 below and the fixing and
		// stage panels 2048 to either side, so the tweens slide them in.
		fixingLowButtonsTrf.anchoredPosition = Vector2.up * -640;
		fixingPanelTrf.anchoredPosition = Vector2.right * -2048;
		stagePanelTrf.anchoredPosition = Vector2.right * 2048;
		if (Singleton<GameManager>.GetInstance.viewSuperInit == true) {
			firstUiOn ();
		} else {
			Singleton<GameManager>.GetInstance.viewSuperInit = true;
			// First entry only: the curtains start at 4x scale and bounce down to normal over 1.5
			// seconds. Then, after a 0.5 second pause, the UI slides in.
			LeftCuttonTrf.localScale = 4 * Vector2.one;
			RightCuttonTrf.localScale = 4 * Vector2.one;
			Singleton<GameControllUIPanel> .GetInstance.FirstHide ();
			LeftCuttonTrf.DOScale (1, 1.5f).SetEase (Ease.OutBounce);
			RightCuttonTrf.DOScale (1, 1.5f).SetEase (Ease.OutBounce).OnComplete (() => StartCoroutine (firstUiOnCor ()));
		}
	}

	IEnumerator firstUiOnCor()
	{
		yield return new WaitForSeconds (0.5f);
		firstUiOn ();
	}

	void firstUiOn()
	{
		// Once the curtains fade out, the low buttons, fixing panel and stage panel slide in,
		// staggered by 0.1 seconds. A pending store request opens the store only after the low
		// buttons arrive.
		LeftCutton.DOFade (0, 0.5f).SetEase (Ease.Linear);
		RightCutton.DOFade (0, 0.5f).SetEase (Ease.Linear).OnComplete (() => {
			Singleton<GameControllUIPanel> .GetInstance.FirstShow ();
			fixingLowButtonsTrf.DOAnchorPosY (125, sceneMoveTweenDur).SetEase (Ease.OutBack).OnComplete(()=>{
				if (Singleton<GameManager> .GetInstance.viewStorePanel == true) {
					Singleton<GameManager> .GetInstance.viewStorePanel = false;
					myTitleUiPanel.StorePanelTween ();
				}
			});
			fixingPanelTrf.DOAnchorPosX (0, sceneMoveTweenDur).SetEase (Ease.OutBack).SetDelay (0.1f);
			stagePanelTrf.DOAnchorPosX (0, sceneMoveTweenDur).SetEase (Ease.OutBack).SetDelay (0.2f);
		});
	}

	public void MoveToStageScene()
	{
		if (targetButton != null) {

			// The bonus flag is pushed to GameManager before the exit animation, so the loaded
			// stage sees the right mode.
			if(targetButton.isBonusStage == true)
			{
				Singleton<GameManager>.GetInstance.BonusModeOn();
			}else {
				Singleton<GameManager>.GetInstance.BonusModeOff ();
			}
				// Panels exit in directions that depend on whether the title panel is in its basic
				// or level-up state. The scene loads on the low buttons' tween, which has the
				// longest delay and so ends last.
				if (myTitleUiPanel.myTitleUIPannelState == TitleUIPannelState.Basic) {
					stagePanelTrf.DOAnchorPosX (-2048, sceneMoveTweenDur).SetEase (Ease.InBack);
					fixingPanelTrf.DOAnchorPosX (2048, sceneMoveTweenDur).SetEase (Ease.InBack).SetDelay (0.1f);
					fixingLowButtonsTrf.DOAnchorPosY (-640, sceneMoveTweenDur).SetEase (Ease.InBack).SetDelay (0.2f).OnComplete ( () => Singleton<GameManager>.GetInstance.StageSceneLoad (targetButton.myStageValue));
				} else {
					levelUpPanelTrf.DOAnchorPosX (2048, sceneMoveTweenDur).SetEase (Ease.InBack);
					fixingPanelTrf.DOAnchorPosX (-2048, sceneMoveTweenDur).SetEase (Ease.InBack).SetDelay (0.1f);
					fixingLowButtonsTrf.DOAnchorPosY (-640, sceneMoveTweenDur).SetEase (Ease.InBack).SetDelay (0.2f).OnComplete ( () => Singleton<GameManager>.GetInstance.StageSceneLoad (targetButton.myStageValue));
				}

		}
	}

	#region viewSetting

    public RectTransform myViewPortTrf;
    public int horizonCount = 5;
    public float AddFloorValue = 246f;

	public void SetButtonsPosition()
	{
		int now = Singleton<ValueManager>.GetInstance.lastClearStageNumberSaver.GetValue ();
		// Row of the latest cleared stage. From the fourth row on, the grid scrolls up one
		// AddFloorValue per extra row. Example: 17 cleared with 5 per row gives row 3 and an
		// offset of 246.
		int lastLine = now / horizonCount;
		if (lastLine > 2) {
			myViewPortTrf.anchoredPosition = Vector2.up * AddFloorValue * (lastLine - 2);
		}
	}
	#region panelMove variables

    public float sceneMoveTweenDur = 0.5f;
    public Image LeftCutton;
    public Image RightCutton;
    public RectTransform LeftCuttonTrf;
    public RectTransform RightCuttonTrf;

	#endregion
	#endregion

}
