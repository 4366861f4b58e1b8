/*
 * Checks a promo code against the valid_codes list in freshly downloaded dynamic data and reports
 * SUCCESS, FAIL_ALREADYUSED or FAIL_DOESNTEXIST through a callback. Input is blocked while the
 * download runs. A successful code is recorded on the user and tracked as an analytics event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class OfferCodeManager : MonoBehaviour {

    public static OfferCodeManager Instance;

    private Action<CodeResult> _onCheckComplete;
    private string _codeToCheck = string.Empty;

    void Awake() {
        Instance = this;
    }

    public void CheckCode(string toCheck, Action<CodeResult> onCheckComplete) {
        // Only one check is tracked at a time: a new call replaces the stored code and callback.
        _codeToCheck = toCheck;
        _onCheckComplete = onCheckComplete;

        InputThief.Instance.Activate(iLoc.T("lblCodeChecking", new iLocHash("code", toCheck)), Direction.Center);

        TTDynamicData.OnDataDownloaded += OnDataDownloaded;
        TTDynamicData.GetDynamicDataFromWeb(45);

    }

    void OnDataDownloaded(Dictionary<string, JObject> friendlyDictionary) {
        // Unsubscribing first makes this handler run once per CheckCode call.
        TTDynamicData.OnDataDownloaded -= OnDataDownloaded;
        InputThief.Instance.Deactivate();

        CodeResult result = CodeResult.FAIL_DOESNTEXIST;

        Logger.Info("OnDataDownloaded ...", "cyan");
        foreach(KeyValuePair<string, JObject> kv in friendlyDictionary) {
            Logger.Info(kv.Key, "pink");
        }

        if(friendlyDictionary.ContainsKey("offer_codes")) {
            Logger.Info("OnDataDownloaded ... found offer_codes", "cyan");

            try {
                var offerCodeList = friendlyDictionary["offer_codes"];
                var offerListDict = offerCodeList.ToObject<Dictionary<string, List<string>>>();
                if(offerListDict.ContainsKey("valid_codes")) {
                    var validCodeList = offerListDict["valid_codes"];
                    foreach(var validCode in validCodeList) {
                        // The comparison ignores case, but the used-code check and the stored code
                        // use the server's spelling.
                        if(validCode.ToLower() == _codeToCheck.ToLower()) {
                            User ud = UserDataManager.Instance.userData;
                            if(ud.usedCodes.Contains(validCode)) {
                                result = CodeResult.FAIL_ALREADYUSED;
                            }
                            else {
                                result = CodeResult.SUCCESS;
                                UserDataManager.Instance.userData.AddCode(validCode);

                                TTAnalyticsManager.Instance.TrackAdjustEvent("PromoCode", "promo_code", validCode.ToUpper());
                            }
                            break;
                        }
                    }
                }
            }
            catch(Exception e) {
                Logger.Exception(e);
            }
        }
        else {
            Logger.Warning("No offer_codes found.");
        }

        _onCheckComplete.Invoke(result);
    }
}
