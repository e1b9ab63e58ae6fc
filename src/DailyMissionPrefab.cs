/*
 * Fills one mission row with its description, reward, progress and button state. It stores the
 * mission's order and controller so CollectPrize can ask the controller to pay, and on success it
 * switches the row to its collected look.
 */
using UnityEngine;

public class DailyMissionPrefab : MonoBehaviour
{
    public UILabel missionDesc;
    public UILabel missionReward;
    public UILabel missionProgress;
    public UISprite sprMission;
    public UISprite sprButton;

    int misionOrder;
    DailyMissionController controller;

    public void SetItem(Mission mission, DailyMissionController controller)
    {
        this.misionOrder = mission.missionOrder;
        this.controller = controller;
        this.missionDesc.text = mission.Description;
        this.missionReward.text = mission.Reward + string.Empty;

        // There are three states. Finished and collected shows a grey, disabled button. Finished
        // and uncollected shows a green, clickable one. Unfinished shows rounded progress, so 2.6
        // of 5 reads "3/5".
        if (mission.CurrentProgress >= mission.Amount)
        {
            if (mission.Collected)
            {
                sprButton.GetComponent<BoxCollider>().enabled = false;
                sprButton.color = Color.grey;
                missionProgress.text = Game.instance.language.UsingPack["shouji"].Value;
                missionProgress.color = Color.green;
            }
            else
            {
                sprButton.GetComponent<BoxCollider>().enabled = true;
                sprButton.color = new Color32(38, 147, 40, 255);
                missionProgress.text = Game.instance.language.UsingPack["lingqv"].Value;
                missionProgress.color = Color.white;
            }


        }
        else
        {
            sprButton.GetComponent<BoxCollider>().enabled = false;
            sprButton.color = Color.grey;
            missionProgress.text = string.Format("{0}/{1}", Mathf.RoundToInt(mission.CurrentProgress), Mathf.RoundToInt(mission.Amount));
            missionProgress.color = Color.white;
        }

        // The sprite name is "mission" followed by the mission's IntType.
        sprMission.spriteName = "mission" + mission.IntType;
        sprMission.MakePixelPerfect();


    }

    void CollectPrize()
    {
        if (controller.CollectPrize(misionOrder))
        {

            sprButton.GetComponent<BoxCollider>().enabled = false;
            sprButton.color = Color.grey;
            missionProgress.text = Game.instance.language.UsingPack["shouji"].Value;
            missionProgress.color = Color.green;
        }
    }
}
