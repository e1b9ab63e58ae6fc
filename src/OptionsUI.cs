/*
 * Drives the options panel, which shows sound, music and language settings and lets the player
 * change them. Each button flips or steps a value stored in PersistenData and then calls a check
 * method that redraws the affected labels and sprites. The sound and music widgets are duplicated,
 * and each check method updates both copies together. The on/off texts come from
 * Game.instance.language.UsingPack, so changing the language redraws the sound and music labels as
 * well.
 */
using UnityEngine;

public class OptionsUI : GameUI
{
    public UISprite sprSound;
    public UISprite sprMusic;
    public UILabel lbSound;
    public UILabel lbMusic;

    public UISprite sprSound2;
    public UISprite sprMusic2;
    public UILabel lbSound2;
    public UILabel lbMusic2;
    public UILabel lbLanguage;

    /// <summary>
    /// Display names indexed by PersistenData.Language; its length sets how far the language index
    /// can go before it wraps.
    /// </summary>
    public string[] allLanguages;

    public TweenScale tweener;

    private void Start()
    {
        // Sync every widget with the stored settings before the panel is first seen.
        checkShowSound();
        checkShowMusic();
        checkShowLanguage();
    }

    public void ClickShow()
    {
        Debug.Log("2021---OptionsUI--3");
        SDKManager.GetInstance().AdShowRequest_Unity(4, 1001);
        Show();
        // Rewinding before PlayForward makes the scale tween replay from its first frame on every
        // open, even if it already finished.
        tweener.ResetToBeginning();
        tweener.PlayForward();
    }
    public void ClickHide()
    {
        Hide();
    }

    /// <summary>
    /// Reads PersistenData.Sound and paints both sound widgets with the fixed on colour and "on"
    /// text, or grey and "off" text.
    /// </summary>
    public void checkShowSound()
    {
        if (PersistenData.Sound)
        {
            sprSound.color = new Color32(38, 147, 40, 255);
            lbSound.text = Game.instance.language.UsingPack["on"].Value;
            sprSound2.color = new Color32(38, 147, 40, 255);
            lbSound2.text = Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprSound.color = Color.grey;
            lbSound.text = Game.instance.language.UsingPack["off"].Value;
            sprSound2.color = Color.grey;
            lbSound2.text = Game.instance.language.UsingPack["off"].Value;
        }
    }

    public void checkShowMusic()
    {
        if (PersistenData.Music)
        {
            sprMusic.color = new Color32(38, 147, 40, 255);
            lbMusic.text = Game.instance.language.UsingPack["on"].Value;
            sprMusic2.color = new Color32(38, 147, 40, 255);
            lbMusic2.text = Game.instance.language.UsingPack["on"].Value;
        }
        else
        {
            sprMusic.color = Color.grey;
            lbMusic.text = Game.instance.language.UsingPack["off"].Value;
            sprMusic2.color = Color.grey;
            lbMusic2.text = Game.instance.language.UsingPack["off"].Value;
        }
    }

    public void OnBtnClickMoreGame()
    {
        SDKManager.GetInstance().AdShowRequest_Unity(10, 0);
    }

    private void checkShowLanguage()
    {
        // Indexes directly with the stored value, so it must lie in 0..allLanguages.Length-1.
        lbLanguage.text = allLanguages[PersistenData.Language];
        // The on/off strings are re-read from UsingPack here so the sound and music labels follow
        // a language change.
        checkShowSound();
        checkShowMusic();
    }

    public void SoundButton()
    {
        if (PersistenData.Sound)
        {
            PersistenData.Sound = false;
        }
        else
        {
            PersistenData.Sound = true;
        }
        checkShowSound();
    }

    public void MusicButton()
    {
        if (PersistenData.Music)
        {
            PersistenData.Music = false;
        }
        else
        {
            PersistenData.Music = true;
        }
        checkShowMusic();
    }

    public void NextLanguageButton()
    {
        // Wraps past the end, e.g. with 3 languages index 2 goes to 0.
        var nextLanguage = PersistenData.Language + 1;
        if (nextLanguage >= allLanguages.Length)
        {
            PersistenData.Language = 0;
        }
        else
        {
            PersistenData.Language = nextLanguage;
        }
        // The Language setter has already raised OnLanguageChange by now, so the labels are
        // redrawn after any listeners run.
        checkShowLanguage();
    }

    public void PrevLanguageButton()
    {
        var prevLanguage = PersistenData.Language - 1;
        // Wraps below zero, e.g. with 3 languages index 0 goes to 2.
        if (prevLanguage < 0)
        {
            PersistenData.Language = allLanguages.Length - 1;
        }
        else
        {
            PersistenData.Language = prevLanguage;
        }
        checkShowLanguage();
    }

    public void RestorePurchaseButton()
    {
        Debug.Log("im restoring");
        // Looks up the first GOIAP in the scene on each press.
        FindObjectOfType<GOIAP>().RestorePurchases();
    }


}
