/*
 * Creates the UI object trees for the adventure picker, backpack, coin shop, revive prompt, daily
 * reward rows and weapon rows, plus built-in power-up and chapter data. Each builder creates
 * GameObjects through Go, Add and Label and stores the children it makes in the fields of the
 * returned component. Row templates are built with no parent and handed to Host.Prefab. The
 * component then clones each template once per entry at run time. Button callbacks are named by
 * method string through Scene.Wire, so renaming a target method needs the matching string changed
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the objects of the menus, shop, language and services, as the scene holds them.
/// </summary>
public static class UiPrefabs
{
    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position, rotation and
    /// scale at their defaults under the parent. A null parent leaves the object at the scene root,
    /// which is how the row templates are made.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates a named object and returns the component of type T that it adds. The object's name
    /// is what Scene.Wire and Find-style lookups would see.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    public static AdventureUI Adventure(Transform parent)
    {
        // The whole panel starts inactive, with only the chapter list enabled under it, so nothing
        // shows until AdventureUI.Show runs.
        AdventureUI ui = Add<AdventureUI>("PanelAdventure", parent, false);
        ui.panelChapters = Go("Chapters", ui.transform);
        ui.panelLevels = Go("Levels", ui.transform, false);
        ui.gridChapters = Add<UIGrid>("Grid", ui.panelChapters.transform);
        ui.gridLevels = Add<UIGrid>("Grid", ui.panelLevels.transform);
        ui.lbChapterName = Label("Title", ui.panelLevels.transform);
        Scene.Wire(ui.panelChapters, ui, "ShowChapter").rows = ui.gridChapters.transform;
        Scene.Wire(ui.panelLevels, ui, "PlayLevel").rows = ui.gridLevels.transform;
        Scene.Wire(ui.transform, "ButtonClose", ui, "Hide");
        // The row template has no parent. AdventureUI.AddRow instantiates it into whichever grid
        // is being filled.
        ui.rowPrefab = Label("Row", null);
        Host.Prefab(ui.rowPrefab.gameObject);
        return ui;
    }

    public static BackpackUI Backpack(Transform parent)
    {
        BackpackUI ui = Add<BackpackUI>("Backpack", parent);
        ui.grid = Add<UIGrid>("Grid", ui.transform);
        // The item template is a sprite with a child "Name" label. BackpackUI finds that label
        // with GetComponentInChildren to write the weapon name.
        ui.itemPrefab = Add<UISprite>("BackpackItem", null);
        Label("Name", ui.itemPrefab.transform);
        Host.Prefab(ui.itemPrefab.gameObject);
        return ui;
    }

    public static ShopCoinUI ShopCoin(Transform parent)
    {
        ShopCoinUI ui = Add<ShopCoinUI>("ShopCoinUI", parent);
        ui.coinTopRight = Go("Coin", ui.transform);
        ui.lbCoin = Label("Label", ui.coinTopRight.transform);
        ui.panel = Go("PanelCoinShop", ui.transform, false);
        ui.grid = Add<UIGrid>("Grid", ui.panel.transform);
        ShopCoinPrefab row = Add<ShopCoinPrefab>("CoinPack", null);
        row.lbAmount = Label("Amount", row.transform);
        row.lbPrice = Label("Price", row.transform);
        Scene.Wire(row.gameObject, row, "ClickItem");
        Scene.Wire(ui.panel.transform, "ButtonClose", ui, "Hide");
        ui.itemPrefab = row;
        Host.Prefab(row.gameObject);
        // The three arrays below are matched by index: entry 0 pairs 1000 coins with the "¥6"
        // price string and the "coins1000" id. All three need the same length and order.
        ui.amounts = new[] { 1000, 5000, 12000, 30000 };
        ui.prices = new[] { "¥6", "¥25", "¥50", "¥98" };
        ui.skus = new[] { "coins1000", "coins5000", "coins12000", "coins30000" };
        return ui;
    }

    public static WatchVideoContinue WatchVideo(Transform parent)
    {
        WatchVideoContinue ui = Add<WatchVideoContinue>("PanelWatchToContinue", parent);
        ui.panel = Go("Panel", ui.transform, false);
        ui.lbTitle = Label("Title", ui.panel.transform);
        Scene.Wire(ui.panel.transform, "ButtonWatch", ui, "WatchAdsToRevive");
        Scene.Wire(ui.panel.transform, "ButtonRefuse", ui, "Refuse");
        return ui;
    }

    public static DailyRewardPrefab[] DailyRewardRows(Transform parent)
    {
        // Seven rows named Day1 to Day7 are made. The index i is zero-based while the name is
        // one-based.
        DailyRewardPrefab[] rows = new DailyRewardPrefab[7];
        for (int i = 0; i < rows.Length; i++)
        {
            DailyRewardPrefab row = Add<DailyRewardPrefab>("Day" + (i + 1), parent);
            // The background sprite goes on the row object itself rather than on a child. The
            // "Collected" marker starts hidden.
            row.sprBackground = row.gameObject.AddComponent<UISprite>();
            row.lbDay = Label("Day", row.transform);
            row.lbReward = Label("Reward", row.transform);
            row.collectedObject = Go("Collected", row.transform, false);
            rows[i] = row;
        }
        return rows;
    }

    public static SelectWeaponPrefab SelectWeaponRow()
    {
        SelectWeaponPrefab row = Add<SelectWeaponPrefab>("SelectWeapon", null);
        row.sprIcon = Add<UISprite>("Icon", row.transform);
        row.lbName = Label("Name", row.transform);
        // The "Using" marker is a label holding a check mark. Only its GameObject is kept, so it
        // can be switched on and off.
        row.usingObject = Label("Using", row.transform, "✔").gameObject;
        Scene.Wire(row.gameObject, row, "ClickItem");
        Host.Prefab(row.gameObject);
        return row;
    }

    public static GameLanguguage Language(Transform parent)
    {
        return Add<GameLanguguage>("Language", parent);
    }

    public static GOIAP Iap(Transform parent)
    {
        return Add<GOIAP>("GOIAP", parent);
    }

    public static List<PowerUp> PowerUps()
    {
        // Each id equals the item's index in this list.
        return new List<PowerUp>
        {
            new PowerUp { id = 0, itemName = "Heal", sprName = "powerup0", desc = "Restores health.", price = 150 },
            new PowerUp { id = 1, itemName = "Immortal", sprName = "powerup1", desc = "No damage for 5 seconds.", price = 250 },
            new PowerUp { id = 2, itemName = "Freeze", sprName = "powerup2", desc = "Freezes the others for 3 seconds.", price = 300 },
        };
    }

    public static List<AdventureData> Adventures()
    {
        // There are three chapters needing 0, 6 and 15 stars. Each lists four entries, which
        // AdventureUI reads as four levels, worth 3 stars each, so 12 at most per chapter.
        return new List<AdventureData>
        {
            new AdventureData { connectedPrefabID = new[] { 0, 1, 2, 0 }, requiredStars = 0 },
            new AdventureData { connectedPrefabID = new[] { 1, 2, 0, 1 }, requiredStars = 6 },
            new AdventureData { connectedPrefabID = new[] { 2, 0, 1, 2 }, requiredStars = 15 },
        };
    }
}
