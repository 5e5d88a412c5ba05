/*
 * Demo screen that loads product ID lists from the game's initial settings, starts the store
 * service with them, and shows each product's local price on its button label. Button handlers
 * start a purchase for a product chosen by its index in those lists. The service later calls the
 * matching OnComplete method, which adds gems to a counter shown on screen. The gem count lives
 * only in this component and resets to zero in Start.
 */
using System.Collections.Generic;
using Evvezo.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IAPManagerDemo : MonoBehaviour
{
	[SerializeField] int gem;
	[SerializeField] Text txtGem;

	[SerializeField] Text txtGem500;
	[SerializeField] Text txtGem1500;
	[SerializeField] Text txtGem2000;
	[SerializeField] Text txtRemoveAds;

	public List<string> ConsumableProductIDs = new List<string>();
	public List<string> NonConsumableProductIDs = new List<string>();
	public List<string> SubscriptionProductIDs = new List<string>();


	public void Start()
	{
		// This component holds the settings lists themselves, not copies, so the indexes used by
		// the buy buttons follow the settings data.
		ConsumableProductIDs = GameInitialManager.Instance.InitSettingData.consumable_product_ids;
		NonConsumableProductIDs = GameInitialManager.Instance.InitSettingData.nonconsumable_product_ids;
		SubscriptionProductIDs = GameInitialManager.Instance.InitSettingData.subcription_product_ids;
		Debug.LogError("[IAPManagerDemo] " + ConsumableProductIDs.Count + "  " + NonConsumableProductIDs.Count + "   " + SubscriptionProductIDs.Count);

		// The callback ignores its success flag. GetLocalPriceString returns the "$0.99" fallback
		// whenever the service is not initialized, so after a failed setup every product that is
		// present shows "$0.99". If setup had already succeeded earlier, Init calls this callback at
		// once with the store prices.
		IAPService.Instance.Init(ConsumableProductIDs, NonConsumableProductIDs, SubscriptionProductIDs, (bool onComplete) =>
		{
			string priceGem500 = string.Empty;
			string priceGem1500 = string.Empty;
			string priceGem2000 = string.Empty;
			string priceNonConsumable = string.Empty;

			// Indexes 0, 1 and 2 of the consumable list back the 500, 1500 and 2000 gem buttons.
			// With only two IDs, for example, the 2000 label is set to an empty string and its
			// button does nothing.
			if (ConsumableProductIDs.Count > 0)
			{
				priceGem500 = IAPService.Instance.GetLocalPriceString(ConsumableProductIDs[0], "$0.99");
			}
			if (ConsumableProductIDs.Count > 1)
			{
				priceGem1500 = IAPService.Instance.GetLocalPriceString(ConsumableProductIDs[1], "$0.99");
			}
			if (ConsumableProductIDs.Count > 2)
			{
				priceGem2000 = IAPService.Instance.GetLocalPriceString(ConsumableProductIDs[2], "$0.99");
			}
			if (NonConsumableProductIDs.Count > 0)
			{
				priceNonConsumable = IAPService.Instance.GetLocalPriceString(NonConsumableProductIDs[0], "$0.99");
			}
			
			txtGem500.text = priceGem500;
			txtGem1500.text = priceGem1500;
			txtGem2000.text = priceGem2000;
			txtRemoveAds.text = priceNonConsumable;
		});

		gem = 0;
		txtGem.text = gem.ToString();
	}

	public void OnClickBuy500()
	{
		Debug.LogError("[IapDemo: ] on touch 50");
		if (ConsumableProductIDs.Count > 0)
		{
			// The result arrives later through IAPService.OnFinishPurchase, which calls whichever
			// callback was stored last. Starting another buy before this one ends sends this
			// result to the newer handler.
			IAPService.Instance.BuyItemWithProductID(ConsumableProductIDs[0], OnCompleteBuy500);
		}
	}

	public void OnCompleteBuy500(bool isSuccess)
	{
		Debug.LogError("[IapDemo: ] buy iap consumable " + isSuccess);

		// A failed purchase leaves the gem count unchanged.
		if (isSuccess)
		{
			gem += 500;
			txtGem.text = gem.ToString();
		}
		else
		{

		}
	}
	
	public void OnClickBuy1500()
	{
		Debug.LogError("[IapDemo: ] on touch `1500");

		if (ConsumableProductIDs.Count > 1)
		{
			IAPService.Instance.BuyItemWithProductID(ConsumableProductIDs[1], OnCompleteBuy1500);
		}
	}

	public void OnCompleteBuy1500(bool isSuccess)
	{
		Debug.LogError("[IapDemo: ] buy iap consumable " + isSuccess);

		if (isSuccess)
		{
			gem += 1500;
			txtGem.text = gem.ToString();
		}
		else
		{
			
		}
	}
	
	public void OnClickBuy2000()
	{
		Debug.LogError("[IapDemo: ] on touch 2000");
		
		if (ConsumableProductIDs.Count > 2)
		{
			IAPService.Instance.BuyItemWithProductID(ConsumableProductIDs[2], OnCompleteBuy2000);
		}
	}

	public void OnCompleteBuy2000(bool isSuccess)
	{
		Debug.LogError("[IapDemo: ] buy iap consumable " + isSuccess);

		if (isSuccess)
		{
			gem += 2000;
			txtGem.text = gem.ToString();
		}
		else
		{
			
		}
	}

	public void OnClickBuyRemoveAds()
	{
		Debug.LogError("[IapDemo: ] on touch remove ads");

		if (NonConsumableProductIDs.Count > 0)
		{
			IAPService.Instance.BuyItemWithProductID(NonConsumableProductIDs[0], OnCompleteBuyRemoveAds);
		}
	}

	public void OnCompleteBuyRemoveAds(bool isSuccess)
	{
		Debug.LogError("[IapDemo: ] buy iap non consumable " + isSuccess);

		if (isSuccess)
		{
			gem += 100;
			txtGem.text = gem.ToString();
		}
		else
		{
			
		}
	}

	public void OnClickBack()
	{
		// The scene is loaded by name, so a scene called DemoScene must be in the build settings.
		SceneManager.LoadScene("DemoScene");
	}
}
