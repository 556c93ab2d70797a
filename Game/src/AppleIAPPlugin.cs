/*
 * Wraps the StoreKitManager events for in-app purchases on iOS. Instance creates the object,
 * subscribes the handlers and adds a StoreKitManager with auto-confirm off, so purchased
 * transactions stay pending until FinishPendingTransaction runs. setGoodsData builds the goods
 * list from JSON and requests product data from the store. A purchase runs in this order:
 * BuyProductWithIdentifier, then transactionUpdatedEvent in the Purchased state, then payment
 * sends the receipt to the passport service, then OnResponsePassportPayment. On server success,
 * that last step finishes the transaction, shows a message and refreshes user info after three
 * seconds. Each StartLoading call is closed by an OnLoadOK in a later event handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppleIAPPlugin : MonoBehaviour
{
    /// <summary>
    /// When true, isIosDevice reports true without asking StoreKit, and debugInfo shows every trace
    /// in a message box.
    /// </summary>
    static bool debug = false;
    static AppleIAPPlugin _instance;

    /// <summary>
    /// "__Internal" binds these functions to native code linked into the iOS app itself.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "OpenWebView")]
    public static extern void OpenWebView(string parm);

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "OpenWebBrowser")]
    public static extern void OpenWebBrowser(string parm);

    StoreKitManager kit;

    public static AppleIAPPlugin Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject();
                _instance = go.AddComponent<AppleIAPPlugin>();
                _instance.ConfigureStoreKitEvents();
                _instance.gameObject.name = "AppleIAPPlugin";

                _instance.kit = go.AddComponent<StoreKitManager>();
                // With auto-confirm off, the code finishes transactions itself once the server
                // accepts the receipt.
                StoreKitManager.autoConfirmTransactions = false;
                _instance.transactions = new List<StoreKitTransaction>();
                _instance.goodsDatas = new List<GoodsData>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    #region StoreKit Event

    void ConfigureStoreKitEvents()
    {
        // The events are static, so these handlers stay attached until DisposeStoreKitEvents
        // removes the same delegates.
        StoreKitManager.transactionUpdatedEvent += transactionUpdatedEvent;
        StoreKitManager.productPurchaseAwaitingConfirmationEvent += productPurchaseAwaitingConfirmationEvent;
        StoreKitManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
        StoreKitManager.purchaseCancelledEvent += purchaseCancelledEvent;
        StoreKitManager.purchaseFailedEvent += purchaseFailedEvent;
        StoreKitManager.productListReceivedEvent += productListReceivedEvent;
        StoreKitManager.productListRequestFailedEvent += productListRequestFailedEvent;
        StoreKitManager.restoreTransactionsFailedEvent +=
            restoreTransactionsFailedEvent;
        StoreKitManager.restoreTransactionsFinishedEvent +=
            restoreTransactionsFinishedEvent;
        StoreKitManager.paymentQueueUpdatedDownloadsEvent +=
            paymentQueueUpdatedDownloadsEvent;
    }

    void DisposeStoreKitEvents()
    {
        StoreKitManager.transactionUpdatedEvent -= transactionUpdatedEvent;
        StoreKitManager.productPurchaseAwaitingConfirmationEvent -= productPurchaseAwaitingConfirmationEvent;
        StoreKitManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
        StoreKitManager.purchaseCancelledEvent -= purchaseCancelledEvent;
        StoreKitManager.purchaseFailedEvent -= purchaseFailedEvent;
        StoreKitManager.productListReceivedEvent -= productListReceivedEvent;
        StoreKitManager.productListRequestFailedEvent -= productListRequestFailedEvent;
        StoreKitManager.restoreTransactionsFailedEvent -=
            restoreTransactionsFailedEvent;
        StoreKitManager.restoreTransactionsFinishedEvent -=
            restoreTransactionsFinishedEvent;
        StoreKitManager.paymentQueueUpdatedDownloadsEvent -=
            paymentQueueUpdatedDownloadsEvent;
    }

    #endregion

    List<StoreKitProduct> products;

    List<StoreKitTransaction> transactions;

    List<GoodsData> goodsDatas;

    public void init()
    {
    }

    public void dispose()
    {
        _instance.DisposeStoreKitEvents();
    }

    // Goods - productId, productDefaultPrice, productDefaultCurrency
    public void setGoodsData(LitJson.JsonData productList)
    {
        // Replaces any goods from an earlier call.
        goodsDatas.Clear();
        List<string> Ids = new List<string>();

        for (int i = 0; i < productList.Count; i++)
        {
            GoodsData data = new GoodsData(productList[i], false);
            data.payID = "APPLE_IAP";
            goodsDatas.Add(data);
            // The "tapjoy1" entry is kept in goodsDatas but is not requested from the store.
            if (data.productId != "tapjoy1")
                Ids.Add(data.productId);
        }

        // Turns on the transaction update events that drive transactionUpdatedEvent.
        StoreKitBinding.setShouldSendTransactionUpdateEvents(true);

        loadProducts(Ids.ToArray());
    }

    public static bool isIosDevice()
    {
        return debug || StoreKitBinding.canMakePayments();
    }

    void payment(string receipt, string currency, string productIdentifier, string transactionIdentifier)
    {
        string identifier = transactionIdentifier;
        // The transaction id is passed through to the response handler, so only that transaction
        // is finished on success.
        PP.PassportPay.sendAppleIapToPassport(receipt, currency, productIdentifier, result =>
        {
            debugInfo("OnResponsePassportPayment:/transactionIdentifier:" + identifier);
            OnResponsePassportPayment(result, identifier);
        });
    }

    public void updateAllSavedTransactions()
    {
        var savedTransactions = StoreKitBinding.getAllSavedTransactions();

        string str = goodsDatas.Count + "-total transaction received: " + savedTransactions.Count + "\n";
        foreach (var transaction in savedTransactions)
        {
            str += transaction.productIdentifier + "/" + transaction.transactionState + "\n";
        }

        // Only dismisses the loading indicator.
        UISystem.Instance.OnLoadOK(gameObject);
    }

    private void OnResponsePassportPayment(PP.CallbackData res, string identifier)
    {
        if (res.Success)
        {
            debugInfo("OnResponsePassportPayment:" + res.data["returnCode"].ToString());
            // The transaction is finished only when returnCode is "0" and returnObjs holds a
            // non-empty PAY_ID. Otherwise it stays pending and no message is shown.
            if (res.data["returnCode"].ToString() == "0" && res.data["returnObjs"].Contains("PAY_ID") &&
                !string.IsNullOrEmpty(res.data["returnObjs"]["PAY_ID"].ToString()))
            {
                FinishPendingTransaction(identifier);

                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("ui_devilTrials_devilTrialsBuyOk"));
                    msgbox.setHintsID("dialog_sclose");
                });
                // Waits 3 seconds before RequestUserInfo runs. The coroutine runs on this
                // MonoBehaviour.
                StartCoroutine(RequestUpdateCash(3.0f));
            }
        }
        UISystem.Instance.OnLoadOK(gameObject);
    }

	static IEnumerator RequestUpdateCash(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		UserData.Instance.RequestUserInfo();
	}

    public void loadProducts(string[] productIdentifiers)
    {
        // Shows a loading indicator that productListReceivedEvent or productListRequestFailedEvent
        // closes.
        UISystem.Instance.StartLoading(gameObject);
        StoreKitBinding.requestProductData(productIdentifiers);
    }

    public void BuyProductWithIdentifier(string identifier, int quantity)
    {
        UISystem.Instance.StartLoading(gameObject);
        // Shows a loading indicator that the transaction, purchase or failure events close.
        StoreKitBinding.purchaseProduct(identifier, quantity);
    }
    // call this after having completed a transaction with Purchased or Restored state.
    public void FinishPendingTransaction(string transactionIdentifier)
    {
        debugInfo("FinishPendingTransaction:" + transactionIdentifier);
        StoreKitBinding.finishPendingTransaction(transactionIdentifier);
    }

    public void RestoreProducts()
    {
        UISystem.Instance.StartLoading(gameObject);
        StoreKitBinding.restoreCompletedTransactions();
    }

    #region StoreKit Event Listeners

    void transactionUpdatedEvent(StoreKitTransaction transaction)
    {
        debugInfo("transactionUpdatedEvent: " + transaction);
        // Purchasing returns early, so OnLoadOK is skipped and the loading indicator stays up
        // until a later state arrives. The Restored, Failed and Deferred states only close the
        // indicator.
        switch (transaction.transactionState)
        {
            case StoreKitTransactionState.Purchasing:
                return;
            case StoreKitTransactionState.Purchased:
                // Uses the first goods entry whose productId matches. A purchased product with no
                // goods entry is never sent to the server.
                foreach (GoodsData data in goodsDatas)
                {
                    // 付款成功
                    if (data.productId == transaction.productIdentifier)
                    {
                        // The currency argument is the default currency joined to the default
                        // price, so "USD" and "0.99" give "USD0.99".
                        payment(transaction.base64EncodedTransactionReceipt,
                            data.productDefaultCurrency + data.productDefaultPrice,
                            transaction.productIdentifier, transaction.transactionIdentifier);
                        break;
                    }
                }

                break;
            case StoreKitTransactionState.Restored:
                break;
            case StoreKitTransactionState.Failed:
                break;
            case StoreKitTransactionState.Deferred:
                break;
        }

        // In the Purchased case this runs while the server request is still in flight, and
        // OnResponsePassportPayment calls OnLoadOK again later.
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void productListReceivedEvent(List<StoreKitProduct> productList)
    {
        string str = string.Empty;
        foreach (StoreKitProduct product in productList)
        {
            str += product.ToString() + "\n";
        }

        products = productList;
        // Calls the binding's finishPendingTransactions once product data has arrived.
        StoreKitBinding.finishPendingTransactions();

        UISystem.Instance.OnLoadOK(gameObject);
    }

    void productListRequestFailedEvent(string error)
    {
        debugInfo("productListRequestFailedEvent: " + error);
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void purchaseFailedEvent(string error)
    {
        debugInfo("purchaseFailedEvent: " + error);
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void purchaseCancelledEvent(string error)
    {
        debugInfo("purchaseCancelledEvent: " + error);
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void productPurchaseAwaitingConfirmationEvent(StoreKitTransaction transaction)
    {
        // No OnLoadOK here, so the loading indicator stays up.
        debugInfo("productPurchaseAwaitingConfirmationEvent: " + transaction);
    }

    void purchaseSuccessfulEvent(StoreKitTransaction transaction)
    {
        debugInfo("purchaseSuccessfulEvent: " + transaction);

        UISystem.Instance.OnLoadOK(gameObject);
    }

    void restoreTransactionsFailedEvent(string error)
    {
        debugInfo("restoreTransactionsFailedEvent: " + error);
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void restoreTransactionsFinishedEvent()
    {
        debugInfo("restoreTransactionsFinished");
        UISystem.Instance.OnLoadOK(gameObject);
    }

    void paymentQueueUpdatedDownloadsEvent(List<StoreKitDownload> downloads)
    {
        string str = string.Empty;
        foreach (var dl in downloads)
        {
            str += dl + "\n";
        }

        debugInfo("paymentQueueUpdatedDownloadsEvent: " + str);

        UISystem.Instance.OnLoadOK(gameObject);
    }

    void debugInfo(string str)
    {
        // Shows trace text only when debug is set.
        if (debug)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                msgbox.setInfoText(str);
            });
        }
    }
    #endregion
}
