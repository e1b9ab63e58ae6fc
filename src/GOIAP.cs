/*
 * Hands purchases to Store and invokes the given event only when one is paid, logging the reason
 * otherwise. A restore records each restored sku in PersistenData.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// In-app purchases through the app store.
/// </summary>
public class GOIAP : MonoBehaviour
{
    public void Purchase(string sku, UnityEvent onPaid)
    {
        Store.Purchase(sku, () => onPaid.Invoke(), reason => Debug.Log("Purchase " + sku + " failed: " + reason));
    }

    public void RestorePurchases()
    {
        Store.Restore(skus =>
        {
            foreach (string sku in skus)
            {
                PersistenData.addNewPurchaseData(sku);
            }
            Debug.Log("Restored purchases: " + skus.Length);
        });
    }
}
