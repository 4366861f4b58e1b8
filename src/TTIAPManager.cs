using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Newtonsoft.Json;
using com.adjust.sdk.purchase;

internal class Receipt
{
  public string Store;
  public string TransactionID;
  public string Payload;
}

internal class AndroidReceiptPayload
{
  public string json;
}

internal class AndroidReceiptPayloadJson
{
  public string packageName;
  public string purchaseState;
  public string purchaseTime;
  public string purchaseToken;
  public string productId;
}

public class TTIAPManager : MonoBehaviour, IStoreListener
{
  public static TTIAPManager Instance;

  System.Action<TTStoreItem> IAPSuccessCallback;
  System.Action<string> IAPFailureCallback;
  private string _lastStoreItemId;
  private string _lastProductId;

  IStoreController controller;
  private bool _isInitialized;

  private Product _pendingVerificationProduct;
  private bool _pendingVerificationProductWasTestPurchase;

  private void Awake()
  {
    Instance = this;
  }

  private void Log(string msg)
  {
    Logger.Info("[TTIAPManager] " + msg, "red");
  }

  void Start()
  {
    Log ("Initializing UnityIAP");
    Initialize ();
  }

  public void Initialize()
  {
    // Add all IAP products
    List<string> ids = TTStoreItemManager.Instance.GetAllProductIds();
    if (ids != null && ids.Count > 0)
    {
      ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
      foreach(var id in ids)
      {
        builder.AddProduct(id, ProductType.Consumable);
      }
      UnityPurchasing.Initialize(this, builder);
    }
  }

  // ~Initialize UnityIAP

  // Values tracked/used by IAP-call-backs: 
  public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
  {
    Log ("OnInitialized");
    this.controller = controller;
    _isInitialized = true;
  }

  public void OnInitializeFailed(InitializationFailureReason error)
  {
    Log ("OnInitializeFailed: " + error.ToString());
    ScreenManager.Instance.CreateMiniPopup(iLoc.T("ERROR INITIALIZING UNITY IAP. PLEASE RESTART THE APP."),
                                           new PopupButton(LocalizationKey.OKAY),
                                           null);
    _isInitialized = false;
  }

  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
  {
    Log("ProcessPurchase: ID=" + e.purchasedProduct.definition.id);
    bool validPurchase = false;

    if (Application.isEditor)
    {
      validPurchase = true;
    }
    else
    {
      // Receipt validation goes here:
      var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

      try {
        IPurchaseReceipt[] receipts = validator.Validate(e.purchasedProduct.receipt);

        Log ("Receipt is valid. Contents:");
        foreach (IPurchaseReceipt receipt in receipts) {
          Log (receipt.productID);
          Log (receipt.purchaseDate.ToString ());
          Log (receipt.transactionID);

          GooglePlayReceipt google = receipt as GooglePlayReceipt;
          if (null != google) {
            Log (google.transactionID);
            Log (google.purchaseState.ToString());
            Log (google.purchaseToken);

            // This is Google's Order ID.
            // Note that it is empty for test purchases.
            if(string.IsNullOrEmpty(google.transactionID)) {
              _pendingVerificationProductWasTestPurchase = true;
            }

            validPurchase = true;
          }

          AppleInAppPurchaseReceipt apple = receipt as AppleInAppPurchaseReceipt;
          if (null != apple) {
            Log (apple.originalTransactionIdentifier);
            Log (apple.productID);

            validPurchase = true;
          }
        }
      } catch (IAPSecurityException) {
        Log("Invalid receipt, not unlocking content");
        validPurchase = false;
      }
    }

    if(validPurchase) {
      _pendingVerificationProduct = e.purchasedProduct;

      Logger.Info("Price: " + _pendingVerificationProduct.metadata.localizedPrice, "cyan");
      VerifyReceiptWithAdjust(_pendingVerificationProduct);
    } else {
      OnPurchaseFail("Purchase invalid.");
    }

    return PurchaseProcessingResult.Pending;
  }

  private void VerifyReceiptWithAdjust(Product product)
  {
#if UNITY_ANDROID
        Receipt receiptObj = JsonUtility.FromJson<Receipt>(product.receipt);
        AndroidReceiptPayload payloadObj = JsonUtility.FromJson<AndroidReceiptPayload>(receiptObj.Payload);
        AndroidReceiptPayloadJson payloadJsonObj = JsonUtility.FromJson<AndroidReceiptPayloadJson>(payloadObj.json);

        AdjustPurchase.VerifyPurchaseAndroid(payloadJsonObj.productId, payloadJsonObj.purchaseToken, this.InstallKey, this.VerificationInfoDelegate, "AdjustPurchase");
#endif
  }

  private void VerificationInfoDelegate(ADJPVerificationInfo verificationInfo)
  {
    UnityMainThreadDispatcher.Instance.Enqueue(QuedVerificationInfoDelegate(verificationInfo));
  }

  private IEnumerator QuedVerificationInfoDelegate(ADJPVerificationInfo verificationInfo)
  {
    Log("TTIAPManager.VerificationInfoDelegate called: " + verificationInfo.VerificationState + ", " + verificationInfo.Message);

    if(_pendingVerificationProduct != null) {
      string productId = _pendingVerificationProduct.definition.id;
      string receipt = _pendingVerificationProduct.receipt;
      string transactionId = _pendingVerificationProduct.transactionID;

      if(verificationInfo.VerificationState == ADJPVerificationState.ADJPVerificationStateFailed) {
        OnPurchaseFail("Invalid receipt.");
      } else {
        UnlockProduct(_lastStoreItemId);

        Log("ReportPurchaseToAnalytics() " + productId + "," + _pendingVerificationProductWasTestPurchase + "," + receipt);

        if (verificationInfo.VerificationState == ADJPVerificationState.ADJPVerificationStatePassed)
        {
          ReportPurchaseToAnalytics(productId, transactionId, receipt, "Success", _pendingVerificationProductWasTestPurchase);
        }
        else
        {
          string state = "Unknown";
          if (verificationInfo.VerificationState == ADJPVerificationState.ADJPVerificationStateNotVerified)
          {
            state = "NotVerified";
          }

          ReportPurchaseToAnalytics(productId, transactionId, receipt, state, _pendingVerificationProductWasTestPurchase, true);
        }
      }
    } else {
      OnPurchaseFail("Invalid product.");
    }

    yield return null;
  }

  private string InstallKey
  {
    get
    {
      string installKey = PlayerPrefs.GetString("tp.adjust.installkey", string.Empty);
      if (string.IsNullOrEmpty(installKey))
      {
        installKey = System.Guid.NewGuid().ToString("D");
        PlayerPrefs.SetString("tp.adjust.installkey", installKey);
      }

      return installKey;
    }
  }
  // ~Values tracked/used by IAP-call-backs

  public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
  {
    Log ("OnPurchaseFailed for " + i.definition.id + " Error=" + p.ToString());

    string failureMessage = "Purchase failed.";
    switch(p) 
    {
      case PurchaseFailureReason.ExistingPurchasePending:
        failureMessage = "Existing purchase is pending.";
      break;

      case PurchaseFailureReason.PaymentDeclined:
        failureMessage = "Payment method declined.";
      break;

      case PurchaseFailureReason.ProductUnavailable:
        failureMessage = "Product is unavailable.";
      break;

      case PurchaseFailureReason.PurchasingUnavailable:
        failureMessage = "Purchasing unavailable.";
      break;

      case PurchaseFailureReason.SignatureInvalid:
        failureMessage = "Invalid signature.";
      break;

      case PurchaseFailureReason.UserCancelled:
        failureMessage = "Purchase was cancelled.";
      break;
    }
    OnPurchaseFail(failureMessage);
  }

  public void AttemptPurchase(TTStoreItem item, System.Action<TTStoreItem> successCallback, System.Action<string> failureCallback)
  {
    IAPSuccessCallback = successCallback;
    IAPFailureCallback = failureCallback;

    if(!_isInitialized)
    {
      OnPurchaseFail("Error connecting to server... Please try again...");
      Initialize ();
      return;
    }

    if (item != null)
    {
      TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.IAP, "begin", item.productId);

      _lastProductId = item.productId;
      _lastStoreItemId = item.storeItemId;

      Logger.Debug("Attempting Purchase of sku: " + _lastProductId + " item id: " + _lastStoreItemId);
      InputThief.Instance.Activate(iLoc.T("lockStartingPurchase"), 0);
      controller.InitiatePurchase(_lastProductId, this.InstallKey);
    }
    else
    {
      OnPurchaseFail("Purchasing invalid item... Please try again...");
      return;
    }
  }

  void OnPurchaseFail(string error)
  {
    if(IAPFailureCallback != null)
    {
      IAPFailureCallback.Invoke(error);
    }

    TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.IAP, "fail", error);

    InputThief.Instance.Deactivate();

    OmniataDictionary dict = new OmniataDictionary();
    dict.Add("bundle_id", _lastStoreItemId);
    dict.Add("sku", _lastProductId);
    dict.Add("iap_status", "Fail");

    var item = TTStoreItemManager.Instance.GetTTStoreItemByItemId(_lastStoreItemId);
    if (item != null) {
      TTAnalyticsManager.Instance.TrackIAP(item, dict, false, true);
    }
  }

  private void ReportPurchaseToAnalytics(string productID, string transactionId, string receipt, string iapStatus = "Success", bool isTestPurchase = false, bool isFailedPurchase = false)
  {
    TTStoreItemManager storeManager = TTStoreItemManager.Instance;
    if (storeManager != null)
    {
      TTStoreItem item = storeManager.GetTTStoreItemByItemId(_lastStoreItemId);
      if(item != null)
      {
        OmniataDictionary dict = new OmniataDictionary();
        dict.Add("sku", item.productId);
        dict.Add("bundle_id", item.storeItemId);
        dict.Add("hc_gained", item.premium.ToString());
        dict.Add("sc_gained", item.cash.ToString());
        dict.Add("store_country", "");
        dict.Add("iap_status", iapStatus);
        dict.Add("receipt_data", "");
        dict.Add("price_usd", (item.costUsd / 100d).ToString());
        dict.Add("test_purchase", isTestPurchase.ToString());
        dict.Add("transaction_id", transactionId);

        TTAnalyticsManager.Instance.TrackIAP(item, dict, isTestPurchase, isFailedPurchase);

        // Update storage items
        UserDataManager.Instance.userData.totalIAPSpend += item.costUsd;

        if (FacebookManager.Instance != null) {
          FacebookManager.Instance.LogInAppPurchase((double)item.costUsd, "USD", item.productId);
        }

        if (iapStatus.ToLower() == "success") {
          TTAnalyticsManager.Instance.TrackAdjustIAPEvent(item.costUsd, dict.Dictionary);
        }

        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent("USD", item.costUsd, item.category, item.productId, "store");
      }
      else
      {
        Logger.Error("Could not find store item with product id " + productID);
      }
    }
  }

  public void UnlockProduct(string itemId)
  {
    Log ("UnlockProduct: " + itemId);

    if(IAPSuccessCallback != null)
    {
      TTStoreItemManager storeManager = TTStoreItemManager.Instance;
      if (storeManager != null)
      {
        TTStoreItem item = storeManager.GetTTStoreItemByItemId(itemId);
        if (item != null) 
        {
          InputThief.Instance.Deactivate();
          IAPSuccessCallback.Invoke (item);
        } 
        else 
        {
          OnPurchaseFail("Store item is null for " + itemId + ", purchase failed. :(");
        }
      } 
      else 
      {
        OnPurchaseFail("Store Manager is null for" + itemId + ", purchase failed. :(");
      }
    } 
    else 
    {
      OnPurchaseFail("No success callback for item " + itemId);
    }
  }

  public static int GetPremiumCostFromTimeSpan(System.TimeSpan span)
  {
    int premium = 3;
    float total = (float)span.TotalMinutes;

    if (total <= 30f) 
    {
      float p = TTUtils.MapRange (total, 1f, 30f, 1f, 25f);
      premium = Mathf.FloorToInt (p);

    } 
    else 
    {
      float p = TTUtils.MapRange (total, 30f, 12f * 60f, 25f, 90f);
      premium = Mathf.FloorToInt(p);
    }
    return premium;
  }

  public class GoogleReceipt
  {
    public System.Object data;
    public string signature;
  }

  public class GooglePurchaseTemplate
  {
    public string originalJson;
    public string orderId; 			/// Empty from testpurchases.
    public string signature;
  }

  public string GetLocalizedPriceString(string productId)
  {
    string localizedPriceString = "$";

    if (controller != null && controller.products != null && controller.products.all != null &&
      controller.products.all.Length > 0)
    {
        foreach (var product in controller.products.all)
        {
          if (product != null && product.definition != null && product.definition.id == productId)
          {
            localizedPriceString = product.metadata.localizedPriceString;
            break;
          }
        }
    }

    return localizedPriceString;
  }

  void OldJalveNexValidatePurchaseAndroid(GooglePurchaseTemplate googlePurchaseTemplate)
  {
    ReceiptValidationRequest request = new ReceiptValidationRequest();
    request.platform = "android";
    request.googleReceipt.data = Newtonsoft.Json.JsonConvert.DeserializeObject(googlePurchaseTemplate.originalJson);
    request.googleReceipt.signature = googlePurchaseTemplate.signature;

    bool isTestPurchase = false;
    if (string.IsNullOrEmpty (googlePurchaseTemplate.orderId)) {
      isTestPurchase = true;
    }

    SendValidationRequest<GoogleReceiptValidationResponse>(request, 
      (GoogleReceiptValidationResponse response) =>
      {
        if (response.status == 0)
        {
          Logger.Debug("[IAP] Comparing " + response.productId + " to " + _lastProductId);
          if (response.productId == _lastProductId)
          {
            ReportPurchaseToAnalytics(response.productId, response.orderId, JsonConvert.SerializeObject(request.googleReceipt), "Success", isTestPurchase);
            UnlockProduct(_lastStoreItemId);
          }
          else
          {
            ReportPurchaseToAnalytics(response.productId, response.orderId, JsonConvert.SerializeObject(request.googleReceipt), "Success", isTestPurchase);
            OnPurchaseFail("Invalid product");
          }
        }
        else
        {
          string error = response.status.ToString();
          OnPurchaseFail(error);
        }
      });
  }

  public class ReceiptValidationRequest
  {
    public string platform;
    public string appleReceiptBase64String;
    public GoogleReceipt googleReceipt = new GoogleReceipt();
  }

  public class GoogleReceiptValidationResponse
  {
    public string orderId;
    public string packageName;
    public string productId;
    public long purchaseTime;
    public int purchaseState;
    public string purchaseToken;
    public int status;
    public string service;
  }
  
  void SendValidationRequest<T>(ReceiptValidationRequest request, System.Action<T> onValidResponse)
  {
    string url = "https://api.studio.example/photofinish/validatereceipt";
    
    int maxRetries = 2;
    TTWebApi.Call<ReceiptValidationRequest, T>(url, request,
      (T response) =>
      {
        onValidResponse(response);
      },
      () =>
      {
        OnPurchaseFail("Server failure");
      }, maxRetries);
  }
}
