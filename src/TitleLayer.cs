/*
 * Title screen that fills up to four promotion icon slots from a text list fetched over HTTP. When
 * the request fails, it uses four built-in entries instead. IconAd picks the entries, GetIconImg
 * downloads each picture into its slot, and BtnIcon opens the store URL at the tapped index of
 * _dispIconList. A slot stays hidden until its picture arrives, while its name text is set right
 * away.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

public class TitleLayer : LayerBase
{
    // ------------------------------------------------------------------------
    // 設定値

    private const string _APP_NAME          = "downhill";
    /// <summary>
    /// Android fetches the second list; every other platform fetches the first.
    /// </summary>
    private const string _ICON_URL_IOS      = "https://icons.example/icon/txt/list_ios.txt";
    private const string _ICON_URL_ANDROID  = "https://icons.example/icon/txt/list_android.txt";
    /// <summary>
    /// {0} takes field 0 of a built-in entry on iOS and field 1 on Android.
    /// </summary>
    private const string _localiOSUrl       = "https://itunes.apple.com/app/apple-store/id{0}?pt=PROVIDER_TOKEN&ct=ic&mt=8";
    private const string _localAndroidUrl   = "https://play.google.com/store/apps/details?id=com.example.{0}";
    
    /// <summary>
    /// Field 0 fills the iOS URL, field 1 the Android URL, and field 2 is the label shown under the
    /// icon.
    /// </summary>
    private static readonly string[] _localIcon1 = { "APP_STORE_ID_1", "tarzan", "ターザン" };
    private static readonly string[] _localIcon2 = { "APP_STORE_ID_2", "freekick1", "直接FK" };
    private static readonly string[] _localIcon3 = { "APP_STORE_ID_3", "expert", "達人サーブ" };
    private static readonly string[] _localIcon4 = { "APP_STORE_ID_4", "transform", "七変化" };

    // ------------------------------------------------------------------------
    // メンバ変数

    public RawImage[] _iconList;
    public Text[] _iconNameList;
    public Image _iconNew;

    /// <summary>
    /// The order matches slot index, which BtnIcon relies on.
    /// </summary>
    private List<IconObject> _dispIconList = new List<IconObject>();

    // ------------------------------------------------------------------------
    // 組込関数

    void Start()
    {
        // Assumes at least four slots in _iconList.
        for (int i = 0; i < 4; i++)
        {
            _iconList[i].gameObject.SetActive(false);
        }

        _iconNew.gameObject.SetActive(false);

        StartCoroutine(IconAd());
    }

    private void TestFilter()
    {
    }

    private IEnumerator IconAd()
    {
        string iconUrl = _ICON_URL_IOS;
        if (Application.platform == RuntimePlatform.Android)
        {
            iconUrl = _ICON_URL_ANDROID;
            Debug.Log("----- Android です");
        }

        UnityWebRequest request = UnityWebRequest.Get(iconUrl);
        request.method = "GET";
        yield return request.SendWebRequest();

        // Any network or HTTP error switches to the built-in icons.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("Iconテキスト取得エラー : " + request.error);
            LocalIcon();
        }
        else
        {
            // Each line is space-separated fields; field 0 is compared to the app name and field 5
            // is a weight, so a later line without it goes into no pool.
            string[] strings = request.downloadHandler.text.Split('\n');

            int i = 0;
            List<string> iconList = new List<string>();
            foreach (string str in strings) 
            {
                string[] val = str.Split(' ');
                // Lines for this app itself are never promoted.
                if (val[0].Equals(_APP_NAME))
                {
                    continue;
                }

                // Lines with fewer than five fields are skipped and not counted.
                if (val.Length < 5)
                {
                    continue;
                }

                i++;
                // The first accepted line always takes slot 0, whatever its weight.
                if (i == 1)
                {
                    _dispIconList.Add(new IconObject(val));
                    continue;
                }

                // Weights 3 and 1 put 4 lines in the pool, so the first draw picks the weight-3
                // app three times in four. A non-integer field 5 makes int.Parse throw.
                int weight = val.Length > 5 ? int.Parse(val[5]) : 0;
                for (int j = 0; j < weight; j++) 
                {
                    iconList.Add(str);
                }
            }

            // Fills up to four slots, stopping once every app of the pool is shown, as RandomIdx
            // would then find none.
            int rest = 4 - _dispIconList.Count;
            for (int i2 = 0; i2 < rest; i2++)
            {
                // An empty pool passes TrueForAll at once, leaving only the first line shown.
                if (iconList.TrueForAll(str => _dispIconList.Exists(icon => str.Split(' ')[0].Equals(icon.GetAppId()))))
                {
                    break;
                }

                int index = RandomIdx(iconList);
                string[] val = iconList[index].Split(' ');
                _dispIconList.Add(new IconObject(val));
            }

            int dispNo = 0;
            foreach (IconObject icon in _dispIconList) 
            {
                // Pictures load in separate coroutines and may finish in any order; the passed
                // index fixes each slot.
                StartCoroutine(GetIconImg(icon.GetImgUrl(), dispNo));
                _iconNameList[dispNo].text = icon.GetName();
                dispNo++;
            }
        }

        request.Dispose();
    }

    private int RandomIdx(List<string> iconList)
    {
        // Int Range excludes the upper bound, so Count lets every pool entry be drawn.
        int rndm = Random.Range(0, iconList.Count);
        string str = iconList[rndm];

        string[] val = str.Split(' ');
        bool overlap = false;
        foreach (IconObject icon in _dispIconList) 
        {
            if (val[0].Equals(icon.GetAppId()))
            {
                overlap = true;
            }
        }

        // Redraws from the whole pool, so heavier apps stay likelier after a clash.
        if (overlap)
        {
            rndm = RandomIdx(iconList);
        }

        return rndm;
    }

    IEnumerator GetIconImg(string url, int idx)
    {
        UnityWebRequest req = UnityWebRequestTexture.GetTexture(url);        
        yield return req.SendWebRequest();

        // 失敗
        if (req.isNetworkError || req.isHttpError)
        {
            Debug.Log("Icon画像取得エラー : " + req.error);
        }
        // 成功
        else
        {
            _iconList[idx].texture = DownloadHandlerTexture.GetContent(req);
            _iconList[idx].gameObject.SetActive(true);
            // The _iconNew image appears only with slot 0, the first accepted line.
            if (idx == 0)
            {
                _iconNew.gameObject.SetActive(true);
            }
        }

        req.Dispose();
    }

    public void BtnIcon(int idx)
    {
        Debug.Log("BtnIcon : " + idx);
        Application.OpenURL(_dispIconList[idx].GetStoreUrl()); 
    }

    void LocalIcon()
    {
        GameObject canvas = GameObject.Find("Canvas");

        List<string[]> localIconList = new List<string[]>();
        localIconList.Add(_localIcon1);
        localIconList.Add(_localIcon2);
        localIconList.Add(_localIcon3);
        localIconList.Add(_localIcon4);

        for (int i = 0; i < 4; i++) 
        {
            foreach (Transform obj in canvas.transform) 
            {
                // A slot is filled and an entry added only when its LocalIcon child exists.
                if (obj.name == "LocalIcon" + (i + 1))
                {
                    _iconList[i].texture = obj.GetComponent<Image>().mainTexture;
                    _iconList[i].gameObject.SetActive(true);
                    _iconNameList[i].text = localIconList[i][2];

                    string storeUrl = string.Format(_localiOSUrl, localIconList[i][0]);
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        storeUrl = string.Format(_localAndroidUrl, localIconList[i][1]);
                    }
                    // Only the store URL is kept, since BtnIcon needs nothing more.
                    _dispIconList.Add(new IconObject(storeUrl));
                }
            }
        }
    }
}
