// Stand-in for the ad service: it shows no ad and only logs each call. A rewarded video answers
// at once with Failed, the given reward type and amount; only a test may set another answer.
using UnityEngine;

public enum RewardVideoResults
{
    Completed,
    Skipped,
    Failed
}

public enum RewardType
{
    Cash,
    Gold
}

public class AdsManager
{
    internal static AdsManager instance;

    public static AdsManager Instance { get { return instance ?? (instance = new AdsManager()); } }

    public delegate void OnRewardedVideo(RewardVideoResults result, RewardType type, int rewardAmount);

    public event OnRewardedVideo OnRewardedVideoCallBack;

    /// <summary>What a rewarded video answers; Failed, as no ad is shown here.</summary>
    public RewardVideoResults RewardedVideoAnswer { get; set; } = RewardVideoResults.Failed;

    public void ShowUnityAds_RewardedVideo(RewardType type, int amount)
    {
        Debug.Log("Ads: rewarded video " + type + " " + amount + " -> " + RewardedVideoAnswer);
        if (OnRewardedVideoCallBack != null)
            OnRewardedVideoCallBack(RewardedVideoAnswer, type, amount);
    }

    public void HideBanner() { Debug.Log("Ads: HideBanner"); }
    public void OnExitScreen() { Debug.Log("Ads: OnExitScreen"); }
    public void OnGamePause() { Debug.Log("Ads: OnGamePause"); }
    public void OnGameComplete() { Debug.Log("Ads: OnGameComplete"); }
    public void OnGameFail() { Debug.Log("Ads: OnGameFail"); }
    public void OnLoading() { Debug.Log("Ads: OnLoading"); }
}
