/*
 * Shows one weapon or power-up as a cell in the shop grid and passes clicks to the owning
 * ShopItemUI, which fills its detail panel from the same data object. A SetItem overload must run
 * first, since ClickItem, ShowUsing and UpdateShowItem read the stored type and data. The icon
 * tint marks weapons not yet bought, and a marker object flags the weapon currently in use.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemPrefab : MonoBehaviour {

	private ShopItemUI shopItemUI;
	public UISprite sprIcon;
	public UILabel lbName;

	public GameObject usingObject;

	[SerializeField]
	private ShopItemType showType;
	private Weapon weaponData;
	private PowerUp powerUpData;

	public void SetItem(ShopItemUI shopItemUI, Weapon weaponData) {
		showType = ShopItemType.Weapon;
		this.shopItemUI = shopItemUI;
		this.weaponData = weaponData;
		lbName.text = weaponData.itemName;
		sprIcon.spriteName = weaponData.sprName;
		sprIcon.MakePixelPerfect();
		// After MakePixelPerfect, icons taller than 35 px are scaled so they fit, with the scale
		// capped at half. For example, height 140 gives 0.25, and height 50 gives 0.7, which is
		// clamped to 0.5. The negative x mirrors the icon. Shorter icons keep their current scale.
		if (sprIcon.height > 35) {
			float size = 35f / sprIcon.height;
			size = Mathf.Clamp(size, 0f, 0.5f);
			sprIcon.transform.localScale = new Vector3(-1, 1, 1) * size;
		}
		UpdateShowItem();
		// Resets the cell's own scale after it has been instantiated under the grid.
		this.transform.localScale = Vector3.one;
		ShowUsing();
	}

	public void ShowUsing() {
		// Only weapon cells can show the marker. Power-up cells always hide it.
		usingObject.SetActive(showType == ShopItemType.Weapon && PersistenData.UsingWeapon == weaponData.id);
	}

	public void SetItem(ShopItemUI shopItemUI, PowerUp powerUpData) {
		showType = ShopItemType.PowerUp;
		this.shopItemUI = shopItemUI;
		this.powerUpData = powerUpData;
		lbName.text = powerUpData.itemName;
		sprIcon.spriteName = powerUpData.sprName;
		sprIcon.MakePixelPerfect();
		sprIcon.transform.localScale = Vector3.one * 0.5f;
		UpdateShowItem();
		transform.localScale = Vector3.one;
		ShowUsing();
	}

	public void ClickItem() {
		switch (showType)
		{
			case ShopItemType.Weapon:
				shopItemUI.ShowItemData(weaponData);
				break;
			case ShopItemType.PowerUp:
				shopItemUI.ShowItemData(powerUpData);
				break;
		}
	}

	public void UpdateShowItem() {
		switch (showType)
		{
			case ShopItemType.Weapon:
				bool unlocked = PersistenData.checkHasItem(weaponData.PrefKey);
				// Bought weapons are solid black. Weapons not yet bought are black at about half
				// opacity.
				sprIcon.color = unlocked ? Color.black : new Color(0, 0, 0, 0.47058824f);
				break;
			case ShopItemType.PowerUp:
				sprIcon.color = Color.white;
				break;
		}
	}
}
