/*
 * Holds today's missions. On Start, it compares the stored day with today: on a new day it saves
 * today and gives each slot a random mission type with no repeats, otherwise it rebuilds each slot
 * through Mission(i). AddMissionProgress feeds progress in, CheckMissions shows the notice tween
 * while any finished mission is uncollected, and CollectPrize pays coins once per mission.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class DailyMissionController : MonoBehaviour
{
    public Mission[] todayMissions;
    public TweenAlpha tweener;
    /// <summary>
    /// Stored as "day:month:year". The default, 1:1:1970, makes a first run count as a new day.
    /// </summary>
    public DateTime MissionDay
    {
        get
        {
            string[] s = PlayerPrefs.GetString("MissionDay", "1:1:1970").Split(':');
            return new DateTime(int.Parse(s[2]), int.Parse(s[1]), int.Parse(s[0]));
        }
        set
        {
            string s = string.Format("{0}:{1}:{2}", value.Day, value.Month, value.Year);
            PlayerPrefs.SetString("MissionDay", s);
        }
    }

    void Start()
    {
        // The time of day is stripped, so the comparison is by calendar day.
        DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

        if (today > MissionDay)
        {
            MissionDay = today;

            List<MissionType> missionTypeList = new List<MissionType>() { MissionType.Kill, MissionType.Shoot, MissionType.ClearWave, MissionType.DealDamage, MissionType.Run, MissionType.PickUpWeapon, MissionType.Headshot };

            // Removing each picked type keeps types distinct, which means the list of seven types
            // limits todayMissions to at most seven entries.
            for (int i = 0; i < todayMissions.Length; i++)
            {
                var rnd = missionTypeList[UnityEngine.Random.Range(0, missionTypeList.Count)];
                missionTypeList.Remove(rnd);
                todayMissions[i] = new Mission(i, rnd);

            }
        }
        else
        {
            for (int i = 0; i < todayMissions.Length; i++)
            {
                todayMissions[i] = new Mission(i);
            }
        }



    }


    public void CheckMissions()
    {
        if (todayMissions.Length == 0) return;
        foreach (var m in todayMissions)
        {
            if (m.IsDone == true && !m.Collected)
            {
                Debug.Log(m.Description);
                tweener.gameObject.SetActive(true);
                tweener.PlayForward();
                return;
            }
        }

        tweener.gameObject.SetActive(false);
    }

    /// <summary>
    /// id indexes todayMissions. It returns false and pays nothing if the mission was already
    /// collected, then rechecks the notice.
    /// </summary>
    public bool CollectPrize(int id)
    {
        if (!todayMissions[id].Collected)
        {
            PersistenData.Coin += todayMissions[id].Reward;
            todayMissions[id].Collected = true;
            CheckMissions();
            return true;

        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Only the first unfinished mission of the given type gets the amount, because the loop
    /// returns after the first match.
    /// </summary>
    public void AddMissionProgress(MissionType type, float amount)
    {
        foreach (var mission in todayMissions)
        {
            if (mission.type == type && !mission.IsDone)
            {
                mission.CurrentProgress += amount;
                return;
            }
        }
    }
}
