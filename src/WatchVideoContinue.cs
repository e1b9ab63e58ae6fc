using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The revive offer. This object stays active so SDKManager can find it by name when the video
/// ends; only its inner panel is shown and hidden.
/// </summary>
public class WatchVideoContinue : MonoBehaviour
{
    public GameObject panel;
    public UILabel lbTitle;

    private UnityEvent onAgree;
    private UnityEvent onRefuse;

    public void ShowPanel(UnityEvent onAgree, UnityEvent onRefuse)
    {
        this.onAgree = onAgree;
        this.onRefuse = onRefuse;
        lbTitle.text = Game.instance.language.UsingPack["revive"].Value;
        panel.SetActive(true);
    }

    public void HidePanel()
    {
        panel.SetActive(false);
    }

    public void WatchAdsToRevive()
    {
        SDKManager.GetInstance().videoState = "免费复活";
        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
    }

    /// <summary>
    /// Called by SDKManager when the video has been watched to the end.
    /// </summary>
    public void WatchAdsToRevive2()
    {
        if (onAgree != null)
        {
            onAgree.Invoke();
        }
    }

    public void Refuse()
    {
        if (onRefuse != null)
        {
            onRefuse.Invoke();
        }
    }
}
