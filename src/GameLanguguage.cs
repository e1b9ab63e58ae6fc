using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the chosen language, read from Resources/Language.txt: one key a line, then one
/// tab-separated column for each language in OptionsUI.allLanguages order.
/// </summary>
public class GameLanguguage : MonoBehaviour
{
    public class Entry
    {
        public string Value;
    }

    private Dictionary<string, Entry> usingPack;

    public Dictionary<string, Entry> UsingPack
    {
        get
        {
            if (usingPack == null)
            {
                LoadPack(PersistenData.Language);
            }
            return usingPack;
        }
    }

    void Awake()
    {
        LoadPack(PersistenData.Language);
        PersistenData.OnLanguageChange += LoadPack;
    }

    void OnDestroy()
    {
        PersistenData.OnLanguageChange -= LoadPack;
    }

    void LoadPack(int language)
    {
        usingPack = new Dictionary<string, Entry>();
        foreach (string line in Resources.Load<TextAsset>("Language").text.Split('\n'))
        {
            string[] cells = line.TrimEnd('\r').Split('\t');
            if (cells.Length < 2 || line.StartsWith("#"))
            {
                continue;
            }
            // A missing translation falls back to the first language.
            string text = language + 1 < cells.Length ? cells[language + 1] : cells[1];
            usingPack[cells[0]] = new Entry { Value = text.Replace("\\n", "\n") };
        }
    }
}
