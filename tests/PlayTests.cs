/*
 * Plays matches through typed commands and checks labels, health, positions, saved coins and
 * stars. It covers endless waves, revive and coin videos, adventure levels with stars and locks,
 * movement and combat, weapons, power-ups, pause, cheat keys and which buttons take taps. P, H and
 * Fists index s.game.players; index 0 is the fighter the stick moves and KillPlayer kills, and the
 * others are the enemies. F reads private fields such as the playing map and session. Fight starts
 * a match and waits out the 3 s countdown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayTests : Play
{
    CharacterInformation P(int i) => s.game.players[i];
    CharacterHealth H(int i) => P(i).GetComponent<CharacterHealth>();
    CharacterFighting Fists(int i) => P(i).GetComponent<CharacterFighting>();
    /// <summary>
    /// Looks up an instance field, public or not, on the object's runtime type and returns its
    /// current value.
    /// </summary>
    static object F(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
    int MapId => ((Map)F(s.game, "playingMap")).id;
    /// <summary>
    /// activeInHierarchy, so a panel under an inactive parent counts as hidden.
    /// </summary>
    bool Shown(GameObject g) => g.activeInHierarchy;

    /// <summary>
    /// The default start is endless; other tests pass a level button or the next-level button.
    /// </summary>
    void Fight(string start = "click ButtonEndless") => Do(start, "click ButtonPlay", "wait 3");

    /// <summary>
    /// Places fighter i dz along z from player 0 and zeroes its velocity, then runs 0.1 s.
    /// </summary>
    void Near(int i, float dz)
    {
        P(i).mainRig.position = P(0).mainRig.position + new Vector3(0, 0, dz);
        P(i).mainRig.velocity = Vector3.zero;
        Do("wait 0.1");
    }

    /// <summary>
    /// Seconds are formatted with the invariant culture, so the command reads "0.1" and not "0,1";
    /// the bare "hold" releases the button.
    /// </summary>
    void Attack(float seconds) => Do("hold ButtonAttack", "wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "hold");

    void KillPlayer() => H(0).TakeDamage(10000, P(1));

    /// <summary>
    /// H clears wave 1 and 4.7 s reaches wave 2, as the first test shows. After the death, 0.6 s
    /// brings up the revive panel, Refuse declines it, and 2.6 s reaches the stats.
    /// </summary>
    string EndEndless()
    {
        Do("key H", "wait 4.7");
        KillPlayer();
        return Do("wait 0.6", "click ButtonRefuse", "wait 2.6", "show");
    }

    [Fact]
    public void EndlessCountsDownSendsWavesAndEndsWithStats()
    {
        // Next goes from the first guide page to Guide2, and two Prev taps land on Guide3, so the
        // pages wrap.
        Do("click ButtonEndless", "click ButtonNext");
        Assert.Equal("Guide2", s.ingameUI.center.centeredObject.name);
        Do("click ButtonPrev", "click ButtonPrev");
        Assert.Equal("Guide3", s.ingameUI.center.centeredObject.name);

        // The countdown reads 3 at once, 2 after 0.75 s and FIGHT! at 2.25 s. By 2.85 s the first
        // wave is in, with every enemy at 150 health.
        Assert.Contains("panelInplay/lbTime: 3", Do("click ButtonPlay", "show"));
        Assert.True(P(1).isFrozen);
        Assert.Contains("panelInplay/lbTime: 2", Do("wait 0.75", "show"));
        Assert.Contains("panelInplay/lbTime: FIGHT!", Do("wait 1.5", "show"));
        string o = Do("wait 0.6", "show");
        Assert.Contains("Player4/Name: Enemy 4", o);
        Assert.Contains("lbWaveName: 第1 wave", o);
        Assert.All(s.game.players.Skip(1), c => Assert.True(c.isAlive && !c.isFrozen && c.GetComponent<AIController>().enabled && c.GetComponent<CharacterHealth>().maxHealth == 150));
        int firstMap = MapId;

        // Wave 2 follows 4.7 s after the clear, on another map, with enemy health 161.
        Do("key H", "wait 0.5");
        Assert.Contains(s.ingameUI.lbTime.text, new[] { "Well done!", "Great!", "Awesome!", "Wave cleared!", "Unstoppable!", "Perfect!" });
        Assert.All(s.game.players.Skip(1), c => Assert.False(c.isAlive));
        Assert.Contains("lbWaveName: 第2 wave", Do("wait 4.2", "show"));
        Assert.NotEqual(firstMap, MapId);
        Assert.All(s.game.players.Skip(1), c => Assert.True(c.isAlive && c.GetComponent<CharacterHealth>().maxHealth == 161));

        KillPlayer();
        Assert.Contains("PanelWatchToContinue/Panel/Title: Watch a video to revive?", Do("wait 0.6", "show"));
        Assert.Contains("lbTime: Game over", Do("click ButtonRefuse", "show"));
        o = Do("wait 2.6", "show");
        // One wave with three kills scores 800 and pays 160.
        Assert.Contains("panelEndless/lbKill: 3", o);
        Assert.Contains("panelEndless/lbHeadShot: 0", o);
        Assert.Contains("panelEndless/lbWaves: 1", o);
        Assert.Contains("panelEndless/lbTotalScore: 800", o);
        Assert.Contains("panelEndless/lbCoin: 160", o);
        Assert.Equal(160, PersistenData.Coin);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ReviveByVideoOncePerWaveThenGameOver()
    {
        Fight();
        KillPlayer();
        Do("wait 0.6");
        Assert.True(Shown(s.watchVideo.panel));
        // While the revive panel is open, every fighter is frozen.
        Assert.All(s.game.players, c => Assert.True(c.isFrozen));
        Assert.Contains("showReward", Do("click ButtonWatch", "wait 0.1"));
        Assert.False(Shown(s.watchVideo.panel));
        // Reviving restores 240 health and unfreezes the enemies, and a 500 hit right after deals
        // 0.
        Assert.True(P(0).isAlive && H(0).health == 240 && !P(1).isFrozen);
        Assert.Equal(0, H(0).TakeDamage(500, P(1)));

        // A second death soon after goes straight to game over with no revive panel and no x2
        // button, and pays nothing without kills.
        Do("wait 5");
        KillPlayer();
        Assert.Contains("lbTime: Game over", Do("wait 0.6", "show"));
        Assert.False(Shown(s.watchVideo.panel));
        Do("wait 2.6");
        Assert.True(Shown(s.ingameUI.panelEndless));
        Assert.False(Shown(s.ingameUI.x2CoinButton));
        Assert.Equal(0, PersistenData.Coin);
    }

    [Fact]
    public void VideoAfterMatchPaysFiveTimesTheCoins()
    {
        Fight();
        Assert.Contains("x2CoinButton/lbx2Coin: +800", EndEndless());
        Assert.Equal(160, PersistenData.Coin);
        Assert.Contains("showReward", Do("click x2CoinButton", "wait 0.1"));
        // The video pays the 800 score on top of the 160 already given: 160 + 800 = 960, five
        // times the match coins.
        Assert.Equal(960, PersistenData.Coin);
        Assert.False(Shown(s.ingameUI.x2CoinButton));
    }

    [Fact]
    public void ReplayRefillsTheMapRotationOnce()
    {
        Fight();
        Do("click ButtonPause", "click ButtonReplay", "click ButtonPlay", "wait 3", "click ButtonPause", "click ButtonReplay");
        var session = F(s.game, "gameSession");
        // After two replays the session's map list is back to exactly 0, 1 and 2.
        Assert.Equal(new[] { 0, 1, 2 }, ((List<int>)F(session, "availableMapIDs")).OrderBy(x => x).ToArray());
    }

    [Fact]
    public void AdventureLevelsStarsLocksAndWin()
    {
        string o = Do("click ButtonAdventure", "show");
        // Chapter 0 has 12 stars to earn, and chapter 1 opens at 6.
        Assert.Contains("Chapter0: Training Yard  ★0/12", o);
        Assert.Contains("Chapter1: Dark Forest  Locked - Needs 6 stars", o);
        o = Do("click Chapters 0", "show");
        Assert.Contains("Level0: Level 1  ☆☆☆", o);
        Assert.Contains("Level1: Level 2  Locked", o);
        // Tapping a locked level starts no match.
        Do("click Levels 1");
        Assert.False(s.game.inGameplay);

        Fight("click Levels 0");
        Assert.Equal(0, MapId);
        Assert.Contains("lbWaveName: Training Yard-Level 1", Do("show"));
        o = Do("key H", "wait 2.6", "show");
        Assert.Contains("lbWinOrLoose: You win!", o);
        Assert.Contains("panelAdventure/lbKillA: 3", o);
        Assert.Contains("panelAdventure/lbCoinA: 160", o);
        Assert.Equal(160, PersistenData.Coin);
        // Per level, -1 means locked and 0 means open with no stars, as the level list shows
        // before and after this win.
        Assert.Equal(new[] { 3, 0, -1 }, PersistenData.GetAdventureStars(0).Take(3));
        Assert.True(Shown(s.ingameUI.buttonNextLevelA));

        Fight("click buttonNextLevelA");
        Assert.Equal(1, MapId);
        Assert.Contains("lbWaveName: Training Yard-Level 2", Do("show"));
        o = Do("click ButtonPause", "click ButtonMenu", "click ButtonAdventure", "click Chapters 0", "show");
        Assert.Contains("Level0: Level 1  ★★★", o);
        Assert.Contains("Level1: Level 2  ☆☆☆", o);
    }

    [Fact]
    public void AdventureLossPaysNothingAndKeepsLocks()
    {
        Do("click ButtonAdventure", "click Chapters 0");
        Fight("click Levels 0");
        KillPlayer();
        string o = Do("wait 0.6", "click ButtonRefuse", "wait 2.6", "show");
        Assert.Contains("lbWinOrLoose: You lose!", o);
        Assert.Contains("panelAdventure/lbCoinA: 0", o);
        Assert.Equal(0, PersistenData.Coin);
        Assert.False(Shown(s.ingameUI.x2CoinButtonA));
        Assert.False(Shown(s.ingameUI.buttonNextLevelA));
        Assert.Equal(new[] { 0, -1 }, PersistenData.GetAdventureStars(0).Take(2));
    }

    [Fact]
    public void AdventureTimeBonusFallsWithTime()
    {
        // With computers off and Random seeded with 1, the win comes after about 22 s. The
        // expected 125 is written as 30 × 3 + 35: three kills at 30 plus 35 for time. Read the
        // same way, the quick win above pays 160, which leaves 70.
        s.game.AllowComputer = false;
        Random.InitState(1);
        Do("click ButtonAdventure", "click Chapters 0");
        Fight("click Levels 0");
        Assert.Contains("panelAdventure/lbCoinA: 125", Do("wait 22.2", "key H", "wait 2.6", "show"));
        Assert.Equal(30 * 3 + 35, PersistenData.Coin);
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void LastLevelOpensNextChapterOnlyWithEnoughStars(int third, bool opens)
    {
        // Levels 0 to 3 start with 1, 1, third and 0 stars. A quick win on level 3 is expected to
        // give 3, so the chapter holds 5 or 6; only third = 1 reaches the 6 that chapter 1 needs,
        // turning its first level from -1 to 0.
        foreach (var (level, star) in new[] { (0, 1), (1, 1), (2, third), (3, 0) }) PersistenData.SetLevelStar(0, level, star);
        Do("click ButtonAdventure", "click Chapters 0");
        Fight("click Levels 3");
        Do("key H", "wait 2.6");
        Assert.Equal(opens ? 0 : -1, PersistenData.GetAdventureStars(1)[0]);
        Assert.Equal(opens, Shown(s.ingameUI.buttonNextLevelA));
        if (opens)
        {
            Fight("click buttonNextLevelA");
            Assert.Contains("lbWaveName: Dark Forest-Level 1", Do("show"));
        }
    }

    [Fact]
    public void FightingMovesJumpsPunchesAndShowsDamage()
    {
        s.game.AllowComputer = false;
        Fight();
        Vector3 at = P(0).mainRig.position;
        // Stick x = 1 moves toward -z by more than 1 in 0.5 s, and stick y = 1 lifts by more than
        // 0.5 in 0.2 s.
        Do("stick 1 0", "wait 0.5", "stick");
        Assert.True(P(0).mainRig.position.z < at.z - 1);
        Do("wait 0.5");
        at = P(0).mainRig.position;
        Do("stick 0 1", "wait 0.2", "stick");
        Assert.True(P(0).mainRig.position.y > at.y + 0.5);
        Do("wait 1.5");

        // The enemy stands 0.8 behind player 0 on z, the way player 0 last moved. One punch takes
        // 15, leaving 135, shown as 90% of 150, and the other enemy is untouched.
        Near(1, -0.8f);
        Attack(0.1f);
        Assert.Equal(135, H(1).health);
        string o = Do("show");
        Assert.Contains("Player2/HealthBar: 90%", o);
        Assert.Contains("ShowDamage/Damage(Clone): -15", o);
        Assert.Equal(150, H(2).health);
        Do("stick 1 0", "click ButtonPause", "click ButtonResume", "stick 1 0");
        // A stick input after resuming must leave the joystick visible.
        Assert.True(s.joystick.joyButton.color.a > 0);
    }

    [Fact]
    public void ShotWeaponSpendsAmmoHurtsAndIsDroppedWhenEmpty()
    {
        s.game.AllowComputer = false;
        PersistenData.addNewPurchaseData(ShopItemType.Weapon + "0");
        Do("click ButtonEndless", "click ButtonPlay", "click Weapon0 ", "click ButtonStart", "wait 3");
        Weapon pistol = Fists(0).weapon;
        // The pistol starts with 12 rounds and spends one per short press. The hit from 3 away is
        // checked 0.3 s later.
        Assert.Equal(12, pistol.ammo);
        Near(1, 3f);
        Attack(0.1f);
        Assert.Equal(11, pistol.ammo);
        Do("wait 0.3");
        Assert.True(H(1).health < 150);
        // Holding 4.5 s empties it, so it is dropped and the icon returns to punch. 1.2 s later
        // the dropped pistol is expected to compare equal to null.
        Attack(4.5f);
        Assert.Null(Fists(0).weapon);
        Assert.Equal(0, pistol.ammo);
        Assert.Contains("punchIcon: punch", Do("show"));
        Do("wait 1.2");
        Assert.True(pistol == null);
    }

    [Fact]
    public void GroundWeaponIsPickedUpOnlyWithEmptyHands()
    {
        s.game.AllowComputer = false;
        Fight();
        Do("wait 1.5");
        // Walks toward the ownerless weapon nearest on z; stick x = 1 moves toward -z, hence the
        // sign. Each step checks again, for at most 60 × 0.05 = 3 s.
        Weapon ground = Object.FindObjectsOfType<Weapon>().Where(w => w.owner == null).OrderBy(w => Mathf.Abs(w.transform.position.z - P(0).mainRig.position.z)).First();
        float dz = ground.transform.position.z - P(0).mainRig.position.z;
        Do("stick " + (dz < 0 ? 1 : -1) + " 0");
        for (int i = 0; i < 60 && Fists(0).weapon == null; i++) Do("wait 0.05");
        Do("stick", "wait 0.5");
        Assert.Equal(ground, Fists(0).weapon);
        Assert.Contains("shootIcon: shoot", Do("show"));

        // A second weapon falling onto an armed player must stay ownerless.
        Weapon other = s.game.SpawnWeapon(1, null, P(0).mainRig.position + Vector3.up * 1.5f, false);
        Do("wait 1");
        Assert.Equal(ground, Fists(0).weapon);
        Assert.Null(other.owner);
    }

    [Fact]
    public void GrenadeExplodesHurtsShakesCameraAndCountsHeadshot()
    {
        s.game.AllowComputer = false;
        PersistenData.addNewPurchaseData(ShopItemType.Weapon + "2");
        Do("click ButtonEndless", "click ButtonPlay", "click Weapon2 ", "click ButtonStart", "wait 3");
        Assert.Equal("Grenade Launcher", Fists(0).weapon.itemName);
        Vector3 camera = s.mainCamera.transform.localPosition;
        Near(1, 2f);
        Attack(0.05f);
        Do("wait 0.15");
        Assert.True(H(1).health < 150);
        // The blast is counted as a headshot, shakes the camera, and shows a damage label at font
        // size 50. After 1 s the camera is back in place.
        Assert.Equal(1, P(0).headShots);
        Assert.NotEqual(camera, s.mainCamera.transform.localPosition);
        Assert.Contains(s.showDamage.GetComponentsInChildren<UILabel>(), l => l.fontSize == 50);
        Do("wait 1");
        Assert.Equal(camera, s.mainCamera.transform.localPosition);
    }

    [Fact]
    public void PowerUpsHealShieldFreezeAndRunOut()
    {
        Fight();
        H(0).TakeDamage(100, P(1));
        // Heal drops the count from 3 to 2 and restores 240 health after 100 damage.
        Assert.Contains("Heal/Count: 2", Do("click ButtonHeal", "show"));
        Assert.Equal(240, H(0).health);

        Assert.Contains("Immortal/Count: 2", Do("click ButtonImmortal", "show"));
        // Immortal blocks all damage, and 5 s later hits land again.
        Assert.Equal(0, H(0).TakeDamage(100, P(1)));
        Do("wait 5");
        Assert.True(H(0).TakeDamage(100, P(1)) > 0);

        // Freeze stops every enemy in place while player 0 moves freely; 3.1 s after the tap it
        // has worn off.
        Assert.Contains("Freeze/Count: 2", Do("click ButtonFreeze", "show"));
        Vector3 z = P(1).mainRig.position;
        Do("wait 1");
        Assert.True(P(1).isFrozen && P(2).isFrozen && P(3).isFrozen && !P(0).isFrozen);
        Assert.Equal(z, P(1).mainRig.position);
        Do("wait 2.1");
        Assert.False(P(1).isFrozen);

        // Two more heals use the last ones, which removes the Heal entry. A further tap neither
        // heals nor goes below 0.
        Do("click ButtonHeal", "click ButtonHeal");
        Assert.DoesNotContain("Heal/Count", Do("show"));
        Assert.Equal(0, PersistenData.HealPowerUps);
        H(0).TakeDamage(100, P(1));
        Do("click ButtonHeal");
        Assert.Equal(0, PersistenData.HealPowerUps);
        Assert.True(H(0).health < 240);
    }

    [Fact]
    public void UsedUpPowerUpShowsAgainWhenBought()
    {
        Fight();
        Do("click ButtonHeal", "click ButtonHeal", "click ButtonHeal");
        Assert.DoesNotContain("Heal/Count", Do("show"));
        PersistenData.Coin = 150;
        // One Heal bought in the shop for exactly 150 brings the count back to 1, and the next
        // match shows the entry again.
        Do("click ButtonPause", "click ButtonMenu", "click ButtonShop", "click ButtonPowerUps", "click buttonCoin", "click ButtonClose");
        Assert.Equal(1, PersistenData.HealPowerUps);
        Fight();
        Assert.Contains("gridPowerUps/Heal/Count: 1", Do("show"));
    }

    [Fact]
    public void PauseResumeReplayAndBackToMenu()
    {
        Fight();
        string o = Do("click ButtonPause", "show");
        Assert.Contains("pausePanel/lbSound: ON", o);
        o = Do("click ButtonSound", "click ButtonMusic", "show");
        Assert.Contains("pausePanel/lbSound: OFF", o);
        Assert.Contains("pausePanel/lbMusic: OFF", o);
        Assert.False(PersistenData.Sound || PersistenData.Music);
        // Pause sets timeScale to 0, so Time.time stays the same through a 1 s wait. Resume sets
        // it back to 1.
        Assert.Equal(0, Time.timeScale);
        float t = Time.time;
        Do("wait 1");
        Assert.Equal(t, Time.time);
        Do("click ButtonResume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown(s.ingameUI.pausePanel));
        Assert.True(Time.time > t);

        CharacterInformation old = P(0);
        Do("key H", "wait 0.5", "click ButtonPause", "click ButtonReplay");
        // Replay replaces player 0, so the old one compares equal to null, and opens the
        // how-to-play panel before wave 1.
        Assert.True(old == null && P(0).isAlive);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown(s.ingameUI.panelHowToPlay));
        Assert.Contains("lbWaveName: 第1 wave", Do("click ButtonPlay", "wait 3", "show"));

        o = Do("click ButtonPause", "click ButtonMenu", "wait 1", "show");
        Assert.Contains("MenuUI/ButtonEndless: Endless", o);
        Assert.False(Shown(s.ingameUI.gameObject));
        Assert.False(s.game.inGameplay);
        // Returning to the menu leaves no players.
        Assert.True(P(0) == null);
    }

    [Fact]
    public void CheatKeysKillComputersAndGiveWeapon()
    {
        Fight();
        // O hands player 0 a weapon. H kills every enemy and credits player 0 with three kills and
        // one wave.
        Do("key O");
        Assert.NotNull(Fists(0).weapon);
        Assert.Contains("shootIcon: shoot", Do("show"));
        Do("key H");
        Assert.All(s.game.players.Skip(1), c => Assert.False(c.isAlive));
        Assert.Equal(3, P(0).kills);
        Assert.Equal(1, P(0).waves);
    }

    [Fact]
    public void ChosenWeaponHandedInFirstWaveOnlyAndBackpackShowsOwned()
    {
        PersistenData.addNewPurchaseData(ShopItemType.Weapon + "1");
        // The backpack lists Fists as Weapon-1, checked by default, plus only the owned Rifle.
        // Choosing the Rifle moves the check mark to it, and it is in hand once the match starts.
        string o = Do("click ButtonEndless", "click ButtonPlay", "show");
        Assert.Contains("Weapon-1/Name: Fists", o);
        Assert.Contains("Weapon-1/Using: ✔", o);
        Assert.Contains("Weapon1/Name: Rifle", o);
        Assert.DoesNotContain("Weapon2", o);
        Assert.DoesNotContain("Weapon1/Using", o);
        o = Do("click Weapon1 ", "show");
        Assert.Contains("Weapon1/Using: ✔", o);
        Assert.DoesNotContain("Weapon-1/Using", o);

        o = Do("click ButtonStart", "wait 3", "show");
        Assert.Equal("Rifle", Fists(0).weapon.itemName);
        Assert.Contains("Backpack/Grid/Rifle/Name: Rifle", o);
        Assert.DoesNotContain("Pistol", o);
        Assert.DoesNotContain("Weapon1/", o);

        // After the next wave the hands are empty again, so the chosen weapon is handed in the
        // first wave only.
        Do("key H", "wait 4.7");
        Assert.Null(Fists(0).weapon);
        Assert.False(P(1).isFrozen);
    }

    [Fact]
    public void OnlyWiredButtonsTakeTapsAndTheAttackIsHeld()
    {
        Fight();
        // Method-style commands, an extra argument and a click on the held attack button are all
        // refused, and coins, heals and items stay unchanged. Show lists the in-game buttons that
        // take taps.
        Assert.Contains("no button ShopItemUI to tap now", Do("click ShopItemUI UnlockProcess"));
        Assert.Contains("no button IngameUI to tap now", Do("click IngameUI x2Coin2"));
        Assert.Contains("? click Controller UsePowerUp 0", Do("click Controller UsePowerUp 0"));
        Assert.Contains("ButtonHeal takes no argument", Do("click ButtonHeal 0"));
        Assert.Contains("ButtonAttack is held", Do("click ButtonAttack"));
        Assert.Equal(0, PersistenData.Coin);
        Assert.Equal(3, PersistenData.HealPowerUps);
        Assert.False(PersistenData.checkHasItem("Weapon2"));
        Assert.Contains("ButtonAttack, ButtonHeal, ButtonImmortal, ButtonFreeze, ButtonPause", Do("show"));
    }
}
