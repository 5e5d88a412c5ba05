/*
 * Store facade kept as a singleton on the same GameObject as IAPUnity, which does the store work.
 * Init hands the product ID lists to IAPUnity and subscribes to its finish events. OnFinishInit
 * then records whether setup succeeded, and that flag decides whether prices come from the store
 * or from the caller's fallback. A purchase stores one completion callback; OnFinishPurchase
 * reports the result to it, raises the static EventPurchaseSuccess on success, and otherwise runs
 * the failure path. InitIAPService wraps Init for startup and sends the setup result to analytics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.Purchasing;

[RequireComponent(typeof(IAPUnity))]
public class IAPService : SingletonMono<IAPService>
{
    #region Var
    /// <summary>
    /// Check if is init succeseed
    /// </summary>
    private bool isInit;
    /// <summary>
    /// Static, so any script can subscribe without a reference to the instance. It is raised with
    /// the product ID of each successful purchase.
    /// </summary>
    public delegate void OnPurchaseSuccess(string id);
    public static OnPurchaseSuccess EventPurchaseSuccess;
    #endregion
    #region Proccess

    /// <summary>
    /// Holds only the latest purchase callback; each BuyItemWithProductID call with a non-null
    /// callback replaces it.
    /// </summary>
    private Action<bool> onFinishBuyProccess;
    private Action<bool> onInitProccess;
    private List<string> listConsumable ;
    private List<string>listNonConsumable ;
    private List<string>listsubcription ;
    public void SetListConsumableItem(List<string> _listConsumable)
    {
        listConsumable = _listConsumable;
    }
    public List<string> GetListConsumableItem()
    {
        return listConsumable;
    }
    public void SetListNonConsumable(List<string> _listNonConsumable)
    {
        listNonConsumable = _listNonConsumable;
    }
    public List<string> GetListNonConsumableItem()
    {
        return listNonConsumable;
    }
    public void SetListSubcriptionItem(List<string> _listsubcription)
    {
        listsubcription = _listsubcription;
    }
    public List<string> GetListSubcriptionItem()
    {
        return listsubcription;
    }
    
    /// <summary>
    /// Uses the lists set through the setters, so those setters must be called first; any list left
    /// unset is passed to Init as null. The setup result is logged as the iap_initial event with
    /// Value set to Successed or Failed.
    /// </summary>
    public void InitIAPService()
    {
        Init(listConsumable,listNonConsumable, listsubcription, onComplete =>
        {
            if (onComplete)
            {
                AnalyticService.Instance.LogEvent("iap_initial", new Dictionary<string, object>
                {
                    { "Value", "Successed" }
                }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
                return;
            }

            AnalyticService.Instance.LogEvent("iap_initial", new Dictionary<string, object>
            {
                { "Value", "Failed" }
            }, ANALYTIC_MODULE.ALL_EXCLUDE_APPSFLYER);
        });
    }
    public void Init(List<string> listProductIDConsumable = null,
        List<string>listProductIDNonConsumable = null,
        List<string> listSubscriptionId = null, Action<bool> onComplete = null)
    {
        // Once setup has succeeded, later calls only tell the new callback so, without touching
        // IAPUnity. After a failed setup isInit stays false, so a new call runs again.
        if (isInit)
        {
            onComplete?.Invoke(true);
            return;
        }

        IAPUnity.Instance.Init(listProductIDConsumable,listProductIDNonConsumable, listSubscriptionId);
        // OnFinishInit calls this stored callback once IAPUnity reports the setup result.
        onInitProccess = onComplete;

        // Init runs again after a failed setup, so the earlier subscriptions are dropped first.
        IAPUnity.Instance.onFinishInit -= OnFinishInit;
        IAPUnity.Instance.onFinishInit += OnFinishInit;
        IAPUnity.Instance.onFinishPurchase -= OnFinishPurchase;
        IAPUnity.Instance.onFinishPurchase += OnFinishPurchase;
        IAPUnity.Instance.onFinishAppleRestore -= OnFinishAppleRestore;
        IAPUnity.Instance.onFinishAppleRestore += OnFinishAppleRestore;
    }
	
    public void BuyItemWithProductID(string productId, Action<bool> onComplete = null)
    {
        IAPUnity.Instance.BuyProductID(productId);

        // A null callback leaves the previous one in place, so that earlier callback also receives
        // this purchase's result.
        if (onComplete != null)
        {
            onFinishBuyProccess = onComplete; 
        }
    }

    /// <summary>
    /// Find price from product id. Return defaultPrice if not initialized.
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="defaultPrice"></param>
    /// <returns></returns>
    public string GetLocalPriceString(string productId, string defaultPrice)
    {
        // isInit is true only after IAPUnity reported a successful setup. Before that, or after a
        // failure, the caller's fallback is returned, as with "$0.99" in the demo.
        if (!isInit)
        {
            return defaultPrice;
        }
        return IAPUnity.Instance.GetProductLocalPriceString(productId);
    }

    /// <summary>
    /// Restore purchased item
    /// </summary>
    public void RestorePurchased()
    {
        IAPUnity.Instance.RestorePurchases();
    }

    /// <summary>
    /// Check productID is purchased
    /// </summary>
    /// <param name="productID"></param>
    /// <returns></returns>
    public bool IsPurachaseWithProductID(string productID, Action<bool> isPurchased = null)
    {
        return IAPUnity.Instance.IsPurchased(productID, isPurchased);
    }

    private void OnFinishInit(bool isComplete)
    {
        // Set before the callback runs, so code inside the callback already gets store prices from
        // GetLocalPriceString.
        isInit = isComplete;
        onInitProccess?.Invoke(isComplete);
    }

    private void OnFinishAppleRestore(bool result, string data)
    {
    }

    private void OnFinishPurchase(bool result, string productID, string errorMessage)
    {
        // A success goes to the stored purchase callback and then to the success event, if anything
        // has subscribed; a failure goes through PurchaseFailureProccess alone.
        if (result)
        {
            PurchaseSucceededProcess(result, productID);
            EventPurchaseSuccess?.Invoke(productID);
        }
        else
        {
            PurchaseFailureProccess(productID, errorMessage);
        }
    }
    
    private void PurchaseSucceededProcess(bool result, string productID)
    {
        onFinishBuyProccess?.Invoke(result);
    }
	
    private void PurchaseFailureProccess(string productID, string errorMessage)
    { 
        // The store's error text is logged with the service tag before the callback is told the
        // outcome.
        Debug.LogError("[IAPService : ] " + errorMessage);
        if (errorMessage.Equals(PurchaseFailureReason.DuplicateTransaction))   //Did Buy the item
        {
            if (IAPUnity.Instance.listProductIDNonConsumable.Contains(productID))
            {
                onFinishBuyProccess?.Invoke(true); 
            }
            else
            {
                onFinishBuyProccess?.Invoke(false); 
            }
        }
        else
        {
            onFinishBuyProccess?.Invoke(false);
        }
    }

    #endregion
    #region Helper

    #endregion
}
