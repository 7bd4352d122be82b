using Aircraft;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the premium money packs of GameSettings.PremiumMoneyPriceList through the store as
/// consumable products. The pack at list position 0 is the VIP pack.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private const string VipProductId = "VIP";
    private const string ProductIdPrefix = "premium_money_";

    private IStoreController _controller;

    /// <summary>
    /// Runs in Awake so every pack has its ID before a shop opened in any Start lists them.
    /// </summary>
    private void Awake()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var pack in GameSettings.PremiumMoneyPriceList)
        {
            pack.ID = pack.ListPosition == 0 ? VipProductId : ProductIdPrefix + pack.ListPosition;
            builder.AddProduct(pack.ID, ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(string productId)
    {
        if (_controller == null)
        {
            Debug.LogErrorFormat("Store is not initialized. Can't buy {0}", productId);
            return;
        }

        _controller.InitiatePurchase(_controller.products.WithID(productId));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        // A pack keeps its placeholder price when the store reports none.
        foreach (var pack in GameSettings.PremiumMoneyPriceList)
        {
            var price = controller.products.WithID(pack.ID).metadata.localizedPriceString;
            if (!string.IsNullOrEmpty(price))
            {
                pack.Price = price;
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogErrorFormat("Store initialization failed: {0}", error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var id = e.purchasedProduct.definition.id;
        var pack = GameSettings.PremiumMoneyPriceList.Find(data => data.ID == id);
        if (id == VipProductId)
        {
            UserPrefs.Instance.VipActive = true;
        }
        UserPrefs.Instance.AddPremiumMoney(pack.Value);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogErrorFormat("Purchase of {0} failed: {1}", product == null ? "unknown product" : product.definition.id, reason);
    }
}
