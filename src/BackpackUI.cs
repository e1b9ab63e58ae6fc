/*
 * Rebuilds the backpack grid with one icon per owned weapon. The order comes from
 * Game.instance.weaponPool, not from weaponIds, and repeated ids in weaponIds do not repeat icons.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The owned weapons shown during play, one icon each.
/// </summary>
public class BackpackUI : MonoBehaviour
{
    public UIGrid grid;
    public UISprite itemPrefab;

    public void InitBackPack(List<int> weaponIds)
    {
        for (int i = grid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(grid.transform.GetChild(i).gameObject);
        }
        foreach (Weapon weapon in Game.instance.weaponPool)
        {
            if (weaponIds.Contains(weapon.id))
            {
                UISprite icon = Instantiate(itemPrefab, grid.transform);
                icon.gameObject.name = weapon.itemName;
                icon.spriteName = weapon.sprName;
                // The label is optional; templates without one just show the sprite.
                UILabel label = icon.GetComponentInChildren<UILabel>();
                if (label != null)
                {
                    label.text = weapon.itemName;
                }
            }
        }
        grid.Reposition();
    }
}
