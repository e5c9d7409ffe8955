// The start: plays Unity's part for the first scene, Title_Download. It builds the title screen's
// objects with TitleManager and their fields set as the scene sets them, steps frames, and prints
// what the screen shows: texts as they change, the popup and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
    static bool fading;

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static Text Label(GameObject parent, string name, string text = "")
    {
        Text t = Child(parent, name).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static string[] Languages(string ja, string en, string zh) => new[] { ja, en, zh };

    static void Main()
    {
        Host.Reset("Title_Download");
        Host.SystemLanguage = SystemLanguage.English;

        // The scene: a canvas with the logo animator, the texts and the popup, and TitleManager.
        var canvas = new GameObject("Canvas_Logo");
        canvas.SetActive(false);
        Animator anim = canvas.AddComponent<Animator>();
        GameObject popup = Child(canvas, "Popup");
        GameObject ok = Child(popup, "Ok"), cancel = Child(popup, "Cancel");
        ok.AddComponent<Image>(); cancel.AddComponent<Image>();
        AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

        TitleManager title = canvas.AddComponent<TitleManager>();
        Host.Set(title, "txtVersion", Label(canvas, "Version"));
        Host.Set(title, "txtDownloadInfo", Label(canvas, "DownloadInfo"));
        Host.Set(title, "txtDownloadState", Label(canvas, "DownloadState"));
        Host.Set(title, "imgDownloadBar", Child(canvas, "DownloadBar").AddComponent<Image>());
        Host.Set(title, "txtDownloadIndex", Label(canvas, "DownloadIndex"));
        Host.Set(title, "txtDownloadSize", Label(canvas, "DownloadSize"));
        Host.Set(title, "strDifferential", "differential");
        Host.Set(title, "strDifferentialName", "ABDifferentialData");
        Host.Set(title, "assetsName", new[] { "study1" });
        Host.Set(title, "assetsNameAndroid", new[] { "study1" });
        Host.Set(title, "animLogo", anim);
        Host.Set(title, "btnLogoSkip", Child(canvas, "Skip").AddComponent<Button>());
        Host.Set(title, "AdS", canvas.AddComponent<AudioSource>());
        Host.Set(title, "clips", new[] { Clip("se_decide"), Clip("se_cancel") });
        Host.Set(title, "bgm", Clip("bgm_title"));
        Host.Set(title, "btnOk", ok.AddComponent<Button>());
        Host.Set(title, "btnCancel", cancel.AddComponent<Button>());
        Host.Set(title, "txtPopMain", Label(popup, "PopMain"));
        Host.Set(title, "txtPopAlert", Label(popup, "PopAlert"));
        Host.Set(title, "strPopMainTop", Languages("追加データをダウンロードします。\n", "Additional data will be downloaded.\n", "将下载追加数据。\n"));
        Host.Set(title, "strPopMainBot", Languages("Wi-Fi環境を推奨します。", "A Wi-Fi connection is recommended.", "建议使用Wi-Fi。"));
        Host.Set(title, "strPopMainAlert", Languages("データは最新です。", "The data is up to date.", "数据已是最新。"));
        Host.Set(title, "strPopMainUp", Languages("更新データがあります。", "Update data is available.", "有更新数据。"));
        Host.Set(title, "objOk", ok);
        Host.Set(title, "objCancel", cancel);
        Host.Set(title, "localizeText", new[]
        {
            new TitleManager.Languages { objectName = "Start", objectText = Label(canvas, "Start", "タップしてスタート"), localize = Languages("タップしてスタート", "Tap to start", "点击开始") },
            new TitleManager.Languages { objectName = "Cache", objectText = Label(canvas, "Cache", "キャッシュ削除"), localize = Languages("キャッシュ削除", "Clear cache", "清除缓存") },
        });
        Host.Set(title, "txtCacheResult", Label(canvas, "CacheResult"));
        canvas.SetActive(true);

        string scene = SceneManager.GetActiveScene().name;
        bool popOn = false;
        Print("scene: " + scene);
        Print("language: " + PlayerPrefs.GetInt("Language"));

        // The logos play on layer 0; the download states on layer 1, as the animator controller does.
        anim.Play("Velmeren", 0);
        Frames(10, ref scene, ref popOn, anim);
        anim.Play("DLC", 1);
        Frames(30, ref scene, ref popOn, anim);
        // The user's OK on the popup moves the logo animator to AssetCheck.
        Print("OK pressed");
        anim.Play("AssetCheck", 1);
        Frames(100, ref scene, ref popOn, anim);
        Print("FirstDL1.0.0=" + PlayerPrefs.HasKey("FirstDL1.0.0") + " FirstDownload=" + PlayerPrefs.HasKey("FirstDownload") + " AssetVersion=" + PlayerPrefs.GetInt("AssetVersion", -1));
    }

    static void Frames(int count, ref string scene, ref bool popOn, Animator anim)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step(0.1f);
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (shown.TryGetValue(t, out string before) ? before != t.text : t.text != string.Empty)
                    Print(t.name + ": " + t.text.Replace("\n", " / "));
                shown[t] = t.text;
            }
            if (anim != null && !popOn && anim.GetBool("PopOn")) { popOn = true; Print("popup shown (PopOn)"); }
            if (ScreenFadeManager.isFade != fading)
            {
                fading = ScreenFadeManager.isFade;
                Image fade = GameObject.Find("FadeImage")?.GetComponent<Image>();
                Print(fading ? "fade out (" + (fade != null && fade.color == Color.white ? "white" : "black") + ")" : "fade in done");
            }
            string now = SceneManager.GetActiveScene().name;
            if (now != scene) { scene = now; Print("scene: " + scene); }
        }
    }

    static void Print(string line) => Console.WriteLine("[screen] " + line);
}
