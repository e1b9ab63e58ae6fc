using UnityEngine;

public class DailyRewardPrefab : MonoBehaviour
{
    public UILabel lbDay;
    public UILabel lbReward;
    public UISprite sprBackground;
    public GameObject collectedObject;

    /// <summary>
    /// Days before today are ticked and grey, today is green, later days stay white.
    /// </summary>
    public void SetItem(int reward, int day, int today)
    {
        lbDay.text = string.Format(Game.instance.language.UsingPack["day"].Value, day);
        lbReward.text = reward + "";
        collectedObject.SetActive(day < today);
        if (day < today)
        {
            sprBackground.color = Color.grey;
        }
        else if (day == today)
        {
            sprBackground.color = new Color32(38, 147, 40, 255);
        }
        else
        {
            sprBackground.color = Color.white;
        }
    }
}
