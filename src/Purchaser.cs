/*
 * Sells five consumable crystal packs through Unity IAP. A Buy…Pack call or OnItemSelected records
 * the chosen product and enables the scene's buy button. Purchase then calls BuyProductID, which
 * either starts a store purchase or, when free is set, credits the crystals at once. The store
 * reports the result to ProcessPurchase, which credits the balance through ShopController and
 * raises a stats update. The store controller and extension provider are static, so an initialized
 * store outlives this component and later instances skip initialization.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class Purchaser : MonoBehaviour, IStoreListener 
{
	public static Purchaser Instance { get; private set; }

	/// <summary>
	/// Product ids; the same strings serve as the Google Play ids below.
	/// </summary>
	private const string TINY_PACK_ID = "150_crystals";
	private const string SMALL_PACK_ID = "500_crystals";
	private const string MEDIUM_PACK_ID = "2000_crystals";
	private const string LARGE_PACK_ID = "6000_crystals";
	private const string HUGE_PACK_ID = "10000_crystals";

	/// <summary>
	/// When set, purchases skip the store and add the crystals directly.
	/// </summary>
	public bool free;

	/// <summary>
	/// The product chosen by OnItemSelected; Purchase buys whatever was chosen last.
	/// </summary>
	private string productId;

	private static string productNameGooglePlayTinyPack = "150_crystals";
	private static string productNameGooglePlaySmallPack = "500_crystals";
	private static string productNameGooglePlayMediumPack = "2000_crystals";	
	private static string productNameGooglePlayLargePack = "6000_crystals";	
	private static string productNameGooglePlayHugePack = "10000_crystals";	

	private static IStoreController m_StoreController;          
	private static IExtensionProvider m_StoreExtensionProvider;

	void Awake()
	{
		Instance = this;
	}

	void Start () 
	{
		if (m_StoreController == null)
			InitializePurchasing ();
	}

	public void OnItemSelected(string id)
	{		
		productId = id;

		// Only the Menu and Level scenes have a buy button to enable; in any other scene the id is
		// still stored.
		if (SceneManager.GetActiveScene ().name == "Menu") 
		{
			MenuUIManager.Instance.footerButton.interactable = true;
		} 
		else if (SceneManager.GetActiveScene ().name == "Level") 
		{
			LevelUIManager.Instance.buyButton.interactable = true;
		}
	}

	public void Purchase()
	{
		BuyProductID (productId);
	}

	public void InitializePurchasing() 
	{
		if (IsInitialized ()) 
			return;

		// Each pack is registered as consumable with a Google Play id. UnityPurchasing then calls
		// OnInitialized or OnInitializeFailed on this listener.
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());

		builder.AddProduct (TINY_PACK_ID, ProductType.Consumable, new IDs {{ productNameGooglePlayTinyPack, GooglePlay.Name }});
		builder.AddProduct (SMALL_PACK_ID, ProductType.Consumable, new IDs {{ productNameGooglePlaySmallPack, GooglePlay.Name }});
		builder.AddProduct (MEDIUM_PACK_ID, ProductType.Consumable, new IDs {{ productNameGooglePlayMediumPack, GooglePlay.Name }});
		builder.AddProduct (LARGE_PACK_ID, ProductType.Consumable, new IDs {{ productNameGooglePlayLargePack, GooglePlay.Name }});
		builder.AddProduct (HUGE_PACK_ID, ProductType.Consumable, new IDs {{ productNameGooglePlayHugePack, GooglePlay.Name }});

		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyTinyCrystalPack()
	{
		OnItemSelected (TINY_PACK_ID);
	}

	public void BuySmallCrystalPack()
	{
		OnItemSelected (SMALL_PACK_ID);
	}

	public void BuyMediumCrystalPack()
	{
		OnItemSelected (MEDIUM_PACK_ID);
	}

	public void BuyLargeCrystalPack()
	{
		OnItemSelected (LARGE_PACK_ID);
	}

	public void BuyHugeCrystalPack()
	{
		OnItemSelected (HUGE_PACK_ID);
	}

	private void BuyProductID(string productId)
	{
		if (IsInitialized ()) 
		{
			Product product = m_StoreController.products.WithID (productId);
						
			// Nothing is bought for an unknown id or for a product the store marks unavailable;
			// this case is only logged.
			if (product != null && product.availableToPurchase) 
			{
				if (free) 
				{
					int value = 0;
					// An id outside the five packs leaves value at 0, so nothing is credited.
					switch (productId) 
					{
						case TINY_PACK_ID:
							value = 150;
							break;
						case SMALL_PACK_ID:
							value = 500;
							break;
						case MEDIUM_PACK_ID:
							value = 2000;
							break;
						case LARGE_PACK_ID:
							value = 6000;
							break;
						case HUGE_PACK_ID:
							value = 10000;
							break;
					}

					// The balance method differs by scene. Outside Menu and Level no crystals are
					// added, though the stats update still fires.
					if (SceneManager.GetActiveScene ().name == "Menu") 
					{
						ShopController.Instance.AddToBalance (value);
					} 
					else if (SceneManager.GetActiveScene ().name == "Level") 
					{
						ShopController.Instance.AddBalance (value);
					}

					MenuEvents.OnStatsUpdate ();
				} 
				else 
				{
					m_StoreController.InitiatePurchase (product);
				}
			}
			else 
			{
				UnityEngine.Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else 
		{
			UnityEngine.Debug.Log ("BuyProductID FAIL. Not initialized.");
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized ()) 
		{
			UnityEngine.Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Only iPhone and macOS players call the Apple extension; other platforms just log.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
		{
			UnityEngine.Debug.Log ("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();

			apple.RestoreTransactions ((bool result) => 
			{
				UnityEngine.Debug.Log ("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} 
		else 
		{
			UnityEngine.Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		// Storing both is what IsInitialized checks.
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		UnityEngine.Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		int value = 0;
		// Same id-to-amount table as the free path, so 2000_crystals credits 2000.
		switch (args.purchasedProduct.definition.id) {
			case TINY_PACK_ID:
				value = 150;
				break;
			case SMALL_PACK_ID:
				value = 500;
				break;
			case MEDIUM_PACK_ID:
				value = 2000;
				break;
			case LARGE_PACK_ID:
				value = 6000;
				break;
			case HUGE_PACK_ID:
				value = 10000;
				break;
		}

		if (SceneManager.GetActiveScene ().name == "Menu") 
		{
			ShopController.Instance.AddToBalance (value);
		} 
		else if (SceneManager.GetActiveScene ().name == "Level") 
		{
			ShopController.Instance.AddBalance (value);
		}

		MenuEvents.OnStatsUpdate ();

		// Complete tells Unity IAP the purchase is fully handled, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) 
	{		
		UnityEngine.Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	public void OnDestroy()
	{
		Instance = null;
	}
}
