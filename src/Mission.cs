/*
 * Describes one daily mission whose progress, target amount, type code and collected flag live in
 * PlayerPrefs under keys suffixed with missionOrder, so any two instances with the same order read
 * and write the same saved state. The two-argument constructor rolls a fresh random target for the
 * given type and clears progress and the collected flag; the one-argument constructor only
 * restores the type from the saved type code. Description and Reward both switch on type and scale
 * from Amount, and IsDone compares saved progress with Amount.
 */
using UnityEngine;

[System.Serializable]
public class Mission
{
    public int missionOrder;
    public MissionType type;

    private string PrefKeyProgress { get { return "DailyMissionProgress" + missionOrder; } }
    private string PrefKeyCollect { get { return "DailyMissionCollect" + missionOrder; } }
    private string PrefKeyAmount { get { return "DailyMissionAmount" + missionOrder; } }
    private string PrefKeyType { get { return "DailyMissionType" + missionOrder; } }

    public float CurrentProgress
    {
        get { return PlayerPrefs.GetFloat(PrefKeyProgress, 0); }
        set { PlayerPrefs.SetFloat(PrefKeyProgress, value); }
    }

    public float Amount
    {
        get { return PlayerPrefs.GetFloat(PrefKeyAmount, 0); }
        set { PlayerPrefs.SetFloat(PrefKeyAmount, value); } 
    }

    public int IntType
    {
        get { return PlayerPrefs.GetInt(PrefKeyType, 0); }
        set { PlayerPrefs.SetInt(PrefKeyType, value); } 
    }

    public bool Collected
    {
        get { return PlayerPrefs.GetInt(PrefKeyCollect, 0) == 1; }
        set { 
            // Setting true is stored only once IsDone holds, so an early true is silently dropped,
            // while false always clears the flag.
            if (value && IsDone)
                PlayerPrefs.SetInt(PrefKeyCollect, 1);
            else if(!value)
                PlayerPrefs.SetInt(PrefKeyCollect, 0);
        }
    }

    public string Description
    {
        get
        {
            // Types without a case return an empty string; each case formats the localized
            // template with Amount, and Run rounds it to an int first.
            string flavourText = string.Empty;

            switch (type)
            {
                case MissionType.Kill:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission0"].Value, Amount);
                    break;

                case MissionType.Shoot:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission1"].Value, Amount);
                    break;

                case MissionType.ClearWave:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission2"].Value, Amount);
                    break;

                case MissionType.DealDamage:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission3"].Value, Amount);
                    break;

                case MissionType.Run:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission4"].Value, Mathf.RoundToInt(Amount));
                    break;

                case MissionType.PickUpWeapon:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission5"].Value, Amount);
                    break;

                case MissionType.Headshot:
                    flavourText = string.Format(Game.instance.language.UsingPack["mission6"].Value, Amount);
                    break;

                default:
                    break;
            }

            return flavourText;
        }
    }

    public int Reward
    {
        get
        {
            // Reward is Amount times a per-type rate, rounded: a Kill target of 20 pays 1000, a
            // Shoot target of 500 pays 750 and a DealDamage target of 8000 pays 960; unmatched
            // types pay 0.
            int reward = 0;

            switch (type)
            {
                case MissionType.Kill:
                    reward = Mathf.RoundToInt(50 * Amount);
                    break;

                case MissionType.Shoot:
                    reward = Mathf.RoundToInt(1.5f * Amount);
                    break;

                case MissionType.ClearWave:
                    reward = Mathf.RoundToInt(125 * Amount);
                    break;

                case MissionType.DealDamage:
                    reward = Mathf.RoundToInt(0.12f * Amount);
                    break;

                case MissionType.Run:
                    reward = Mathf.RoundToInt(0.5f * Amount);
                    break;

                case MissionType.PickUpWeapon:
                    reward = Mathf.RoundToInt(30 * Amount);
                    break;

                case MissionType.Headshot:
                    reward = Mathf.RoundToInt(25 * Amount);
                    break;

                default:
                    break;
            }

            return reward;
        }
    }

    /// <summary>
    /// With an unset Amount of 0 and progress 0 this is already true, since both default to 0.
    /// </summary>
    public bool IsDone { get { return CurrentProgress >= Amount; } }

    public Mission(int missionOrder, MissionType type)
    {
        this.missionOrder = missionOrder;
        this.type = type;
        this.CurrentProgress = 0;
        // The type code is saved so Mission(int) can rebuild the same type later.
        this.IntType = (int)type;

        // Random.Range on ints excludes its upper bound, so Kill targets run 18 to 29, Shoot 400
        // to 600, DealDamage 6000 to 9000 and Run 1800 to 2900.
        switch (type)
        {
            case MissionType.Kill:
                this.Amount = UnityEngine.Random.Range(18, 30);
                break;

            case MissionType.Shoot:
                this.Amount = 100 * UnityEngine.Random.Range(4, 7);
                break;

            case MissionType.ClearWave:
                this.Amount = UnityEngine.Random.Range(12, 20);
                break;

            case MissionType.DealDamage:
                this.Amount = 1000 * UnityEngine.Random.Range(6, 10);
                break;

            case MissionType.Run:
                this.Amount = 100 * UnityEngine.Random.Range(18, 30);
                break;

            case MissionType.PickUpWeapon:
                this.Amount = UnityEngine.Random.Range(15, 31);
                break;

            case MissionType.Headshot:
                this.Amount = UnityEngine.Random.Range(30, 60);
                break;

            default:
                break;
        }

        // Writes 0 because the false branch of the setter does not check IsDone.
        this.Collected = false;
    }

    public Mission(int missionOrder)
    {
        this.missionOrder = missionOrder;
        // Amount and progress are not touched here; they are read from PlayerPrefs on access.
        this.type = (MissionType)this.IntType;
    }
}
