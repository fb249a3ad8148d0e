// Stand-in for the game's outside services: the ironSource ad SDK (a blank ad that ends at once),
// AppsFlyer and Google Analytics tracking (one log line each), the sign-in and leaderboard service
// (keeps the best score per board in memory) and billing (every purchase answers unpaid).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Percent
{
    /// <summary>The purchase result callback: true when the product was paid for.</summary>
    [Serializable]
    public class BoolEvent : UnityEngine.Events.UnityEvent<bool> { }
}

/// <summary>ironSource's ad placement, handed to the rewarded event.</summary>
public class IronSourcePlacement
{
    public override string ToString() => "IronSourcePlacement";
}

/// <summary>ironSource's static ad events.</summary>
public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    internal static void RaiseRewarded(IronSourcePlacement placement) => onRewardedVideoAdRewardedEvent?.Invoke(placement);
    internal static void RaiseClosed() => onRewardedVideoAdClosedEvent?.Invoke();
    internal static void Clear()
    {
        onRewardedVideoAdClosedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
    }
}

/// <summary>The game's gateway to ads and trackers. Ads are blank and end at once.</summary>
public class M_ThirdPartyManager
{
    public static M_ThirdPartyManager Instance { get; } = new M_ThirdPartyManager();

    public readonly PercentTracker percentTracker = new PercentTracker();

    /// <summary>Shows a blank rewarded ad that is watched to the end at once: the rewarded event, then the closed one.</summary>
    public void ShowRewardAd()
    {
        Debug.Log("IronSource: rewarded ad shown (blank, ends at once)");
        IronSourceEvents.RaiseRewarded(new IronSourcePlacement());
        IronSourceEvents.RaiseClosed();
    }

    public void ShowInterstitialAd() => Debug.Log("IronSource: interstitial ad shown (blank, ends at once)");

    public void ClickRate() => Debug.Log("M_ThirdPartyManager: rate-us link opened");

    public class PercentTracker
    {
        public void triggerInAppPurchase(string productName) => Debug.Log("PercentTracker: in-app purchase " + productName);
    }
}

public static class AppsFlyer
{
    public static void setCurrencyCode(string currencyCode) => Debug.Log("AppsFlyer: setCurrencyCode " + currencyCode);
}

public class M_AppsFlyer
{
    public static M_AppsFlyer Instance { get; } = new M_AppsFlyer();

    public void TrackRichEvent(string eventName, string revenue, string currency) =>
        Debug.Log($"AppsFlyer: {eventName} revenue {revenue} {currency}");
}

public class GoogleAnalyticsV3
{
    public static GoogleAnalyticsV3 instance { get; } = new GoogleAnalyticsV3();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
        Debug.Log($"GoogleAnalytics: {eventCategory} / {eventAction} / {eventLabel} / {value}");
}

/// <summary>Sign-in and leaderboards: keeps the best score reported to each board.</summary>
public class SocialPlatformManager
{
    public static SocialPlatformManager Instance { get; } = new SocialPlatformManager();

    readonly Dictionary<string, long> best = new Dictionary<string, long>(StringComparer.Ordinal);

    public void ReportLeaderBoardScore(string board, long score)
    {
        if (!best.TryGetValue(board, out long old) || score > old) best[board] = score;
        Debug.Log($"SocialPlatformManager: reported {score} to {board} (best {best[board]})");
    }

    /// <summary>Prints the best score of that board, or of every board when it names none kept (e.g. "all").</summary>
    public void ShowLeaderBoard(string board)
    {
        if (best.TryGetValue(board, out long score))
        {
            Debug.Log($"SocialPlatformManager: leaderboard {board}: best {score}");
            return;
        }
        if (best.Count == 0) Debug.Log("SocialPlatformManager: leaderboards: no scores yet");
        foreach (var kv in best.OrderBy(kv => kv.Key, StringComparer.Ordinal))
            Debug.Log($"SocialPlatformManager: leaderboard {kv.Key}: best {kv.Value}");
    }
}

/// <summary>
/// Billing. Found in the scene (Singleton&lt;IapManager&gt;), so a MonoBehaviour. As a real store does,
/// it answers on a later frame (the next Update), never inside buy: the stand-in store answers unpaid.
/// </summary>
public class IapManager : MonoBehaviour
{
    public bool DUCK_NOADS = false;

    [NonSerialized] List<(int product, Percent.BoolEvent onResult)> pending;

    public void buy(int productIndex, Percent.BoolEvent onResult, bool option)
    {
        Debug.Log($"IapManager: buy product {productIndex}");
        (pending ??= new List<(int, Percent.BoolEvent)>()).Add((productIndex, onResult));
    }

    /// <summary>Whether the product gets paid for; the stand-in store never charges.</summary>
    protected virtual bool Charge(int productIndex) => false;

    void Update()
    {
        if (pending == null || pending.Count == 0) return;
        var answers = pending.ToArray();
        pending.Clear();
        foreach (var (product, onResult) in answers)
        {
            bool paid = Charge(product);
            Debug.Log($"IapManager: product {product} {(paid ? "paid" : "not paid")}");
            onResult?.Invoke(paid);
        }
    }
}
