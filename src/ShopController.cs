using System;
using UnityEngine;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Unity IAP listener. Registers the consumable packs, grants rewards when a purchase arrives, and
/// reports failures to the user and to Analytics.
/// </summary>
public class ShopController : MonoBehaviour, IStoreListener
{


    /// <summary>
    /// Only the first Start assigns instance. Later instances leave it pointing at the first.
    /// </summary>
    public static ShopController instance;






    // Unity IAP objects
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;



    /// <summary>
    /// Internal product ids. ProcessPurchase, getPrice and BuyProductID match against these, not
    /// against the store-specific names.
    /// </summary>
    private string kProductID_25Coins = "25_gems";
    private string kProductID_100Coins = "100_gems";
    private string kProductID_500Coins = "500_gems";
    private string kProductID_999Coins = "999_gems";
    private string kProductID_1000Coins = "1000_gems";
    private string kProductID_20000Money = "20000_money";
    private string kProductID_300000Money = "300000_money";

    /// <summary>
    /// This single id grants both gems and money (see OnPurchaseSultam).
    /// </summary>
    private string kProductID_Sultam = "1500_gems1000000_money";

    private string kProductIDNonConsumable = "nonconsumable";
    private string kProductIDSubscription = "subscription";

    private string kProductNameApple_25Coins = "25_gems";
    private string kProductNameApple_100Coins = "100_gems";
    private string kProductNameApple_500Coins = "500_gems";
    private string kProductNameApple_999Coins = "999_gems";
    private string kProductNameApple_1000Coins = "1000_gems";
    /// <summary>
    /// The Apple names for the money packs say "coins" while the internal ids say "money". The IDs
    /// mapping in InitializePurchasing is what ties them together.
    /// </summary>
    private string kProductNameApple_20000Money = "20000_coins";
    private string kProductNameApple_300000Money = "300000_coins";
    private string kProductNameApple_Sultam = "sultam_pack_med";

    private string kProductNameAppleNonConsumable = "com.unity3d.test.services.purchasing.nonconsumable";
    private string kProductNameAppleSubscription = "com.unity3d.test.services.purchasing.subscription";

    private string kProductNameGooglePlay_25Coins = "25_gems";
    private string kProductNameGooglePlay_100Coins = "100_gems";
    private string kProductNameGooglePlay_500Coins = "500_gems";
    private string kProductNameGooglePlay_999Coins = "999_gems";
    private string kProductNameGooglePlay_1000Coins = "1000_gems";
    private string kProductNameGooglePlay_20000Money = "20000_money";
    private string kProductNameGooglePlay_300000Money = "300000_money";
    private string kProductNameGooglePlay_Sultam = "sultam_pack";

    private string kProductNameGooglePlayNonConsumable = "com.unity3d.test.services.purchasing.nonconsumable";
    private string kProductNameGooglePlaySubscription = "com.unity3d.test.services.purchasing.subscription";

    private bool loaded;
    private int tries = 0;
    // Use this for initialization


    void Start()
    {

        if (instance == null)
        {
            instance = this;
        }

        Debug.Log("Starting Shop");


        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

    }





    ConfigurationBuilder builder;

    public void InitializePurchasing()
    {

        if (IsInitialized())
        {
            return;
        }


        // The empty module array means only the standard module is used.
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);
        builder.AddProduct(kProductID_25Coins, ProductType.Consumable, new IDs() { { kProductNameApple_25Coins, "AppleAppStore" }, { kProductNameGooglePlay_25Coins, "GooglePlay" } });
        builder.AddProduct(kProductID_100Coins, ProductType.Consumable, new IDs() { { kProductNameApple_100Coins, "AppleAppStore" }, { kProductNameGooglePlay_100Coins, "GooglePlay" } });
        builder.AddProduct(kProductID_500Coins, ProductType.Consumable, new IDs() { { kProductNameApple_500Coins, "AppleAppStore" }, { kProductNameGooglePlay_500Coins, "GooglePlay" } });
        builder.AddProduct(kProductID_999Coins, ProductType.Consumable, new IDs() { { kProductNameApple_999Coins, "AppleAppStore" }, { kProductNameGooglePlay_999Coins, "GooglePlay" } });
        builder.AddProduct(kProductID_1000Coins, ProductType.Consumable, new IDs() { { kProductNameApple_1000Coins, "AppleAppStore" }, { kProductNameGooglePlay_1000Coins, "GooglePlay" } });
        builder.AddProduct(kProductID_20000Money, ProductType.Consumable, new IDs() { { kProductNameApple_20000Money, "AppleAppStore" }, { kProductNameGooglePlay_20000Money, "GooglePlay" } });
        builder.AddProduct(kProductID_300000Money, ProductType.Consumable, new IDs() { { kProductNameApple_300000Money, "AppleAppStore" }, { kProductNameGooglePlay_300000Money, "GooglePlay" } });
        // Only these eight ids are registered, all as consumables.
        builder.AddProduct(kProductID_Sultam, ProductType.Consumable, new IDs() { { kProductNameApple_Sultam, "AppleAppStore" }, { kProductNameGooglePlay_Sultam, "GooglePlay" } });


        // The result arrives asynchronously through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {

        // Both fields are assigned together in OnInitialized.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // loaded means initialization has finished, not that it succeeded. It is also set after
        // three failures.
        loaded = true;

    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        Analytics.LogException("OnInitializeFailed InitializationFailureReason:" + error);

        // Retries immediately with no delay. Example: tries 1 and 2 retry, and tries 3 gives up.
        // After that, loaded is true but IsInitialized stays false, so purchases report the system
        // error.
        tries++;


        if (tries >= 3)
            loaded = true;
        else
            InitializePurchasing();

    }




    /// <summary>
    /// Returns Complete for every branch, including unrecognized products. The store therefore
    /// treats each delivered purchase as finished and does not redeliver it on the next launch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.


        if (String.Equals(args.purchasedProduct.definition.id, kProductID_25Coins, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoin(25);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_100Coins, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoin(100);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_500Coins, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoin(500);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_999Coins, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoin(999);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_1000Coins, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseCoin(1000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_20000Money, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseMoney(20000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_300000Money, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseMoney(300000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductID_Sultam, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            OnPurchaseSultam();
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Or ... a subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            // The user sees a failure message, yet the transaction is still completed below.
            MsgManager.show(TextLang.get("purchase_failed_try_again"), null, true);

            Analytics.LogException(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    private void OnPurchaseCoin(int coins)
    {

        

        // coin = true grants gems, matching the "Gems" analytics label. coin = false grants money.
        MissionRewardAttr a = new MissionRewardAttr();
        a.coin = true;
        a.value = coins;
        a.process();
        RewardScreen.show(a, TextLang.get("earned"), Color.black, Color.white);

        Analytics.LogEvent("IAp_buy_package", "Gems");
    }

    private void OnPurchaseMoney(int money)
    {

        

        MissionRewardAttr a = new MissionRewardAttr();
        a.coin = false;
        a.value = money;
        a.process();
        RewardScreen.show(a, TextLang.get("earned"), Color.black, Color.white);

        Analytics.LogEvent("IAp_buy_package", "Coins");
    }

    private void OnPurchaseSultam()
    {

        

        // Grants 1,000,000 money and 1,500 gems as two separate rewards, each with its own reward
        // screen.
        MissionRewardAttr a = new MissionRewardAttr();
        a.coin = false;
        a.value =1000000;
        a.process();
        RewardScreen.show(a, TextLang.get("earned"), Color.black, Color.white);

        a = new MissionRewardAttr();
        a.coin = true;
        a.value = 1500;
        a.process();
        RewardScreen.show(a, TextLang.get("earned"), Color.black, Color.white);

        Analytics.LogEvent("IAp_buy_package", "SultamPack");
    }

    public void OnPurchaseFailed(Product product, UnityEngine.Purchasing.PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        MsgManager.show(TextLang.get("purchase_failed") + ", " + failureReason.ToString(), null, true);



        Analytics.LogException(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Returns the localized price, or the "not_initialized" text when the store is not ready or
    /// the product is unavailable. The returned string alone does not tell the caller which case
    /// occurred.
    /// </summary>
    public string getPrice(string productId)
    {


        if (IsInitialized())
        {
            // productId must be the internal id, not the store-specific name.
            var product = m_StoreController.products.WithID(productId);


            if (product != null && product.availableToPurchase)
            {
                return product.metadata.localizedPriceString;
            }

        }

        return TextLang.get("not_initialized");

    }



    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public bool RestorePurchases()
    {

        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting for initialization or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");

            Analytics.LogException("RestorePurchases FAIL. Not initialized.");
            return false;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            Analytics.LogException("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            return false;
        }

        return true;
    }



    /// <summary>
    /// Every failure path shows a message to the user. Success only starts the purchase, and its
    /// outcome comes through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string productId)
    {

        try
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation 
                    MsgManager.show(TextLang.get("purchase_failed_not_available"), null, true);
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    Analytics.LogException("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase " + productId);
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet.

                MsgManager.show(TextLang.get("purchase_failed_system"), null, true);
                Debug.Log("BuyProductID FAIL. Not initialized.");
                Analytics.LogException("BuyProductID FAIL. System Not initialized, product " + productId);
            }
        }
        catch (Exception e)
        {

            MsgManager.show(TextLang.get("purchase_failed_exception"), null, true);
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            Analytics.LogException("BuyProductID: FAIL. Exception during purchase " + productId);

        }
    }



    /// <summary>
    /// True after a successful initialization and also after three failed attempts.
    /// </summary>
    public bool SystemLoaded()
    {

        return loaded;
    }


}
