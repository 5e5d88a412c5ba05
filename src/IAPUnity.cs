/*
 * Unity IAP behind IAPService, on the same GameObject. Init registers the product lists with their
 * product types and initialises the store; the store's answers come back through onFinishInit,
 * onFinishPurchase and onFinishAppleRestore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPUnity : MonoBehaviour, IStoreListener
{
    public static IAPUnity Instance { get; private set; }

    public Action<bool> onFinishInit;
    public Action<bool, string, string> onFinishPurchase;
    public Action<bool, string> onFinishAppleRestore;
    public List<string> listProductIDNonConsumable = new List<string>();

    private IStoreController storeController;
    private IExtensionProvider storeExtensions;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void Init(List<string> listProductIDConsumable, List<string> listProductIDNonConsumable, List<string> listSubscriptionId)
    {
        this.listProductIDNonConsumable = listProductIDNonConsumable ?? new List<string>();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        addProducts(builder, listProductIDConsumable, ProductType.Consumable);
        addProducts(builder, listProductIDNonConsumable, ProductType.NonConsumable);
        addProducts(builder, listSubscriptionId, ProductType.Subscription);
        UnityPurchasing.Initialize(this, builder);
    }

    private void addProducts(ConfigurationBuilder builder, List<string> productIds, ProductType type)
    {
        if (productIds == null)
        {
            return;
        }

        foreach (string productId in productIds)
        {
            builder.AddProduct(productId, type);
        }
    }

    private Product getProduct(string productId)
    {
        return storeController == null ? null : storeController.products.WithID(productId);
    }

    public void BuyProductID(string productId)
    {
        Product product = getProduct(productId);
        if (product == null)
        {
            onFinishPurchase?.Invoke(false, productId, "Product " + productId + " is not available");
            return;
        }

        storeController.InitiatePurchase(product);
    }

    public string GetProductLocalPriceString(string productId)
    {
        Product product = getProduct(productId);
        return product == null ? string.Empty : product.metadata.localizedPriceString;
    }

    public void RestorePurchases()
    {
        if (storeExtensions == null)
        {
            onFinishAppleRestore?.Invoke(false, "Store is not initialized");
            return;
        }

        storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => onFinishAppleRestore?.Invoke(result, string.Empty));
    }

    public bool IsPurchased(string productId, Action<bool> isPurchased)
    {
        Product product = getProduct(productId);
        bool purchased = product != null && product.hasReceipt;
        isPurchased?.Invoke(purchased);
        return purchased;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensions = extensions;
        onFinishInit?.Invoke(true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("[IAPUnity] initialization failed: " + error);
        onFinishInit?.Invoke(false);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        onFinishPurchase?.Invoke(true, e.purchasedProduct.definition.id, string.Empty);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        onFinishPurchase?.Invoke(false, product == null ? string.Empty : product.definition.id, failureReason.ToString());
    }
}
