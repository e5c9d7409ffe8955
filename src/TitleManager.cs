using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using KM2;

/// <summary>
/// Title manager.
/// </summary>
public class TitleManager : MonoBehaviour
{
    // アセットのバージョン
    [SerializeField]
    private Text txtVersion;
    [SerializeField]
    private string assetVersion = "1.0.0";
    [SerializeField]
    private string assetVersionAndroid = "1.0.0";
    [SerializeField]
    [Header("*AssetBundle Settings")]
    private bool debugAssetdl = false;
    private bool assetDlOnce = true;
    private bool assetSizeOnece = true;
    [SerializeField]
    private Text txtDownloadInfo;
    [SerializeField]
    private Text txtDownloadState;
    [SerializeField]
    private Image imgDownloadBar;
    [SerializeField]
    private Text txtDownloadIndex;
    [SerializeField]
    private Text txtDownloadSize;
    [SerializeField]
    private string strDifferential;
    [SerializeField]
    private string strDifferentialName;
    [SerializeField]
    private string[] assetsName;
    [SerializeField]
    private string[] assetsNameAndroid;
    private bool isDownload;
    private string strVersionKey = string.Empty;
    private string strDlSize = string.Empty;
    private uint unumDifCount;
    private int numAssetVersion = -1;
    private bool isLoadScene = false;
    [SerializeField]
    [Header("Canvas:Logo")]
    private Animator animLogo;
    private AnimatorStateInfo stateLogo;
    [SerializeField]
    private Button btnLogoSkip;

    [SerializeField]
    [Header("Audio")]
    private AudioSource AdS;
    [SerializeField]
    private AudioClip[] clips;
    [SerializeField]
    private AudioClip bgm;

    [SerializeField]
    [Header("キャッシュクリア")]
    private Button btnOk;
    [SerializeField]
    private Button btnCancel;

    [SerializeField]
    [Header("ポップアップ")]
    private Text txtPopMain;
    [SerializeField]
    private Text txtPopAlert;

    [SerializeField]
    [TextArea]
    private string[] strPopMainTop;
    [SerializeField]
    [TextArea]
    private string[] strPopMainBot;
    [SerializeField]
    [TextArea]
    private string[] strPopMainAlert;
    [SerializeField]
    [TextArea]
    private string[] strPopMainUp;

    [SerializeField]
    private GameObject objOk;
    [SerializeField]
    private GameObject objCancel;

    [SerializeField]
    [Header("ローカライズ")]
    private Languages[] localizeText;
    [SerializeField]
    private Text txtCacheResult;
    private int languageNum = 0;

    [SerializeField]
    [Header("*読み込みシーン名")]
    string thisScene = "Title_Download";
    [SerializeField]
    string MenuScene = "Title_Menu";
    [SerializeField]
    string SimpleMode = "SimpleMode";

    private bool isComplete = false;
    private bool canLoad = false;
    private bool canClearCache = true;

    [System.Serializable]
    public class Languages
    {
        public string objectName;
        public Text objectText;
        [TextArea]
        public string[] localize;
    }

    // なにかがキャリブレ中
    private static bool isCalibration = false;
    public static bool IsCalibration
    {
        get { return isCalibration; }
        set { isCalibration = value; }
    }

    // ====================

    void Awake()
    {
        if (!PlayerPrefs.HasKey("Language"))
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    PlayerPrefs.SetInt("Language", 0);
                    break;
                case SystemLanguage.Korean:
                    PlayerPrefs.SetInt("Language", 2);
                    break;
                case SystemLanguage.ChineseSimplified:
                    PlayerPrefs.SetInt("Language", 2);
                    break;
                case SystemLanguage.ChineseTraditional:
                    PlayerPrefs.SetInt("Language", 2);
                    break;
                default:
                    PlayerPrefs.SetInt("Language", 1);
                    break;
            }

        }

        switch (Screen.orientation)
        {
            case ScreenOrientation.Portrait:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.PortraitUpsideDown:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.LandscapeLeft:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
            case ScreenOrientation.LandscapeRight:
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                break;
        }

        if(Screen.sleepTimeout != SleepTimeout.NeverSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            switch (PlayerPrefs.GetInt("Language"))
            {
                case 0:
                    languageNum = 0;
                    break;
                case 1:
                    languageNum = 1;
                    StartCoroutine(StartLocalization());
                    break;
                case 2:
                    languageNum = 2;
                    StartCoroutine(StartLocalization());
                    break;
                default:
                    StartCoroutine(StartLocalization());
                    break;
            }
        }
        else
        {
            languageNum = 0;
        }

        // アセットバンドル初期化
        AssetBundleManager.Initialize("https://cdn.example/apps/oneroomvr_uniform/assetbundle/" + assetVersionAndroid + "/android/");

        strVersionKey = assetVersionAndroid;
        Debug.Log("First" + strVersionKey);
        txtVersion.text = "v" + strVersionKey;
        ScreenFadeManager.Instance.AudioPlay(bgm);

        if (!PlayerPrefs.HasKey("FirstDL" + strVersionKey))
        {
            animLogo.SetBool("Flag", true);
        }
        else{
            animLogo.SetBool("Flag", false);
        }

        if (!PlayerPrefs.HasKey("CardBoard"))
        {
            PlayerPrefs.SetInt("CardBoard",1);
        }
        if (!PlayerPrefs.HasKey("Quality"))
        {
            PlayerPrefs.SetInt("Quality", 2);
        }
        if (!PlayerPrefs.HasKey("TCVR"))
        {
            PlayerPrefs.SetInt("TCVR", 1);
        }
        if (!PlayerPrefs.HasKey("Language"))
        {
            PlayerPrefs.GetInt("Language", 0);
        }

        isComplete = true;
        canLoad = true;
        assetDlOnce = true;
        assetSizeOnece = true;
        isLoadScene = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isComplete) stateLogo = animLogo.GetCurrentAnimatorStateInfo(1);
        else stateLogo = animLogo.GetCurrentAnimatorStateInfo(0);

        if (stateLogo.IsTag("DLC"))
        {
            if (assetSizeOnece)
            {
                assetSizeOnece = false;

                // ネットワーク通信できるか
                if (NetworkCheck())
                {
                    ScreenFadeManager.Instance.Loading(true);

                    string[] _name = null;

#if UNITY_ANDROID
					    	Debug.Log("android");
					    	_name = assetsNameAndroid;
#elif UNITY_IOS
                            _name = assetsName;
#else
                            _name = assetsName;
#endif
                    AssetBundleManager.DownloadAssetBundle(strDifferential, delegate (uint downloadedBytes, uint totalBytes, int fileIndex, int dlLength, bool completed, string error)
                    {
                        if (!string.IsNullOrEmpty(error))
                        {
                            Debug.Log("Download error: E-01");
                            ScreenFadeManager.Instance.Loading(false);
                            OnDownloading(downloadedBytes, totalBytes, fileIndex, dlLength, completed, error);
                        }
                        else if (completed)
                        {
                            strDifferentialName += "_android";
                            ScreenFadeManager.Instance.Loading(false);

                            ABDM.ABDifferentialData data = AssetBundleManager.GetAsset<ABDM.ABDifferentialData>(strDifferential, strDifferentialName);

                            numAssetVersion = data.DifferentialSize.Count - 1;
                            int _idx = 0;

                            if (PlayerPrefs.HasKey("AssetVersion"))
                            {
                                if (PlayerPrefs.HasKey("FirstDL" + strVersionKey))
                                {
                                    _idx = PlayerPrefs.GetInt("AssetVersion");
                                    Debug.Log("Device Verdion " + _idx + "\n" + "New Version " + (data.DifferentialSize.Count - 1));
                                }
                                else
                                {
                                    PlayerPrefs.DeleteKey("AssetVersion");
                                    Debug.Log("Device Version Old" + "\n" + "New Version " + (data.DifferentialSize.Count - 1));
                                }
                            }
                            else
                            {
                                Debug.Log("Device Version nothing" + "\n" + "New Version " + (data.DifferentialSize.Count - 1));
                            }

                            ABDM.DifInfo _dif = ABDM.DifferentialData.CalculateDifferential(data, _idx);
                            unumDifCount = _dif.count;
                            strDlSize = CalculateBytes(_dif.sumSize);
                            if (_dif.sumSize != 0)
                            {
                                // ＤＬ容量を表示

                                if (PlayerPrefs.HasKey("FirstDL" + strVersionKey))
                                {
                                    txtPopMain.text = "\n" + strPopMainUp[languageNum];
                                    txtPopMain.text += strDlSize;
                                    objCancel.SetActive(false);

                                    Vector3 _vec = objOk.GetComponent<RectTransform>().position;
                                    _vec = new Vector3(0f, _vec.y, _vec.z);
                                    objOk.GetComponent<RectTransform>().position = _vec;

                                }
                                else
                                {
                                    txtPopMain.text = strPopMainTop[languageNum];
                                    txtPopMain.text += strDlSize + "\n";
                                    txtPopMain.text += strPopMainBot[languageNum];
                                }
                                animLogo.SetTrigger("PopOn");
                            }
                            else if (PlayerPrefs.HasKey("FirstDownload"))
                            {
                                // 差分アセットバンドルなし
                                if (!PlayerPrefs.HasKey("FirstDL" + strVersionKey))
                                {
                                    txtPopMain.text = strPopMainAlert[languageNum];
                                    txtPopAlert.enabled = false;
                                    objOk.SetActive(false);
                                    objCancel.SetActive(false);
                                    animLogo.SetTrigger("PopOn");
                                }
                                else
                                {
                                    animLogo.SetTrigger("DirectCheck");
                                }
                            }
                            else
                            {
                                txtPopMain.text = strPopMainAlert[languageNum];
                                txtPopAlert.enabled = false;
                                objOk.SetActive(false);
                                objCancel.SetActive(false);
                                animLogo.SetTrigger("PopOn");
                            }
                        }
                    });
                }
                else if (PlayerPrefs.HasKey("FirstDownload"))
                {
                    if (!PlayerPrefs.HasKey("FirstDL" + strVersionKey))
                    {
                        txtPopMain.text = strPopMainAlert[languageNum];
                        txtPopAlert.enabled = false;
                        objOk.SetActive(false);
                        objCancel.SetActive(false);
                        animLogo.SetTrigger("PopOn");
                    }
                    else
                    {
                        animLogo.SetTrigger("DirectCheck");
                    }
                }
                else
                {
                    txtPopMain.text = strPopMainAlert[languageNum];
                    txtPopAlert.enabled = false;
                    objOk.SetActive(false);
                    objCancel.SetActive(false);
                    animLogo.SetTrigger("PopOn");
                }
            }
        }
        else if (stateLogo.IsName("AssetCheck"))
        {
            if (stateLogo.normalizedTime > 0.1f)
            {
                // 時間短縮を無効にしてアセットのダウンロード
                if (!debugAssetdl)
                {
                    if (assetDlOnce)
                    {
                        assetDlOnce = false;


                        if (!PlayerPrefs.HasKey("FirstDL" + strVersionKey))
                        {
                            Debug.Log("初回はネットワーク接続必須");
                            // ネットワーク通信できるか
                            if (!NetworkCheck())
                            {
                                switch (languageNum)
                                {
                                    case 0:
                                        txtDownloadInfo.text = "端末がオフラインです。\nデータをダウンロードする為、\nネットワークに接続して再起動してください。";
                                        break;
                                    case 1:
                                        txtDownloadInfo.text = "Device is offline.\nIn order to download data,\nPlease connect to the network and restart.";
                                        break;
                                    case 2:
                                        txtDownloadInfo.text = "设备未连接网络。\n 为了下载数据，\n 请连接网络后重启应用";
                                        break;
                                }
                            }
                        }

#if UNITY_ANDROID
				Debug.Log("android");
				AssetBundleManager.DownloadAssetBundle(assetsNameAndroid, OnDownloading);
#elif UNITY_IOS
                        AssetBundleManager.DownloadAssetBundle(assetsName, OnDownloading);
#else
                        AssetBundleManager.DownloadAssetBundle(assetsName, OnDownloading);
#endif
                    }
                }
                else
                {
                    // 開発中のみ使用（時間短縮）Assetがあるときのみ反応
                    if (!isLoadScene)
                    {
                        isLoadScene = true;
                        StartCoroutine(dummyDownload());
                    }
                }

            }
        }
    }

    // ネットワークの状態
    private bool NetworkCheck()
    {
        bool isReachable = false;
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                // ネットワークには到達不可                
                Debug.Log("ネットワークには到達不可");
                isReachable = false;
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                // キャリアデータネットワーク経由で到達可能
                Debug.Log("キャリアデータネットワーク経由で到達可能");
                isReachable = true;
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                // WiFiまたはケーブル経由で到達可能
                Debug.Log("Wifiまたはケーブル経由で到達可能");
                isReachable = true;
                break;
        }
        return isReachable;
    }

    // スキップ
    public void Skip()
    {
        if (animLogo.GetCurrentAnimatorStateInfo(0).IsName("Velmeren"))
        {
            animLogo.SetTrigger("Logo1");
        }
        else if (animLogo.GetCurrentAnimatorStateInfo(0).IsName("OneRoomTitle"))
        {
            animLogo.SetTrigger("Logo2");
        }else if (animLogo.GetCurrentAnimatorStateInfo(0).IsName("Attention"))
        {
            animLogo.SetTrigger("Attention");
        }
    }

    // 画面ロゴが終わった時に実行する
    public void SetAnimatorTrigger(string trigger)
    {
        animLogo.SetTrigger(trigger);
    }

    // simpleMode 呼び出し
    public void LoadSimpleMode()
    {
        StartCoroutine(WaitTimes(5.0f, delegate ()
        {
            ScreenFadeManager.Instance.AudioStop();
            ScreenFadeManager.Instance.LoadSceneFade(SimpleMode, 2.0f);
        }));
    }
    // アセットダウンロード完了
    public void DLComplete()
    {
        if (isComplete)
        {
            // 一度目のアセット取得完了ならフラッグを立たせる。             
            if (!PlayerPrefs.HasKey("FirstDownload"))
            {
                PlayerPrefs.SetInt("FirstDownload", 1);
            }

            if (numAssetVersion != -1)
            {
                if (PlayerPrefs.HasKey("AssetVersion"))
                {
                    if ( PlayerPrefs.GetInt("AssetVersion") !=numAssetVersion)
                    {
                        PlayerPrefs.SetInt("AssetVersion", numAssetVersion);
                    }

                }
                else{
                        PlayerPrefs.SetInt("AssetVersion", numAssetVersion);
                }               
            }

            // タイトル画面に到達
            animLogo.SetTrigger("DLComplete");
            isComplete = false;
        }
    }

    public void PlaySe(int num)
    {
        if (num >= 0 && num < clips.Length)
        {
            AdS.clip = clips[num];
            AdS.Play();
        }
        else
        {
            Debug.LogError("Out Of Range (clips)");
        }
    }

    public void ReLoadScene()
    {
        if (!isLoadScene)
        {
            isLoadScene = true;
            SceneManager.LoadSceneAsync(thisScene);
        }

    }

    //Bytesを計算
    private string CalculateBytes(uint b)
    {
        if (b > 1024 * 1024)
        {
            return (b / (1024 * 1024)).ToString() + "MB";
        }
        else if (b > 1024)
        {
            return (b / 1024).ToString() + "KB";
        }
        else
        {
            return b.ToString() + "Byte";
        }
    }


    // どのAssetBundleのどのAssetをロードするかの指定例の実行関数
    //ロード状態を画面に表示する用に、ダウンロード進捗状況を画面に表示する
    private void OnDownloading(uint downloadedBytes, uint totalBytes, int fileIndex, int dlLength, bool isComplete, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {

            switch (languageNum)
            {
                case 0:
                    txtDownloadInfo.text = "ダウンロードエラー\nネットワーク接続を確認して再起動してください。";
                    break;
                case 1:
                    txtDownloadInfo.text = "Download error\nCheck the network connection and restart.";
                    break;
                case 2:
                    txtDownloadInfo.text = "下載錯誤\n檢查網絡連接並重新啟動";
                    break;
            }
            Debug.Log("ダウンロードエラー");
        }
        else if (isComplete)
        {
            if (PlayerPrefs.HasKey("FirstDL" + strVersionKey))
            {
                switch (languageNum)
                {
                    case 0:
                        txtDownloadInfo.text = "チェック完了";
                        break;
                    case 1:
                        txtDownloadInfo.text = "Check completed";
                        break;
                    case 2:
                        txtDownloadInfo.text = "檢查完成";
                        break;
                }
            }
            else
            {
                switch (languageNum)
                {
                    case 0:
                        txtDownloadInfo.text = "ダウンロード完了";
                        break;
                    case 1:
                        txtDownloadInfo.text = "Download complete";
                        break;
                    case 2:
                        txtDownloadInfo.text = "下載完成";
                        break;
                }
            }

            Debug.Log("ダウンロード完了");
            StartCoroutine(AssetDLComplete());
        }
        else
        {
            //各アセットバンドルのダウンロードとメモリ上に読み込んだ合計バイト数から、
            //全体の進捗状態を計算する
            float progress = (float)downloadedBytes / totalBytes;
            int progressInPercents = (int)(progress * 100f);
            imgDownloadBar.fillAmount = progress;
            txtDownloadState.text = progressInPercents.ToString();

            if (progress < 0.01f)
            {
                switch (languageNum)
                {
                    case 0:
                        txtDownloadInfo.text = "データチェック中…";
                        break;
                    case 1:
                        txtDownloadInfo.text = "Checking data ...";
                        break;
                    case 2:
                        txtDownloadInfo.text = "检查数据中…";
                        break;
                }
            }
            else
            {
                switch (languageNum)
                {
                    case 0:
                        txtDownloadInfo.text = "データダウンロード中…";
                        break;
                    case 1:
                        txtDownloadInfo.text = "Downloading data ...";
                        break;
                    case 2:
                        txtDownloadInfo.text = "下载数据中…";
                        break;
                }
            }

            if (totalBytes.ToString() == string.Empty) txtDownloadSize.text = string.Empty;
            else txtDownloadSize.text = downloadedBytes.ToString() + " / " + totalBytes.ToString() + " byte";
            txtDownloadIndex.text = (fileIndex + 1).ToString() + "/" + dlLength.ToString();
        }
    }

    /// <summary>
    /// アセットキャッシュ削除
    /// </summary>
    public void AssetDelete()
    {
        if (canClearCache)
        {
            canClearCache = false;
            btnOk.interactable = false;
            btnCancel.interactable = false;

            AssetBundleManager.Unload(string.Empty);
            bool isCleared = Caching.ClearCache();
            if (isCleared)
            {
                Debug.Log("キャッシュ削除完了");
                PlayerPrefs.DeleteKey("FirstDL" + strVersionKey);
                PlayerPrefs.DeleteKey("FirstDownload");
                PlayerPrefs.DeleteKey("AssetVersion");
                switch (languageNum)
                {
                    case 0:
                        txtCacheResult.text = "キャッシュを削除しました。\n5秒後、タイトル画面に戻ります。";
                        break;
                    case 1:
                        txtCacheResult.text = "Delete cache.\nAfter 5 seconds, it returns to the title screen.";
                        break;
                    case 2:
                        txtCacheResult.text = "已清除缓存。\n 将在5秒后返回标题画面";
                        break;
                }
                StartCoroutine(WaitTimes(5.0f, ReLoadScene));
            }
            else
            {
                Debug.Log("キャッシュを削除できません");
                switch (languageNum)
                {
                    case 0:
                        txtCacheResult.text = "キャッシュを削除できませんでした。";
                        break;
                    case 1:
                        txtCacheResult.text = "Could not delete cache.";
                        break;
                    case 2:
                        txtCacheResult.text = "无法清除缓存";
                        break;
                }
                btnOk.interactable = true;
                btnCancel.interactable = true;
            }
        }
    }

    IEnumerator dummyDownload()
    {
        yield return new WaitForSeconds(3);
        DLComplete();
        ScreenFadeManager.Instance.LoadSceneFade(MenuScene, Color.white, 2.0f);
    }

    IEnumerator WaitTimes(float time, UnityEngine.Events.UnityAction callback = null)
    {
        yield return new WaitForSeconds(time);
        if (callback != null) callback();
    }

    IEnumerator AssetDLComplete()
    {
        if (!PlayerPrefs.HasKey("FirstDL" + strVersionKey))
        {
            PlayerPrefs.SetInt("FirstDL" + strVersionKey, 1);
        }

        DLComplete();

        yield return new WaitForSeconds(0.5f);
        ScreenFadeManager.Instance.LoadSceneFade(MenuScene, Color.white, 2.0f);
    }

    IEnumerator StartLocalization()
    {
        for (int i = 0; i < localizeText.Length; i++)
        {
            localizeText[i].objectText.text = localizeText[i].localize[languageNum];
            yield return null;
        }
    }


}
