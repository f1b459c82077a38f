using System;
using UnityEngine;

using UnityEngine.Purchasing;

// Placing the purchase logic outside of the UI layer makes it easy to modify the UI while retaining the same purchase functionality.
public class IAPManager : MonoBehaviour, IStoreListener {

    /// <summary>
    /// This is the only product registered with the store. PurchaseEUPack buys it by the same id.
    /// </summary>
    private const string PlaceHolder_id = "PlaceHolder_id";

	// IAP Variables
    private IStoreController controller;
    private IExtensionProvider extensions;


	void Start()
    {		
        Init();		
		// instance is assigned after Init and stays null until Start has run.
		instance = this;
		
        // The object is kept across scene loads; RestartStatic reloads the scene.
        DontDestroyOnLoad(gameObject);
	}

    private void Init()
    {
        var module = StandardPurchasingModule.Instance();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
        builder.AddProduct(PlaceHolder_id, ProductType.NonConsumable);
        
        // Initialization is asynchronous. OnInitialized or OnInitializeFailed is called later.
        UnityPurchasing.Initialize(this, builder);
    }

	internal void DeactivateBoughtItems()
	{
	}	

  

    ///////////////////////////////////////////////////////////////////////////
    // The following methods are run as callbacks from the store
    ///////////////////////////////////////////////////////////////////////// 

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Both must be set for IsInitialized to return true.
        this.controller = controller;
        this.extensions = extensions;
    }

    public void UpdatePrices()
    {
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up unsuccessful.
        if (extensions == null)
            return;

        // extensions is only assigned in OnInitialized, so this restore runs only if an earlier
        // initialization had succeeded.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => {
                if (result)
                {
                    // Restored
                }
                else
                {
                    // Restore failed
                }
            }
        );
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // The match is ordinal, so ids are case-sensitive. Complete is returned for known and
        // unknown ids alike, so the store is not reminded of either.
        if (String.Equals(args.purchasedProduct.definition.id, PlaceHolder_id, StringComparison.Ordinal))
        {            
        }

        // Or an unknown product has been purchased. Fill in additional products above....
        else 
        {
            Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // A product purchase attempt did not succeed. Check PurchaseFailureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log("OnPurchaseFailed: Error = " + p + " On Id = " + i);

        switch(p)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                break;

            case PurchaseFailureReason.PaymentDeclined:
                break;

            case PurchaseFailureReason.ExistingPurchasePending:
                break;

            case PurchaseFailureReason.ProductUnavailable:
                break;

            case PurchaseFailureReason.SignatureInvalid:
                break;
        }
    }

    /// <summary>
    /// Buys the single registered product. If the store is not ready or the product is unavailable,
    /// this only logs.
    /// </summary>
    public void PurchaseEUPack()
    {
        PurchaseProduct(PlaceHolder_id);
    }


    //  
    // --- The following methods call the IAP system to make purchases, and deal with the result ---
    //   

    // Returns whether or not the store's item catalogue has been initialised yet
    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    // Attempts to purchase an item of the specified product name
    private void PurchaseProduct(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = controller.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(String.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.

                controller.InitiatePurchase(product);
            }
            else// Otherwise ...
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }

    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

		// IsFirstStart is set when PreGame finds no usable save. On any other launch, restoring is
		// skipped.
		if (!GameManager.IsFirstStart)
			return;
		
        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {


            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = extensions.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased items to be restored.
            apple.RestoreTransactions((result) => {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                }
            );
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Assigned in Start; null before that.
    /// </summary>
    public static IAPManager instance;
}
