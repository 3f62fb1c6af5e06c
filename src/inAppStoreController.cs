using AppStore;
using UnityEngine;

/// <summary>
/// Buys the coin packs and the ad removal from the store and restores a bought ad removal; every
/// purchase the store reports paid raises OnPurchaseSuccessEvent with its product id.
/// </summary>
public class inAppStoreController : BroadcasterAndRecieverSingletonPersistent<inAppStoreController>
{
    public override void Awake()
    {
        base.Awake();
        Store.AddProduct(UnityIAPIDs.Coins100ProductId, ProductType.Consumable);
        Store.AddProduct(UnityIAPIDs.Coins250ProductId, ProductType.Consumable);
        Store.AddProduct(UnityIAPIDs.NoAdsId, ProductType.NonConsumable);
    }

    public void BuyProductId(string productId)
    {
        Store.Purchase(productId, OnPurchaseResult);
    }

    public void RestorePurchases()
    {
        Store.Restore(ids =>
        {
            foreach (string id in ids)
            {
                EventSys.OnPurchaseSuccessEvent.Invoke(id);
            }
        });
    }

    private void OnPurchaseResult(string productId, bool paid)
    {
        if (paid)
        {
            EventSys.OnPurchaseSuccessEvent.Invoke(productId);
        }
        else
        {
            Debug.Log("Purchase failed: " + productId);
        }
    }
}
