using UnityEngine;
using System;
using TiltingPoint;

public class TTNativeUtils : MonoBehaviour
{
  const string PREFS_KEY_IDFA = "jalvenex.idfa";
  const string PREFS_KEY_IDFV = "jalvenex.idfv";
  const string PREFS_KEY_ANDROID_ID = "jalvenex.androidId";
  const string PREFS_KEY_GAID = "jalvenex.gaid";
  const string PREFS_KEY_HASLAUNCHED = "jalvenex.haslaunched";
  const string PREFS_KEY_IPADDRESS = "jalvenex.ipaddress";

  TTLocale _localeInfo;

  public static TTNativeUtils Instance;

  void Awake()
  {
    Instance = this;

    AndroidJNIHelper.debug = true;

    TiltingPointSDK.Instance.OnAndroidPermissionCallback += OnAndroidPermissionCallback;
  }

  void OnDestroy()
  {
    TiltingPointSDK.Instance.OnAndroidPermissionCallback -= OnAndroidPermissionCallback;
  }

  void OnAndroidPermissionCallback(System.Collections.Generic.List<PermissionsRequestResult> requestResult)
  {
    Debug.Log("received Android Permission callback, " + requestResult);

    bool hasWriteExternalStorage = false;
    bool hasReadExternalStorage = false;
    bool hasGetAccounts = false;

    foreach (var result in requestResult)
    {
      if (result.NeverAskAgain)
      {
        UserDataManager.Instance.userData.hasDeniedAndroidPermissions = true;
        break;
      }
      else
      {
        if (result.Status == TPNativePermissions.PermissionStatus.Granted)
        {
          if (result.Permission == "android.permission.GET_ACCOUNTS")
          {
            hasGetAccounts = true;
          }
          else
          if (result.Permission == "android.permission.WRITE_EXTERNAL_STORAGE")
          {
            hasWriteExternalStorage = true;
          }
          else
          if (result.Permission == "android.permission.READ_EXTERNAL_STORAGE")
          {
            hasReadExternalStorage = true;
          }
        }
      }
    }

    Logger.Info(string.Format("Permissions checks: acts {0} write {1} read {2}", hasGetAccounts, hasWriteExternalStorage, hasReadExternalStorage), "cyan");
  }

  public bool HasAndroidPermissions()
  {
    bool hasAccess = false;

    TPNativePermissions.StatusResponse GET_ACCOUNTS = TiltingPointSDK.Instance.GetAndroidPermissionStatus("android.permission.GET_ACCOUNTS");
    TPNativePermissions.StatusResponse WRITE_EXTERNAL_STORAGE = TiltingPointSDK.Instance.GetAndroidPermissionStatus("android.permission.WRITE_EXTERNAL_STORAGE");
    TPNativePermissions.StatusResponse READ_EXTERNAL_STORAGE = TiltingPointSDK.Instance.GetAndroidPermissionStatus("android.permission.READ_EXTERNAL_STORAGE");

    if (     GET_ACCOUNTS == TPNativePermissions.StatusResponse.Granted &&
             WRITE_EXTERNAL_STORAGE == TPNativePermissions.StatusResponse.Granted &&
             READ_EXTERNAL_STORAGE == TPNativePermissions.StatusResponse.Granted
      )
    {
      hasAccess = true;
    }

    return hasAccess;
  }

  public void GoToAndroidSettings()
  {
    TiltingPointSDK.Instance.GotoAppSettings();
  }

  public void RequestPermissions()
  {
    if (UserDataManager.Instance.userData.hasDeniedAndroidPermissions)
    {
      GoToAndroidSettings();
    }
    else
    {
      TiltingPointSDK.Instance.RequestAndroidPermissions(new string[]{
                                                         "android.permission.GET_ACCOUNTS",
                                                         "android.permission.WRITE_EXTERNAL_STORAGE",
                                                         "android.permission.READ_EXTERNAL_STORAGE"
      });
    }
  }

  public string GetIDFA()
  {
    return System.Guid.NewGuid().ToString();
  }

  public string GetIDFV()
  {
    return System.Guid.NewGuid().ToString();
  }

  public string GetAndroidId()
  {
    string key = PREFS_KEY_ANDROID_ID;
    if (PlayerPrefs.HasKey(key))
    {
      return PlayerPrefs.GetString(key);
    }

    string id = Guid.NewGuid().ToString();

#if UNITY_EDITOR || UNITY_IOS
#else
    id = NativeUtils.GetAndroidID();
    if(!string.IsNullOrEmpty(id))
    {
      PlayerPrefs.SetString(PREFS_KEY_ANDROID_ID, id);
    }
#endif

    return id;
  }

  public string GetGoogleAdvertisingId()
  {
    string key = PREFS_KEY_GAID;
    if (PlayerPrefs.HasKey(key))
    {
      return PlayerPrefs.GetString(key);
    }

    string id = Guid.NewGuid().ToString();

#if UNITY_EDITOR || UNITY_IOS
#else
    id = NativeUtils.GetGoogleAdvertisingIdSynchronous();

    // Ignore empty values
    if (!string.IsNullOrEmpty(id))
    {
      PlayerPrefs.SetString(PREFS_KEY_GAID, id);
    }
#endif

    return id;
  }

  public bool IsFirstLaunch()
  {
    bool isFirstLaunch = true;
    if (PlayerPrefs.HasKey(PREFS_KEY_HASLAUNCHED))
    {
      isFirstLaunch = false;
    }
    else
    {
      PlayerPrefs.SetInt(PREFS_KEY_HASLAUNCHED, 1);
    }

    return isFirstLaunch;
  }

  public string GetIpAddress()
  {
    string ipAddress = "0.0.0.0";
    if (PlayerPrefs.HasKey(PREFS_KEY_IPADDRESS))
    {
      ipAddress = PlayerPrefs.GetString(PREFS_KEY_IPADDRESS);
    }
    else
    {
      ipAddress = UnityEngine.Network.player.ipAddress;
    }

    return ipAddress;
  }

  public TTLocale GetLocaleInfo()
  {
    if (_localeInfo == null)
    {
      _localeInfo = new TTLocale();
    }

    if (PlayerPrefs.HasKey(PlayerPrefKeys.CountryCodeOverride))
    {
      _localeInfo.Region = PlayerPrefs.GetString(PlayerPrefKeys.CountryCodeOverride);
    }

    return _localeInfo;
  }

  public void CancelAllLocalNotifications()
  {
#if UNITY_EDITOR || UNITY_IOS
#else
    AndroidLocalNotification.CancelAllNotifications();
#endif
  }

  public int ScheduleLocalNotification(string title, string message, int timeInSecs)
  {
    int id = PlayerPrefs.GetInt (PlayerPrefKeys.UniqueLocalNotifId, 0);
    id++;
    PlayerPrefs.SetInt (PlayerPrefKeys.UniqueLocalNotifId, id);

#if UNITY_EDITOR || UNITY_IOS
#else
    AndroidLocalNotification.SendNotification(id, timeInSecs, title, message);
#endif
    return id;
  }

  public void KillNotificationById(int notifId)
  {
#if UNITY_EDITOR || UNITY_IOS
#else
    AndroidLocalNotification.CancelNotification(notifId);
#endif
  }

  public void ShareMedia(string msg, Texture2D tex = null)
  {
    if (Application.isEditor)
    {
      // Nothing
    }
    else if (tex != null)
    {
      Logger.Info("Got into share media", "cyan");
      Debug.Log("UNISHARE: started");
      string destination = Application.persistentDataPath + "/" + System.Guid.NewGuid();
      System.IO.File.WriteAllBytes(destination, tex.EncodeToPNG());
      Debug.Log("UNISHARE FILE EXISTS: " + System.IO.File.Exists(destination));
      AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
      AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
      intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
      AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
      Debug.Log("UNISHARE FILE PATH: " + "file://" + destination);
      AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
      intentObject.Call<AndroidJavaObject>("setType", "image/png");
      intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), msg);
      AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");
      currentActivity.Call("startActivity", chooser);
    }
  }

  public void Email(string subject, string body, Texture2D tex = null)
  {
    Application.OpenURL("mailto:feedback@example.com?subject=" + WWW.EscapeURL(subject).Replace("+", "%20") + "&body=" + WWW.EscapeURL(body).Replace("+", "%20"));
  }
}

public class TTLocale
{
  public string LanguageId;
  public string Language;
  public string Region;
  public string CurrencyCode;
  public string CurrencySymbol;

  public TTLocale()
  {
    LanguageId = PreciseLocale.GetLanguageID();
    Language = PreciseLocale.GetLanguage();
    string region = PreciseLocale.GetRegion();
    Region = string.IsNullOrEmpty(region) ? "US" : region;
    CurrencyCode = PreciseLocale.GetCurrencyCode();
    CurrencySymbol = PreciseLocale.GetCurrencySymbol();
  }
}
