/*
 * Exercises ProtoTitle, TitleMenu, ModeMenu and LocalizeManager by wiring their fields on inactive
 * objects, activating them and stepping frames. Settings are read back through PlayerPrefs keys
 * such as TCVR, Manomotion, CardBoard and Language. Scene changes are checked by the active scene
 * name, including that a second start request made soon after the first loads nothing. The
 * localizer test checks that the texts fill in one per frame and that a second quick request has
 * no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The prototype title, the plain title and mode menus, and the localizer.</summary>
public class TitleScreensTests : SceneTest
{
    [Fact]
    public void ProtoTitleSettingsLogoAndSounds()
    {
        // Portrait is set first, so the change to LandscapeLeft on activation can be seen.
        Screen.orientation = ScreenOrientation.Portrait;
        GameObject canvas = Make("Canvas");
        Animator anim = canvas.AddComponent<Animator>();
        AudioSource se = canvas.AddComponent<AudioSource>();
        ProtoTitle title = canvas.AddComponent<ProtoTitle>();
        GameObject setting = Make("Setting", canvas);
        Image mano = Picture("Mano", canvas), cardboard = Picture("CardBoard", canvas);
        Sprite[] src = Sprites(2);
        Host.Set(title, "animLogo", anim);
        Host.Set(title, "objSetting", setting);
        Host.Set(title, "imgManomotion", mano);
        Host.Set(title, "imgCardBoard", cardboard);
        Host.Set(title, "srcImg", src);
        Host.Set(title, "AdS", se);
        Host.Set(title, "clips", new[] { Clip("se0") });
        canvas.SetActive(true);
        // These are checked straight after SetActive, before any Step, so the orientation and
        // sleep timeout must be set during activation.
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Host.Step();
        Assert.Equal(2, PlayerPrefs.GetInt("TCVR"));
        // After start-up the flags give src[1] to the Manomotion image and src[0] to the CardBoard
        // image. Each toggle then flips its flag and swaps its sprite, ending at (1, 0).
        Assert.Same(src[1], mano.sprite);
        Assert.Same(src[0], cardboard.sprite);

        title.SetManomotion();
        title.SetCardBoard();
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Manomotion"), PlayerPrefs.GetInt("CardBoard")));
        Assert.Same(src[0], mano.sprite);
        Assert.Same(src[1], cardboard.sprite);

        title.OpenSetting();
        Assert.True(setting.activeSelf);
        // Opening the settings pauses the logo animator by setting its speed to 0, and closing
        // them sets the speed back to 1.
        Assert.Equal(0f, anim.speed);
        title.CloseSetting();
        Assert.False(setting.activeSelf);
        Assert.Equal(1f, anim.speed);

        anim.Play("Velmeren", 0);
        title.Skip();
        Assert.True(anim.GetBool("Logo1"));

        // Starts AssetCheck on layer 1 at 90% of its length. DLComplete is still false one frame
        // later and true after 0.1 s.
        anim.Play("AssetCheck", 1, 0.9f);
        Host.Step();
        Assert.False(anim.GetBool("DLComplete"));
        Host.Run(0.1f);
        Assert.True(anim.GetBool("DLComplete"));

        title.PlaySe(0);
        Assert.True(se.isPlaying);
        // An index outside clips logs an error instead of throwing, so Dispose, which fails only
        // on Exception lines, still passes.
        title.PlaySe(-1);
        Assert.Contains("Error: Out Of Range (clips)", log);
    }

    [Fact]
    public void TitleMenuLoadsModeMenuOnce()
    {
        GameObject go = Make("TitleMenu");
        TitleMenu title = go.AddComponent<TitleMenu>();
        // DontDestroyOnLoad keeps the menu alive across the ModeMenu load, so it can be clicked a
        // second time.
        Object.DontDestroyOnLoad(go);
        go.SetActive(true);
        Host.Step();
        title.ClickStart();
        Host.Step();
        Assert.Equal("ModeMenu", Scene);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        // After returning to Title, a second ClickStart is expected to load nothing, and Title is
        // still active 0.3 s later.
        title.ClickStart();
        Host.Run(0.3f);
        Assert.Equal("Title", Scene);
    }

    [Fact]
    public void ModeMenuDefaultsTogglesAndStartsOnce()
    {
        GameObject canvas = Make("ModeMenu");
        ModeMenu mode = canvas.AddComponent<ModeMenu>();
        Text mano = Label("Mano", canvas), cardboard = Label("CardBoard", canvas);
        mano.text = "scene-mano";
        GameObject setting = Make("Setting", canvas);
        Host.Set(mode, "txtManomotion", mano);
        Host.Set(mode, "txtCardBoard", cardboard);
        // objSeting is the field name as the script spells it, and Host.Set looks it up by that
        // string.
        Host.Set(mode, "objSeting", setting);
        Object.DontDestroyOnLoad(canvas);
        canvas.SetActive(true);
        Host.Step();
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Manomotion"), PlayerPrefs.GetInt("CardBoard")));
        // Start-up writes the default flags but leaves the label text from the scene unchanged.
        Assert.Equal("scene-mano", mano.text);

        mode.SetManomotion();
        mode.SetCardBoard();
        // A label is only written on a toggle, as the name, a line break, and ON or OFF.
        Assert.Equal("Manomotion\nON", mano.text);
        Assert.Equal("CardBoard\nOFF", cardboard.text);
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Manomotion"), PlayerPrefs.GetInt("CardBoard")));

        mode.SettingPanel();
        Assert.True(setting.activeSelf);
        mode.SettingPanel();
        Assert.False(setting.activeSelf);

        mode.SceneStart();
        Host.Step();
        Assert.Equal("TouchMode", Scene);
        // As with TitleMenu, a second SceneStart after coming back is ignored.
        UnityEngine.SceneManagement.SceneManager.LoadScene("ModeMenu");
        mode.SceneStart();
        Host.Run(0.3f);
        Assert.Equal("ModeMenu", Scene);
    }

    [Fact]
    public void LocalizeManagerSwapsOneTextAFrame()
    {
        var data = ScriptableObject.CreateInstance<LocalizeData>();
        data.LocalizeText = new[]
        {
            new LocalizeData.TextData { txt = new[] { "はじめる", "Start" } },
            new LocalizeData.TextData { txt = new[] { "設定", "Settings" } },
        };
        GameObject canvas = Make("Canvas");
        LocalizeManager localize = canvas.AddComponent<LocalizeManager>();
        Text a = Label("A", canvas), b = Label("B", canvas);
        Host.Set(localize, "Localize", data);
        Host.Set(localize, "txtObj", new[] { a, b });
        PlayerPrefs.SetInt("Language", 1);
        canvas.SetActive(true);
        Host.Step();
        // Only one text is filled per frame, so B is still empty after the first step and is set
        // on the next.
        Assert.Equal(("Start", ""), (a.text, b.text));
        Host.Step();
        Assert.Equal(("Start", "Settings"), (a.text, b.text));

        PlayerPrefs.SetInt("Language", 0);
        // Two calls come back to back. The texts end in index 0 although Language is 1 at the
        // second call, so only the first call takes effect.
        localize.Localizing();
        PlayerPrefs.SetInt("Language", 1);
        localize.Localizing();
        Host.Run(0.3f);
        Assert.Equal(("はじめる", "設定"), (a.text, b.text));
    }
}
