/*
 * Creates one persistent ad object before the first scene loads. It initializes the Google Mobile
 * Ads SDK with the Android or iOS app ID, then requests a top banner and an interstitial. Awake
 * stores the instance that GetInstance returns, so callers such as the result screen depend on
 * this startup having run. Closing an interstitial destroys it and requests a fresh one.
 * ShowInterAd counts its calls and shows the ad only on every fourth. When Util.DEBUG_AD is
 * nonzero no SDK call is made and no ad is requested.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // 設定値

    private const int _INTER_AD_CNT = 4;

    /// <summary>
    /// iOS IDs; RequestBannerAd and RequestInterAd use them on every platform other than Android,
    /// the editor included.
    /// </summary>
    private const string _IOS_APP_ID           = "ca-app-pub-XXXXXXXXXXXXXXXX~IOS_APP_ID";
    private const string _IOS_UNIT_BANNER_ID   = "ca-app-pub-XXXXXXXXXXXXXXXX/IOS_BANNER_UNIT_ID";
    private const string _IOS_UNIT_INTER_ID    = "ca-app-pub-XXXXXXXXXXXXXXXX/IOS_INTER_UNIT_ID";

    /// <summary>
    /// Android IDs, chosen only when Application.platform reports Android.
    /// </summary>
    private const string _ANDROID_APP_ID        = "ca-app-pub-XXXXXXXXXXXXXXXX~ANDROID_APP_ID";
    private const string _ANDROID_UNIT_BANNER_ID= "ca-app-pub-XXXXXXXXXXXXXXXX/ANDROID_BANNER_UNIT_ID";
    private const string _ANDROID_UNIT_INTER_ID = "ca-app-pub-XXXXXXXXXXXXXXXX/ANDROID_INTER_UNIT_ID";

    // ------------------------------------------------------------------------
    // メンバ変数

    // -----
    // インスタンス

    private static AdManager _adManager;

    // ------------------
    // 全画面広告ロード回数

    private int _interCnt;

    /// <summary>
    /// Current interstitial. Each RequestInterAd call replaces it with a new, not yet loaded
    /// object, and ClosedInterAd and ShowInterAd destroy the old one first.
    /// </summary>
    private InterstitialAd _interAd;

    // ------------------------------------------------------------------------
    // 組込関数

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void CreateInstance()
    {
        // Adding the component runs Awake at once, which registers the instance before any scene
        // script asks for it.
        GameObject adObj = new GameObject("AdManager", typeof(AdManager));
        if (adObj == null)
        {
            Debug.Log("AdManager 初期化失敗");
        }
    }

    public static AdManager GetInstance()
    {
        return _adManager;
    }

    void Awake()
    {
        // Stored before the debug return, so GetInstance still works when ads are switched off.
        _adManager = this;
        _interCnt = 0;

        // Keeps the manager, with its loaded ads and call count, across scene changes.
        DontDestroyOnLoad(_adManager);

        // debug
        if (Util.DEBUG_AD != 0)
        {
            // Debug exit: no SDK init and no requests, so _interAd stays null.
            return;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            MobileAds.Initialize(_ANDROID_APP_ID);
        }
        else
        {
            MobileAds.Initialize(_IOS_APP_ID);
        }

        RequestBannerAd();
        RequestInterAd();
    }

    private void RequestBannerAd() 
    {
        string unit = _IOS_UNIT_BANNER_ID;
        if (Application.platform == RuntimePlatform.Android)
        {
            unit = _ANDROID_UNIT_BANNER_ID;
        }

        // The view is kept only in this local, and nothing in this class hides or destroys it.
        BannerView banner = new BannerView(unit, AdSize.Banner, AdPosition.Top);

        AdRequest.Builder builder = new AdRequest.Builder();
        // With DEBUG_AD_TEST at 1, the listed devices are registered before Build so the request
        // carries them.
        if (Util.DEBUG_AD_TEST == 1)
        {
            TestMode(ref builder);
        }

        AdRequest request = builder.Build();
        banner.LoadAd(request);
    }

    private void RequestInterAd()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            _interAd = new InterstitialAd(_ANDROID_UNIT_INTER_ID);
        }
        else
        {
            _interAd = new InterstitialAd(_IOS_UNIT_INTER_ID);
        }

        AdRequest.Builder builder = new AdRequest.Builder();
        if (Util.DEBUG_AD_TEST == 1)
        {
            TestMode(ref builder);
        }

        AdRequest request = builder.Build();

        // Closedは×を押して終わった時のみ
        _interAd.OnAdClosed += ClosedInterAd;

        // A failed load only logs. The next ShowInterAd call finds the ad not loaded and requests
        // it again.
        _interAd.OnAdFailedToLoad += FailedInterAd;
        _interAd.OnAdLeavingApplication += LeavingInterAd;

        // Loading runs asynchronously; IsLoaded stays false until it completes.
        _interAd.LoadAd(request);
    }

    // ------------------------------------------------------------------------
    // 全画面広告-メソッド

    private void ClosedInterAd(object sender, System.EventArgs args)
    {
        // The closed ad is released before RequestInterAd overwrites the field with a new one.
        if (_interAd != null)
        {
            _interAd.Destroy();
        }

        RequestInterAd();
    }

    private void FailedInterAd(object sender, System.EventArgs args)
    {
        Debug.Log ("AdMob 広告ロード 失敗");
    }

    private void LeavingInterAd(object sender, System.EventArgs args)
    {
        Debug.Log ("AdMob アプリを離れた");
    }

    private void TestMode(ref AdRequest.Builder builder) 
    {
        builder.AddTestDevice("SIMULATOR");

        if (Application.platform == RuntimePlatform.Android)
        {
            builder.AddTestDevice("ANDROID_TEST_DEVICE_ID");
        }
        else
        {
            builder.AddTestDevice("IOS_TEST_DEVICE_ID_1");
            builder.AddTestDevice("IOS_TEST_DEVICE_ID_2");
            builder.AddTestDevice("IOS_TEST_DEVICE_ID_3");
        }
    }

    // ------------------------------------------------------------------------
    // public-メソッド

    public void ShowInterAd()
    {
        // Counts every call, including calls that find no loaded ad.
        _interCnt++;

        // When the ad is missing or still loading, a stale one is destroyed and a new request
        // starts. Nothing is shown this time, even on a fourth call.
        if (_interAd == null || !_interAd.IsLoaded())
        {
            if (_interAd != null && !_interAd.IsLoaded())
                _interAd.Destroy();

            Debug.Log("AdMob 全画面広告の準備ができていない");            
            RequestInterAd();
            return;
        }

        // With _INTER_AD_CNT at 4, calls 1 to 3 pass silently and call 4 shows. If call 4 found no
        // ad, the next chance is call 8.
        if (_interCnt % _INTER_AD_CNT == 0)
        {
            _interAd.Show();
        }        
    }
}
