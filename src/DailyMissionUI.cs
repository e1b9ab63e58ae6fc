/*
 * Shows the mission panel, fills one row per mission (items needs at least that many entries),
 * replays the scale tween and sends an ad request.
 */
using UnityEngine;

public class DailyMissionUI : GameUI
{
    public DailyMissionController controller;

    public DailyMissionPrefab[] items;

    public TweenScale tweener;

    public void ShowPanel()
    {
        Show();

        for (int i = 0; i < controller.todayMissions.Length; i++)
        {
            items[i].SetItem(controller.todayMissions[i], controller);
        }

        tweener.ResetToBeginning();
        tweener.PlayForward();

        SDKManager.GetInstance().AdShowRequest_Unity(4, 1001);
    }
}
