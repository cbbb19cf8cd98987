/*
 * Wraps Unity IAP for a single non-consumable remove-adverts product. InitializeIAP registers the
 * product and passes this object to UnityPurchasing as its store listener. OnInitialized keeps the
 * controller, the Apple extensions and the product if it is purchasable, and ProcessPurchase marks
 * the product bought. Both raise OnIAPChangeDetected so subscribers can refresh availability, the
 * button label and advert state.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : IStoreListener
{
	public delegate void OnIAPChanged();

	private static IAPManager instance;

	private IStoreController m_Controller;

	private IAppleExtensions m_AppleExtensions;

	private static string IAPRemoveAdverts = "com.draladex.rotormaze.removeadverts";

	private Product removeAdverts;

	private bool removeAdvertsPurchased;

	/// <summary>
	/// The event's add and remove accessors target this static delegate, so subscriptions are held
	/// at class level.
	/// </summary>
	private static OnIAPChanged _OnIAPChanged;

	public event OnIAPChanged OnIAPChangeDetected
	{
		add
		{
			_OnIAPChanged += value;
		}
		remove
		{
			_OnIAPChanged -= value;
		}
	}

	public static IAPManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Created on first access, with no locking.
				instance = new IAPManager();
			}
			return instance;
		}
	}

	private IAPManager()
	{
	}

	public bool IsIAPAvailable()
	{
		// removeAdverts stays null until OnInitialized finds the product available, so this is
		// false before initialisation or when the store does not offer the product.
		return removeAdverts != null;
	}

	public string GetRemoveAdvertText()
	{
		if (removeAdverts == null)
		{
			return "Not working";
		}
		string text;
		// Titles of 15 characters or more are cut to their first 15 and trimmed, then a space and
		// the localized price are appended.
		if (removeAdverts.metadata.localizedTitle.Length >= 15)
		{
			text = removeAdverts.metadata.localizedTitle.Substring(0, 15).Trim();
		}
		else
		{
			text = removeAdverts.metadata.localizedTitle.Trim();
		}
		return text + " " + removeAdverts.metadata.localizedPriceString;
	}

	public void PurchaseRemoveAdverts()
	{
		if (removeAdverts != null)
		{
			m_Controller.InitiatePurchase(removeAdverts);
		}
	}

	public void RestoreRemoveAdverts()
	{
		// Restore runs only in the iPhone player; restored purchases are delivered through
		// ProcessPurchase, while this callback only logs.
		if (removeAdverts == null || Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		m_AppleExtensions.RestoreTransactions(delegate(bool result)
		{
			Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
		});
	}

	public bool IsRemoveAdvertsPurchased()
	{
		return removeAdvertsPurchased;
	}

	public void InitializeIAP()
	{
		Debug.Log("Initializing Unity IAP - should be called once");
		StandardPurchasingModule standardPurchasingModule = StandardPurchasingModule.Instance();
		if (Application.platform == RuntimePlatform.OSXEditor)
		{
			// The macOS editor uses mock billing instead of a real store.
			standardPurchasingModule.useMockBillingSystem = true;
		}
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(standardPurchasingModule);
		configurationBuilder.AddProduct(IAPRemoveAdverts, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_Controller = controller;
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		foreach (Product item in controller.products.all)
		{
			// Unavailable products are skipped, so removeAdverts stays null if the store cannot
			// sell it.
			if (!item.availableToPurchase)
			{
				continue;
			}
			if (item.definition.id == IAPRemoveAdverts)
			{
				removeAdverts = item;
			}
			Debug.Log("IAP Available: " + string.Join(" - ", new string[]
			{
				item.metadata.localizedTitle,
				item.metadata.localizedDescription,
				item.metadata.isoCurrencyCode,
				item.metadata.localizedPrice.ToString(),
				item.metadata.localizedPriceString
			}));
		}
		if (_OnIAPChanged != null)
		{
			_OnIAPChanged();
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		Debug.Log($"OnPurchaseFailed: FAIL. Product: '{i.definition.storeSpecificId}', PurchaseFailureReason: {p}");
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		if (string.Equals(e.purchasedProduct.definition.id, IAPRemoveAdverts, System.StringComparison.Ordinal))
		{
			Debug.Log("You just removed ads!!");
			// The flag is held only in memory; GameSceneManager persists it through
			// AdvertsRemovedPurchased when it handles the change event.
			removeAdvertsPurchased = true;
			if (_OnIAPChanged != null)
			{
				_OnIAPChanged();
			}
		}
		// Complete tells the store the transaction is finished for any product id, including ids
		// other than the remove-adverts product.
		return PurchaseProcessingResult.Complete;
	}
}
