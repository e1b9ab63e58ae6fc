/*
 * Runs the in-game screens: it switches between pregame, in-play and postgame panels, steps
 * through the how-to-play guide, builds the weapon picker from owned weapons, and shows power-up
 * counts and the pause panel. ShowPostGame reads the player's info and the mode from game, and
 * ShowGameStats computes the round's coins, credits them to PersistenData.Coin and keeps them in
 * currentCoinEarned, which x2Coin2 later multiplies. Ad requests go through SDKManager at round
 * end, on replay and for the bonus video.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IngameUI : GameUI
{
    public static IngameUI instance;

    [Space(10)]
    public Game game;

    [Space(10)]
    public GameObject panelPregame;
    public GameObject panelInplay;
    public GameObject panelPostGame;
    public GameObject panelHowToPlay;
    public GameObject panelSelectWeapon;

    public GameObject x2CoinButton;

    //Ingame
    [Header("Inplay")]
    public UILabel lbMapName;
    public UILabel lbWaveName;
    public UILabel lbTime;

    //Pregame
    [Header("How to play")]
    public UICenterOnChild center;
    public Transform[] guideObjects;

    [Header("Selecting Weapon")]
    public UIScrollView scrView;
    public UIGrid grid;
    public SelectWeaponPrefab selectWeaponPrefab;

    //Postgame
    [Header("Postgame")]
    public UILabel lbKill;
    public UILabel lbHeadShot;
    public UILabel lbWaves;
    public UILabel lbTotalScore;
    public UILabel lbCoin;

    [Header("Postgame adventure")]
    public UILabel lbKillA;
    public UILabel lbTimeA;
    public UILabel lbCoinA;
    public UILabel lbWinOrLoose;

    private int currentCoinEarned;

    public GameObject panelAdventure;
    public GameObject panelEndless;
    public GameObject buttonNextLevelA;
    public GameObject x2CoinButtonA;

    public TweenScale howtoplayTweener;
    public TweenScale selectWeaponTweener;

    public UITweener[] tweenItems;
    public UILabel lbx2CoinA;
    public UILabel lbx2Coin;

    private void Awake()
    {
        // Each Awake overwrites the static reference, so the most recently awoken instance is the
        // one other code reaches.
        instance = this;
    }

    //UI
    public void ShowPlayingInfo(string mapName, int waveCount)
    {
        lbMapName.text = mapName;
        lbWaveName.text = "Wave " + waveCount;
    }

    public void ShowPreGame()
    {
        panelPregame.SetActive(true);
        panelInplay.SetActive(false);
        panelPostGame.SetActive(false);
        // Pregame always opens on the how-to-play page; the weapon picker follows through
        // ShowSelectWeapon.
        ShowHowToPlay();
    }

    public void ShowInplay()
    {
        panelPregame.SetActive(false);
        panelInplay.SetActive(true);
        panelPostGame.SetActive(false);
    }

    public void ShowPostGame()
    {
        panelPregame.SetActive(false);
        panelInplay.SetActive(false);
        panelPostGame.SetActive(true);

        // Stats come from the player controller's info, read at the moment the postgame panel
        // opens.
        ShowGameStats(game.playerController.info);
    }

    /// <summary>
    /// Hiển thị quảng cáo khi kết thúc ván.
    /// </summary>
    public void ResAds() {
        Debug.Log("2021-----1");
        // winCount rises on every call: calls one to three send the first request, the fourth
        // sends the second and resets the count to 0, so the pattern repeats every four round
        // ends.
        SDKManager.GetInstance().winCount++;
        if (SDKManager.GetInstance().winCount <= 3) { // 小于 = 3 时，显示小广告
            SDKManager.GetInstance().AdShowRequest_Unity(4, 1001);
        } else {
            SDKManager.GetInstance().AdShowRequest_Unity(7, 5001);
            SDKManager.GetInstance().winCount = 0;
        }
    }

    private void ShowGameStats(CharacterInformation info)
    {
        if (game.playingMode == Game.GameplayMode.ADVENTURE)
        {
            panelAdventure.SetActive(true);
            panelEndless.SetActive(false);

            lbWinOrLoose.text = game.isWinAdventureMode ? game.language.UsingPack["youwin"].Value : game.language.UsingPack["youloose"].Value;

            lbKillA.text = info.kills + "";

            // Round duration in seconds, from the start and end times game recorded for the
            // adventure.
            float time = game.timeEndAdventure - game.timeStartAdventure;

            lbTimeA.text = time.ToString("0.0") + "s";

            if (game.isWinAdventureMode)
            {
                currentCoinEarned = info.kills * 30;

                // The win bonus falls linearly from 70 to 0 between 15 and 30 seconds. Example: 4
                // kills in 21 s give 120 plus round((1 - 6/15) * 70) = 42, so 162; at 30 s or more
                // the bonus is 0.
                if (time <= 15)
                {
                    currentCoinEarned += 70;
                }
                else
                {
                    float score = Mathf.Clamp((time - 15), 0, 15);
                    currentCoinEarned += Mathf.RoundToInt(((1 - (score / 15)) * 70));
                }

                ResAds();
            }
            else
            {
                ResAds();
                // A lost round still counts toward the ad cycle but earns no coins.
                currentCoinEarned = 0;
            }

            lbCoinA.text = currentCoinEarned + "";

            // Coins are credited as soon as the stats are shown, before any bonus video.
            PersistenData.Coin += currentCoinEarned;

            // The bonus label shows five times the earned amount, which is what x2Coin2 adds on
            // top.
            lbx2CoinA.text = "+" + (currentCoinEarned * 5);

            x2CoinButtonA.SetActive(currentCoinEarned > 0);

            if (game.isWinAdventureMode)
            {
                // Stars and unlocking are applied before the next-level check below, so a level
                // unlocked by this win shows its button.
                game.SetStarAndUnlockNext(info.kills);
            }

            buttonNextLevelA.SetActive(game.IsNextLevelUnlocked());
        } else if (game.playingMode == Game.GameplayMode.ENDLESS)
        {
            ResAds();
            panelAdventure.SetActive(false);
            panelEndless.SetActive(true);

            // Example: 10 kills, 3 headshots and 2 waves score 1000 + 30 + 1000 = 2030, and 2030 /
            // 5 gives 406 coins.
            int score = info.kills * 100 + info.headShots * 10 + info.waves * 500;

            currentCoinEarned = Mathf.RoundToInt(score / 5f);

            lbKill.text = info.kills + "";
            lbHeadShot.text = info.headShots + "";
            lbWaves.text = info.waves + "";
            lbTotalScore.text = score + "";
            lbCoin.text = currentCoinEarned + "";

            PersistenData.Coin += currentCoinEarned;

            lbx2Coin.text = "+" + (currentCoinEarned * 5);

            x2CoinButton.SetActive(currentCoinEarned > 0);
        }

        // Each result tween restarts from its first frame, so repeated postgames animate again.
        foreach (UITweener it in tweenItems)
        {
            it.ResetToBeginning();
            it.PlayForward();
        }

    }

    public void NextLevel()
    {
        // The level is advanced before Replay requests an ad and restarts play.
        game.NextLevel();
        Replay();
    }

    /// <summary>
    /// 观看视频，金币五倍。
    /// </summary>
    public void x2Coin()
    {
        // No coins change here; the state is set and the video requested, and the credit is
        // applied in x2Coin2.
        SDKManager.GetInstance().videoState = "五倍金币"; 
        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
    }

    /// <summary>
    /// //观看视频成功时的回调。
    /// </summary>
    public void x2Coin2()
    {
        // Adds five times the round's coins on top of the base already credited; both mode buttons
        // are hidden because only one mode's panel is active.
        PersistenData.Coin += currentCoinEarned * 5;

        x2CoinButton.SetActive(false);
        x2CoinButtonA.SetActive(false);
    }

    public void StartPlayGame()
    {
        game.TouchToStartGame();
        // Picker entries built by LoadOwnedWeaponList are destroyed once play starts.
        ClearList();
    }

    public void RateNow()
    {

    }

    public void ToMenu()
    {
        game.ResumeGame();

        game.LoadMenu(false);
    }

    public void Replay()
    {
        // Every replay, including one from NextLevel, sends this ad request before play restarts.
        SDKManager.GetInstance().AdShowRequest_Unity(4, 2001);
        game.ResumeGame();

        game.StartNewGame();
    }

    public void ShowTime(string time, float duration = 0.5f)
    {
        lbTime.text = time;

        // Only the fade takes the given duration; the scale tween keeps its own. Both restart so
        // each new text animates.
        lbTime.GetComponent<TweenAlpha>().duration = duration;
        lbTime.GetComponent<TweenScale>().ResetToBeginning();
        lbTime.GetComponent<TweenScale>().PlayForward();

        lbTime.GetComponent<TweenAlpha>().ResetToBeginning();
        lbTime.GetComponent<TweenAlpha>().PlayForward();
    }

    public void NextGuide()
    {
        // Index stays 0 if no guide is centered, so the first guide is used. Example: with 3
        // guides and the third centered, i + 1 = 3 wraps to 0.
        int index = 0;
        for (int i=0; i<guideObjects.Length; i++)
        {
            if (guideObjects[i].gameObject == center.centeredObject)
            {
                index = i + 1;
                if (index >= guideObjects.Length)
                {
                    index = 0;
                }
                break;
            }
        }

        center.CenterOn(guideObjects[index]);
    }

    public void PrevGuide()
    {
        // Falls back to the first guide when none is centered; from the first guide it wraps to
        // the last.
        int index = 0;
        for (int i = 0; i < guideObjects.Length; i++)
        {
            if (guideObjects[i].gameObject == center.centeredObject)
            {
                index = i - 1;
                if (index < 0)
                {
                    index = guideObjects.Length - 1;
                }
                break;
            }
        }

        center.CenterOn(guideObjects[index]);
    }

    public void ShowHowToPlay()
    {
        panelHowToPlay.SetActive(true);
        panelSelectWeapon.SetActive(false);
        
        howtoplayTweener.ResetToBeginning();
        howtoplayTweener.PlayForward();

    }

    public void ShowSelectWeapon()
    {
        panelHowToPlay.SetActive(false);

        // LoadOwnedWeaponList both checks ownership and fills the list; with nothing owned the
        // picker is skipped and play starts at once.
        bool hasWeapon = LoadOwnedWeaponList();
        panelSelectWeapon.SetActive(hasWeapon);
        if (!hasWeapon)
        {
            StartPlayGame();
            return;
        }

        selectWeaponTweener.ResetToBeginning();
        selectWeaponTweener.PlayForward();
    }

    private bool LoadOwnedWeaponList()
    {
        bool hasWeaponOwned = false;
        // This pass only decides whether any weapon is owned; entries are built in the second
        // pass.
        foreach (Weapon w in game.weaponPool)
        {
            if (PersistenData.checkHasItem(w.PrefKey))
            {
                hasWeaponOwned = true;
                break;
            }
        }

        if (hasWeaponOwned)
        {
            //default
            if (currentListing == null)
            {
                currentListing = new List<SelectWeaponPrefab>();
            }            

            // An entry with a null weapon is added first as the default choice, ahead of the owned
            // weapons.
            SelectWeaponPrefab defaultWeapon = Instantiate(selectWeaponPrefab, grid.transform);
            defaultWeapon.SetItem(null, this);
            currentListing.Add(defaultWeapon);

            //other
            foreach (Weapon w in game.weaponPool)
            {
                if (PersistenData.checkHasItem(w.PrefKey))
                {
                    SelectWeaponPrefab selectWeapon = Instantiate(selectWeaponPrefab, grid.transform);
                    selectWeapon.SetItem(w, this);
                    currentListing.Add(selectWeapon);
                }
            }

            // Layout runs 0.05 s later, after the new entries are in the grid; the string must
            // match the method name. Entries are appended, and only ClearList removes them.
            Invoke("ResetPositionList", 0.05f);
        }

        return hasWeaponOwned;
    }

    [SerializeField] private List<SelectWeaponPrefab> currentListing;
    private void ClearList()
    {
        if (currentListing != null)
        {
            foreach(SelectWeaponPrefab w in currentListing)
            {
                // Entries already destroyed compare equal to null in Unity and are skipped.
                if (w != null && w.gameObject != null)
                {
                    Destroy(w.gameObject);
                }
            }
        }

        currentListing.Clear();
    }

    private void ResetPositionList()
    {
        scrView.ResetPosition();
        grid.Reposition();
    }

    public void UseWeapon(int weaponID)
    {
        // The choice is saved first, then every listed entry refreshes its in-use display.
        PersistenData.UseWeapon(weaponID);

        //update list
        foreach(SelectWeaponPrefab spref in currentListing)
        {
            spref.ShowUsing();
        }
    }

    public UISprite[] sprHealthBar;
    public UILabel[] lbName;

    //Power up
    public UILabel[] lbPowerUpCount;
    public UIGrid gridPowerUps;

    public void ShowPowerUpCount()
    {
        // Slots 0, 1 and 2 are heal, immo and freeze. A zero count hides the slot through its
        // label's parent, and a restocked slot shows again.
        if (PersistenData.HealPowerUps == 0)
        {
            lbPowerUpCount[0].transform.parent.gameObject.SetActive(false);
        } else
        {
            lbPowerUpCount[0].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[0].text = PersistenData.HealPowerUps + "";
        }

        if (PersistenData.ImmoPowerUps == 0)
        {
            lbPowerUpCount[1].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[1].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[1].text = PersistenData.ImmoPowerUps + "";
        }

        if (PersistenData.FreezePowerUps == 0)
        {
            lbPowerUpCount[2].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            lbPowerUpCount[2].transform.parent.gameObject.SetActive(true);
            lbPowerUpCount[2].text = PersistenData.FreezePowerUps + "";
        }

        // The grid is laid out again after slots change visibility.
        gridPowerUps.Reposition();
    }

    //Pause game panel
    [Header("Pause panel")]
    public GameObject pausePanel;
    public UISprite sprSound;
    public UISprite sprMusic;
    public UILabel lbSound;
    public UILabel lbMusic;

    public void ShowPausePanel()
    {
        // Enabled shows a green sprite with the language pack's on text, disabled a grey one with
        // off; music follows the same rule.
        if (PersistenData.Sound)
        {
            sprSound.color = new Color32(38,147,40, 255);
            lbSound.text = Game.instance.language.UsingPack["on"].Value;

        } else
        {
            sprSound.color = Color.grey;
            lbSound.text = Game.instance.language.UsingPack["off"].Value;
        }

        if (PersistenData.Music)
        {
            sprMusic.color = new Color32(38, 147, 40, 255);
            lbMusic.text = Game.instance.language.UsingPack["on"].Value;

        }
        else
        {
            sprMusic.color = Color.grey;
            lbMusic.text = Game.instance.language.UsingPack["off"].Value;
        }

        // The panel opens after its sprites and labels are set.
        pausePanel.SetActive(true);
    }

    public void HidePausePanel()
    {
        pausePanel.SetActive(false);
    }

}
