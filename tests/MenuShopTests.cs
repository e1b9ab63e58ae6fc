/*
 * Drives the main menu, daily reward, shop, coin shop, daily missions, options, ads and exit
 * dialog through typed commands. Each test checks the printed labels, saved PersistenData values
 * and object states. Tests start from the scene that Play builds and runs for 0.1 s. Tests that
 * need saved preferences or another ad symbol call Start for a second scene and check that one
 * instead. PrefsFile and Yesterday prepare the reward entry of a prefs file, and Finish completes
 * a mission without playing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuShopTests : Play
{
    /// <summary>
    /// Shop and Opt are path prefixes of labels as show prints them. ExitLabel is the path and text
    /// of the exit question, printed only while that dialog is open.
    /// </summary>
    const string Shop = "UI Root/ShopItemUI/", Opt = "UI Root/OptionsUI/", ExitLabel = "confirmExit/Label: Exit the game?";
    /// <summary>
    /// Background the reward tests expect on the day that can be collected now; the next day in the
    /// first reward test is expected to stay white.
    /// </summary>
    static readonly Color Green = new Color32(38, 147, 40, 255);

    /// <summary>
    /// Each call gets its own GUID-named folder under the temp path, so no two scenes share saved
    /// data. The folder is always created, but the file only when a reward entry is given, written
    /// as one tab-separated line.
    /// </summary>
    static string PrefsFile(string dailyReward = null)
    {
        string path = Path.Combine(Path.GetTempPath(), "menushop-" + Guid.NewGuid().ToString("N"), "prefs.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        if (dailyReward != null) File.WriteAllText(path, "s\tDailyRewardDay\t" + dailyReward + "\n");
        return path;
    }

    /// <summary>
    /// Writes yesterday as year:month:day:progress with no zero padding. Progress 0 marks day 1 as
    /// collected in the test below, and progress 6 is used for a cycle that has passed day 7.
    /// </summary>
    static string Yesterday(int progress)
    {
        DateTime d = DateTime.Today.AddDays(-1);
        return d.Year + ":" + d.Month + ":" + d.Day + ":" + progress;
    }

    /// <summary>
    /// The symbol is set before the first Host.Run, so even the first 0.1 s of play uses it. The
    /// prefs path is null in the failed-video test.
    /// </summary>
    static Scene Start(string prefs, string symbol = null)
    {
        Scene x = Scene.Build(prefs);
        if (symbol != null) x.sdk.symbol = symbol;
        Host.Run(0.1f);
        return x;
    }

    /// <summary>
    /// In these tests row n of the shop grid is weapon n; true means that row's in-use marker is
    /// active.
    /// </summary>
    bool Using(int row) => s.shopItemUI.grid.transform.GetChild(row).GetComponent<ShopItemPrefab>().usingObject.activeSelf;

    /// <summary>
    /// Adds exactly the mission's Amount of progress of its own type, which the tests expect to
    /// finish it. The mission is returned so callers can read its Reward.
    /// </summary>
    Mission Finish(Scene x, int i)
    {
        Mission m = x.dailyMission.todayMissions[i];
        x.dailyMission.AddMissionProgress(m.type, m.Amount);
        return m;
    }

    [Fact]
    public void StartOpensMenuWithSlidingButtonsDemoFightCoinsMusicAndMissionNotice()
    {
        // At 0.7 s in all (0.1 s from Play plus 0.6) the shop button is expected mid-slide,
        // strictly between -599 and -1 on x. After 0.5 s more, both sliding buttons rest at 0.
        Do("wait 0.6");
        float x = s.game.buttonShop.transform.localPosition.x;
        Assert.InRange(x, -599f, -1f);
        string shown = Do("wait 0.5", "show");
        Assert.Equal(0f, s.game.buttonShop.transform.localPosition.x);
        Assert.Equal(0f, s.game.exitTween.transform.localPosition.x);
        Assert.Contains("UI Root/MenuUI/ButtonShop: Shop", shown);
        Assert.Contains("UI Root/MenuUI/ButtonEndless: Endless", shown);
        Assert.Contains("UI Root/ShopCoinUI/Coin/Label: 0", shown);
        Assert.True(s.menuUI.gameObject.activeSelf);
        Assert.False(s.ingameUI.gameObject.activeSelf);
        Assert.True(s.visualEffect.visualObject.activeSelf);
        Assert.All(s.demoPlayers, d => Assert.True(d.isAlive && d.GetComponent<AIController>().enabled));
        // Three more seconds lets the demo fighters hurt each other, so at least one must be below
        // 500 health.
        Do("wait 3");
        Assert.Contains(s.demoPlayers, d => d.GetComponent<CharacterHealth>().health < 500);
        Assert.True(s.musicBox.GetComponent<AudioSource>().isPlaying);
        Assert.False(s.dailyMission.tweener.gameObject.activeSelf);

        // The notice is checked after a round trip: finish mission 1, play endless for 3 s, pause,
        // return to the menu, then expect the tweener and its "!" label.
        Finish(s, 1);
        Do("click ButtonEndless", "click ButtonPlay", "wait 3", "click ButtonPause", "click ButtonMenu", "wait 0.2");
        Assert.True(s.menuUI.gameObject.activeSelf);
        Assert.True(s.dailyMission.tweener.gameObject.activeSelf);
        Assert.Contains("ButtonDailyMission/Notice: !", Do("show"));
    }

    [Fact]
    public void DailyRewardOpensOnFirstStartPaysOnceAndStaysClosedThatDay()
    {
        string prefs = PrefsFile();
        Scene a = Start(prefs);
        Assert.True(a.dailyRewardUI.gameObject.activeSelf);
        string shown = Do("show");
        Assert.Contains("DailyRewardUI/Grid/Day1/Day: Day 1", shown);
        Assert.Contains("DailyRewardUI/Grid/Day7/Reward: 1000", shown);
        Assert.Equal(Green, a.dailyRewardUI.rewardItems[0].sprBackground.color);
        Assert.Equal(Color.white, a.dailyRewardUI.rewardItems[1].sprBackground.color);
        Do("click ButtonCollect");
        Assert.Equal(100, PersistenData.Coin);
        Assert.False(a.dailyRewardUI.gameObject.activeSelf);

        // Scene b reads the same prefs file on the same day, so the reward stays closed, coins
        // stay at 100, and the collect tap is refused rather than paying twice.
        Scene b = Start(prefs);
        Assert.False(b.dailyRewardUI.gameObject.activeSelf);
        Assert.Equal(100, PersistenData.Coin);
        Assert.Contains("no button ButtonCollect to tap now", Do("click ButtonCollect"));
        Assert.Equal(100, PersistenData.Coin);
    }

    [Fact]
    public void DailyRewardCycleMovesOnAndWrapsAfterTheSeventhDay()
    {
        // With day 1 marked collected yesterday, day 2 is green today and pays 200, against 100
        // for day 1 in the test above.
        Scene a = Start(PrefsFile(Yesterday(0)));
        Assert.True(a.dailyRewardUI.gameObject.activeSelf);
        Assert.True(a.dailyRewardUI.rewardItems[0].collectedObject.activeSelf);
        Assert.False(a.dailyRewardUI.rewardItems[1].collectedObject.activeSelf);
        Assert.Equal(Green, a.dailyRewardUI.rewardItems[1].sprBackground.color);
        Do("click ButtonCollect");
        Assert.Equal(200, PersistenData.Coin);

        // Past day 7 the cycle restarts at day 1 with no collected marks and pays 100. Scene c
        // uses a new prefs file, so coins start from zero, not from the 200.
        Scene c = Start(PrefsFile(Yesterday(6)));
        Assert.Equal(Green, c.dailyRewardUI.rewardItems[0].sprBackground.color);
        Assert.False(c.dailyRewardUI.rewardItems[0].collectedObject.activeSelf);
        Do("click ButtonCollect");
        Assert.Equal(100, PersistenData.Coin);
    }

    [Fact]
    public void ShopShowsDetailsBuysUpgradesAndSellsPowerUps()
    {
        // 1300 pays for the Rifle at 800, one upgrade at 250 and a Heal at 150: 1300 - 800 - 250 -
        // 150 leaves the 100 asserted at the end. Row #1 is the Rifle, and the bracketed codes are
        // color markup inside the label text.
        PersistenData.Coin = 1300;
        string shown = Do("click ButtonShop", "wait 0.1", "show");
        Assert.Contains(Shop + "lbName: Pistol", shown);
        Assert.Contains(Shop + "groupWeapon/lbLevel: Locked", shown);
        Assert.Contains(Shop + "scrollView/grid/ShopItem(Clone)/lbName: Grenade Launcher", shown);
        shown = Do("click ShopItem(Clone)#1", "show");
        Assert.Contains(Shop + "lbName: Rifle", shown);
        Assert.Contains(Shop + "groupBuy/buttonCoin/lbCoin: 800", shown);
        Assert.Contains(Shop + "groupWeapon/lbAmmoCount: [FFFFFFFF]30[-]", shown);

        shown = Do("click buttonCoin", "show");
        Assert.Equal(500, PersistenData.Coin);
        Assert.True(PersistenData.checkHasItem("Weapon1"));
        Assert.Contains(Shop + "groupWeapon/lbLevel: 1", shown);
        Assert.True(s.shopItemUI.groupUse.activeSelf);
        Assert.False(s.shopItemUI.groupBuy.activeSelf);

        // The upgrade raises the shown level from 1 to 2 and appends a blue +6 to the base ammo of
        // 30.
        shown = Do("click buttonUpgrade", "show");
        Assert.Equal(250, PersistenData.Coin);
        Assert.Contains(Shop + "groupWeapon/lbLevel: 2", shown);
        Assert.Contains(Shop + "groupWeapon/lbAmmoCount: [FFFFFFFF]30[-] [00BDFFFF]+6[-]", shown);

        shown = Do("click ButtonPowerUps", "wait 0.1", "show");
        Assert.Contains(Shop + "lbName: Heal", shown);
        Assert.Contains(Shop + "groupPowerUp/lbAmount: 3", shown);
        Assert.Contains(Shop + "groupBuy/buttonCoin/lbCoin: 150", shown);
        Assert.Contains("ShopItem(Clone)/lbName: Freeze", shown);
        Assert.DoesNotContain("ShopItem(Clone)/lbName: Rifle", shown);
        // After switching to the player tab and back, the selected power-ups tab must be 275 wide
        // and the player tab 200.
        Do("click ButtonPlayer", "click ButtonPowerUps");
        Assert.Equal(275, s.shopItemUI.sprButtonPowerUps.width);
        Assert.Equal(200, s.shopItemUI.sprButtonPlayer.width);
        shown = Do("click buttonCoin", "show");
        Assert.Equal(100, PersistenData.Coin);
        Assert.Equal(4, PersistenData.HealPowerUps);
        Assert.Contains(Shop + "groupPowerUp/lbAmount: 4", shown);
    }

    [Fact]
    public void ShopWithTooFewCoinsShowsTheTipAndChangesNothing()
    {
        // 799 is one coin short of the Rifle's 800. The tip shows, nothing is bought, and the tip
        // is hidden again 1.1 s later.
        PersistenData.Coin = 799;
        Do("click ButtonShop", "click ShopItem(Clone)#1", "click buttonCoin");
        Assert.True(s.shopItemUI.tip.activeSelf);
        Assert.Contains("tip/Label: Not enough coins", Do("show"));
        Assert.Equal(799, PersistenData.Coin);
        Assert.False(PersistenData.checkHasItem("Weapon1"));
        Do("wait 1.1");
        Assert.False(s.shopItemUI.tip.activeSelf);

        // 149 is one below the Heal price of 150, so that purchase fails. The upgrade tap on row 0
        // must also show the tip and leave weapon 0 at level 0.
        PersistenData.Coin = 149;
        Do("click ShopItem(Clone)#0", "click buttonUpgrade");
        Assert.True(s.shopItemUI.tip.activeSelf);
        Assert.Equal(0, s.storage.weapons[0].Level);
        Do("wait 1.1", "click ButtonPowerUps", "click buttonCoin");
        Assert.True(s.shopItemUI.tip.activeSelf);
        Assert.Equal(149, PersistenData.Coin);
        Assert.Equal(3, PersistenData.HealPowerUps);
    }

    [Fact]
    public void UpgradeStopsAtLevelTen()
    {
        // Levels are shown as stored plus one. Stored 7 shows 8 after buying, the first upgrade
        // shows 9, and the next shows 10 with stored level 9, where upgrading stops and its group
        // hides. Both upgrades cost 250, so 1500 - 800 - 250 - 250 leaves 200.
        PlayerPrefs.SetInt("WeaponLevel1", 7);
        PersistenData.Coin = 1500;
        Do("click ButtonShop", "click ShopItem(Clone)#1", "click buttonCoin", "click buttonUpgrade");
        Assert.Contains(Shop + "groupWeapon/lbLevel: 9", Do("show"));
        Assert.True(s.shopItemUI.groupUpgrade.activeSelf);
        string shown = Do("click buttonUpgrade", "show");
        Assert.Equal(1500 - 800 - 250 - 250, PersistenData.Coin);
        Assert.Contains(Shop + "groupWeapon/lbLevel: 10", shown);
        Assert.Contains(Shop + "groupWeapon/lbUpgradeDesc: Maximum level", shown);
        Assert.False(s.shopItemUI.groupUpgrade.activeSelf);
        Assert.Contains("no button buttonUpgrade to tap now", Do("click buttonUpgrade"));
        Assert.Equal(9, s.storage.weapons[1].Level);
    }

    [Fact]
    public void EquipTogglesAndMarksOnlyTheWeaponInUse()
    {
        // 2300 coins buys rows 1 and 2. The in-use mark moves from row 2 to row 1, and tapping use
        // on the weapon in use unequips it, setting UsingWeapon to -1.
        PersistenData.Coin = 2300;
        Do("click ButtonShop", "click ShopItem(Clone)#1", "click buttonCoin",
            "click ShopItem(Clone)#2", "click buttonCoin", "click buttonUse");
        Assert.Equal(2, PersistenData.UsingWeapon);
        Assert.True(Using(2));
        Do("click ShopItem(Clone)#1", "click buttonUse");
        Assert.Equal(1, PersistenData.UsingWeapon);
        Assert.True(Using(1));
        Assert.False(Using(2));
        Do("click buttonUse");
        Assert.Equal(-1, PersistenData.UsingWeapon);
        Assert.False(Using(1) || Using(2));

        // Equipping row 1 again and reopening the shop restores its mark. Row 0 was not bought
        // here, so it has no use group, and its tap is refused without changing UsingWeapon.
        Do("click buttonUse", "click ButtonClose", "click ButtonShop", "wait 0.1");
        Assert.True(Using(1));
        Do("click ShopItem(Clone)#0");
        Assert.False(s.shopItemUI.groupUse.activeSelf);
        Assert.Contains("no button buttonUse to tap now", Do("click buttonUse"));
        Assert.Equal(1, PersistenData.UsingWeapon);
    }

    [Fact]
    public void ShopVideosUnlockTheWeaponAndPayAThousand()
    {
        // With the default symbol the reward video runs on slot 3001 and unlocks weapon 0 at shown
        // level 1. Each video-coins tap adds 1000.
        string said = Do("click ButtonShop", "click ShopItem(Clone)#0", "click buttonInapp", "show");
        Assert.Contains("[ad] showReward (reward video, slot 3001)", said);
        Assert.True(PersistenData.checkHasItem("Weapon0"));
        Assert.Contains(Shop + "groupWeapon/lbLevel: 1", said);
        Assert.True(s.shopItemUI.groupUse.activeSelf);
        Do("click ButtonVideoCoins");
        Assert.Equal(1000, PersistenData.Coin);
        Do("click ButtonVideoCoins");
        Assert.Equal(2000, PersistenData.Coin);
    }

    [Fact]
    public void AVideoThatFailsGrantsNothingAndSaysSo()
    {
        // Symbol NONE leaves the reward video without a slot, so both videos fail. The toast is
        // counted twice (Split pieces minus one), weapon 0 stays locked, coins stay 0 and
        // videoState stays empty.
        Start(null, "NONE");
        string said = Do("click ButtonShop", "click ShopItem(Clone)#0", "click buttonInapp", "click ButtonVideoCoins");
        Assert.Contains("[ad] showReward (reward video): no slot set up", said);
        Assert.Equal(2, said.Split("[toast] 广告未准备好，请稍后再试！").Length - 1);
        Assert.False(PersistenData.checkHasItem("Weapon0"));
        Assert.Equal(0, PersistenData.Coin);
        Assert.Equal("", SDKManager.GetInstance().videoState);
    }

    [Fact]
    public void CoinShopPacksGoThroughTheStore()
    {
        // An unpaid purchase and a restore both grant nothing. Play resets Store.Paid to false for
        // every test; once it is set, pack 1 adds 5000.
        string said = Do("click ButtonCoin", "show");
        Assert.Contains("PanelCoinShop/Grid/CoinPack0/Amount: +1000", said);
        Assert.Contains("PanelCoinShop/Grid/CoinPack3/Price: ¥98", said);
        Assert.Contains("Purchase coins1000 failed: not paid", Do("click CoinPack0"));
        Assert.Equal(0, PersistenData.Coin);
        Assert.Contains("Restored purchases: 0", Do("click ButtonOptions", "click ButtonRestore"));
        Assert.Equal(0, PersistenData.Coin);
        Store.Paid = true;
        Assert.Contains("ShopCoinUI/Coin/Label: 5000", Do("click CoinPack1", "show"));
        Assert.Equal(5000, PersistenData.Coin);
    }

    [Fact]
    public void DailyMissionsShowProgressAndPayOnce()
    {
        Mission[] today = s.dailyMission.todayMissions;
        // The day's three missions must have three different types, and partial progress of 2
        // shows as 2/Amount.
        Assert.Equal(3, today.Select(m => m.type).Distinct().Count());
        s.dailyMission.AddMissionProgress(today[0].type, 2);
        string said = Do("click ButtonDailyMission", "show");
        Assert.Contains("Mission0/sprButton/missionProgress: 2/" + today[0].Amount, said);
        Assert.Contains("Mission2/missionDesc: " + today[2].Description, said);
        // When finished, the label says Collect. The first tap pays the reward once and shows
        // Collected; a second tap finds no button, and CollectPrize(0) returns false without
        // paying again.
        Mission m = Finish(s, 0);
        int reward = m.Reward;
        Assert.Contains("Mission0/sprButton/missionProgress: Collect", Do("click ButtonDailyMission", "show"));
        said = Do("click Mission0/sprButton", "show");
        Assert.Equal(reward, PersistenData.Coin);
        Assert.Contains("Mission0/sprButton/missionProgress: Collected", said);
        Assert.Contains("to tap now", Do("click Mission0/sprButton"));
        Assert.False(s.dailyMission.CollectPrize(0));
        Assert.Equal(reward, PersistenData.Coin);
        Assert.False(s.dailyMission.tweener.gameObject.activeSelf);
    }

    [Fact]
    public void MissionsOfTheDayAreKeptOnASecondStartWithTheNoticeForAFinishedOne()
    {
        string prefs = PrefsFile();
        Scene a = Start(prefs);
        string[] before = a.dailyMission.todayMissions.Select(m => m.type + ":" + m.Amount).ToArray();
        // Mission 2 is finished but mission 1 is not, so tapping mission 1 is refused and pays 0.
        Finish(a, 2);
        Assert.Contains("to tap now", Do("click ButtonDailyMission", "click Mission1/sprButton"));
        Assert.Equal(0, PersistenData.Coin);

        // A second start from the same file must keep the same type:Amount list and show the
        // notice for the uncollected mission 2. Collecting it pays its reward and hides the
        // notice.
        Scene b = Start(prefs);
        Host.Run(0.1f);
        Assert.Equal(before, b.dailyMission.todayMissions.Select(m => m.type + ":" + m.Amount));
        Assert.True(b.dailyMission.tweener.gameObject.activeSelf);
        Do("click ButtonDailyMission", "click Mission2/sprButton");
        Assert.Equal(b.dailyMission.todayMissions[2].Reward, PersistenData.Coin);
        Assert.False(b.dailyMission.tweener.gameObject.activeSelf);
    }

    [Fact]
    public void OptionsSwitchSoundMusicAndLanguage()
    {
        string said = Do("click ButtonOptions", "show");
        Assert.Contains(Opt + "lbSound: ON", said);
        Assert.Contains(Opt + "lbMusic: ON", said);
        Assert.Contains(Opt + "lbLanguage: English", said);
        AudioSource music = s.musicBox.GetComponent<AudioSource>();

        Assert.Contains(Opt + "lbSound: OFF", Do("click ButtonSound", "show"));
        Assert.False(PersistenData.Sound);
        // Music stops within 0.5 s of being switched off and plays again right after being
        // switched on.
        Assert.Contains(Opt + "lbMusic: OFF", Do("click ButtonMusic", "wait 0.5", "show"));
        Assert.False(music.isPlaying);
        Assert.Contains(Opt + "lbMusic: ON", Do("click ButtonMusic", "show"));
        Assert.True(music.isPlaying);

        // The language switch relabels both options and shop, while keeping sound off and music
        // on. Next from Chinese returns to English, and previous from English goes back to
        // Chinese.
        said = Do("click ButtonNextLanguage", "show");
        Assert.Contains(Opt + "lbLanguage: 中文", said);
        Assert.Contains(Opt + "lbSound: 关", said);
        Assert.Contains(Opt + "lbMusic: 开", said);
        Assert.Contains(Shop + "groupWeapon/lbLevel: 未解锁", Do("click ButtonShop", "show"));
        said = Do("click ButtonNextLanguage", "show");
        Assert.Contains(Opt + "lbLanguage: English", said);
        Assert.Contains(Opt + "lbSound: OFF", said);
        said = Do("click ButtonPrevLanguage", "show");
        Assert.Contains(Opt + "lbLanguage: 中文", said);
        Assert.Contains(Opt + "lbMusic: 开", said);

        Assert.Contains("[ad] jump 3", Do("click ButtonMoreGames"));
    }

    [Fact]
    public void AdsAreRequestedAtStartMenuShopAndOptions()
    {
        // At this point the log holds only what Play's setup printed, so the three ad inits happen
        // while the scene is built and first run.
        string start = log.ToString();
        Assert.Contains("[ad] init initBanner slot 101", start);
        Assert.Contains("[ad] init initInterstitialAd slot 2001", start);
        Assert.Contains("[ad] init initRewardVideo slot 3001", start);
        // Login and the banner must come within 1.5 s. Each of the four menu buttons then shows an
        // interstitial; its slot number is not checked.
        string said = Do("wait 1.5");
        Assert.Contains("[ad] login", said);
        Assert.Contains("[ad] showBanner (banner, slot 101)", said);
        const string Inter = "[ad] showChap (interstitial, slot";
        Assert.Contains(Inter, Do("click ButtonDailyMission"));
        Assert.Contains(Inter, Do("click ButtonShop"));
        Assert.Contains(Inter, Do("click ButtonOptions"));
        Assert.Contains(Inter, Do("click ButtonEndless"));
    }

    [Fact]
    public void EscapeAndExitButtonOpenTheConfirmationAgainAfterNoAndYesQuits()
    {
        Assert.DoesNotContain(ExitLabel, Do("show"));
        // The question shows 1 s after the exit button, is gone after No, and returns on a second
        // press. Only Yes sets Host.Quit.
        Assert.Contains(ExitLabel, Do("click ButtonExit", "wait 1", "show"));
        Assert.DoesNotContain(ExitLabel, Do("click ButtonNo", "show"));
        Assert.Contains(ExitLabel, Do("click ButtonExit", "wait 1", "show"));
        Assert.False(Host.Quit);
        Do("click ButtonYes");
        Assert.True(Host.Quit);

        // Escape opens the dialog as well; 1 s later it must be active at scale one.
        Do("click ButtonNo", "key Escape", "wait 1");
        Assert.True(s.menuUI.confirmExit.activeSelf);
        Assert.Equal(Vector3.one, s.menuUI.confirmExit.transform.localScale);
    }
}
