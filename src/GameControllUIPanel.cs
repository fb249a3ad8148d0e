/*
 * Runs the in-game HUD as a singleton. It fans calls out over every unit card slot: loading level
 * and equip data, resetting cooldowns, switching generation on or off, and clearing cards. It also
 * animates the rating stars, the two sliding cutton panels, the settings and coin bars and the
 * rate-us popup. It looks up balance entries by enum index. Start loads the graphics quality, sets
 * the drag threshold from screen density, and copies an IAP no-ads flag into the saved no-ads
 * value.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameControllUIPanel : Singleton<GameControllUIPanel>
{
    public UnitPowerInformations myPowerInformations;
    /// <summary>
    /// GetIsUsableCard and SetUsableCard index this array by (int)CardCategory, so the slot order
    /// has to match that enum's order.
    /// </summary>
    public UnitCardSlot[] unitCardSlots;
    private const float inchToCm = 2.54f;

    [SerializeField] private EventSystem eventSystem;
    /// <summary>
    /// Drag distance in centimetres. SetDragThreshold converts it to pixels once, so a drag feels
    /// the same length on screens of different density.
    /// </summary>
    [SerializeField] private float dragThresholdCM = 0.5f;

    public GameObject ControllerPanel;
    
    public Image[] RateStars;
    public Image[] RateStarsBackGround;
    
    public RectTransform LeftCutton;
    public GameObject BT;
    public RectTransform RightCutton;
    public GameObject TS;
    /// <summary>
    /// CutttonOff sets this to true and CutttonOn sets it to false.
    /// </summary>
    public bool isCuttonON;

    public GameObject TouchLockPanel;

    public RectTransform SettingButton;

    public NoAdsPopUp noAdsPopUp;
    
    public TutorialPanel tutorialPanel;

    public RectTransform SettingTrf;
    public RectTransform CoinTrf;

    public SettingPanel mySettingPlanel;

    [FoldoutGroup("RateUs")] public GameObject RateUsPanel;
    [FoldoutGroup("RateUs")] public Image RateUsPanelImage;

    [FoldoutGroup("RateUs")] public RectTransform RateUsFrame;
    /// <summary>
    /// Lets RateUsCloseTween ignore a close request when the panel is already closing or closed.
    /// </summary>
    private bool isRateUsPanelOpen;
    
    public PopUpStore myPopUpStore;

    /// <summary>
    /// Converts centimetres to pixels as cm * dpi / 2.54, truncated to an int: 0.5 cm at 326 dpi
    /// gives 0.5*326/2.54 = 64.17, so 64 pixels. Unity reports Screen.dpi as 0 when it cannot
    /// determine it, which gives a threshold of 0. Nothing is set when no EventSystem is assigned.
    /// </summary>
    private void SetDragThreshold()
    {
        if( eventSystem != null )
        {
            eventSystem.pixelDragThreshold =
                (int)( dragThresholdCM * Screen.dpi / inchToCm );
        }
    }
    // Start is called before the first frame update
    private void Start()
    {
        CheckIOS();
        Singleton<ValueManager>.GetInstance.LoadGrapicQuality();
        SetDragThreshold();
        // Copies the IAP manager's no-ads flag into the saved no-ads value so it persists.
        if (Singleton<IapManager>.GetInstance.DUCK_NOADS)
        {
            print("dd");
            Singleton<ValueManager>.GetInstance.NoAdsSaver.SetValue(true);
        }
    }

    public void LoadAllLevelValues()
    {
        // Each slot reloads its level values first and only then sets its cooldown, so the
        // cooldown step sees the new levels.
        for (int i = 0; i < unitCardSlots.Length; i++)
        {
            unitCardSlots[i].DB_DropCardDatas.LoadLevelValues();
            unitCardSlots[i].SetCoolTimeByLevel();
        }
    }
    public void LoadAllEquipValues()
    {
        for (int i = 0; i < unitCardSlots.Length; i++)
        {
            unitCardSlots[i].DB_DropCardDatas.LoadEquipValues();
        }
    }

    public void UnitCardSlotSetCoolTimeZero()
    {
        for (int i = 0; i < unitCardSlots.Length; i++)
        {
            unitCardSlots[i].SetCoolTimeZero();
        }
    }

    public void GenCardLock()
    {
        // Sets isGenUnlock on every slot: false here, true in GenCardUnlock.
        for (int i = 0; i < unitCardSlots.Length; i++)
        {
            unitCardSlots[i].isGenUnlock = false;
        }
    }
    
    public void GenCardUnlock()
    {
        for (int i = 0; i < unitCardSlots.Length; i++)
        {
            unitCardSlots[i].isGenUnlock = true;
        }
    }

    public void ClearAllCard()
    {
        for (int i = 0; i < unitCardSlots.Length; i++)
        {
            unitCardSlots[i].CardClear();
        }
    }

    public void OnControllerPanel()
    {
        ControllerPanel.SetActive(true);
    }
    public void OffControllerPanel()
    {
        ControllerPanel.SetActive(false);

    }

    //Rate Star
    public void RateStarZero()
    {
        // Shrinks every star to zero scale and hides the backgrounds, which is the starting state
        // RateStarBumping animates from. The background loop is bounded by RateStars.Length, so
        // both arrays are walked in parallel.
        for (int i = 0; i < RateStars.Length; i++)
        {
            RateStars[i].GetComponent<RectTransform>().localScale = Vector2.zero;
        }

        for (int i = 0; i < RateStars.Length; i++)
        {
            RateStarsBackGround[i].enabled = false;
        }
    }

    public void RateStarBackGroundOn()
    {
        for (int i = 0; i < RateStars.Length; i++)
        {
            RateStarsBackGround[i].enabled = true;
        }
    }
    
    public void RateStarBumping()
    {
        
        // Every star but the last pops to full scale 0.3 s after the previous one. The last star
        // gets its own tween so that its completion can switch the backgrounds on. With 3 stars
        // the delays are 0, 0.3 and 0.6 s, and the backgrounds appear at 1.1 s. At least one star
        // is required.
        for (int i = 0; i < RateStars.Length - 1 ; i++)
        {
            RateStars[i]
                .GetComponent<RectTransform>()
                .DOScale(1, 0.5f).SetEase(Ease.OutBack)
                .SetDelay(i * .3f);
        }
        
        RateStars[RateStars.Length - 1]
            .GetComponent<RectTransform>()
            .DOScale(1, 0.5f).SetEase(Ease.OutBack)
            .SetDelay((RateStars.Length - 1) * .3f)
            .OnComplete(RateStarBackGroundOn);
    }

    public void RateStarImageSet(float nowTime, float fullTime)
    {
        // Spreads the ratio across the stars: whole stars full, one star partly filled, the rest
        // empty. With 3 stars and 50 of 100: 3*0.5 = 1.5, so star 0 is full, star 1 half full and
        // star 2 empty. At a ratio of exactly 1, FloorValue equals the star count and the partial
        // branch is skipped.
        float ratioResult = nowTime/fullTime;

        float multipleValue = RateStars.Length * ratioResult;
        int FloorValue = Mathf.FloorToInt(multipleValue);

        float FloatValue = multipleValue - FloorValue;

        for (int i = 0; i < FloorValue; i++)
        {
            RateStars[i].fillAmount = 1;
        }

        if (FloorValue < RateStars.Length)
        {
            RateStars[FloorValue].fillAmount = FloatValue;
            for (int i = FloorValue + 1; i < RateStars.Length; i++)
            {
                RateStars[i].fillAmount = 0;
            }
        }
    }

    public AiUnitStatus GetUnitStatus(ColorEnum colorE)
    {
        // The balance arrays are indexed by the enum's integer value, so their order must follow
        // ColorEnum, and CardCategory for the cool-time array.
        return myPowerInformations.UnitPowerBalance[(int)colorE];
    }

    public AiUnitStatus GetBuildStatus(ColorEnum colorE)
    {
        return myPowerInformations.BuildPowerBalance[(int)colorE];
    }
    
    public MagicStatus GetMagicStatus(ColorEnum colorE)
    {
        return myPowerInformations.MagicPowerBalance[(int)colorE];
    }
    
    public CoolTimeStatus GetCoolTimeStatus(CardCategory category)
    {
        return myPowerInformations.CoolTimeBalance[(int)category];
    }

    /// <summary>
    /// Slides both panels outward to anchored x of ±621 over 1 s and hides BT and TS. The optional
    /// callback is attached only to the right panel's tween, which lasts the same 1 s as the left
    /// one.
    /// </summary>
    public void CutttonOff(TweenCallback tCallBack = null)
    {
        isCuttonON = true;
        LeftCutton.gameObject.SetActive(true);
        RightCutton.gameObject.SetActive(true);
        
        BT.SetActive(false);
        TS.SetActive(false);

        LeftCutton.DOAnchorPosX(-621, 1);
        if (tCallBack == null)
        {
            RightCutton.DOAnchorPosX(621, 1);
        }
        else
        {
            RightCutton.DOAnchorPosX(621, 1).OnComplete(tCallBack);
        }
    }

    /// <summary>
    /// Slides both panels back to x 0 over 1 s with an OutBack ease and shows BT and TS. As in
    /// CutttonOff, the callback rides only on the right panel's tween.
    /// </summary>
    public void CutttonOn(TweenCallback tCallBack = null)
    {
        isCuttonON = false;
        LeftCutton.gameObject.SetActive(true);
        RightCutton.gameObject.SetActive(true);
        
        BT.SetActive(true);
        TS.SetActive(true);
        
        LeftCutton.DOAnchorPosX(0, 1).SetEase(Ease.OutBack);
        if (tCallBack == null)
        {
            RightCutton.DOAnchorPosX(0, 1).SetEase(Ease.OutBack);
        }
        else
        {
            RightCutton.DOAnchorPosX(0, 1).OnComplete(tCallBack).SetEase(Ease.OutBack);
        }
    }

    public void TouchBlockOn()
    {
        TouchLockPanel.gameObject.SetActive(true);
    }

    public void TouchBlockOff()
    {
        TouchLockPanel.gameObject.SetActive(false);
    }

    public void SettingButtonON()
    {
        // Uses DOMoveX, a world-space x position, unlike the anchored-position tweens used for the
        // other bars. 93 brings the button in; SettingButtonOff sends it to -1149.
        SettingButton.DOMoveX(93, 0.5f);
    }
    
    public void SettingButtonOff()
    {
        SettingButton.DOMoveX(-1149, 0.5f);
    }

    public bool GetIsUsableCard(CardCategory cardCategory, ColorEnum ColorE)
    {
        // Finds the slot by category, then the colour entry in that slot's drop card data, and
        // reads its saved isUsable flag. SetUsableCard can only set the flag to true.
        return unitCardSlots[(int) cardCategory].DB_DropCardDatas.colorContentsInfos[(int)ColorE].isUsable.GetValue();
    }

    public void SetUsableCard(CardCategory cardCategory, ColorEnum ColorE)
    {
        unitCardSlots[(int) cardCategory].DB_DropCardDatas.colorContentsInfos[(int)ColorE].isUsable.SetValue(true);

    }
    public void FirstHide()
    {
        StartCoroutine(firstHide());
    }

    /// <summary>
    /// Pushes CoinTrf far right to x 2048. After one frame (the yield), it places both bars just
    /// past their screen edges at y -78: Setting at x -128 and Coin at x 128 plus its own width, so
    /// sizeDelta is read a frame later. FirstShow then slides them in to x 92 and -40 over 0.3 s.
    /// </summary>
    IEnumerator firstHide()
    {
        CoinTrf.anchoredPosition =  Vector2.right * 2048 + Vector2.down * 78;

        yield return null;
        
        SettingTrf.anchoredPosition = Vector2.left * 128 + Vector2.down * 78;
        CoinTrf.anchoredPosition = Vector2.right * (128 + CoinTrf.sizeDelta.x)+ Vector2.down * 78;
    }
    public void FirstShow()
    {
        SettingTrf.DOAnchorPosX(92, 0.3f);
        CoinTrf.DOAnchorPosX(-40, 0.3f);
    }

    public void SettingPanelOnOff()
    {
        mySettingPlanel.SettingPanelOnOff();
    }

    void CheckIOS()
    {
    }

    public void Btn_StarButton()
    {
        // Passes the rate click to the third-party manager, then plays the button sound.
        M_ThirdPartyManager.Instance.ClickRate();
        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void RateUsOpenTween()
    {
        // Opening always restarts from zero scale. The backdrop image fades to 0.7 alpha while the
        // frame pops in with OutBack.
        isRateUsPanelOpen = true;
        RateUsPanel.SetActive(true);
        
        RateUsFrame.localScale = Vector2.zero;
        
        RateUsPanelImage.DOFade(.7f, .3f).SetEase(Ease.Linear);
        RateUsFrame.DOScale(1, .5f).SetEase(Ease.OutBack);
    }
    public void RateUsCloseTween()
    {
        if (isRateUsPanelOpen)
        {
            isRateUsPanelOpen = false;
            // Forces full scale so the shrink starts from a known size. The panel is deactivated
            // only when the shrink completes.
            RateUsFrame.localScale = Vector2.one;
        
            RateUsPanelImage.DOFade(0, .3f).SetEase(Ease.Linear);
            RateUsFrame.DOScale(0, .5f).SetEase(Ease.InBack).OnComplete(
                () =>
                {
                    RateUsPanel.SetActive(false);
                });
        }
    }
    
    public void PopUpStoreOn()
    {
        // Opens the store popup through the popup's own pop-in tween.
        myPopUpStore.RateUsOpenTween();
    }
    
}
