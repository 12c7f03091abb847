using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPShopping : MonoBehaviour, IStoreListener
{
    private static IAPShopping _instance;

    private IStoreController iapController;
    private IExtensionProvider extensionProvider;
    private IAppleExtensions appleExtensions;

    public static readonly string IAPUnlockEverything = "UnlockEverything";
    public static readonly string IAPNoAds = "NoAds";

    struct IAPItem
    {
        public string m_key;
        public ProductType m_type;
        public IDs m_ids;
    }

    IAPItem[] m_iapItems = new IAPItem[]
        {
            new IAPItem
            {
                m_key = IAPUnlockEverything,
                m_type = ProductType.NonConsumable,
                m_ids = new IDs
                {
                    {"unlock_allskins", GooglePlay.Name },
                    {"unlock_allskins", AppleAppStore.Name }
                },
            },

            new IAPItem
            {
                m_key = IAPNoAds,
                m_type = ProductType.NonConsumable,
                m_ids = new IDs
                {
                    {"no_ads", GooglePlay.Name },
                    {"no_ads_littlebuno", AppleAppStore.Name }
                }
            }
        };
    public RectTransform iapNoAdsButton;
    public RectTransform iapUnlockEverythingButton;

    public RectTransform[] moneyHolders;

	public IAPShopping()
	{
		_instance = this;
	}

	public static IAPShopping instance {
		get {
			return _instance;
		}
	}

	public bool Owned(string productName)
	{
		if (Application.isEditor)
		{
			return false;
		}

		if(iapController == null)
		{
			return false;
		}

		var products = iapController.products;
		Product product = products.WithID(productName);

		if(product == null)
		{
			return false;
		}

		return ValidateReceipt(product);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		iapController = controller;
		extensionProvider = extensions;

		RestorePurchases();

		if (controller.products.all != null) {
			Product p = controller.products.WithID (IAPUnlockEverything);
			iapUnlockEverythingButton.gameObject.SetActive (p.availableToPurchase && !ValidateReceipt(p));

			Product p2 = controller.products.WithID (IAPNoAds);
			iapNoAdsButton.gameObject.SetActive (p2.availableToPurchase && !ValidateReceipt(p2));
			bool buyDone = !ValidateReceipt(p);
			if (moneyHolders != null) {
				foreach (RectTransform rt in moneyHolders) {
					rt.gameObject.SetActive (buyDone);
				}
			}
		}
	}

    void UpdateProductEffect(Product p)
    {
        if(p.definition.id == IAPNoAds)
        {
            iapNoAdsButton.gameObject.SetActive(false);
        }

        if(p.definition.id == IAPUnlockEverything)
        {
            iapUnlockEverythingButton.gameObject.SetActive(false);
        }
    }

	public void RestorePurchases () {
		if(Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM)
		{
			// Restore purchases for Windows Store IAP
			this.extensionProvider.GetExtension<IMicrosoftExtensions>().RestoreTransactions();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.tvOS)
		{
			// Restore purchases for Apple devices
			this.extensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((bool success) => {});
		}
		else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().appStore == AppStore.SamsungApps)
		{
			// Restore purchases for Samsung Galaxy Apps
			this.extensionProvider.GetExtension<ISamsungAppsExtensions>().RestoreTransactions((bool success) => {});
		}
		else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().appStore == AppStore.MoolahAppStore)
		{
			// Restore purchases for Moolah
			this.extensionProvider.GetExtension<IMoolahExtension>().RestoreTransactionID((RestoreTransactionIDState restoreTransactionIDState) => {});
		}
		else
		{
			Debug.LogWarning(Application.platform.ToString() + " is not a supported platform for the Codeless IAP restore button");
		}
	}
		
	public void OnInitializeFailed(InitializationFailureReason error) {
		/// Purchasing set-up unsuccessful. We now have to determine exactly why purchasing failed to set up. This will tell us how to proceed.
		Debug.Log("Billing failed to initialize!");
		switch (error)
		{
		case InitializationFailureReason.AppNotKnown:
			Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
			break;
		case InitializationFailureReason.PurchasingUnavailable:
			// Ask the user if billing is disabled in device settings.
			Debug.Log("Billing disabled!");
			break;
		case InitializationFailureReason.NoProductsAvailable:
			// Developer configuration error; check product metadata.
			Debug.Log("No products available for purchase!");
			break;
		}
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
		/// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		/// this reason with the user to guide their troubleshooting actions. Note that PurchaseReason
		/// is not localized: it is provided for developer debugging purposes only. Your application 
		/// must handle all localization of messages it presents to the user.
		Debug.Log ("Purchase failed: " + i.definition.id);
		Debug.Log (p);
	}

	bool ValidateReceipt(Product product)
	{
		var validator = new CrossPlatformValidator (UnityEngine.Purchasing.Security.GooglePlayTangle.Data (),
			                UnityEngine.Purchasing.Security.AppleTangle.Data (),
			                Application.identifier);

		if (!product.hasReceipt) {
			return false;
		}

		try	{
			var result = validator.Validate(product.receipt);

			if (result != null) {
				foreach (IPurchaseReceipt productReceipt in result) {
					GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
					if(null != google)
					{

						if(google.purchaseState == GooglePurchaseState.Purchased)
						{
							return true;
						}
					}

					AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;

					if(apple != null && apple.purchaseDate > apple.cancellationDate)
					{
						return true;
					}
				}
			}
		} catch (IAPSecurityException) {
			return false;
		}

		return false;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		Debug.Log ("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log ("Receipt: " + e.purchasedProduct.receipt);

		if (ValidateReceipt(e.purchasedProduct)) {
			UpdateProductEffect(e.purchasedProduct);
			return PurchaseProcessingResult.Complete;
		}
		return PurchaseProcessingResult.Complete;
	}

	void Start()
	{
		var module = StandardPurchasingModule.Instance ();
		module.useFakeStoreUIMode = FakeStoreUIMode.Default;

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance (module);

#if !UNITY_EDITOR
		if(Application.platform == RuntimePlatform.Android)
		{
			var currentAppStore = builder.Configure<IGooglePlayConfiguration>();
			currentAppStore.SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

		}
#endif

		for (int i = 0; i < m_iapItems.Length; ++i) {
			var iapItem = m_iapItems [i];
			builder.AddProduct (iapItem.m_key, iapItem.m_type, iapItem.m_ids);
		}

		UnityPurchasing.Initialize (this, builder);
    }

    public void PurchaseUnlockEverything()
    {
        iapController.InitiatePurchase(IAPUnlockEverything, "Unlock Everything");
    }

    public void PurchaseNoAds()
    {
        iapController.InitiatePurchase(IAPNoAds, "Buno Remove Ads");
    }
}
