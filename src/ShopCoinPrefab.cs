/*
 * One coin pack in the shop. SetItem fills in the amount, price label and SKU and keeps the owning
 * ShopCoinUI. A click passes the SKU to that UI together with a callback that credits the coins.
 */
using UnityEngine;
public class ShopCoinPrefab : MonoBehaviour
{
    public UILabel lbAmount;
    public UILabel lbPrice;
    [SerializeField]
    private string inapp_sku;

    private ShopCoinUI shopCoinUI;

    private int amount;

    public void SetItem(int amount, string price, string sku, ShopCoinUI shopCoinUI)
    {
        this.amount = amount;
        // The "0" format prints the amount with no decimals, e.g. 500 becomes "+500".
        lbAmount.text = "+" + amount.ToString("0");
        lbPrice.text = price;
        inapp_sku = sku;
        this.shopCoinUI = shopCoinUI;
    }

    public void ClickItem()
    {
        UnityEngine.Events.UnityEvent unityEvent = new UnityEngine.Events.UnityEvent();
        // Coins are added only if ShopCoinUI invokes this event; adding through the Coin setter
        // also raises OnCoinChange.
        unityEvent.AddListener(() => {
            PersistenData.Coin += amount;
        });
        shopCoinUI.PurchaseCoin(inapp_sku, unityEvent);
    }
}
