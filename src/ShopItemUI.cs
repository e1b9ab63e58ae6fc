/*
 * Runs the shop screen. Each tab rebuilds a grid of ShopItemPrefab cells from Storage, and
 * clicking a cell fills a detail panel. Buttons then buy, upgrade or equip the selected item
 * through PersistenData. The fields showType, showingWeapon and showingPowerUp are shared state.
 * Show sets the tab type, then ShowItemData overwrites it with the type of the selected item. The
 * buy, upgrade, equip and coin-change handlers all act on whatever those fields last held. Coin
 * changes raised by PersistenData recolour the buy and upgrade buttons for as long as this object
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemUI : GameUI {

	public GameObject groupWeapon;
	public GameObject groupPowerUp;
	public GameObject groupSpecialBundle;

	public GameObject groupBuy;
	public GameObject groupUse;

	public GameObject buttonUse;
	public GameObject buttonCoin;
	public GameObject buttonInapp;
	public GameObject buttonUpgrade;

	public UIGrid grid;
	public UIScrollView scrollView;
	public ShopItemPrefab shopItemPrefab;
	[SerializeField]
	private List<ShopItemPrefab> currentListing;

	private UISprite sprShowing;
	public UISprite spriteIcon;
	public UISprite sprButtonPlayer;
	public UISprite sprButtonWeapons;
	public UISprite sprButtonPowerUps;
	public UILabel lbName;
	public UILabel lbHowToUse;

	public UILabel lbCoin;
	public UILabel lbInapp;
	public UIGrid gridBuy;

	public UITweener[] tweeners;

	[SerializeField]
	private ShopItemType showType;
	private Weapon showingWeapon;
	private PowerUp showingPowerUp;

	[Header("Weapons Group")]
    public UISprite sprDamage;
	public UISprite sprROF;
	public UISprite sprRecoil;
	public UILabel lbAmmoCount;
	public UILabel lbUpgradePrice;
	public UILabel lbAddUpgrade;
	public UILabel lbUpgradeDesc;
	public UILabel lbLevel;
	public GameObject groupUpgrade;

	[Header("Power-Ups Group")]
	public UILabel lbAmount;
	public UILabel lbDesc;

	[Header("Special Packs Group")]
	public UILabel lbLongDesc;

	public GameObject tip;

    private void Start() {
		// The handler is removed in OnDestroy, so the static event does not keep calling a
		// destroyed screen.
		PersistenData.OnCoinChange += OnCoinChange;

	}

	private void OnDestroy() {
		PersistenData.OnCoinChange -= OnCoinChange;
	}

	public void ShowShop() {
		Show();
		ShowWeapons();
		foreach (UITweener t in tweeners)
		{
			t.ResetToBeginning();
			t.PlayForward();
		}
	}

	public void HideShop() {
		Hide();
		Game.instance.ShowMenuButtons();
	}

	public void ShowWeapons() {
		Show(ShopItemType.Weapon);
	}

	public void ShowPlayerData() {
		Show(ShopItemType.Player);
	}

	public void ShowPowerUps() {
		Show(ShopItemType.PowerUp);
	}

	public void ShowSpecialPacks() {
		Show(ShopItemType.SpecialBundle);
	}

	private void Show(ShopItemType type) {
		// Picking the tab that is already shown does nothing, so the grid is not rebuilt.
		// ShowItemData also sets showType, so on the Player tab it holds the shown item's type.
		if(showType == type && sprShowing != sprButtonPlayer) {
			return;
		}
		if (currentListing == null)
		{
			currentListing = new List<ShopItemPrefab>();
		}

		// Returns the previous tab button to 200 wide with a white label, before the new one is
		// widened to 275 and turned orange.
		if (sprShowing != null)
		{
			sprShowing.width = 200;
			sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = Color.white;
		}

		showType = type;
		switch (showType)
		{
			// The Player tab only changes the highlighted button. It leaves the previous tab's
			// cells and listing in place.
			case ShopItemType.Player:
				sprShowing = sprButtonPlayer;
				break;
			case ShopItemType.Weapon:
				sprShowing = sprButtonWeapons;
				clearGrid();

				foreach (Weapon weaponData in Storage.instance.weapons)
				{
					ShopItemPrefab item = Instantiate(shopItemPrefab, grid.transform);
					item.SetItem(this, weaponData);
					currentListing.Add(item);
				}
				break;
			case ShopItemType.PowerUp:
				sprShowing = sprButtonPowerUps;
				clearGrid();

				foreach (PowerUp powerUpData in Storage.instance.powerUps)
				{
					ShopItemPrefab item = Instantiate(shopItemPrefab, grid.transform);
					item.SetItem(this, powerUpData);
					currentListing.Add(item);
				}
				break;
		}

		sprShowing.width = 275;
		sprShowing.transform.GetChild(0).GetComponent<UILabel>().color = new Color32(252, 98, 33, 255);
		// Selecting the first cell fills the detail panel. It also resets showType to that item's
		// type.
		if (currentListing.Count > 0)
		{
			currentListing[0].ClickItem();
		}
		// Destroy takes effect only at the end of the frame, so the old cells are still children
		// here. The delay lets the grid lay out only the new cells.
		Invoke("resetPosition", 0.02f);

	}

	/// <summary>
	/// Destroys children from the last index down. The listing is cleared only when the grid had
	/// children.
	/// </summary>
	private void clearGrid() {
		if (grid.transform.childCount > 0)
		{
			for (int i = grid.transform.childCount - 1; i >= 0; i--)
			{
				Destroy(grid.transform.GetChild(i).gameObject);
			}
			currentListing.Clear();
		}
	}

	private void resetPosition() {
		grid.Reposition();
		scrollView.ResetPosition();
	}

	public void ShowItemData(Weapon weapon) {
		showType = ShopItemType.Weapon;
		groupWeapon.SetActive(true);
		groupPowerUp.SetActive(false);
		groupSpecialBundle.SetActive(false);
		showingWeapon = weapon;
		lbName.text = weapon.itemName;
		spriteIcon.spriteName = weapon.sprName;
		spriteIcon.MakePixelPerfect();
		// Bars map stats to the 0–1 range. For example, damage 40 gives 0.4, a cooldown of 0.2
		// gives a fire-rate bar of 0.8, and recoil 250 gives 0.5.
		sprDamage.fillAmount = weapon.damage / 100f;
		sprROF.fillAmount = 1 - weapon.shootCooldown;
		sprRecoil.fillAmount = weapon.recoilForce / 500f;
		// Uses NGUI colour markup. Base ammo 30 at level 2 with upgradeAmmo 5 reads "30 +10", with
		// the bonus in blue.
		lbAmmoCount.text = "[FFFFFFFF]" + weapon.baseAmmo + "[-]";
		if (weapon.Level > 0) {
			lbAmmoCount.text += " [00BDFFFF]+" + (weapon.Level * weapon.upgradeAmmo) + "[-]";
		}
		lbUpgradePrice.text = weapon.priceUpgrade + "";
		lbAddUpgrade.text = Game.instance.language.UsingPack["upgrade"].Value + "\n+" + weapon.upgradeAmmo + " " + Game.instance.language.UsingPack["ammo"].Value;

		// Same fit rule as the grid cell, but for a 70 px height and without the half-size cap.
		if (spriteIcon.height > 70)
		{
			float size = 70f / spriteIcon.height;
			spriteIcon.transform.localScale = new Vector3(-1, 1, 1) * size;
		}

		bool alreadyHave = PersistenData.checkHasItem(weapon.PrefKey);
		if (alreadyHave)
		{
			// Levels are stored from 0, so an internal level of 0 displays as 1.
			lbLevel.text = (weapon.Level + 1) + "";
		} else {
			lbLevel.text = Game.instance.language.UsingPack["notunlocked"].Value;
		}
		CheckShowItemUnlocked(alreadyHave);
		ShowPrices(weapon.priceCoin, weapon.priceInapp);

		// From level 9 (displayed as 10) the upgrade controls are hidden.
		if (weapon.Level >= 9)
		{
			lbUpgradeDesc.color = Color.red;
			lbUpgradeDesc.text = Game.instance.language.UsingPack["maximumlevel"].Value;
			groupUpgrade.SetActive(false);
		} else {
			lbUpgradeDesc.color = Color.green;
			lbUpgradeDesc.text = Game.instance.language.UsingPack["youcanupgrade"].Value;
			groupUpgrade.SetActive(true);
		}

	}

    public void ShowItemData(PowerUp powerUpData)
    {
        showType = ShopItemType.PowerUp;
        groupWeapon.SetActive(false);
        groupPowerUp.SetActive(true);
        groupSpecialBundle.SetActive(false);
        showingPowerUp = powerUpData;
        lbName.text = powerUpData.itemName;
        spriteIcon.spriteName = powerUpData.sprName;
        spriteIcon.MakePixelPerfect();
        lbAmount.text = powerUpData.Amount + "";
        lbDesc.text = powerUpData.desc;
        ShowNumberPowerUp();

        // Power-ups pass "0" as the in-app label. A free power-up (price 0) therefore shows the
        // in-app button labelled "0" instead of the coin button.
        ShowPrices(powerUpData.price, "0");
    }

	/// <summary>
	/// Compares prices against PersistenData.Coin rather than the passed value. Buttons turn grey
	/// when the price is above the balance.
	/// </summary>
	private void OnCoinChange(int coin) {
		switch (showType)
		{
			case ShopItemType.Weapon:
				if(showingWeapon != null) {
					buttonCoin.GetComponent<UISprite>().color = showingWeapon.priceCoin > PersistenData.Coin ? Color.grey : new Color32(38, 147, 40, 255);
					buttonUpgrade.GetComponent<UISprite>().color = showingWeapon.priceUpgrade > PersistenData.Coin ? Color.grey : new Color32(38, 119, 147, 255);
				}
				break;
			case ShopItemType.PowerUp:
				if(showingPowerUp != null) {
					buttonCoin.GetComponent<UISprite>().color = showingPowerUp.price > PersistenData.Coin ? Color.grey : new Color32(38, 147, 40, 255);
				}
				break;
		}
	}

    private void ShowPrices(int coin, string inapp)
    {
        // Exactly one of the two buttons is active when the coin price is 0 or more: coin above 0
        // shows the coin button, and 0 shows the in-app button.
        buttonCoin.SetActive(coin > 0);
		buttonCoin.GetComponent<UISprite>().color = coin > PersistenData.Coin ? Color.grey : new Color32(38, 147, 40, 255);
        buttonInapp.SetActive(coin == 0);


		lbCoin.text = coin + "";
        lbInapp.text = inapp;
        // Repositions the buy grid so the remaining active button is laid out again.
        gridBuy.Reposition();
    }

    public void BuyWithInapp()
    {        
		SDKManager.GetInstance().videoState = "武器解锁";
		SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
    }

    public void WatchVideoGet250Coins()
    {        
		SDKManager.GetInstance().videoState = "加一千";
		SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
    }

	public void BuyWithCoin() {
		Debug.Log("金币购买    " + showType +  "   " + PersistenData.Coin + "    " + showingWeapon.priceCoin);

		// The price is deducted before UnlockProcess runs. If the balance is short, nothing is
		// charged and only the tip appears.
		if(showType == ShopItemType.Weapon) {
			if(PersistenData.Coin >= showingWeapon.priceCoin) {
				PersistenData.Coin -= showingWeapon.priceCoin;
				UnlockProcess();
			} else {
				Tip();
			}
		}
		else if(showType == ShopItemType.PowerUp) {
			if(PersistenData.Coin >= showingPowerUp.price) {
				PersistenData.Coin -= showingPowerUp.price;
				UnlockProcess();
			} else {
				Tip();
			}
		}
	}

	public void UnlockProcess() {
		switch (showType)
		{
			case ShopItemType.Weapon:
				// Records the weapon's purchase key. The refresh then updates every cell's tint
				// and swaps the buy group for the use group.
				PersistenData.addNewPurchaseData(showingWeapon.PrefKey);
				CheckShowItemUnlocked(true);
				ShowItemData(showingWeapon);
				break;
			case ShopItemType.PowerUp:
				// Power-ups are consumables, so each purchase adds one to the amount rather than
				// unlocking the item.
				showingPowerUp.Amount++;
				ShowNumberPowerUp();
				break;
		}
    }

	private void CheckShowItemUnlocked(bool unlocked) {
		foreach(ShopItemPrefab item in currentListing) {
			item.UpdateShowItem();
		}
		groupBuy.SetActive(!unlocked);
		groupUse.SetActive(unlocked);
	}

    /// <summary>
    /// Keeps the buy group shown for power-ups, so they can be bought again.
    /// </summary>
    private void ShowNumberPowerUp()
    {

        groupBuy.SetActive(true);
        groupUse.SetActive(false);
        lbAmount.text = showingPowerUp.Amount + "";
    }

	public void UpgradeWeapon() {
		if(PersistenData.Coin >= showingWeapon.priceUpgrade) {
			// Finds the Storage entry with the same id and raises that entry's level. Coins are
			// taken only when a match is found.
			foreach(Weapon w in Storage.instance.weapons) {
				if(w.id == showingWeapon.id) {
					PersistenData.Coin -= showingWeapon.priceUpgrade;
					w.Level++;
					ShowItemData(w);
					break;
				}
			}
		} else {
			Tip();
		}
	}

	public void EquipWeapon() {
		if(showType == ShopItemType.Weapon) {
			// Equipping acts as a toggle. Pressing it on the weapon already in use passes -1
			// instead of the weapon's id.
			if(PersistenData.UsingWeapon != showingWeapon.id) {
				PersistenData.UseWeapon(showingWeapon.id);
			} else {
				PersistenData.UseWeapon(-1);
			}
			ShowItemData(showingWeapon);
			foreach(ShopItemPrefab item in currentListing) {
				item.ShowUsing();
			}
		}
		
	}

	public void Tip() {
		tip.SetActive(true);
		// Each call schedules its own close, one second later.
		Invoke("TipClose", 1f);
	}

	public void TipClose() {
		tip.SetActive(false);
	}

}
