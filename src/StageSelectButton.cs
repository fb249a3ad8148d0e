/*
 * Drives one numbered stage button on the stage-select screen. Init dims it and computes its clear
 * reward, and the panel then unlocks it with star ratings or as the next playable stage. A first
 * tap selects it: this sets tutorial mode and the reward money, swaps the sprite and tells the
 * panel. A second tap on the already-selected button starts the stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectButton : MonoBehaviour {
	public bool isTutorialStage;
	public Image myImage;
	public StageSelectPanel myStageSelectPanel;
	public GameObject[] RateStarObject;
	public int myStageValue =1;

	public Text StageText;
	void Awake () {

	}

	public int ClearMoney;
	/// <summary>
	/// Expects the zero-based array index. Example: i = 2 gives stage 3, and with growth rate 0.5
	/// and level-1 price 100, the reward is ((2 × 0.5) + 1) × 100 = 200, truncated to int.
	/// </summary>
	public void Init(int i)
	{
		DisactiveButton ();
		myStageValue = i + 1;
		StageText.text = myStageValue.ToString ();
		ClearMoney = (int)((((myStageValue-1)* Singleton<ValueManager>.GetInstance.PriceBalanceValues.StageRewardPriceValues.PriceGrowthRate) + 1) * Singleton<ValueManager>.GetInstance.PriceBalanceValues.StageRewardPriceValues.Level1Price);
	}

	void Start()
	{
		// Overrides the per-index reward so tutorial stages always pay the level-1 price.
		if(isTutorialStage)	ClearMoney = (int)Singleton<ValueManager>.GetInstance.PriceBalanceValues.StageRewardPriceValues.Level1Price;
	}


	public void ActiveButtonWithClearInfomation()
	{
		myImage.color = Color.white;
		StageText.color = Color.white;
		myImage.raycastTarget = true;

		if(isTutorialStage == true)
		{
			int starCount = 0;

			// Turns on as many leading stars as the saved rating for this stage, so RateStarObject
			// must hold at least that many entries.
			for(int i = 0; i < Singleton<ValueManager>.GetInstance.TutorialRRateStarLoad(myStageValue); i++)
			{
				RateStarObject[i].SetActive(true);
				starCount = i + 1;
			}

			// Hides the jam icon once a tutorial stage has earned at least one star.
			if(starCount > 0) 
			{
				jam.SetActive (false);
			}
		}
		else {
			for(int i = 0; i < Singleton<ValueManager>.GetInstance.RateStarLoad(myStageValue); i++)
			{
				RateStarObject[i].SetActive(true);
			}
		}

	}
	public void ActiveButtonLastStage()
	{
		myImage.color = Color.white;
		StageText.color = Color.white;
		myImage.raycastTarget = true;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Dims the image and number to quarter alpha and disables raycasts, so the button cannot be
	/// tapped until it is re-activated.
	/// </summary>
	public void DisactiveButton()
	{
		Color tempColor;

		tempColor = Color.white;
		tempColor.a = 0.25f;
		myImage.color = tempColor;
		StageText.color = tempColor;
		myImage.raycastTarget = false;
	}

	public void btn_React()
	{
		Singleton<SoundManager>.GetInstance.btnSound.Play ();

		// A second tap on the panel's current target loads the stage instead of reselecting.
		if(myStageSelectPanel.targetButton == this)
		{
			myStageSelectPanel.MoveToStageScene ();
			return;
		}
		SelectButton ();
	}

	public bool isBonusStage;
	public void SelectButton()
	{
		if (isTutorialStage == true) {
			Singleton<GameManager>.GetInstance.TutorialOn ();		
		} else {
			Singleton<GameManager>.GetInstance.TutorialOff ();
		}
		Singleton<GameManager> .GetInstance.inGameInfos.RewardMoney = ClearMoney;
		// Sprite swap must precede TargetStageSet, which restores the previous target's normal
		// sprite.
		this.myImage.sprite = myStageSelectPanel.Selected_Stage_btn;
		myStageSelectPanel.TargetStageSet (this);
		StageFixingText.text = "阶段";
	}

	public Text StageFixingText;
	public void DisableTargetButton()
	{
		this.myImage.sprite = myStageSelectPanel.Stage_btn;
	}

	public GameObject jam;

}
