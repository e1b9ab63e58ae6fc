/*
 * On Start, shows the reward panel offering the day after the stored progress if today is later
 * than the stored reward day, otherwise hides it. Collect adds that day's coins and saves
 * progress.
 */
using System;
using UnityEngine;

public class DailyRewardUI : GameUI
{
    public int[] rewards;
    public DailyRewardPrefab[] rewardItems;
    int rewardDay;

    public TweenScale tweener;

    void Start()
    {
        if (new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day) > PersistenData.DailyRewardDay)
        {
            Show(PersistenData.DailyRewardProgress + 1);
        }
        else
        {
            Hide();
        }
    }
    public void Show(int day)
    {
        rewardDay = day;

        // Wraps past the last item: with 7 items, stored progress 6 gives day 7, which becomes 0.
        if (rewardDay >= rewardItems.Length) { rewardDay = 0; }

        for (int i = 0; i < rewardItems.Length; i++)
        {
            // Day numbers are 1-based, so item i shows day i + 1.
            rewardItems[i].SetItem(rewards[i], i + 1, rewardDay + 1);
        }

        Show();

        tweener.ResetToBeginning();
        // The tween starts half a second later through Invoke.
        tweener.Invoke("PlayForward", .5f);

    }

    public void Collect()
    {
        PersistenData.Coin += rewards[rewardDay];
        PersistenData.SaveRewardProgress(rewardDay);
        Hide();
    }
}
