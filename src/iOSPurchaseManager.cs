/*
 * Runs StoreKit purchases through the IOSInAppPurchaseManager singleton. Initialize stores the
 * init callback, subscribes to the manager's events, registers product IDs and loads the store.
 * OnStoreKitInitComplete then reports success or failure through that callback. BuyItem only
 * starts a purchase. The outcome arrives later in OnTransactionComplete, which forwards purchased,
 * restored and failed transactions through OnPurchaseFinished to PluginManager.iOS_PurchaseResult.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Interfaces;
using System.Collections.Generic;
using UnityEngine;

    public class iOSPurchaseManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize and invoked once the store finishes loading.
        /// </summary>
        PluginManager.OnComplete_Init_iOS_Purchase initCallback = null;
        public stPurchaseData purchaseItemInfo = new stPurchaseData();

        public bool IsPurchaseEnable
        {
            get
            {
                return SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.IsInAppPurchasesEnabled;
            }
        }

        public void Initialize(List<string> pIDs, PluginManager.OnComplete_Init_iOS_Purchase callback)
        {
            initCallback = callback;
            IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
            IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
            IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
            IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;

            // Product IDs are added before LoadStore so the load covers all of them. Passing an
            // empty list loads a store with no products.
            foreach (string pID in pIDs)
            {
                SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(pID);
            }
            SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.LoadStore();
        }

        private void Destory()
        {
            IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
            IOSInAppPurchaseManager.OnVerificationComplete -= HandleOnVerificationComplete;
            IOSInAppPurchaseManager.OnTransactionComplete -= OnTransactionComplete;
            IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
            SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.destory();
        }
        private void OnStoreKitInitComplete(SA.Common.Models.Result result)
        {
            Debug.Log("OnStoreKitInitComplete");
            if (result.IsSucceeded)
            {
                int availableProductsCount = 0;
                // The count of loaded, purchasable products is used only in the log line.
                foreach (IOSProductTemplate tpl in SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.Products)
                {
                    // check if product is available
                    // avaliable means - it was laoded from itunes succesfully and ready for purchase
                    if (tpl.IsAvaliable)
                    {
                        availableProductsCount++;
                    }
                }
                ISN_Logger.Log("StoreKit Init Succeeded Available products count: " + availableProductsCount, LogType.Log);
                initCallback(true);
            }
            else
            {
                IOSMessage.Create("StoreKit Init Failed", "Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
                // On failure, the error code and message are passed along with false.
                initCallback(false, result.Error.Code, result.Error.Message);
            }
        }

        public void BuyItem(string productId, PluginManager.OnComplete_iOS_Purchase callback)
        {
            SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct(productId);
        }

        private void OnPurchaseFinished(IOSStoreKitResult result)
        {
            PluginManager pMgr = Core.Presenter.Get<PluginManager>();
            if (result.State == InAppPurchaseState.Failed)
            {
                pMgr.iOS_PurchaseResult(false, result.Error.Code, result.Error.Message);
            }
            else
            {
                // Only "\r\n" pairs are removed, so "AB\r\nCD" becomes "ABCD", but a lone "\n"
                // stays.
                string s = result.Receipt.Replace("\r\n", string.Empty);

                // The arguments are: success flag, code 0, two empty strings, transaction ID,
                // product ID, and the cleaned receipt.
                pMgr.iOS_PurchaseResult(true, 0, string.Empty, string.Empty, result.TransactionIdentifier, result.ProductIdentifier, s);
            }
        }

        private void OnTransactionComplete(IOSStoreKitResult result)
        {
            //show result
            switch (result.State)
            {
                case InAppPurchaseState.Purchased:
                    OnPurchaseFinished(result);
                    break;
                // A deferred transaction forwards nothing to PluginManager.
                case InAppPurchaseState.Deferred:
                    break;
                case InAppPurchaseState.Failed:
                    ISN_Logger.Log("Transaction failed with error, code: " + result.Error.Code, LogType.Log);
                    ISN_Logger.Log("Transaction failed with error, description: " + result.Error.Message, LogType.Log);
                    OnPurchaseFinished(result);
                    break;
                // A restored purchase is reported exactly like a new one, as a success.
                case InAppPurchaseState.Restored:
                    OnPurchaseFinished(result);
                    break;
            }
        }

        private void HandleOnVerificationComplete(IOSStoreKitVerificationResponse response)
        {
            // Verification responses are only logged and never reach PluginManager.
            ISN_Logger.Log("PRODUCTID: " + response.productIdentifier, LogType.Log);
            ISN_Logger.Log("RECEIPT: " + response.receipt, LogType.Log);
            ISN_Logger.Log("ORIGINAL JSON: " + response.originalJSON, LogType.Log);
        }

        private void OnRestoreComplete(IOSStoreKitRestoreResult res)
        {
            // A restore result is shown in a native popup only.
            if (res.IsSucceeded)
            {
                IOSMessage.Create("Success", "Restore Compleated");
            }
            else
            {
                IOSMessage.Create("Error: " + res.Error.Code, res.Error.Message);
            }
        }
    }
