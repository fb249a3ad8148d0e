/*
 * Keeps player progress in ObscuredPrefs and in IntSaver/BoolSaver fields, with each key built
 * from a base name plus a stage or color index. Money goes through MoenySaver and is copied into
 * MoneyText, except in GetBonusMoney: that saves the new total at once, then counts the shown text
 * up with a tween while bolt icons fly to BoltIconTrf. Awake reads gem values into GemValues, and
 * each change writes back one color. A reward callback set with SetRewardEvent fires only after
 * both ironSource events, ad closed and ad rewarded, have arrived. Static timer helpers store a
 * UTC timestamp string per key and report the seconds since then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine.UI;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine.Events;

public class ValueManager : Singleton<ValueManager>
{
    public UpgradeLevelInformation PriceBalanceValues;

    public IntSaver lastClearTutorialStageNumberSaver;
    public IntSaver lastClearStageNumberSaver;
    public IntSaver MoenySaver;

    public BoolSaver NoAdsSaver;
    public BoolSaver GetBonusJam;

    public BoolSaver SeeRateUsSaver;

    /// <summary>
    /// A one-shot flag: CheckSeeAD reads it and clears it, so it reads true once per SetSeeAD call.
    /// </summary>
    private bool SeeRewardAD;

    public void SetSeeAD()
    {
        SeeRewardAD = true;
    }

    public bool CheckSeeAD()
    {
        var t = SeeRewardAD;
        SeeRewardAD = false;
        return t;
    }

    private string RateSaverName = "RateSaver";

    public string stageRateSaverName = "StageRate";

    public string tutorialStageRateSaverName = "TutorialStageRate";

    private string FirstTrySaverName = "FirstTry";

    private string FirstTutorialTrySaverName = "FirstTutorialTry";

    /// <summary>
    /// Target text for every money display; SetMoneyValue writes to it during Awake, so it must be
    /// assigned before the scene starts.
    /// </summary>
    public Text MoneyText;
    public RectTransform BoltIconTrf;
    public RectTransform[] Bolts;
    public float flySpeed = 2048;
    public Ease easeType = Ease.InQuart;
    /// <summary>
    /// The money value currently shown while the count-up runs; the tween writes it and
    /// moneyTextSet copies it into the text.
    /// </summary>
    private int tmpMoneyValue;
    Tween TextUP;

    /// <summary>
    /// Indexed by (int)ColorEnum; its length decides how many gem keys are loaded and saved.
    /// </summary>
    [FoldoutGroup("Gem")]
    public int[] GemValues;
    
    [FoldoutGroup("Gem")]
    public string SaveName = "GemInformation";

    public string stageTryCountName = "StageTryCount";

    public UnityEvent RewardEvent;

    /// <summary>
    /// Set by the ad-rewarded callback, while rewardOn2 is set by the ad-closed callback; both are
    /// cleared only in SetRewardEvent.
    /// </summary>
    public bool rewardOn1 = false;

    public bool rewardOn2 = false;

    void Awake()
    {
        // Writes the saved balance into MoneyText, and loading then replaces the inspector's gem
        // values with the saved ones.
        SetMoneyValue();
        LoadGemValues();
    }

    void Start()
    {
        // The two subscriptions pick different overloads: the closed event takes the parameterless
        // one, and the rewarded event takes the IronSourcePlacement one.
        IronSourceEvents.onRewardedVideoAdClosedEvent += DoRewardEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += DoRewardEvent;
    }

    #region GemSave
    /// <summary>
    /// Turns a gem count into a multiplier, for example 25 gems gives 1.25.
    /// </summary>
    public float GetGemPercantage(ColorEnum colorE)
    {
        return GemValues[(int)colorE] * 0.01f + 1;
    }

    public int GetGemValue(int colorN)
    {
        return GemValues[colorN];
    }

    public int GetGemValue(ColorEnum colorE)
    {
        return GemValues[(int)colorE];
    }

    public void GemPlus(ColorEnum colorE, int plusValue)
    {
        GemValues[(int)colorE] += plusValue;
        SaveGemValue((int)colorE, GemValues[(int)colorE]);
    }

    public void SaveGemValue(int colorN, int GemValue)
    {
        // Each color gets its own key, such as SaveName plus "2" for color index 2.
        ObscuredPrefs.SetInt(SaveName + colorN, GemValue);
    }

    public int LoadGemValue(int colorN)
    {
        return ObscuredPrefs.GetInt(SaveName + colorN);
    }

    public void SaveGemValues()
    {
        for (int i = 0; i < GemValues.Length; i++)
        {
            SaveGemValue(i, GemValues[i]);
        }
    }

    public void LoadGemValues()
    {
        for (int i = 0; i < GemValues.Length; i++)
        {
            GemValues[i] = LoadGemValue(i);
        }
    }

    #endregion

    #region Timer00

    static string TIMER_KEY = "TIMER_";
    public static void AddKey(string key)
    {
        string savingString = GetTimerKeyString(key);

        // Uses a fixed pattern so the value can be read back with DateTime.Parse in
        // GetPassedSeconds and AddSeconds.
        string currentTime = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
        ObscuredPrefs.SetString(savingString, currentTime);
        ObscuredPrefs.Save();
    }

    public static void RemoveKey(string key)
    {
        string savingString = GetTimerKeyString(key);

        ObscuredPrefs.DeleteKey(savingString);
        ObscuredPrefs.Save();
    }

    public static int GetPassedSeconds(string key)
    {
        string savingString = GetTimerKeyString(key);

        string stringTime = ObscuredPrefs.GetString(savingString);
        // With no stored timestamp, the timer starts now, so the first call returns about 0.
        if (string.IsNullOrEmpty(stringTime))
        {
            AddKey(key);
            stringTime = ObscuredPrefs.GetString(savingString);
        }

        DateTime lastTime = DateTime.Parse(stringTime);
        DateTime currentTime = DateTime.UtcNow;

        // The cast drops fractions, so a timestamp stored at 10:00:00 and read at 10:01:30.7 gives
        // 90.
        TimeSpan timespan = new TimeSpan(currentTime.Ticks - lastTime.Ticks);

        return (int)timespan.TotalSeconds;
    }

    /// <summary>
    /// Moves the stored start later by sec, which lowers the next GetPassedSeconds by the same
    /// amount; the key must already exist, because an empty string cannot be parsed.
    /// </summary>
    public static void AddSeconds(string key, int sec)
    {
        string savingString = GetTimerKeyString(key);

        string stringTime = ObscuredPrefs.GetString(savingString);
        DateTime lastTime = DateTime.Parse(stringTime);

        DateTime updateTime = lastTime.AddSeconds(sec);
        var updateStrTime = updateTime.ToString("yyyy/MM/dd HH:mm:ss");
        ObscuredPrefs.SetString(savingString, updateStrTime);
        ObscuredPrefs.Save();
    }

    public static bool HasKey(string key)
    {
        string savingString = GetTimerKeyString(key);

        string stringTime = ObscuredPrefs.GetString(savingString);
        return !string.IsNullOrEmpty(stringTime);
    }

    static string GetTimerKeyString(string key)
    {
        return string.Format("{0}{1}", TIMER_KEY, key);
    }

    #endregion

    /// <summary>
    /// Keeps one listener at a time, and clears both flags so events from an earlier ad do not
    /// count toward the new one.
    /// </summary>
    public void SetRewardEvent(UnityAction ua)
    {
        rewardOn1 = false;
        rewardOn2 = false;
        RewardEvent.RemoveAllListeners();
        RewardEvent.AddListener(ua);
    }

    /// <summary>
    /// Whichever of the two ad events comes second triggers the callback.
    /// </summary>
    public void DoRewardEvent(IronSourcePlacement aa)
    {
        rewardOn1 = true;
        if(rewardOn2)
        {
            RewardEvent.Invoke();
        }
    }

    public void DoRewardEvent()
    {
        rewardOn2 = true;
        if (rewardOn1)
        {
            RewardEvent.Invoke();
        }
    }

    public IntSaver GrapicValue;

    /// <summary>
    /// Saves the chosen index first, then applies it as the QualitySettings level.
    /// </summary>
    public void SetGrapicValue(int index)
    {
        GrapicValue.SetValue(index);
        LoadGrapicQuality();
    }

    public void LoadGrapicQuality()
    {
        QualitySettings.SetQualityLevel(GrapicValue.GetValue());
    }

    /// <summary>
    /// Stars are kept per stage, and RateStarLoad returns 0 for a stage never saved.
    /// </summary>
    public void RateStarSave(int StageNumber, int RateValue)
    {
        ObscuredPrefs.SetInt(stageRateSaverName + StageNumber, RateValue);
    }
    public int RateStarLoad(int StageNumber)
    {
        return ObscuredPrefs.GetInt(stageRateSaverName + StageNumber, 0);
    }

    public void TutorialRateStarSave(int StageNumber, int RateValue)
    {
        ObscuredPrefs.SetInt(tutorialStageRateSaverName + StageNumber, RateValue);
    }
    public int TutorialRRateStarLoad(int StageNumber)
    {
        return ObscuredPrefs.GetInt(tutorialStageRateSaverName + StageNumber, 0);
    }

    /// <summary>
    /// Returns false on the first call for a stage and marks it, then returns true on every later
    /// call.
    /// </summary>
    public bool CheckStageFirst(int StageNumber)
    {
        bool t = ObscuredPrefs.GetBool(FirstTrySaverName + StageNumber);
        if (!t)
        {
            ObscuredPrefs.SetBool(FirstTrySaverName + StageNumber, true);
        }
        return t;
    }

    public bool CheckTutorialStageFirst(int StageNumber)
    {
        bool t = ObscuredPrefs.GetBool(FirstTutorialTrySaverName + StageNumber);
        if (!t)
        {
            ObscuredPrefs.SetBool(FirstTutorialTrySaverName + StageNumber, true);
        }
        return t;
    }

    public void SetRateValue(int stageNumber, int RateValue)
    {
        ObscuredPrefs.SetInt(RateSaverName + stageNumber, RateValue);
    }

    public int GetRateValue(int stageNumber)
    {
        return ObscuredPrefs.GetInt(RateSaverName + stageNumber);
    }

    public int GetStrageTryCount(int i)
    {
        return ObscuredPrefs.GetInt(stageTryCountName + i);
    }

    /// <summary>
    /// Reads the stored count and writes it back plus one; an unsaved stage starts from the stored
    /// default.
    /// </summary>
    public void PlusGetStrageTryCount(int i)
    {
        ObscuredPrefs.SetInt(stageTryCountName + i, GetStrageTryCount(i) + 1);
    }


    public void LastClearStageNumberPlus()
    {
        lastClearStageNumberSaver.SetValue(lastClearStageNumberSaver.GetValue() + 1);
    }

    /// <summary>
    /// Callers pass textChange false when they will animate the text themselves, as GetBonusMoney
    /// does.
    /// </summary>
    public void MoneyPlus(int plusMoneyValue, bool textChange = true)
    {
        MoenySaver.PlusValue(plusMoneyValue);
        if(textChange)
        {
            MoneyText.text = MoenySaver.GetValue().ToString("N0");
        }
    }

    public int GetMoneyValue()
    {
        return MoenySaver.GetValue();
    }

    public void SetMoneyValue(int Value)
    {
        MoenySaver.SetValue(Value);
        MoneyText.text = Value.ToString("N0");
    }

    public void SetMoneyValue()
    {
        SetMoneyValue(MoenySaver.GetValue());
    }

    public void SetMoneyText(int Tmp)
    {
        MoneyText.text = Tmp.ToString("N0");
    }

    /// <summary>
    /// With a balance of 1000 and getMoney 250, 1250 is saved at once, the text stays at 1000 for
    /// 0.45 s, then counts up to 1250 over one second.
    /// </summary>
    public void GetBonusMoney(int getMoney, RectTransform pivotTrf = null)
    {
        tmpMoneyValue = GetMoneyValue();
        MoneyPlus(getMoney, false);
        // The tween changes only tmpMoneyValue; OnStart starts the coroutine that copies it into
        // the text each frame.
        TextUP = DOTween.To(() => tmpMoneyValue, x => tmpMoneyValue = x, tmpMoneyValue + getMoney, 1).SetDelay(0.45f).OnStart(() =>
        {
            StartCoroutine(moneyTextSet(tmpMoneyValue + getMoney));
        });

        for (int i = 0; i < Bolts.Length; i++)
        {
            GoBolt(Bolts[i], pivotTrf);
        }

        SoundManager.GetInstance.coinSound.Play();
    }
    IEnumerator moneyTextSet(int targetMoney)
    {
        while (true)
        {
            SetMoneyText(tmpMoneyValue);
            // Stops once the shown value reaches the target, so the text ends on the final total.
            if (tmpMoneyValue >= targetMoney)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Places a bolt, then after 0.3 s rotates it upright, scales it to one and flies it to
    /// BoltIconTrf, hiding it when it arrives.
    /// </summary>
    public void GoBolt(RectTransform BoltTrf, RectTransform pivotTrf = null)
    {
        BoltTrf.eulerAngles = Vector3.forward * UnityEngine.Random.Range(0f, 360f);

        BoltTrf.gameObject.SetActive(true);
        if (pivotTrf == null)
        {
            // With no pivot, the bolt starts at a random point within ±621 by ±1104 of its anchor.
            BoltTrf.anchoredPosition = new Vector3(UnityEngine.Random.Range(-621, 621), UnityEngine.Random.Range(-1104, 1104));
        }
        else
        {
            BoltTrf.transform.position = pivotTrf.transform.position;
            // Shifts left by half the pivot's width, then adds a random x from 0 to the width and
            // a random y from minus the height to 0. Bolts therefore spread across the pivot's
            // width and fall below its position.
            BoltTrf.anchoredPosition += (Vector2.left * pivotTrf.sizeDelta.x / 2) + new Vector2(UnityEngine.Random.Range(0, pivotTrf.sizeDelta.x), UnityEngine.Random.Range(-pivotTrf.sizeDelta.y, 0));
        }
        // The travel time is distance over speed, so the timed rotation and scale end when the
        // speed-based move does; for example 1024 units at 2048 takes 0.5 s.
        float flyTime = Vector2.Distance(BoltIconTrf.position, BoltTrf.position) / flySpeed;
        float randDelay = UnityEngine.Random.Range(0, 0.3f);
        BoltTrf.DOLocalRotate(Vector3.zero, flyTime).SetDelay(0.3f).SetEase(easeType);
        BoltTrf.DOScale(Vector3.one, flyTime).SetDelay(0.3f).SetEase(easeType);
        BoltTrf.DOMove(BoltIconTrf.position, flySpeed, false).SetSpeedBased(true).SetEase(easeType).SetDelay(0.3f).OnComplete(() =>
        {
            BoltTrf.gameObject.SetActive(false);
        });
    }
}
