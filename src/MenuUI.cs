using UnityEngine;

/// <summary>
/// Menu screen actions, wired to buttons, plus the Escape key that opens the exit confirmation.
/// </summary>
public class MenuUI : GameUI
{
    public Game game;
    public ShopItemUI shopItem;
    public ShopCoinUI shopCoin;
    public OptionsUI options;
    public DailyMissionUI achievements;
    public GameObject confirmExit;
    public TweenScale exitTweener;

    void Awake()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowConfirmExit();
        }
    }

    public void LoadEndless()
    {
        game.LoadGameplay(Game.GameplayMode.ENDLESS, -1, -1);
        SDKManager.GetInstance().AdShowRequest_Unity(4, 2001);
    }

    public void OpenShop()
    {
        Debug.Log("2021---MenuUI--2");
        shopItem.ShowShop();
        SDKManager.GetInstance().AdShowRequest_Unity(4, 1001);
    }

    public void ShowOptions()
    {
        options.Show();
    }

    public void ShowConfirmExit()
    {
        // Rewinding first lets repeated Escape presses replay the popup animation from the start;
        // the popup is reactivated after HideConfirmExit.
        confirmExit.SetActive(true);
        exitTweener.ResetToBeginning();
        exitTweener.PlayForward();
    }

    public void HideConfirmExit()
    {
        // Only deactivates the popup; ShowConfirmExit reactivates it and resets the tween.
        confirmExit.SetActive(false);
    }

    public void Exit()
    {
        SDKManager.GetInstance().Quit_Unity(); 
    }
}
