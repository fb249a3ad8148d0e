/*
 * Runs the end-of-stage screen. WinPanelOn or LosePanelOn shows one of two panels, works out a
 * gold reward from GameManager's reward money and percentage, fills that panel's box texts and
 * tweens the panel in; only a win credits the gold at once. On a win, the scale tween's completion
 * starts RateStarsTween, which pops the stars one by one, and each star's start callback uses the
 * shared index to pick its particle and coin slot. RateStarsSet compares this run's stars with the
 * saved best, saves any improvement and may grant a gem that flies to its counter. GetReward pays
 * out the BounusMoney value set by the panel methods, and the buttons run a curtain transition
 * before clearing the field and changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class StageEndPanel : MonoBehaviour
{
    public GameObject WinPanel;        //승리창
    public GameObject LosePanel;        //패배창
    public PopUpStore myPopUpStore;
    /// <summary>
    /// Amount GetReward pays out. On a win it is twice the gold already credited; on a loss it is
    /// the full computed gold, none of which was credited.
    /// </summary>
    private int BounusMoney;
    [FoldoutGroup("TweenInformations")]
    public RectTransform winPanelTrf;
    [FoldoutGroup("TweenInformations")]
    public RectTransform losePanelTrf;

    public bool isTutorialStage;
    public EndBoxPanelInfos winPanelBoxInfos;
    public EndBoxPanelInfos losePanelBoxInfos;

    public Image[] RateStars;           //획득할 수 있는 Star들
    public ParticleSystem[] RateStarsParticleSystem;    //별이 생길 때 파티클 (뻥뻥~ 터지는거)
    public RectTransform[] RateStarsParticleTrf;
    public FallCoinPoolManager[] fallCoinPoolManagers;  //별이 생기면 돈이 FallCoin

    public GameObject JamPanel;
    public GameObject JamStarIcon;
    /// <summary>
    /// Next particle and coin slot. RateStarsTween resets it to 0 and each star tween's start
    /// callback advances it, so the nth star to start uses slot n.
    /// </summary>
    private int index;
    public GameObject NextStageButton;
    public RectTransform jamImageTrf;
    public Image JamImage;
    public Text BonusText;
    public Sprite[] JamImages;
    public Color[] JamColors;
    public JamUI[] JamUis;
    public RectTransform WinText;
    private int Count;

    public void OffPanel()      //Ending패널을 끌 조건이 되면 그 코드를 이곳에서 실행합니다.
    {
        ParticleOff();
        gameObject.SetActive(false);
    }

    public void PopUpStoreOn()
    {
        WinPanel.SetActive(false);
        LosePanel.SetActive(false);
        
        gameObject.SetActive(true);
        myPopUpStore.RateUsOpenTween();
    }

    public void WinPanelOn()        //WinPanel일 때 보는 페이지입니다.
    {
        gameObject.SetActive(true);
        // Hides the Next button when this is the last stage; nothing shown here turns it back on.
        DisableNextStageButton();
        
        // Every star is hidden first, and the stars reappear only in RateStarsTween after the
        // panel's scale tween finishes.
        RateStarsOff();
        RateStarsSet();

        LosePanel.gameObject.SetActive(false);
        WinPanel.gameObject.SetActive(true);

        ActiveADButton(winPanelBoxInfos);

        // Integer division halves the reward, for example 1001 becomes 500.
        int defaultMoneyValue = Singleton<GameManager>.GetInstance.inGameInfos.RewardMoney/2;
        
        int moneyValue;
        if (isTutorialStage)
        {
            moneyValue = 300;
        }
        else
        {
            // Example: RewardMoney 1000 and Percentage 0.4 give a default of 500, plus (int)(500 *
            // 0.4) = 200, so 700. The cast truncates any fraction.
            moneyValue = defaultMoneyValue + (int)(defaultMoneyValue * Singleton<GameManager>.GetInstance.inGameInfos.Percentage());
        }

        //BonusItem이 사용된 경우 보상 더 줌
        if (Singleton<GameManager>.GetInstance.isBonusStage)
        {
            // The bonus multiplier is applied after the tutorial and percentage cases, so a
            // tutorial's 300 with BonusValue 2 becomes 600.
            moneyValue *= Singleton<GameManager>.GetInstance.BonusValue;
        }

        Singleton<ValueManager>.GetInstance.MoneyPlus(moneyValue, true);

        winPanelBoxInfos.SetStageText(Singleton<GameManager>.GetInstance.RealStageValue);
        winPanelBoxInfos.SetGoldText(moneyValue);

        // The ad bonus is double the credited gold, so 700 credited shows 1400 on the ad button,
        // paid on top by GetReward.
        BounusMoney = moneyValue * 2;
        winPanelBoxInfos.SetBonusGoldText(BounusMoney);

        winPanelTrf.localScale = Vector2.zero;
        // The panel pops in from zero scale over 1 s, and the star animation starts only when this
        // completes.
        winPanelTrf.DOScale(Vector2.one, 1f).SetEase(Ease.OutBack).OnComplete(RateStarsTween);

        Singleton<SoundManager>.GetInstance.endingWinSOund.Play();

        // With NoAds owned, the bonus is paid at once without an ad, and both AD buttons are
        // dimmed.
        if (Singleton<ValueManager>.GetInstance.NoAdsSaver.GetValue())
        {
            GetReward();
        }
    }

    private void RateStarsSet()
    {
        // This run's star count, scaled to the number of star images.
        int nowGameStarRateCount = Singleton<GameManager>.GetInstance.IntRateStarCount(RateStars.Length);

        // Both jam objects start hidden and are re-enabled only by the branches below.
        JamPanel.SetActive(false);
        JamStarIcon.SetActive(false);

        if (isTutorialStage)
        {
            // Tutorial stars are saved under NowStageNumber, while regular stages use
            // RealStageValue.
            int TutorialClearStarRateCount = Singleton<ValueManager>.GetInstance.TutorialRRateStarLoad(Singleton<GameManager>.GetInstance.NowStageNumber);

            // Only an improvement saves. A gem is granted only when the saved count was 0, with
            // its colour fixed by the stage: 1 is red, 2 is yellow, anything else is blue.
            if (nowGameStarRateCount > TutorialClearStarRateCount)
            {
                // The counters are filled with the current gem values before waitAndJam adds one,
                // so each text rises only when the flying gem lands.
                FirstJamSet();
                
                if (TutorialClearStarRateCount == 0)
                {
                    JamStarIcon.SetActive(true);
                    JamPanel.SetActive(true);

                    if (Singleton<GameManager>.GetInstance.NowStageNumber == 1)
                    {
                        StartCoroutine(waitAndJam(ColorEnum.Red));
                    }
                    else if (Singleton<GameManager>.GetInstance.NowStageNumber == 2)
                    {
                        StartCoroutine(waitAndJam(ColorEnum.Yellow));
                    }
                    else
                    {
                        StartCoroutine(waitAndJam(ColorEnum.Blue));
                    }
                }

                Singleton<ValueManager>.GetInstance.TutorialRateStarSave(Singleton<GameManager>.GetInstance.NowStageNumber, nowGameStarRateCount);
            }
        }
        else
        {
            int LastClearStarRateCount = Singleton<ValueManager>.GetInstance.RateStarLoad(Singleton<GameManager>.GetInstance.RealStageValue);

            // The star icon shows while the best result saved before this run is below full stars.
            if (LastClearStarRateCount != RateStars.Length)
            {
                JamStarIcon.SetActive(true);
            }

            if (nowGameStarRateCount > LastClearStarRateCount)     //클리어 했던 스테이지에서 받은 empty star보다 이번 스테이지에 받은 empty star가 더 많으면 아래 코드 실행
            {
                Singleton<ValueManager>.GetInstance.RateStarSave(Singleton<GameManager>.GetInstance.RealStageValue, nowGameStarRateCount);      //RateStar저장
            
                // Because this run beat the old best, reaching full stars here means the stage hit
                // full stars for the first time. Only then is a random gem given.
                if (nowGameStarRateCount == RateStars.Length)
                {
                    FirstJamSet();
                    JamPanel.SetActive(true);
                    WaitAndRandomJam();
                }
            }
        }

        // Runs on every win and reports the total star score to the leaderboard.
        ReportStarScore();
    }

    private void RateStarsTween()
    {
        // Reset so the first star to start uses particle slot 0.
        index = 0;
        int rateCount = Singleton<GameManager>.GetInstance.IntRateStarCount(RateStars.Length);
        for (int i = 0; i < rateCount; i++)
        {
            RateStars[i].gameObject.SetActive(true);
            RectTransform rateStarTrf = RateStars[i].GetComponent<RectTransform>();
            rateStarTrf.localScale = Vector2.zero;
            // Each star is delayed by i * 0.3 s, so stars start at 0, 0.3 and 0.6 s. OnStart fires
            // after the delay, which plays the particles in star order.
            rateStarTrf.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(i*0.3f).OnStart(() =>
            {
                RateStarParticlePlay();
                Singleton<SoundManager>.GetInstance.fireworkSound.Play();
            });
        }

        // The rate-us prompt appears after stage 3 if it has not been seen before. Invoke names
        // the method as a string, so renaming RateUsPopUp breaks this call silently. Its delay
        // grows with the star count, for example 3 stars wait 0.9 s.
        if (Singleton<GameManager>.GetInstance.RealStageValue == 3 && !Singleton<ValueManager>.GetInstance.SeeRateUsSaver.GetValue())
        {
            Invoke("RateUsPopUp",rateCount*0.3f);
        }
    }

    private void RateUsPopUp()
    {
        // The flag is saved before the popup opens, so the check in RateStarsTween passes only
        // once.
        Singleton<ValueManager>.GetInstance.SeeRateUsSaver.SetValue(true);

        Singleton<GameControllUIPanel>.GetInstance.RateUsOpenTween();
    }

    private void ParticleOff()
    {
        for (int i = 0; i < RateStarsParticleTrf.Length; i++)
        {
            RateStarsParticleTrf[i].gameObject.SetActive(false);
        }
    }

    private void RateStarParticlePlay()
    {
        // The particle and coin arrays need an entry for every star that can appear, or a high
        // index runs past their ends.
        RateStarsParticleTrf[index].gameObject.SetActive(true);
        RateStarsParticleSystem[index].Play();
        fallCoinPoolManagers[index].FallCoins(8);
        index += 1;
    }

    private void RateStarsOff()
    {
        for (int i = 0; i < RateStars.Length; i++)
        {
            RateStars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A loss shows 0 gold and credits nothing. The computed amount is payable only through the ad
    /// button.
    /// </summary>
    public void LosePanelOn()       //LosePanel일 때 보는 페이지입니다.
    {
        gameObject.SetActive(true);

        LosePanel.gameObject.SetActive(true);
        WinPanel.gameObject.SetActive(false);

        ActiveADButton(losePanelBoxInfos);

        int defaultMoneyValue = Singleton<GameManager>.GetInstance.inGameInfos.RewardMoney/2;
        
        int moneyValue;
        if (isTutorialStage)
        {
            moneyValue = 300;
        }
        else
        {
            moneyValue = defaultMoneyValue + (int)(defaultMoneyValue * Singleton<GameManager>.GetInstance.inGameInfos.Percentage());
        }

        if (Singleton<GameManager>.GetInstance.isBonusStage)
        {
            moneyValue *= Singleton<GameManager>.GetInstance.BonusValue;
        }

        losePanelBoxInfos.SetStageText(Singleton<GameManager>.GetInstance.RealStageValue);
        losePanelBoxInfos.SetGoldText(0);

        BounusMoney = moneyValue;
        losePanelBoxInfos.SetBonusGoldText(BounusMoney);

        // The panel starts 2208 units above its resting place and drops to 0 over 1.5 s.
        losePanelTrf.anchoredPosition = Vector2.up * 2208;
        losePanelTrf.DOAnchorPosY(0, 1.5f).SetEase(Ease.OutBack);

        Singleton<SoundManager>.GetInstance.endingLoseSound.Play();
    }

    private void GetReward()
    {
        // SetSeeAD is called here, and Btn_ComeBackHome and Btn_Replay skip the interstitial when
        // CheckSeeAD returns true.
        Singleton<ValueManager>.GetInstance.SetSeeAD();
        Singleton<ValueManager>.GetInstance.GetBonusMoney(BounusMoney, null);

        // Both boxes are dimmed. ActiveADButton restores the box the next time its panel opens.
        DisableADButton(winPanelBoxInfos);
        DisableADButton(losePanelBoxInfos);

        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void Btn_ComeBackHome()
    {
        // Input stays blocked until the curtain callback clears the cards and field, hides this
        // panel and leaves the scene.
        Singleton<GameControllUIPanel>.GetInstance.TouchBlockOn();
        Singleton<GameControllUIPanel>.GetInstance.CutttonOn(()=>
        {
            Singleton<GameControllUIPanel>.GetInstance.ClearAllCard();
            Singleton<FiledObjectManager>.GetInstance.PushAll();
            Singleton<GameControllUIPanel>.GetInstance.TouchBlockOff();
            OffPanel();
            Singleton<GameManager>.GetInstance.GoMainScene();
        });
        

        Singleton<SoundManager>.GetInstance.btnSound.Play();

        // The interstitial is requested straight away, not after the curtain. It is skipped on
        // tutorial stages, on stage 1 and when CheckSeeAD is true.
        if (!isTutorialStage && Singleton<GameManager>.GetInstance.RealStageValue > 1 && !Singleton<ValueManager>.GetInstance.CheckSeeAD())
        {
            M_ThirdPartyManager.Instance.ShowInterstitialAd();            
        }
    }
    public void Btn_Replay()
    {
        Singleton<GameControllUIPanel>.GetInstance.TouchBlockOn();
        Singleton<GameControllUIPanel>.GetInstance.CutttonOn(()=>
        {
            Singleton<GameControllUIPanel>.GetInstance.ClearAllCard();
            Singleton<FiledObjectManager>.GetInstance.PushAll();
            Singleton<GameControllUIPanel>.GetInstance.TouchBlockOff();
            OffPanel();
            Singleton<GameManager>.GetInstance.Replay();
        });

        Singleton<SoundManager>.GetInstance.btnSound.Play();

        if (!isTutorialStage && Singleton<GameManager>.GetInstance.RealStageValue > 1 && !Singleton<ValueManager>.GetInstance.CheckSeeAD())
        {
            M_ThirdPartyManager.Instance.ShowInterstitialAd();            
        }
    }

    public void Btn_GoNextStage()
    {
        Singleton<GameControllUIPanel>.GetInstance.TouchBlockOn();
        Singleton<GameControllUIPanel>.GetInstance.CutttonOn(()=>
        {
            Singleton<GameControllUIPanel>.GetInstance.ClearAllCard();
            Singleton<FiledObjectManager>.GetInstance.PushAll();
            Singleton<GameControllUIPanel>.GetInstance.TouchBlockOff();
            OffPanel();
            Singleton<GameManager>.GetInstance.GoNextStage();
        });

        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void Btn_GoStore()
    {
        // The flag is set before the transition. The rest follows the Home path, but without the
        // interstitial.
        Singleton<GameManager>.GetInstance.viewStorePanel = true;
        Singleton<GameControllUIPanel>.GetInstance.TouchBlockOn();
        Singleton<GameControllUIPanel>.GetInstance.CutttonOn(()=>
        {
            Singleton<GameControllUIPanel>.GetInstance.ClearAllCard();
            Singleton<FiledObjectManager>.GetInstance.PushAll();
            Singleton<GameControllUIPanel>.GetInstance.TouchBlockOff();
            OffPanel();
            Singleton<GameManager>.GetInstance.GoMainScene();
        });

        Singleton<SoundManager>.GetInstance.btnSound.Play();
    }

    public void Btn_ADButtonClick()
    {
        // With NoAds owned, the reward is paid directly.
        if (Singleton<ValueManager>.GetInstance.NoAdsSaver.GetValue())
        {
            GetReward();
            return;
        }

        // Otherwise GetReward is registered through SetRewardEvent and the reward ad is shown. The
        // payout depends on that event being raised.
        Singleton<ValueManager>.GetInstance.SetRewardEvent(() =>
        {
            GetReward();
        });
        M_ThirdPartyManager.Instance.ShowRewardAd();
    }

    /// <summary>
    /// Restores full alpha and click handling on the AD box. The optional x5 parts are null-checked
    /// because not every box has them.
    /// </summary>
    private void ActiveADButton(EndBoxPanelInfos boxInfos)
    {
        Color _ADButtonColor = boxInfos.ADButtonImage.color;
        _ADButtonColor.a = 1;
        boxInfos.ADButtonImage.color = _ADButtonColor;
        boxInfos.ADButtonImage.raycastTarget = true;

        Color X5Color = Color.white;
        X5Color.a = 1;
        boxInfos.BonusGoldText.color = X5Color;
        boxInfos.ADIconImage.color = X5Color;

        boxInfos.PlusText.color = X5Color;
        boxInfos.CoinIconImage.color = X5Color;

        if (boxInfos.x5Tween != null)
        {
            // Resumes the x5 tween, which DisableADButton kills.
            boxInfos.x5Tween.DOPlay();
        }

        if (boxInfos.X5Text != null)
        {
            Color _x5TextColor = boxInfos.X5Text.color;
            _x5TextColor.a = 1;
            boxInfos.X5Text.color = _x5TextColor;
        }

        if (boxInfos.X5Image != null)
        {
            boxInfos.X5Image.color = X5Color;
        }
    }

    private void DisableADButton(EndBoxPanelInfos boxInfos)
    {
        Color _ADButtonColor = boxInfos.ADButtonImage.color;
        _ADButtonColor.a = .5f;
        boxInfos.ADButtonImage.color = _ADButtonColor;
        // With raycasting off, the dimmed button ignores clicks, so the bonus cannot be claimed
        // twice from one panel.
        boxInfos.ADButtonImage.raycastTarget = false;

        Color X5Color = Color.white;
        X5Color.a = .5f;
        boxInfos.BonusGoldText.color = X5Color;
        boxInfos.ADIconImage.color = X5Color;

        boxInfos.PlusText.color = X5Color;
        boxInfos.CoinIconImage.color = X5Color;

        if (boxInfos.x5Tween != null)
        {
            boxInfos.x5Tween.DOKill();
        }

        if (boxInfos.X5Text != null)
        {
            Color _x5TextColor = boxInfos.X5Text.color;
            _x5TextColor.a = .5f;
            boxInfos.X5Text.color = _x5TextColor;
        }

        if (boxInfos.X5Image != null)
        {
            boxInfos.X5Image.color = X5Color;
        }
    }

    public void DisableNextStageButton()
    {
        if (Singleton<GameManager>.GetInstance.RealStageValue == Singleton<GameManager>.GetInstance.LastStageNumber)
        {
            NextStageButton.SetActive(false);
        }
    }

    #region Jam

    private void WaitAndRandomJam()
    {
        // The integer Random.Range excludes its upper bound, so the result is 0 to 3. JamImages
        // and JamColors need at least 4 entries.
        int randomColor = Random.Range(0, 4);
        StartCoroutine(waitAndJam((ColorEnum)randomColor));
    }

    IEnumerator waitAndJam(ColorEnum ColorE)
    {
        JamImage.sprite = JamImages[(int) ColorE];
        BonusText.color = JamColors[(int) ColorE];

        // The gem is credited at once, and the 2 s wait only delays the visual flight.
        Singleton<ValueManager>.GetInstance.GemPlus(ColorE, 1);

        yield return new WaitForSeconds(2f);

        // Sends one gem from jamImageTrf to its colour's counter.
        JamFly(ColorE, 1, jamImageTrf);

        Singleton<SoundManager>.GetInstance.jamSound.Play();

    }

    public void FirstJamSet()
    {
        for (int i = 0; i < JamUis.Length; i++)
        {
            // GemValues, JamUis and ColorEnum share the same index order.
            SetJamText((ColorEnum)i, Singleton<ValueManager>.GetInstance.GemValues[i]);
        }
    }
    
    private void SetJamText(ColorEnum ColorE, int JamValue)
    {
        // tmpCount holds the displayed count, which each landing gem increments.
        JamUis[(int) ColorE].tmpCount = JamValue;
        JamUis[(int) ColorE].JamUiTexts.text = JamValue.ToString() + "%▲";
    }

    public Vector2 minXY = new Vector2(-621, -1104);
    public Vector2 maxXY = new Vector2(621, 1104);

    /// <summary>
    /// Units per second, used both for the tween duration and as the DOMove speed.
    /// </summary>
    public float flySpeed = 2048f;
    public Ease easeType;

    private void JamFly(ColorEnum ColorE, int jamCount, RectTransform pivotTrf)
    {
        for (int i = 0; i < jamCount; i++)
        {
            // Uses JamPools[0..jamCount-1], so each pool needs at least jamCount entries.
            GoJam(ColorE, JamUis[(int)ColorE].JamPools[i],pivotTrf);
        }
    }
    
    
    public void GoJam(ColorEnum ColorE, RectTransform JamTrf, RectTransform pivotTrf)
    {
        int colorN = (int)ColorE;

        JamTrf.gameObject.SetActive(true);
        // A random start angle, turned back to zero during the flight.
        JamTrf.eulerAngles = Vector3.forward * Random.Range(0f, 360f);

        JamTrf.transform.position = pivotTrf.transform.position;

        float distance = Vector2.Distance(JamUis[colorN].FramJamIconTrf.position, JamTrf.position);
        // Example: a distance of 1024 at 2048 per second gives 0.5 s.
        float durationTime = distance / flySpeed;
        // A delay of 0.3 s plus up to 0.5 s more staggers gems that launch together.
        float waitTime = Random.Range(0f, 0.5f);

        JamTrf.DOLocalRotate(Vector3.zero, durationTime).SetDelay(0.3f + waitTime).SetEase(easeType);
        JamTrf.DOScale(Vector2.one, durationTime).SetDelay(0.3f + waitTime).SetEase(easeType);

        // SetSpeedBased makes the second argument a speed, so the move takes about distance /
        // flySpeed, matching the rotate and scale durations.
        JamTrf.DOMove(JamUis[colorN].FramJamIconTrf.position,flySpeed).SetSpeedBased().SetDelay(0.3f + waitTime).SetEase(easeType).OnComplete(() =>
        {
            JamTrf.gameObject.SetActive(false);
            JamIconBounce(ColorE);
            // Pre-increment raises the shown count by one, for example 4 becomes "5%▲".
            SetJamText(ColorE,++JamUis[colorN].tmpCount);
        });

    }

    private void JamIconBounce(ColorEnum ColorE)
    {
        int colorN = (int)ColorE;

        // Kills any running bounce without completing it, so back-to-back landings restart
        // cleanly. The icon grows to 1.5x over 0.1 s, then returns.
        JamUis[colorN].FramJamIconTrf.DOKill(false);
        JamUis[colorN].FramJamIconTrf.DOScale(Vector3.one * 1.5f, .1f).OnComplete(() =>
        {
            JamUis[colorN].FramJamIconTrf.DOScale(Vector3.one, .1f);
        });
    }

    #endregion

    public void ReportStarScore()
    {
        int ReportScore = 0;
        // Sums the saved stars for stages 1 through the last cleared stage, since stage keys are
        // 1-based. Example: last clear 3 with 3, 2 and 3 stars reports 8.
        for (int i = 0; i < Singleton<ValueManager>.GetInstance.lastClearStageNumberSaver.GetValue(); i++)
        {
            ReportScore += Singleton<ValueManager>.GetInstance.RateStarLoad(i + 1);
        }

        SocialPlatformManager.Instance.ReportLeaderBoardScore("TotalStar", ReportScore);
    }

    public void Btn_Ranking()
    {
        SocialPlatformManager.Instance.ShowLeaderBoard("all");
    }
}
