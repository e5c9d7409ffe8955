/*
 * Drives the title menu component through a canvas built by hand. Build injects the fields it
 * reads with Host.Set, activates the canvas and steps once. The tests then call its public methods
 * and check PlayerPrefs, labels, sprites, animator bools, log lines and the scene that loads. The
 * constructor seeds four setting keys before Build, so the first step already shows their labels.
 * Route resets the host and rebuilds with chosen keys to check where each start method leads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The title menu scene: TitleMenuManager with its icons, labels and panels.</summary>
public class MenuTests : SceneTest
{
    TitleMenuManager menu;
    Animator anim, costumeAnim;
    Text txtVR, txtQuality, txtTCVR, txtLanguage, txtCostume, txtSerialAlert;
    Image imgVR, imgHand;
    Image[] vrBack;
    /// <summary>
    /// Build never reassigns these arrays, so Assert.Same can check that the menu shows these exact
    /// sprite instances.
    /// </summary>
    Sprite[] back = Sprites(2), srcVR = Sprites(2);
    GameObject dontTouch;
    Button settingHand;
    InputField serial;

    /// <summary>
    /// These four values are why the first test expects Binocular, High, Samukon and English right
    /// after Build: CardBoard 1, Quality 2, TCVR 1 and Language 1.
    /// </summary>
    public MenuTests() : base("Title_Menu")
    {
        PlayerPrefs.SetInt("CardBoard", 1);
        PlayerPrefs.SetInt("Quality", 2);
        PlayerPrefs.SetInt("TCVR", 1);
        PlayerPrefs.SetInt("Language", 1);
    }

    /// <summary>
    /// Names the images back0, back1 and so on. The counts used below match their sprite arrays:
    /// two for VR and three for each of the other settings.
    /// </summary>
    static Image[] Pictures(int n, GameObject parent) => Enumerable.Range(0, n).Select(i => Picture("back" + i, parent)).ToArray();
    /// <summary>
    /// Entries are picked by the Language key, so with Language 1, Three("uniform-") gives the
    /// expected label uniform-en.
    /// </summary>
    static TitleMenuManager.AttentionLocalize Three(string s) => new TitleMenuManager.AttentionLocalize { strAttention = new[] { s + "ja", s + "en", s + "zh" } };

    void Build()
    {
        GameObject canvas = Make("Canvas_Menu");
        anim = canvas.AddComponent<Animator>();
        menu = canvas.AddComponent<TitleMenuManager>();
        Text attention = Label("Attention", Picture("AttentionFrame", canvas).gameObject);
        Host.Set(menu, "animMenu", anim);
        // Route expects costume 1 to turn RoomScene into RoomScene_Uniform and Greeting into
        // Greeting_Uniform, while costume 0 leaves the names as they are.
        Host.Set(menu, "strCostumeScene", new[] { "", "_Uniform" });
        Host.Set(menu, "imgVR", imgVR = Picture("VR", canvas));
        Host.Set(menu, "imgQuality", Picture("Quality", canvas));
        Host.Set(menu, "imgTCVR", Picture("TCVR", canvas));
        Host.Set(menu, "imgLanguage", Picture("Language", canvas));
        Host.Set(menu, "txtVR", txtVR = Label("txtVR", canvas));
        Host.Set(menu, "txtQuality", txtQuality = Label("txtQuality", canvas));
        Host.Set(menu, "txtTCVR", txtTCVR = Label("txtTCVR", canvas));
        Host.Set(menu, "txtLanguage", txtLanguage = Label("txtLanguage", canvas));
        Host.Set(menu, "imgVRBackImage", vrBack = Pictures(2, canvas));
        Host.Set(menu, "imgQualityBackImage", Pictures(3, canvas));
        Host.Set(menu, "imgThumbConBackImage", Pictures(3, canvas));
        Host.Set(menu, "imgLanguageBackImage", Pictures(3, canvas));
        Host.Set(menu, "imgHandBackImage", imgHand = Picture("Hand", canvas));
        Host.Set(menu, "imgManomotionBackImage", Picture("Mano", canvas));
        Host.Set(menu, "imgGreetingBackImage", Picture("Greeting", canvas));
        Host.Set(menu, "srcVR", srcVR);
        Host.Set(menu, "srcQuality", Sprites(3));
        Host.Set(menu, "srcTCVR", Sprites(3));
        Host.Set(menu, "srcLanguage", Sprites(3));
        Host.Set(menu, "srcBackImage", back);
        Host.Set(menu, "audioSource", canvas.AddComponent<AudioSource>());
        Host.Set(menu, "SE", new[] { Clip("se0") });
        Host.Set(menu, "bgm", Clip("bgm", 30));
        Host.Set(menu, "btnTCARkit", Active("ARKit", canvas).AddComponent<Button>());
        Host.Set(menu, "btnHandTracking", Active("HandTracking", canvas).AddComponent<Button>());
        Host.Set(menu, "btnSettingHandTracking", settingHand = Active("SettingHand", canvas).AddComponent<Button>());
        Host.Set(menu, "btnRestore", Active("Restore", canvas).AddComponent<Button>());
        Host.Set(menu, "serialCode", new string[0]);
        Host.Set(menu, "inputSerial", serial = Active("Serial", canvas).AddComponent<InputField>());
        Host.Set(menu, "txtSerialAlert", txtSerialAlert = Label("SerialAlert", canvas));
        Host.Set(menu, "strSerialAlert", new[] { "wrong-ja", "wrong-en", "wrong-zh" });
        Host.Set(menu, "objDontTouchPanel", dontTouch = Make("DontTouch", canvas));
        Host.Set(menu, "txtAttentionTitle", Label("AttentionTitle", canvas));
        Host.Set(menu, "txtAttention", new[] { attention });
        Host.Set(menu, "attention", new[] { Three("note-") });
        Host.Set(menu, "txtCostume", txtCostume = Label("Costume", canvas));
        Host.Set(menu, "costumeText", new[] { Three("uniform-"), Three("casual-") });
        Host.Set(menu, "animCostume", costumeAnim = canvas.AddComponent<Animator>());
        canvas.SetActive(true);
        Host.Step();
    }

    [Fact]
    public void SettingsStoreTheirKeysAndShowTheLabels()
    {
        Build();
        Assert.Equal("Binocular", txtVR.text);
        Assert.Equal("High", txtQuality.text);
        Assert.Equal("Samukon", txtTCVR.text);
        Assert.Equal("English", txtLanguage.text);

        // Expected end state is CardBoard 0, Quality 0, TCVR 2, Language 2, and Hand and Greeting
        // both 0. RefreshSetting then redraws the four labels in the language-2 strings.
        menu.SetVRSetting(0);
        menu.SetQualitySetting(0);
        menu.SetThumbConSetting(2);
        menu.SetLanguageSetting(2);
        menu.SetHandTool();
        menu.SetGreeting();
        menu.RefreshSetting();
        Assert.Equal((0, 0, 2, 2, 0, 0), (PlayerPrefs.GetInt("CardBoard"), PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("TCVR"),
            PlayerPrefs.GetInt("Language"), PlayerPrefs.GetInt("Hand"), PlayerPrefs.GetInt("Greeting")));
        Assert.Equal("单眼", txtVR.text);
        Assert.Equal("低画质", txtQuality.text);
        Assert.Equal("さむコンMOVE", txtTCVR.text);
        Assert.Equal("中文", txtLanguage.text);
        // With CardBoard 0, the VR icon takes srcVR[0] and the first VR back image takes back[1].
        // With Hand 0, the hand back image takes back[0].
        Assert.Same(srcVR[0], imgVR.sprite);
        Assert.Same(back[1], vrBack[0].sprite);
        Assert.Same(back[0], imgHand.sprite);

        // Start removes the hand-tracking key, so the toggle stays off.
        menu.SetManomotion();
        Assert.False(PlayerPrefs.HasKey("Manomotion"));

        // With Quality now 0, deciding is expected to set Unity's quality level to 3.
        menu.DicideQuality();
        Assert.Equal(3, QualitySettings.GetQualityLevel());
    }

    /// <summary>Starts once with the given keys and returns the scene that loads.</summary>
    string Route(int tcvr, bool tutorialDone, int greeting, int costume = 0, System.Action<TitleMenuManager> start = null)
    {
        // Keys are written after the reset and before Build so that start-up reads them. Tutorial
        // is written only when tutorialDone is true.
        Host.Reset("Title_Menu");
        PlayerPrefs.SetInt("CardBoard", 1);
        PlayerPrefs.SetInt("Quality", 2);
        PlayerPrefs.SetInt("TCVR", tcvr);
        PlayerPrefs.SetInt("Costume", costume);
        if (tutorialDone) PlayerPrefs.SetInt("Tutorial", 1);
        Build();
        // Greeting is written after Build's first step. Because the cases below that differ only
        // in Greeting route differently, the key must be read when the start method runs.
        PlayerPrefs.SetInt("Greeting", greeting);
        (start ?? (m => m.StartButton()))(menu);
        // The scene must still be the title at 4.9 s and must have changed by 7.9 s.
        Host.Run(4.9f);
        Assert.Equal("Title_Menu", Scene);
        Host.Run(3f);
        return Scene;
    }

    [Fact]
    public void StartRoutesByThumbControllerTutorialAndGreeting()
    {
        // The cases trace the routing. TCVR 0 goes to Greeting, or to RoomScene with Greeting 0.
        // TCVR 1 goes to Tutorial until the Tutorial key is set, then to Greeting or RoomScene.
        // TCVR 2 goes to Tutorial, then Calibration.
        Assert.Equal("Greeting", Route(0, false, 1));
        Assert.Equal("RoomScene_Uniform", Route(0, false, 0, costume: 1));
        Assert.Equal("Tutorial", Route(1, false, 1));
        Assert.Equal("Greeting_Uniform", Route(1, true, 1, costume: 1));
        Assert.Equal("RoomScene", Route(1, true, 0));
        Assert.Equal("Tutorial", Route(2, false, 1));
        Assert.Equal("Calibration", Route(2, true, 1));
        Assert.False(ScreenFadeManager.isPlaying);

        // Both replays run with the tutorial done, yet StartTutorial still leads to Tutorial. Each
        // replay sets its own replay key to 1.
        Assert.Equal("Tutorial", Route(1, true, 1, start: m => m.StartTutorial()));
        Assert.Equal(1, PlayerPrefs.GetInt("ReplayThumbCon"));
        Assert.Equal("Greeting", Route(1, true, 1, start: m => m.StartManual()));
        Assert.Equal(1, PlayerPrefs.GetInt("ReplayManual"));
    }

    [Fact]
    public void StartFirstPlayRunsOnlyOnTheFirstSetting()
    {
        Assert.Equal("Greeting", Route(0, false, 1, start: m => m.StartFirstPlay()));
        Assert.Equal(1, PlayerPrefs.GetInt("FirstSetting"));
        // A later start reads FirstSetting in Start and leaves First off.
        Assert.Equal("Title_Menu", Route(0, false, 1, start: m => { anim.SetBool("First", false); m.StartFirstPlay(); }));
    }

    [Fact]
    public void CostumeCyclesAndIsStored()
    {
        // Only two costume entries exist, so the second ChangeCostume wraps back to entry 0.
        // DecideCostume stores the index shown at that moment.
        Build();
        Assert.Equal("uniform-en", txtCostume.text);
        menu.ChangeCostume();
        Assert.Equal("casual-en", txtCostume.text);
        Assert.True(costumeAnim.GetBool("New Bool"));
        menu.DecideCostume();
        Assert.Equal(1, PlayerPrefs.GetInt("Costume"));
        menu.ChangeCostume();
        Assert.Equal("uniform-en", txtCostume.text);
    }

    [Fact]
    public void AWrongSerialCodeShowsTheAlertAndUnlocksNothing()
    {
        // With an empty code list, the alert takes the Language 1 string. Neither unlock bool is
        // set and no key from Special0 to Special4 appears.
        Build();
        serial.text = "not-a-code";
        menu.AuthSerialCode();
        Assert.Equal("wrong-en", txtSerialAlert.text);
        Assert.False(anim.GetBool("SpecialRelease") || anim.GetBool("Ok"));
        Assert.DoesNotContain(Enumerable.Range(0, 5), i => PlayerPrefs.HasKey("Special" + i));
    }

    [Fact]
    public void StartsAreCountedAndReviewOpensTheStorePage()
    {
        // Each Build adds one to Awake: it reads 1 the first time and 4 after seeding 3.
        Build();
        Assert.Equal(1, PlayerPrefs.GetInt("Awake"));
        Host.Reset("Title_Menu");
        PlayerPrefs.SetInt("Awake", 3);
        Active("ReviewManager").AddComponent<ReviewManager>();
        Build();
        Assert.Equal(4, PlayerPrefs.GetInt("Awake"));
        // With in-app review unavailable, RequestReview is expected to open the store page, which
        // shows up as an OpenURL line in log.
        Assert.False(ReviewManager.Instance.CanReviewInApp);

        ReviewManager.Instance.RequestReview();
        Assert.Contains("Log: OpenURL: market://details?id=com.example.app", log);
    }

    [Fact]
    public void WebViewTouchGuardAndAddon()
    {
        Build();
        menu.IosWebView("https://example.com/manual");
        Assert.Contains("Log: OpenURL: https://example.com/manual", log);
        Active("Safari").AddComponent<SFSafariViewOpen>().OnClick();
        Assert.Contains("Log: OpenURL: " + SFSafariViewOpen.s_sampleUrl, log);

        // Trace: the call at 0 s shows the panel, the call at 1.5 s comes while the panel is still
        // up, and by 2.1 s the panel is off. So the second call does not restart the 2-second
        // hold.
        menu.TouchButton(2f);
        Assert.True(dontTouch.activeSelf);
        Host.Run(1.5f);
        menu.TouchButton(2f);
        Host.Run(0.6f);
        Assert.False(dontTouch.activeSelf);

        // BuyAddon is what makes the hand-tracking settings button interactable.
        Assert.False(settingHand.interactable);
        menu.BuyAddon();
        Assert.True(settingHand.interactable);
    }
}
