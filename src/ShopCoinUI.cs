/*
 * Keeps the coin label in step with PersistenData through its OnCoinChange event from Awake until
 * OnDestroy. The pack rows are built once, the first time the panel is shown, and purchases go to
 * the GOIAP found in the scene.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The coin counter at the top right and the coin shop panel with its packs.
/// </summary>
public class ShopCoinUI : MonoBehaviour
{
    public GameObject panel;
    public GameObject coinTopRight;
    public UILabel lbCoin;
    public UIGrid grid;
    public ShopCoinPrefab itemPrefab;

    [Header("Packs")]
    public int[] amounts;
    /// <summary>
    /// amounts, prices and skus are parallel arrays indexed by pack, and Show reads prices and skus
    /// at every index of amounts.
    /// </summary>
    public string[] prices;
    public string[] skus;

    void Awake()
    {
        PersistenData.OnCoinChange += OnCoinChange;
        // Called once at once so the label is right before any change fires.
        OnCoinChange(PersistenData.Coin);
    }

    void OnDestroy()
    {
        PersistenData.OnCoinChange -= OnCoinChange;
    }

    void OnCoinChange(int coin)
    {
        lbCoin.text = coin + "";
    }

    public void ShowCoinTopRight(bool show)
    {
        coinTopRight.SetActive(show);
        // The label is refreshed whenever the counter is toggled, even if no change event came in
        // the meantime.
        OnCoinChange(PersistenData.Coin);
    }

    public void Show()
    {
        panel.SetActive(true);
        // Rows are built only while the grid has no children, so showing the panel again reuses
        // them.
        if (grid.transform.childCount == 0)
        {
            for (int i = 0; i < amounts.Length; i++)
            {
                ShopCoinPrefab item = Instantiate(itemPrefab, grid.transform);
                item.gameObject.name = "CoinPack" + i;
                item.SetItem(amounts[i], prices[i], skus[i], this);
            }
            grid.Reposition();
        }
    }

    public void Hide()
    {
        panel.SetActive(false);
    }

    public void PurchaseCoin(string sku, UnityEvent onPaid)
    {
        FindObjectOfType<GOIAP>().Purchase(sku, onPaid);
    }
}
