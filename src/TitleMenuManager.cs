using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイトルシーンのメニュー制御
/// </summary>
public class TitleMenuManager : MonoBehaviour
{
    [SerializeField, Header("*Animation")]
    private Animator animMenu;
    private AnimatorStateInfo stateMenu;

    [SerializeField, Header("*読み込むシーン名")]
    private string ThumbConScene = "Tutorial", CalibrationScene = "Calibration", GreetingScene = "Greeting", MainScene = "RoomScene", TitleScene = "Title_Download",ThisScene = "Title_Menu";

    [SerializeField, Header("付加文字")]
    private string[] strCostumeScene;
    private bool isLoadScene;

    [SerializeField, Header("メイン設定アイコン")] private Image imgVR,imgQuality,imgTCVR,imgLanguage;
    [SerializeField] private Text txtVR, txtQuality, txtTCVR, txtLanguage;
    [SerializeField, Header("背景アイコン設定")] private Image[] imgVRBackImage, imgQualityBackImage, imgThumbConBackImage,imgLanguageBackImage;
    [SerializeField]private Image imgHandBackImage,imgManomotionBackImage,imgGreetingBackImage;
    [SerializeField, Header("切り替え用アイコン")] private Sprite[] srcVR, srcQuality, srcTCVR,srcLanguage,srcBackImage;
    [SerializeField, Header("*AudioSource設定")] private AudioSource audioSource;
    [SerializeField] private AudioClip[] SE;
    [SerializeField] private AudioClip bgm;
    [SerializeField, Header("例外設定")] private Button btnTCARkit,btnHandTracking,btnSettingHandTracking,btnRestore;

    [SerializeField, Header("*特典")]
    private string[] serialCode;
    [SerializeField] private InputField inputSerial;
    [SerializeField] private Text txtSerialAlert;
    [SerializeField] private string[] strSerialAlert;

    [SerializeField, Header("画面タッチ防止")] private GameObject objDontTouchPanel;


    [SerializeField, Header("翻訳")] private Text txtAttentionTitle;
    [SerializeField] private Text[] txtAttention;
    [SerializeField] private AttentionLocalize[] attention;

    [SerializeField] private Text txtCostume;
    [SerializeField] private AttentionLocalize[] costumeText;
    [SerializeField] private Animator animCostume;
    private int numCos;
    [System.Serializable]
    public class AttentionLocalize
    {
        [TextArea]
        public string[] strAttention;
    }
    private int languagenum;

    public static bool IsCalibration
    {
        get { return isCalibration; }
        set { isCalibration = value; }
    }

    private static bool isCalibration = false;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            languagenum = PlayerPrefs.GetInt("Language");

            if(languagenum >= 1)
            {
                switch (languagenum)
                {
                    case 1:
                        txtAttentionTitle.text = "Points of Caution";
                        break;
                    case 2:
                        txtAttentionTitle.text = "笔记";
                        break;
                    default:
                        break;
                }

                for (int i = 0; i < txtAttention.Length; i++)
                {
                    txtAttention[i].gameObject.transform.parent.gameObject.GetComponent<Image>().enabled = false;
                    txtAttention[i].text = attention[i].strAttention[languagenum];
                }
            }

        }
        else
        {
            languagenum = 0;
        }

        //コスチューム関連
        if (PlayerPrefs.HasKey("Costume"))
        {
            numCos = PlayerPrefs.GetInt("Costume") ;
            LocaliseCostume(numCos);
        }
        else
        {
            PlayerPrefs.SetInt("Costume", 0);
            numCos = 0;
            LocaliseCostume(0);
        }

        if (PlayerPrefs.HasKey("Awake"))
        {
            int num = 0;
            PlayerPrefs.SetInt("Awake", num = PlayerPrefs.GetInt("Awake") + 1);
            if (num >= 4)
            {
                if (PlayerPrefs.HasKey("Review"))
                {
                    if (num >= 15)
                    {
                        if (ReviewManager.Instance.CanReviewInApp)
                        {
                            ReviewManager.Instance.RequestReview();
                            PlayerPrefs.SetInt("Awake", 0);
                        }
                    }
                }
                else
                {
                    if (ReviewManager.Instance.CanReviewInApp)
                    {
                        ReviewManager.Instance.RequestReview();
                        PlayerPrefs.SetInt("Awake", 0);
                        PlayerPrefs.SetInt("Review", 1);
                    }
                }
                
            }
        }
        else
        {
            PlayerPrefs.SetInt("Awake", 1);
        }
        
        



        Debug.Log("Android Device Initialize Start");

            btnTCARkit.interactable = false;
        

        if (PlayerPrefs.HasKey("Manomotion"))
        {
            PlayerPrefs.DeleteKey("Manomotion");
        }

#if UNITY_ANDROID
        btnHandTracking.interactable = false;
#endif
        btnRestore.interactable = false;

        Debug.Log("Android Device Initialize Finish");


        if (!PlayerPrefs.HasKey("FirstSetting"))
        {
            animMenu.SetBool("First",true);
        }
        else
        {
            animMenu.SetBool("First", false);
        }

        if (!PlayerPrefs.HasKey("Greeting"))
        {
            PlayerPrefs.SetInt("Greeting",1);
        }

        for (int i = 0; i < serialCode.Length; i++)
        {
            if (PlayerPrefs.HasKey("Special" + i.ToString("0")))
            {
                animMenu.SetBool("SpecialRelease", true);
                Debug.Log("特典解放済み");
            }
        }

        if (PlayerPrefs.HasKey("Manomotion"))
        {
            animMenu.SetBool("Manomotion", true);
        }
        else
        {
            btnSettingHandTracking.interactable = false;
        }


        if (!PlayerPrefs.HasKey("Hand"))
        {
            PlayerPrefs.SetInt("Hand",1);
        }



        RefreshSetting();

        if (!ScreenFadeManager.isPlaying)
        {
            ScreenFadeManager.Instance.AudioPlay(bgm);
        }
    }

    // Update is called once per frame
    void Update()
    {
        stateMenu = animMenu.GetCurrentAnimatorStateInfo(0);
    }

    /// <summary>
    /// シリアルコードを入力して特典を解放する
    /// </summary>
    public void AuthSerialCode()
    {
        bool ok = false;

        for (int i = 0; i < serialCode.Length; i++)
        {
            if (serialCode[i] == inputSerial.text)
            {
                PlayerPrefs.SetInt("Special" + i.ToString("0"), 1);
                Debug.Log("シリアルコード認証");
                ok = true;
            }
        }

        if (ok)
        {
            SetAnimatorTrigger("Ok");
            animMenu.SetBool("SpecialRelease", true);
            PlayerPrefs.Save();
        }
        else
        {
            switch (PlayerPrefs.GetInt("Language"))
            {
                case 0:
                    txtSerialAlert.text = strSerialAlert[0];
                    break;
                case 1:
                    txtSerialAlert.text = strSerialAlert[1];
                    break;
                case 2:
                    txtSerialAlert.text = strSerialAlert[2];
                    break;
                default:
                    break;
            }
        }
    }

    //コスチューム変更パネルに表示する文章を言語の変更に合わせて変化させる
    public void LocaliseCostume(int num)
    {
        int nowNum = PlayerPrefs.GetInt("Language");
        txtCostume.text = costumeText[num].strAttention[nowNum];
    }

    //コスチューム変更パネルを開く
    public void ChangeCostume()
    {
        animCostume.SetBool("New Bool", !animCostume.GetBool("New Bool"));

        if (numCos + 1 >= costumeText.Length)
        {
            numCos = 0;
        }
        else
        {
            numCos = numCos + 1;
        }
        LocaliseCostume(numCos);
    }

    //選択中のコスチュームを保存する
    public void DecideCostume()
    {
        PlayerPrefs.SetInt("Costume", numCos);
    }

    public void PlaySe(int clipNum)
    {
        audioSource.clip = SE[clipNum];
        audioSource.Play();
    }

    public void SetAnimatorTrigger(string trigger)
    {
        animMenu.SetTrigger(trigger);
    }

    public void SetVRSetting(int flag)
    {
        for(int i = 0; i < imgVRBackImage.Length; i++)
        {
            if(i == flag)
            {
                imgVRBackImage[i].sprite = srcBackImage[1];
            }
            else
            {
                imgVRBackImage[i].sprite = srcBackImage[0];
            }
        }
        PlayerPrefs.SetInt("CardBoard", flag);
    }

    public void SetQualitySetting(int flag)
    {
        for (int i = 0; i < imgQualityBackImage.Length; i++)
        {
            if (i == flag)
            {
                imgQualityBackImage[i].sprite = srcBackImage[1];
            }
            else
            {
                imgQualityBackImage[i].sprite = srcBackImage[0];
            }
        }

        PlayerPrefs.SetInt("Quality", flag);
    }

    public void DicideQuality()
    {
        if (QualitySettings.GetQualityLevel() != PlayerPrefs.GetInt("Quality"))
        {
            int num = PlayerPrefs.GetInt("Quality");
            if (num == 0)
            {
                num = 3;
            }
            QualitySettings.SetQualityLevel(num);
        }
    }

    public void SetThumbConSetting(int flag)
    {
        for (int i = 0; i < imgThumbConBackImage.Length; i++)
        {
            if (i == flag)
            {
                imgThumbConBackImage[i].sprite = srcBackImage[1];
            }
            else
            {
                imgThumbConBackImage[i].sprite = srcBackImage[0];
            }
        }

        PlayerPrefs.SetInt("TCVR", flag);
    }

    public void SetLanguageSetting(int flag)
    {
        for (int i = 0; i < imgLanguageBackImage.Length; i++)
        {
            if (i == flag)
            {
                imgLanguageBackImage[i].sprite = srcBackImage[1];
            }
            else
            {
                imgLanguageBackImage[i].sprite = srcBackImage[0];
            }
        }

        PlayerPrefs.SetInt("Language", flag);
    }

    public void SetHandTool()
    {
        if (PlayerPrefs.GetInt("Hand") == 0)
        {
            imgHandBackImage.sprite = srcBackImage[1];
            PlayerPrefs.SetInt("Hand",1);
        }
        else
        {
            imgHandBackImage.sprite = srcBackImage[0];
            PlayerPrefs.SetInt("Hand", 0);
        }
    }

    public void SetManomotion()
    {
        if (PlayerPrefs.HasKey("Manomotion"))
        {
            if (PlayerPrefs.GetInt("Manomotion") == 0)
            {
                imgManomotionBackImage.sprite = srcBackImage[1];
                PlayerPrefs.SetInt("Manomotion", 1);
            }
            else
            {
                imgManomotionBackImage.sprite = srcBackImage[0];
                PlayerPrefs.SetInt("Manomotion", 0);
            }
        }
    }

    public void SetGreeting()
    {
        if (PlayerPrefs.GetInt("Greeting") == 0)
        {
            imgGreetingBackImage.sprite = srcBackImage[1];
            PlayerPrefs.SetInt("Greeting", 1);
        }
        else
        {
            imgGreetingBackImage.sprite = srcBackImage[0];
            PlayerPrefs.SetInt("Greeting", 0);
        }
    }

    public void SetAnimatorBool(string flag)
    {
        animMenu.SetBool(flag,true);
    }

    public void SaveKeySetting()
    {
        PlayerPrefs.Save();
    }

    public void RefreshSetting()
    {
        imgVR.sprite = srcVR[PlayerPrefs.GetInt("CardBoard")];

        if(PlayerPrefs.GetInt("Quality") == 3)
        {
            imgQuality.sprite = srcQuality[0];
        }
        else
        {
            imgQuality.sprite = srcQuality[PlayerPrefs.GetInt("Quality")];
        }

        imgTCVR.sprite = srcTCVR[PlayerPrefs.GetInt("TCVR")];

        int num = PlayerPrefs.GetInt("Language");
        imgLanguage.sprite = srcLanguage[num];

        imgHandBackImage.sprite = srcBackImage[PlayerPrefs.GetInt("Hand")];

        if (PlayerPrefs.HasKey("Manomotion"))
        {
            imgManomotionBackImage.sprite = srcBackImage[PlayerPrefs.GetInt("Manomotion")];
        }
        else
        {
            imgManomotionBackImage.sprite = srcBackImage[0];
        }

        imgGreetingBackImage.sprite = srcBackImage[PlayerPrefs.GetInt("Greeting")];

        switch (PlayerPrefs.GetInt("CardBoard"))
        {
            case 0:
                txtVR.text = "単眼";
                if (num == 1)
                {
                    txtVR.text = "Monocular";
                }
                if (num == 2)
                {
                    txtVR.text = "单眼";
                }
                imgVRBackImage[0].sprite = srcBackImage[1];
                imgVRBackImage[1].sprite = srcBackImage[0];

                break;
            case 1:
                txtVR.text = "双眼";
                if (num == 1)
                {
                    txtVR.text = "Binocular";
                }
                if (num == 2)
                {
                    txtVR.text = "双眼";
                }
                imgVRBackImage[0].sprite = srcBackImage[0];
                imgVRBackImage[1].sprite = srcBackImage[1];
                break;
            default:
                break;
        }

        switch (PlayerPrefs.GetInt("Quality"))
        {
            case 0:
                txtQuality.text = "低画質";
                if (num == 1)
                {
                    txtQuality.text = "Low";
                }
                if (num == 2)
                {
                    txtQuality.text = "低画质";
                }
                imgQualityBackImage[0].sprite = srcBackImage[1];
                imgQualityBackImage[1].sprite = srcBackImage[0];
                imgQualityBackImage[2].sprite = srcBackImage[0];
                break;
            case 1:
                txtQuality.text = "通常画質";
                if (num == 1)
                {
                    txtQuality.text = "Normal";
                }
                if (num == 2)
                {
                    txtQuality.text = "通常画质";
                }
                imgQualityBackImage[0].sprite = srcBackImage[0];
                imgQualityBackImage[1].sprite = srcBackImage[1];
                imgQualityBackImage[2].sprite = srcBackImage[0];
                break;
            case 2:
                txtQuality.text = "高画質";
                if (num == 1)
                {
                    txtQuality.text = "High";
                }
                if (num == 2)
                {
                    txtQuality.text = "高画质";
                }
                imgQualityBackImage[0].sprite = srcBackImage[0];
                imgQualityBackImage[1].sprite = srcBackImage[0];
                imgQualityBackImage[2].sprite = srcBackImage[1];
                break;
            default:
                break;
        }

        switch (PlayerPrefs.GetInt("TCVR"))
        {
            case 0:
                txtTCVR.text = "使用しない";
                if (num == 1)
                {
                    txtTCVR.text = "Do not use";
                }
                if (num == 2)
                {
                    txtTCVR.text = "不使用";
                }
                imgThumbConBackImage[0].sprite = srcBackImage[1];
                imgThumbConBackImage[1].sprite = srcBackImage[0];
                imgThumbConBackImage[2].sprite = srcBackImage[0];
               
                break;
            case 1:
                txtTCVR.text = "さむコン";
                if (num == 1)
                {
                    txtTCVR.text = "Samukon";
                }
                if (num == 2)
                {
                    txtTCVR.text = "さむコン";
                }
                imgThumbConBackImage[0].sprite = srcBackImage[0];
                imgThumbConBackImage[1].sprite = srcBackImage[1];
                imgThumbConBackImage[2].sprite = srcBackImage[0];
                break;
            case 2:
                txtTCVR.text = "さむコンMOVE";
                if (num == 1)
                {
                    txtTCVR.text = "Samukon MOVE";
                }
                if (num == 2)
                {
                    txtTCVR.text = "さむコンMOVE";
                }
                imgThumbConBackImage[0].sprite = srcBackImage[0];
                imgThumbConBackImage[1].sprite = srcBackImage[0];
                imgThumbConBackImage[2].sprite = srcBackImage[1];
                break; 
            default:
                break;
        }

        switch (PlayerPrefs.GetInt("Language"))
        {
            case 0:
                txtLanguage.text = "日本語";
                imgLanguageBackImage[0].sprite = srcBackImage[1];
                imgLanguageBackImage[1].sprite = srcBackImage[0];
                imgLanguageBackImage[2].sprite = srcBackImage[0];
                break;
            case 1:
                txtLanguage.text = "English";
                imgLanguageBackImage[0].sprite = srcBackImage[0];
                imgLanguageBackImage[1].sprite = srcBackImage[1];
                imgLanguageBackImage[2].sprite = srcBackImage[0];
                break;
                
            case 2:
                txtLanguage.text = "中文";
                imgLanguageBackImage[0].sprite = srcBackImage[0];
                imgLanguageBackImage[1].sprite = srcBackImage[0];
                imgLanguageBackImage[2].sprite = srcBackImage[1];
                break;
            default:
                break;
        }
    }

    public void BuyAddon()
    {
        btnSettingHandTracking.interactable = true;
        
    }
    public void StartButton()
    {
        if (!isLoadScene)
        {
            isLoadScene = true;
            StartCoroutine(StartLoadScene(5f));
        }
        
    }

    public void StartFirstPlay()
    {
        if (animMenu.GetBool("First") && !isLoadScene)
        {
            isLoadScene = true;
            PlayerPrefs.SetInt("FirstSetting",1);

            StartCoroutine(StartLoadScene(5f));
        }
    }

    public void StartTutorial()
    {
        if (!isLoadScene)
        {
            isLoadScene = true;
            StartCoroutine(StartTCVRTutorial(5f));
        }
    }

    public void StartManual()
    {
        if (!isLoadScene)
        {
            isLoadScene = true;
            StartCoroutine(StartHandManual(5f));
        }
    }

    public void IosWebView(string url)
    {
        SFSafariViewOpen.OpenURL(url);
    }

    bool canPushButton = true;

    public void TouchButton(float times)
    {

        if (!canPushButton) return;
        canPushButton = false;

        objDontTouchPanel.SetActive(true);
        StartCoroutine(DontTouchButton(times));
    }
    IEnumerator DontTouchButton(float times)
    {
        
        yield return new WaitForSeconds(times);

        objDontTouchPanel.SetActive(false);
        canPushButton = true;
    }


    IEnumerator StartTCVRTutorial(float times)
    {

        yield return new WaitForSeconds(times);

        ScreenFadeManager.Instance.AudioStop();
        PlayerPrefs.SetInt("ReplayThumbCon", 1);
        ScreenFadeManager.Instance.LoadSceneFade(ThumbConScene, 2);
    }

    IEnumerator StartHandManual(float times)
    {

        yield return new WaitForSeconds(times);

        ScreenFadeManager.Instance.AudioStop();
        PlayerPrefs.SetInt("ReplayManual", 1);
        ScreenFadeManager.Instance.LoadSceneFade(GreetingScene, 2);
    }
    

    IEnumerator StartLoadScene(float times)
    {

        yield return new WaitForSeconds(times);

        ScreenFadeManager.Instance.AudioStop();

        if (PlayerPrefs.GetInt("TCVR") == 0)
        {
            if (PlayerPrefs.HasKey("Greeting"))
            {
                if (PlayerPrefs.GetInt("Greeting") == 1)
                {
                    ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2);
                }
                else
                {
                    ScreenFadeManager.Instance.LoadSceneFade(MainScene  + strCostumeScene[numCos], 2);

                }
            }
            else
            {
                ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2);

            }
        }
        else if (PlayerPrefs.GetInt("TCVR") == 1)
        {
            if (!PlayerPrefs.HasKey("Tutorial"))
            {
                ScreenFadeManager.Instance.LoadSceneFade(ThumbConScene, 2);
            }
            else
            {
                if (PlayerPrefs.HasKey("Greeting"))
                {
                    if (PlayerPrefs.GetInt("Greeting") == 1)
                    {
                        ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2);
                    }
                    else
                    {
                        ScreenFadeManager.Instance.LoadSceneFade(MainScene + strCostumeScene[numCos], 2);

                    }
                }
                else
                {
                    ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2);

                }

            }
        }
        else if (PlayerPrefs.GetInt("TCVR") == 2)
        {
            if (!PlayerPrefs.HasKey("Tutorial"))
            {
                ScreenFadeManager.Instance.LoadSceneFade(ThumbConScene, 2);
            }
            else
            {
                if (isCalibration)
                {
                    if (PlayerPrefs.HasKey("Greeting"))
                    {
                        if (PlayerPrefs.GetInt("Greeting") == 1)
                        {
                            ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2);
                        }
                        else
                        {
                            ScreenFadeManager.Instance.LoadSceneFade(MainScene + strCostumeScene[numCos], 2);

                        }
                    }
                    else
                    {
                        ScreenFadeManager.Instance.LoadSceneFade(GreetingScene  + strCostumeScene[numCos], 2);

                    }
                }
                else
                {
                    ScreenFadeManager.Instance.LoadSceneFade(CalibrationScene, 2);
                }
            }
        }
        
    }

}
