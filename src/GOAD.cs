using System;
using UnityEngine;
using UnityEngine.Events;

public class GOAD : MonoBehaviour
{
    private float timeShowAd = 60;
    private float lastTimeShowAd;

    private string appId = "YOUR_ADMOB_APP_ID";
    private string intersitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
    private string rewardedId = "YOUR_ADMOB_REWARDED_ID";

    void Start()
    {
        Init();
    }

    private void Init()
    {
        LoadInterstial();
        LoadRewarded();
    }

    /// <summary>
    /// Load quang cao xen ke
    /// </summary>
    private void LoadInterstial()
    {

    }

    /// <summary>
    /// Close handlers only set flags. Update turns them into listener calls inside Unity's frame
    /// loop.
    /// </summary>
    private void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        interstialClosed = true;
    }

    /// <summary>
    /// Load quang cao xem de duoc thuong
    /// </summary>
    private void LoadRewarded()
    {

    }

    private void RewardBasedVideo_OnAdClosed(object sender, EventArgs e)
    {
        rewardClosed = true;
    }

    private UnityEvent onRewardCompleted;
    private UnityEvent onRewardFailed;
    private UnityEvent onIntersitialClosed;

    bool rewardDone;
    bool rewardClosed;
    bool interstialClosed;

    /// <summary>
    /// Show ramdom quang cao xen ke
    /// </summary>
    public void ShowInterstial(UnityEvent onClosed = null)
    {
        // Only the latest listener is kept, and each call replaces the previous one.
        onIntersitialClosed = onClosed;
        LoadInterstial();
    }

    /// <summary>
    /// Show quang cao xem de nhan thuong
    /// </summary>
    public void ShowRewarded(UnityEvent onCompleted, UnityEvent onFailed)
    {
        // A new request overwrites both reward listeners, so an earlier pending request loses its
        // callbacks.
        onRewardCompleted = onCompleted;
        onRewardFailed = onFailed;
        LoadRewarded();
    }
 
    /// <summary>
    /// Kiem tra quang cao xem de nhan thuong co duoc load hay ko
    /// </summary>
    public bool IsRewardedReady()
    {
        return true;
    }

   void Update()
    {
        if (rewardClosed)
        {
            // Each flag is cleared before its listeners run, so a listener that raises it again is
            // not lost.
            rewardClosed = false;

            // The completed event fires only if rewardDone was set before the close flag.
            // Otherwise the failed event fires, and rewardDone is left false either way.
            if (rewardDone)
            {
                rewardDone = false;
                if (onRewardCompleted != null)
                {
                    onRewardCompleted.Invoke();
                }
            }
            else
            {
                if (onRewardFailed != null)
                {
                    onRewardFailed.Invoke();
                }
            }
        }

        if (interstialClosed)
        {
            interstialClosed = false;

            if (onIntersitialClosed != null)
            {
                onIntersitialClosed.Invoke();
            }
        }
    }
}
