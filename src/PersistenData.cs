/*
 * Static settings and progress store on top of PlayerPrefs. It holds coins, sound, music,
 * language, power-up counts, the daily reward, purchased items, the equipped weapon and adventure
 * stars. Lists are kept as colon-separated strings that are split and parsed on every read. The
 * coin, music and language setters raise their Action callbacks after writing; sound, the
 * power-ups and the rest only write the value.
 */
using System;
using UnityEngine;

public class PersistenData
{
    /// <summary>
    /// Optional listeners; the setters check for null, so none need to be attached.
    /// </summary>
    public static Action<int> OnCoinChange;
    public static Action<int> OnLanguageChange;
    public static Action<bool> OnMusicChange;
    public static int Coin
    {
        get
        {
            return PlayerPrefs.GetInt("UserCoin", 0);
        }
        set
        {
            PlayerPrefs.SetInt("UserCoin", value);
            if (OnCoinChange != null)
            {
                OnCoinChange(value);
            }
        }
    }

    public static bool Sound
    {
        get
        {
            // default is true 
            return PlayerPrefs.GetInt("Sound", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Sound", value ? 1 : 0);

        }
    }

    public static bool Music
    {
        get
        {
            // default is true 
            return PlayerPrefs.GetInt("Music", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Music", value ? 1 : 0);
            if (OnMusicChange != null)
            {
                OnMusicChange(value);
            }
        }
    }

    public static int Language
    {
        get
        {
            return PlayerPrefs.GetInt("Language", 0);
        }
        set
        {
            PlayerPrefs.SetInt("Language", value);
            if (OnLanguageChange != null)
            {
                OnLanguageChange(value);
            }
        }
    }

    #region In game power ups
    public static int HealPowerUps
    {
        get
        {
            // Each power-up starts at 3 until a value is first saved.
            return PlayerPrefs.GetInt("HealPowerUps", 3);
        }
        set
        {
            PlayerPrefs.SetInt("HealPowerUps", value);
        }
    }

    public static int ImmoPowerUps
    {
        get
        {
            return PlayerPrefs.GetInt("ImmoPowerUps", 3);
        }
        set
        {
            PlayerPrefs.SetInt("ImmoPowerUps", value);
        }
    }

    public static int FreezePowerUps
    {
        get
        {
            return PlayerPrefs.GetInt("FreezePowerUps", 3);
        }
        set
        {
            PlayerPrefs.SetInt("FreezePowerUps", value);

        }
    }
    #endregion

    #region quá trình nhận thưởng mỗi ngày
    /// <summary>
    /// Get latest day that user reward daily before.
    /// </summary>
    public static DateTime DailyRewardDay
    {
        get
        {
            // Stored as "year:month:day:progress"; with nothing saved this yields 1990-01-01.
            string value = PlayerPrefs.GetString("DailyRewardDay", "1990:1:1:0");
            int year = int.Parse(value.Split(':')[0]);
            int month = int.Parse(value.Split(':')[1]);
            int day = int.Parse(value.Split(':')[2]);
            return new DateTime(year, month, day);
        }
    }
    /// <summary>
    /// Get number of reward that user achieve.
    /// </summary>
    public static int DailyRewardProgress
    {
        get
        {
            // Reads field 3 of the same string, so a missing key gives -1; e.g. "2024:5:1:2" gives
            // 2.
            return int.Parse(PlayerPrefs.GetString("DailyRewardDay", "1990:1:1:-1").Split(':')[3]);
        }
    }
    public static void SaveRewardProgress(int saveProg)
    {
        // Writes today's date together with the progress, so both always change together.
        string value = $"{DateTime.Now.Year}:{DateTime.Now.Month}:{DateTime.Now.Day}:{saveProg}";
        Debug.Log(value);
        PlayerPrefs.SetString("DailyRewardDay", value);
    }
    #endregion

    #region Item da purchase
    private static string[] UnlockedItemData
    {
        get
        {
            // With nothing stored, Split returns one empty string, so the first save produces a
            // leading colon, e.g. ":X".
            return PlayerPrefs.GetString("UnlockedItemData", string.Empty).Split(':');
        }
        set
        {
            string saveData = string.Join(":", value);
            PlayerPrefs.SetString("UnlockedItemData", saveData);
        }
    }

    /// <summary>
    /// Linear scan over the split list, matching whole entries only.
    /// </summary>
    public static bool checkHasItem(string value)
    {
        foreach (var item in UnlockedItemData)
        {
            if (item.Equals(value))
            {
                return true;
            }
        }
        return false;
    }

    public static void addNewPurchaseData(string value)
    {
        // Duplicates are ignored, so each item appears at most once.
        if (checkHasItem(value))
        {
            return;
        }

        string[] unlockedOldArray = UnlockedItemData;
        string[] unlockedNewArray = new string[unlockedOldArray.Length + 1];
        unlockedOldArray.CopyTo(unlockedNewArray, 0);
        unlockedNewArray[unlockedNewArray.Length - 1] = value;

        UnlockedItemData = unlockedNewArray;
    }
    #endregion

    #region Using

    public static int UsingWeapon
    {
        get
        {
            return PlayerPrefs.GetInt("UsingWeapon", -1);
        }
        private set
        {
            PlayerPrefs.SetInt("UsingWeapon", value);
        }
    }
    public static void UseWeapon(int weaponID)
    {
        // Passing -1 unequips; -1 is also the default when nothing is saved.
        if (weaponID == -1)
        {
            StopUseWeapon();
            return;
        }
        // Equips the weapon only if its purchase key is present; the key is ShopItemType.Weapon's
        // string form followed by the id. If the key is absent, the current weapon stays.
        if (checkHasItem(ShopItemType.Weapon + string.Empty + weaponID))
        {
            UsingWeapon = weaponID;
        }
    }
    private static void StopUseWeapon()
    {
        UsingWeapon = -1;
    }

    #endregion

    /// <summary>
    /// Advencture vai trò là các level lớn
    /// Mỗi advencture sẽ có nhiều màn đấu
    /// </summary>


    #region Adventure
    private static string getKeyAdventure(int id)
    {
        return "Adventure" + id;
    }

    /// <summary>
    /// Sums the stars of all levels, skipping the -1 entries that mark unplayed ones; e.g.
    /// "3:2:-1:..." gives 5.
    /// </summary>
    public static int GetAdventureStarCount(int adventureID)
    {
        int count = 0;
        foreach (var star in GetAdventureStars(adventureID))
        {
            if (star != -1)
            {
                count += star;
            }
        }
        return count;
    }

    public static int[] GetAdventureStars(int adventureID)
    {
        // With nothing saved there are 8 levels, each at -1.
        string value = PlayerPrefs.GetString(getKeyAdventure(adventureID), "-1:-1:-1:-1:-1:-1:-1:-1");
        int[] stars = new int[value.Split(':').Length];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = int.Parse(value.Split(':')[i]);
        }
        return stars;
    }

    /// <summary>
    /// Keeps the best score: the entry is only raised, never lowered. The whole list is written
    /// back either way. A levelID outside the stored length throws. For example, on a fresh
    /// adventure, SetLevelStar(0, 2, 3) stores "-1:-1:3:-1:-1:-1:-1:-1".
    /// </summary>
    public static void SetLevelStar(int adventureID, int levelID, int newStar)
    {
        int[] currentStars = GetAdventureStars(adventureID);
        if (currentStars[levelID] < newStar)
        {
            currentStars[levelID] = newStar;
        }

        string[] newStatus = new string[currentStars.Length];
        for (int i = 0; i < newStatus.Length; i++)
        {
            newStatus[i] = currentStars[i] + string.Empty;
        }
        string newValue = string.Join(":", newStatus);
        PlayerPrefs.SetString(getKeyAdventure(adventureID), newValue);
    }
    #endregion
}
