using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using VelvoMex;
using Meow.Network;
using Firebase.Analytics;
using Firebase.Database;

/// <summary>
/// Persistent singleton bridging Unity IAP and the game. The store handles are static, so
/// IsInitialized stays true even if this object is replaced.
/// </summary>
public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;
    private UnityAction<string> onComplete;
    public static InAppPurchaser inst { get; private set; }
    void Awake()
    {
        inst = this;
        DontDestroyOnLoad(inst.gameObject);
    }
    public static bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    /// <summary>
    /// Runs at most once after a successful initialization. A second call made before OnInitialized
    /// arrives starts another Initialize.
    /// </summary>
    public void InitializePurchasing(params ItemDatabase.ShopInfo[] shop)
    {
        if (IsInitialized())
        {
            return;
        }
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        for (int i = 0; i < shop.Length; ++i)
        {
            // Each product is registered under its Google key. The App Store id falls back to the
            // same key when iosKey is null or empty.
            builder.AddProduct(shop[i].key, shop[i].productType, new IDs
            {
                {string.IsNullOrEmpty(shop[i].iosKey) ? shop[i].key : shop[i].iosKey, AppleAppStore.Name},
                {shop[i].key, GooglePlay.Name}
            });
        }

        UnityPurchasing.Initialize(this, builder);
    }
    /// <summary>
    /// Listeners only accumulate and none are removed. Every one receives the product id on each
    /// processed purchase.
    /// </summary>
    public void AddPurchaseListener(UnityAction<string> onComplete)
    {
        if (this.onComplete == null)
        {
            this.onComplete = onComplete;
        }
        else
        {
            this.onComplete = (this.onComplete += onComplete);
        }
    }

    /// <summary>
    /// Requires the store to be initialized, because storeController is read without a check. A key
    /// missing from the catalog counts as not purchased.
    /// </summary>
    public static bool NotPurchased(string key)
    {
        var products = storeController.products.all;
        for (int i = 0; i < products.Length; ++i)
        {
            if (products[i].definition.id == key)
            {
                return products[i].hasReceipt == false;
            }
        }
        return true;
    }
    /// <summary>
    /// Failures never throw to the caller. Each path shows its own alert string: unavailable
    /// product, not initialized, or exception.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    UIEventHandler.Alert(UI.inst.GetComponentInParent<Canvas>().transform as RectTransform,
                        _ =>
                        {
                            SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
                        }, UIStringKey.inapp_fail_1, UIStringKey.confirm);
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                UIEventHandler.Alert(UI.inst.GetComponentInParent<Canvas>().transform as RectTransform,
                    _ =>
                    {
                        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
                    }, UIStringKey.inapp_fail_2, UIStringKey.confirm);
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            UIEventHandler.Alert(UI.inst.GetComponentInParent<Canvas>().transform as RectTransform,
                _ =>
                {
                    SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
                }, UIStringKey.inapp_fail_3, UIStringKey.confirm);
            // ... report the unexpected exception, e.g. due to an internet conenction problem
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Restoring happens only on Apple platforms. Elsewhere it just logs.
    /// </summary>
    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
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
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // --- IStoreListener

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized : PASS");

        // Overall Purchasing system, configured with products for this application.
        storeController = sc;
        // Store specific subsystem, for accessing device-specific store features.
        extensionProvider = ep;
        // A receipt saved in an earlier session but never confirmed remotely is resent once the
        // store is ready.
        CheckReceipt();
    }

    public void CheckReceipt()
    {
        // "ProcessPurchase_P" holds the last receipt not yet confirmed as stored remotely. An
        // empty string means nothing is pending.
        var receipt = DataStore.GetString("ProcessPurchase_P", string.Empty);
        if (string.IsNullOrEmpty(receipt) == false)
        {
            StartCoroutine(SendReceipt());
        }
    }

    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The receipt is saved locally first, so a crash or failed upload still leaves it to be
        // resent at the next launch.
        DataStore.SetString("ProcessPurchase_P", args.purchasedProduct.receipt);
        DataStore.Save();
        // Any purchase removes banner ads, whichever product was bought.
        if (IDatabase<UserDatabase>.inst.IsUseBanner())
        {
            IDatabase<UserDatabase>.inst.RemoveBanner();
        }
        if (args.purchasedProduct.definition == null)
        {
            Logger.LogError(args.purchasedProduct.receipt, "IAP:Definition Null");
        }

    
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        if (onComplete != null)
        {
            onComplete(args.purchasedProduct.definition.id);
        }
        StartCoroutine(RemoteRecordManager.inst.BeginRequest("purchase", success => { }, 30));
        // Push creates a new child on every call, so a receipt sent twice is stored twice. Only a
        // successful write clears the pending receipt.
        FirebaseManager.GetRequestReference("purchases").Push().SetValueAsync(args.purchasedProduct.receipt).ContinueWith(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
            {
                StartCoroutine(SendReceipt());
            }
            else if (task.IsCompleted)
            {
                DataStore.SetString("ProcessPurchase_P", string.Empty);
                DataStore.Save();
            }
        });
        FirebaseManager.LogEventInAppPurchase(args.purchasedProduct);
        // Complete is returned before the upload finishes. Redelivery relies on the locally saved
        // receipt, not on the store.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
    }

    /// <summary>
    /// Retries with doubling delays of 1, 2, 4 … 512 s. The loop ends when the delay reaches 1024,
    /// so there are at most 10 attempts over about 1023 s.
    /// </summary>
    private IEnumerator SendReceipt()
    {
        var complete = false;
        var waitTime = 1f;
        var shouldWait = false;
        while (waitTime < 1000f)
        {
            yield return new WaitForSeconds(waitTime);
            // Re-read on every attempt, so a newer purchase that overwrote the key is the one
            // sent.
            var purchase = DataStore.GetString("ProcessPurchase_P", string.Empty);
            // Stops as soon as another path has cleared the pending receipt.
            if(string.IsNullOrEmpty(purchase))
                yield break;
            // Offline attempts still double the delay.
            if(FirebaseManager.connected == false)
            {
                waitTime *= 2f;
                continue;
            }
            shouldWait = true;
            FirebaseManager.GetRequestReference("purchases").Push().SetValueAsync(purchase).ContinueWith(task =>
            {
                if (task.IsCanceled || task.IsFaulted)
                {
                }
                else if (task.IsCompleted)
                {
                    DataStore.SetString("ProcessPurchase_P", string.Empty);
                    DataStore.Save();
                    complete = true;
                }
                shouldWait = false;
            });
            // Polls each frame until the write callback clears shouldWait, so attempts never
            // overlap.
            while (shouldWait)
            {
                yield return null;
            }
            if (complete)
                yield break;
            waitTime *= 2f;
        }
    }
}
