// Stand-in for the Prime31 StoreKit plugin (iOS in-app purchases): StoreKitBinding, StoreKitManager and
// their data types, plus Prime31.MonoBehaviourGUI. There is no store: payments cannot be made, product
// requests, purchases and restores fail, and nothing is ever bought.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour
    {
    }
}

public class StoreKitProduct
{
    public string productIdentifier;
    public string title;
    public string price;
    public string currencyCode;

    public override string ToString() { return string.Format("<StoreKitProduct> ID: {0}, title: {1}, price: {2} {3}", productIdentifier, title, price, currencyCode); }
}

public class StoreKitTransaction
{
    public string productIdentifier;
    public string transactionIdentifier;
    public string base64EncodedTransactionReceipt;
    public int quantity;
    public StoreKitTransactionState transactionState;

    public override string ToString() { return string.Format("<StoreKitTransaction> ID: {0}, quantity: {1}, transactionIdentifier: {2}, state: {3}", productIdentifier, quantity, transactionIdentifier, transactionState); }
}

public class StoreKitDownload
{
    public StoreKitDownloadState downloadState;
    public string contentIdentifier;

    public override string ToString() { return string.Format("<StoreKitDownload> state: {0}, contentIdentifier: {1}", downloadState, contentIdentifier); }
}

public class StoreKitManager : MonoBehaviour
{
    public static bool autoConfirmTransactions = true;

#pragma warning disable 67 // with no store, most of these are never raised

    public static event Action<StoreKitTransaction> transactionUpdatedEvent;
    public static event Action<StoreKitTransaction> productPurchaseAwaitingConfirmationEvent;
    public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<string> purchaseCancelledEvent;
    public static event Action<List<StoreKitProduct>> productListReceivedEvent;
    public static event Action<string> productListRequestFailedEvent;
    public static event Action<string> restoreTransactionsFailedEvent;
    public static event Action restoreTransactionsFinishedEvent;
    public static event Action<List<StoreKitDownload>> paymentQueueUpdatedDownloadsEvent;
#pragma warning restore 67

    internal static void ProductListRequestFailed(string error) { if (productListRequestFailedEvent != null) productListRequestFailedEvent(error); }
    internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
    internal static void RestoreTransactionsFailed(string error) { if (restoreTransactionsFailedEvent != null) restoreTransactionsFailedEvent(error); }
}

public static class StoreKitBinding
{
    const string NoStore = "No App Store on this machine";

    /// <summary>
    /// Always false here, whereas the Prime31 plugin asks the device whether this user may make
    /// payments.
    /// </summary>
    public static bool canMakePayments() { return false; }
    public static void setShouldSendTransactionUpdateEvents(bool shouldSend) { }
    /// <summary>
    /// This and the two calls below raise their failure event synchronously, before they return,
    /// whereas the Prime31 plugin answers later, once the App Store replies; handlers here run
    /// inside the caller's request.
    /// </summary>
    public static void requestProductData(string[] productIdentifiers) { StoreKitManager.ProductListRequestFailed(NoStore); }
    public static void purchaseProduct(string productIdentifier, int quantity) { StoreKitManager.PurchaseFailed(NoStore); }
    public static void restoreCompletedTransactions() { StoreKitManager.RestoreTransactionsFailed(NoStore); }
    public static List<StoreKitTransaction> getAllSavedTransactions() { return new List<StoreKitTransaction>(); }
    public static void finishPendingTransaction(string transactionIdentifier) { }
    public static void finishPendingTransactions() { }
}
