/*
 * Drives TitleManager through its first-start download flow against files written to a fresh temp
 * folder named by ASSETBUNDLE_DIR. The constructor wires every field on the inactive Canvas_Logo,
 * with three-language strings ending in ja, en and zh, and English as the system language before
 * activation. FirstStart plays the layer-1 animator states DLC and AssetCheck that the flow waits
 * on. Tests check popup and info texts, the PlayerPrefs flags FirstDL1.0.0, FirstDownload and
 * AssetVersion, cache deletion and the scenes that load afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The first scene: TitleManager with its texts, logo animator and popup.</summary>
public class TitleTests : SceneTest
{
    readonly TitleManager title;
    readonly Animator anim;
    readonly Text info, popMain, cacheResult;
    readonly AudioSource se;

    public TitleTests()
    {
        GameObject canvas = Make("Canvas_Logo");
        anim = canvas.AddComponent<Animator>();
        se = canvas.AddComponent<AudioSource>();
        title = canvas.AddComponent<TitleManager>();
        GameObject ok = Active("Ok", canvas), cancel = Active("Cancel", canvas);
        // Builds one string for each language index 0 to 2. With English selected, index 1 is
        // used, so the shown text ends in "-en".
        string[] three(string s) => new[] { s + "ja", s + "en", s + "zh" };
        Host.Set(title, "txtVersion", Label("Version", canvas));
        Host.Set(title, "txtDownloadInfo", info = Label("Info", canvas));
        Host.Set(title, "txtDownloadState", Label("State", canvas));
        Host.Set(title, "imgDownloadBar", Picture("Bar", canvas));
        Host.Set(title, "txtDownloadIndex", Label("Index", canvas));
        Host.Set(title, "txtDownloadSize", Label("Size", canvas));
        Host.Set(title, "strDifferential", "differential");
        Host.Set(title, "strDifferentialName", "ABDifferentialData");
        // This name must match the bundle file that Server writes when withBundle is true.
        Host.Set(title, "assetsNameAndroid", new[] { "study1" });
        Host.Set(title, "animLogo", anim);
        Host.Set(title, "AdS", se);
        Host.Set(title, "clips", new[] { Clip("se0"), Clip("se1") });
        Host.Set(title, "bgm", Clip("bgm", 30));
        Host.Set(title, "btnOk", ok.AddComponent<Button>());
        Host.Set(title, "btnCancel", cancel.AddComponent<Button>());
        Host.Set(title, "txtPopMain", popMain = Label("PopMain", canvas));
        Host.Set(title, "txtPopAlert", Label("PopAlert", canvas));
        Host.Set(title, "strPopMainTop", three("top-"));
        Host.Set(title, "strPopMainBot", three("bot-"));
        Host.Set(title, "strPopMainAlert", three("alert-"));
        Host.Set(title, "strPopMainUp", three("up-"));
        Host.Set(title, "objOk", ok);
        Host.Set(title, "objCancel", cancel);
        Host.Set(title, "localizeText", new[] { new TitleManager.Languages { objectText = Label("Start", canvas), localize = three("start-") } });
        Host.Set(title, "txtCacheResult", cacheResult = Label("CacheResult", canvas));
        // English is expected to make the manager store Language as 1 on first start.
        Host.SystemLanguage = SystemLanguage.English;
        canvas.SetActive(true);
    }

    static string Server(bool withBundle)
    {
        // A new folder for each call keeps tests from sharing or deleting each other's files.
        string dir = Path.Combine(Path.GetTempPath(), "abserver-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The sizes add up to 2097152 + 1048576 = 3145728 bytes, which is 3 MB, the size shown in
        // the popup as "top-en3MB".
        File.WriteAllText(Path.Combine(dir, "differential"),
            "{\"ABDifferentialData_android\":{\"DifferentialSize\":[{\"bundleSize\":[2097152,1048576],\"crc\":[1,2]}]}}");
        if (withBundle) File.WriteAllText(Path.Combine(dir, "study1"), "{\"Study1\":{\"name\":\"Study1\",\"components\":[]}}");
        // Set for the whole process, so it reaches any code in this run that reads
        // ASSETBUNDLE_DIR.
        Environment.SetEnvironmentVariable("ASSETBUNDLE_DIR", dir);
        return dir;
    }

    /// <summary>Plays the download states as the logo animator does, the OK between them.</summary>
    void FirstStart()
    {
        // Half a second lets start-up finish before each state is played. The 1 s between DLC and
        // AssetCheck covers the popup, whose OK the summary mentions.
        Host.Run(0.5f);
        anim.Play("DLC", 1);
        Host.Run(1f);
        anim.Play("AssetCheck", 1);
    }

    [Fact]
    public void AFirstStartDownloadsAndLoadsTheMenu()
    {
        Server(true);
        Host.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Assert.Equal("v1.0.0", GameObject.Find("Version").GetComponent<Text>().text);
        Assert.Equal("start-en", GameObject.Find("Start").GetComponent<Text>().text);
        Assert.True(ScreenFadeManager.Instance.GetComponent<AudioSource>().isPlaying);

        FirstStart();
        // The popup text joins the top string, the total size and a line break before the bottom
        // string.
        Assert.Equal("top-en3MB\nbot-en", popMain.text);
        Assert.True(anim.GetBool("PopOn"));
        Host.Run(2f);
        Assert.Equal("Download complete", info.text);
        // Six more seconds cover the fade into Title_Menu. After that the version flag is set,
        // FirstDownload exists and AssetVersion is 0.
        Host.Run(6f);
        Assert.Equal("Title_Menu", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstDL1.0.0"));
        Assert.True(PlayerPrefs.HasKey("FirstDownload"));
        Assert.Equal(0, PlayerPrefs.GetInt("AssetVersion", -1));
    }

    [Fact]
    public void OfflineShowsTheOfflineText()
    {
        Server(true);
        Host.Reachability = NetworkReachability.NotReachable;
        FirstStart();
        Assert.Equal("alert-en", popMain.text);
        string shownFirst = null;
        // Polls up to five frames for the first non-empty info text, because a later message could
        // replace the offline one.
        for (int i = 0; i < 5 && shownFirst == null; i++)
        {
            Host.Step();
            if (info.text != string.Empty) shownFirst = info.text;
        }
        Assert.StartsWith("Device is offline.", shownFirst);
        Assert.Equal("Title_Download", Scene);
    }

    [Fact]
    public void OfflineAfterThisVersionsDownloadChecksDirectly()
    {
        Server(true);
        // With this version already downloaded, going offline sends the animator to DirectCheck
        // instead of opening the popup.
        PlayerPrefs.SetInt("FirstDL1.0.0", 1);
        PlayerPrefs.SetInt("FirstDownload", 1);
        Host.Reachability = NetworkReachability.NotReachable;
        FirstStart();
        Assert.True(anim.GetBool("DirectCheck"));
        Assert.False(anim.GetBool("PopOn"));
    }

    [Fact]
    public void AMissingDifferentialShowsTheDownloadError()
    {
        // Without the differential file, the loading panel never appears and the info text shows
        // the download error.
        File.Delete(Path.Combine(Server(true), "differential"));
        Host.Run(0.5f);
        anim.Play("DLC", 1);
        Host.Run(1f);
        Assert.Null(GameObject.Find("Canvas_Loading(Clone)"));
        Assert.Equal("Download error\nCheck the network connection and restart.", info.text);
    }

    [Fact]
    public void AMissingBundleShowsTheDownloadError()
    {
        Server(false);
        FirstStart();
        Host.Run(2f);
        Assert.Equal("Download error\nCheck the network connection and restart.", info.text);
        // A failed bundle download leaves the version flag unset, so the next start tries again.
        Assert.False(PlayerPrefs.HasKey("FirstDL1.0.0"));
    }

    [Fact]
    public void AssetDeleteClearsTheCacheAndReloads()
    {
        Server(true);
        PlayerPrefs.SetInt("FirstDL1.0.0", 1);
        PlayerPrefs.SetInt("FirstDownload", 1);
        PlayerPrefs.SetInt("AssetVersion", 0);
        // Loads the differential first so the delete has a cached asset to remove.
        AssetBundleManager.DownloadAssetBundle("differential", delegate { });
        Host.Run(1f);
        Assert.NotNull(AssetBundleManager.GetAsset<ABDM.ABDifferentialData>("differential", "ABDifferentialData_android"));

        title.AssetDelete();
        Assert.Equal("Delete cache.\nAfter 5 seconds, it returns to the title screen.", cacheResult.text);
        Assert.False(PlayerPrefs.HasKey("FirstDL1.0.0") || PlayerPrefs.HasKey("FirstDownload") || PlayerPrefs.HasKey("AssetVersion"));
        Assert.Null(AssetBundleManager.GetAsset<ABDM.ABDifferentialData>("differential", "ABDifferentialData_android"));
        // The title object still exists at 4.8 s and is gone by 5.3 s, matching the five seconds
        // promised in the message.
        Host.Run(4.8f);
        Assert.True(title != null);
        Host.Run(0.5f);
        Assert.True(title == null);
        Assert.Equal("Title_Download", Scene);
    }

    [Fact]
    public void SkipSimpleModeAndSounds()
    {
        Host.Step();
        anim.Play("OneRoomTitle", 0);
        title.Skip();
        // In OneRoomTitle, Skip is expected to set Logo2 and leave Logo1 false; in Attention it
        // sets Attention.
        Assert.True(anim.GetBool("Logo2") && !anim.GetBool("Logo1"));
        anim.Play("Attention", 0);
        title.Skip();
        Assert.True(anim.GetBool("Attention"));

        title.PlaySe(1);
        Assert.Equal("se1", se.clip.name);
        // Index 2 is out of range for the two clips, so it logs the same error as in ProtoTitle.
        title.PlaySe(2);
        Assert.Contains("Error: Out Of Range (clips)", log);

        title.LoadSimpleMode();
        // SimpleMode is not loaded by 4.9 s but is by 9.9 s.
        Host.Run(4.9f);
        Assert.Equal("Title_Download", Scene);
        Host.Run(5f);
        Assert.Equal("SimpleMode", Scene);
    }
}
