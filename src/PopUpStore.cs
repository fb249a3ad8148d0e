/*
 * Store popup that sells a jam package and animates the reward. Awake fills the per-colour
 * counters from the saved gem values and subscribes the purchase callback. GetJamPackagae starts
 * the purchase and shows a loading panel, which closes on the callback or after 7 s. On success
 * the gems are added to ValueManager at once, while ten icons per colour fly from the package
 * button to that colour's counter; each arrival bounces the icon and raises the shown count by
 * one. Closing the popup shrinks it and then opens the stage-end lose panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Percent;
using UnityEngine;
using UnityEngine.UI;

public class PopUpStore : MonoBehaviour
{
    public StageEndPanel myStageEndPanel;
    
    public GameObject LoadingPanel;
    /// <summary>
    /// Handle to the 7 s timeout so LoadingPanelOff can cancel it.
    /// </summary>
    private Coroutine LoadingPanelC;
    /// <summary>
    /// True while the loading panel is up. It stops LoadingPanelOff from running twice when both
    /// the timeout and the purchase callback arrive.
    /// </summary>
    private bool TimerCoroutineOn;
    
    private BoolEvent onPurchaseJamPackageEvent = new BoolEvent();

    /// <summary>
    /// Serves both as units per second for the speed-based move and as the divisor that gives
    /// flytime for the rotate and scale tweens.
    /// </summary>
    public float flySpeed = 2048;
    public RectTransform JamPackageButtonTrf;
    public JamUI[] JamUis;

    public Ease easeType;

    private int Count;

    public bool isThisPanelOpen;
    public RectTransform myTrf;

    private void Awake()
    {
        FirstJamSet();
        onPurchaseJamPackageEvent.AddListener(onPurchaseJamPackageComplete);
    }
    
    public void JamFlyTest()
    {
        JamFly(ColorEnum.Red, 10, JamPackageButtonTrf);
        JamFly(ColorEnum.Green, 10, JamPackageButtonTrf);
        JamFly(ColorEnum.Blue, 10, JamPackageButtonTrf);
        JamFly(ColorEnum.Yellow, 10, JamPackageButtonTrf);
    }


    public void GetJamPackagae()
    {
        Singleton<IapManager>.GetInstance.buy(11,onPurchaseJamPackageEvent,true);
        LoadingPanelOn();
    }

    public void onPurchaseJamPackageComplete(bool isSuccess)
    {

        // The saved gem totals rise by 10 per colour immediately; the on-screen counters catch up
        // one step per arriving icon.
        if (isSuccess)
        {
            Singleton<ValueManager>.GetInstance.GemPlus(ColorEnum.Red, 10);
            Singleton<ValueManager>.GetInstance.GemPlus(ColorEnum.Green, 10);
            Singleton<ValueManager>.GetInstance.GemPlus(ColorEnum.Blue, 10);
            Singleton<ValueManager>.GetInstance.GemPlus(ColorEnum.Yellow, 10);
            
            JamFly(ColorEnum.Red, 10, JamPackageButtonTrf);
            JamFly(ColorEnum.Green, 10, JamPackageButtonTrf);
            JamFly(ColorEnum.Blue, 10, JamPackageButtonTrf);
            JamFly(ColorEnum.Yellow, 10, JamPackageButtonTrf);
            
            M_AppsFlyer.Instance.TrackRichEvent("JampPackage_sale", "2.99","Coin");
            M_ThirdPartyManager.Instance.percentTracker.triggerInAppPurchase("JampPackage");
        }
        // The loading panel is closed whether the purchase succeeded or not.
        LoadingPanelOff();
    }

    private void LoadingPanelOn()
    {
        TimerCoroutineOn = true;
        LoadingPanel.gameObject.SetActive(true);
        LoadingPanelC = StartCoroutine(LoadingPanelOnC());
    }
    
    private void LoadingPanelOff()
    {
        if (TimerCoroutineOn)
        {
            TimerCoroutineOn = false;
            LoadingPanel.gameObject.SetActive(false);
            if (LoadingPanelC != null)
            {
                StopCoroutine(LoadingPanelC);
            }
        }

    }

    IEnumerator LoadingPanelOnC()
    {
        yield return new WaitForSeconds(7);
        LoadingPanelOff();
    }

    public void FirstJamSet()
    {
        for (int i = 0; i < JamUis.Length; i++)
        {
            // Counter i reads GemValues[i], so JamUis must follow ColorEnum order.
            SetJamText((ColorEnum)i, Singleton<ValueManager>.GetInstance.GemValues[i]);
        }
    }

    private void SetJamText(ColorEnum ColorE, int JamValue)
    {
        // tmpCount is the displayed value and is kept apart from the saved gem total.
        JamUis[(int) ColorE].tmpCount = JamValue;
        JamUis[(int)ColorE].JamUiTexts.text = JamValue + "%▲";
    }
    
    private void JamFly(ColorEnum ColorE, int jamCount, RectTransform pivotTrf)
    {
        // Uses pool entries 0 to jamCount-1, so each colour's JamPools must hold at least jamCount
        // icons. Calling again while icons are still flying reuses the same icons.
        for (int i = 0; i < jamCount; i++)
        {
            GoJam(ColorE, JamUis[(int)ColorE].JamPools[i], pivotTrf);
        }
    }

    
    public void GoJam(ColorEnum ColorE, RectTransform JamTrf, RectTransform pivotTrf)
    {
        int colorN = (int)ColorE;
        // Reset Target Object
         JamTrf.gameObject.SetActive(true);
        // Each icon starts at the pivot with a random spin. It waits 0.3 s plus a random 0 to 0.5
        // s before moving, so the icons spread out.
        JamTrf.eulerAngles = Vector3.forward * UnityEngine.Random.Range(0f, 360f);

        JamTrf.transform.position = pivotTrf.transform.position;

        // Rotation and scale last distance / flySpeed, which matches the duration of the
        // speed-based move: 1024 units at 2048 per second take 0.5 s for all three.
        float flytime =  Vector2.Distance(JamUis[colorN].FramJamIconTrf.position, JamTrf.position) / flySpeed;
        float delayTime = UnityEngine.Random.Range(0f, 0.5f);

        JamTrf.DOLocalRotate(Vector3.zero, flytime).SetDelay(0.3f + delayTime).SetEase(easeType);
        JamTrf.DOScale(Vector3.one, flytime).SetDelay(0.3f + delayTime).SetEase(easeType);
        JamTrf.
            DOMove(JamUis[colorN].FramJamIconTrf.position, flySpeed).
            SetSpeedBased(true).SetEase(easeType).
            SetDelay(0.3f + delayTime).
            OnComplete(() =>
            {
                JamTrf.gameObject.SetActive(false);
                JamIconBounce(ColorE);
                // The pre-increment adds one per arrival, so ten arrivals raise the counter by
                // ten.
                SetJamText(ColorE, ++JamUis[colorN].tmpCount);
            });
    }
    
    private void JamIconBounce(ColorEnum ColorE)
    {
        int colorN = (int)ColorE;
        // Kills any running bounce without completing it, so rapid arrivals restart the 1.5x pulse
        // instead of stacking tweens.
        JamUis[colorN].FramJamIconTrf.DOKill(false);

        JamUis[colorN].FramJamIconTrf.DOScale(Vector3.one * 1.5f, .1f).OnComplete(
            () =>
        {
            JamUis[colorN].FramJamIconTrf.DOScale(Vector3.one, .1f);
        }
            );
    }

    public void RateUsOpenTween()
    {
        isThisPanelOpen = true;
        gameObject.SetActive(true);
        
        myTrf.localScale = Vector2.zero;

        myTrf.DOScale(1, .5f).SetEase(Ease.OutBack);
    }
    public void RateUsCloseTween()
    {
        // Only an open popup closes. When the shrink finishes, the lose panel is shown and then
        // this object is deactivated.
        if (isThisPanelOpen)
        {
            isThisPanelOpen = false;
            myTrf.localScale = Vector2.one;
        
            myTrf.DOScale(0, .5f).SetEase(Ease.InBack).OnComplete(
                () =>
                {
                    myStageEndPanel.LosePanelOn();
                    gameObject.SetActive(false);
                });
        }
    }
    
}
