/*
 * Shows the adventure chapter list and a chapter's level list as text rows, and starts a level
 * when a row is clicked. Star progress comes from PersistenData, where -1 marks a locked level. A
 * chapter counts as open when its first level is not -1. ShowChapter stores the chosen chapter so
 * that PlayLevel, which only gets a level index, can load the right one.
 */
using UnityEngine;

/// <summary>
/// Chapter and level picker of the adventure mode. Rows are labels; their buttons call
/// ShowChapter and PlayLevel with the row's index.
/// </summary>
public class AdventureUI : GameUI
{
    public GameObject panelChapters;
    public GameObject panelLevels;
    public UIGrid gridChapters;
    public UIGrid gridLevels;
    public UILabel rowPrefab;
    public UILabel lbChapterName;

    int chapter;

    public override void Show()
    {
        base.Show();
        // The first level of the first chapter is always open.
        if (PersistenData.GetAdventureStars(0)[0] == -1)
        {
            PersistenData.SetLevelStar(0, 0, 0);
        }
        panelChapters.SetActive(true);
        panelLevels.SetActive(false);

        var pack = Game.instance.language.UsingPack;
        ClearGrid(gridChapters);
        for (int i = 0; i < Storage.instance.adventures.Count; i++)
        {
            // An open chapter shows the stars earned against levels × 3. A four-level chapter
            // shows out of 12.
            string text = pack["adventure" + i].Value + "  ";
            if (IsChapterOpen(i))
            {
                text += "★" + PersistenData.GetAdventureStarCount(i) + "/" + (Storage.instance.adventures[i].connectedPrefabID.Length * 3);
            }
            else
            {
                text += pack["notunlocked"].Value + " - " + string.Format(pack["needstars"].Value, Storage.instance.adventures[i].requiredStars);
            }
            AddRow(gridChapters, "Chapter" + i, text);
        }
        gridChapters.Reposition();
    }

    public void ShowChapter(int id)
    {
        if (!IsChapterOpen(id))
        {
            return;
        }
        chapter = id;
        panelChapters.SetActive(false);
        panelLevels.SetActive(true);

        var pack = Game.instance.language.UsingPack;
        lbChapterName.text = pack["adventure" + id].Value;
        int[] stars = PersistenData.GetAdventureStars(id);
        ClearGrid(gridLevels);
        for (int i = 0; i < Storage.instance.adventures[id].connectedPrefabID.Length; i++)
        {
            string text = pack["level"].Value + " " + (i + 1) + "  ";
            // Star counts are clamped to 3. A stored 2 prints two filled and one empty star.
            if (stars[i] < 0)
            {
                text += pack["notunlocked"].Value;
            }
            else
            {
                int s = Mathf.Min(stars[i], 3);
                text += new string('★', s) + new string('☆', 3 - s);
            }
            AddRow(gridLevels, "Level" + i, text);
        }
        gridLevels.Reposition();
    }

    public void PlayLevel(int level)
    {
        // Locked levels (-1) ignore clicks.
        if (PersistenData.GetAdventureStars(chapter)[level] > -1)
        {
            Game.instance.LoadGameplay(Game.GameplayMode.ADVENTURE, chapter, level);
        }
    }

    bool IsChapterOpen(int id)
    {
        return PersistenData.GetAdventureStars(id)[0] > -1;
    }

    void AddRow(UIGrid grid, string rowName, string text)
    {
        UILabel row = Instantiate(rowPrefab, grid.transform);
        row.gameObject.name = rowName;
        row.text = text;
    }

    /// <summary>
    /// Goes backward because each removal shifts later child indices. DestroyImmediate removes the
    /// rows at once, so the following Reposition only sees the new rows.
    /// </summary>
    void ClearGrid(UIGrid grid)
    {
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(grid.transform.GetChild(i).gameObject);
        }
    }
}
