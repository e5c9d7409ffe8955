/*
 * Builds the greeting and lap-pillow scenes by hand and drives their timelines with a
 * PlayableDirector. GreetingManager and HizamakuraManager get their fields through Host.Set while
 * inactive and are then activated. Timeline creates one-track assets whose single clip sets their
 * length, so each test can tell which asset the director holds and when it ends. PlayerPrefs keys
 * such as Language, HandTutorial and ReplayManual choose each path, and ScreenFadeManager fades
 * tie the steps together. The last test puts subtitle, voice, text-switcher and fade clips on one
 * timeline and checks what each does to its bound objects as time passes.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

/// <summary>The greeting and lap-pillow scenes, and the clips that their timelines hold.</summary>
public class TimelineTests : SceneTest
{
    /// <summary>
    /// The single VoiceAsset clip gives the timeline its length, for example 5 s for the tutorial;
    /// no references are set on the clip, so tests use the asset only for its identity and
    /// duration.
    /// </summary>
    static TimelineAsset Timeline(string name, double seconds)
    {
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.name = name;
        timeline.CreateTrack<PlayableTrack>().CreateClip<VoiceAsset>().duration = seconds;
        return timeline;
    }

    /// <summary>The fade manager comes from the title scene, started before these scenes.</summary>
    static PlayableDirector Director()
    {
        // Naming the manager and running one frame gets it ready the way the title scene would,
        // before the director object exists.
        ScreenFadeManager.Instance.name = "ScreenFadeManager";
        Host.Step();
        return Active("Director").AddComponent<PlayableDirector>();
    }

    static GameObject MainCamera()
    {
        GameObject cam = Active("Main Camera");
        // The MainCamera tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(1, 1.6f, 2);
        return cam;
    }

    GreetingManager greeting;
    PlayableDirector director;
    AudioSource chime;
    GameObject startPanel, subtitles;
    Transform room;
    /// <summary>
    /// xUnit makes a new class instance for each test, so these initializers give every test fresh
    /// timeline assets.
    /// </summary>
    TimelineAsset tutorial = Timeline("tutorial", 5);
    TimelineAsset[] scenes = { Timeline("greeting0", 20), Timeline("greeting1", 20) };

    /// <summary>
    /// Fills the manager's fields while its object is inactive, so the scripts see them when
    /// SetActive(true) wakes them, then steps once so start-up code has run before the asserts.
    /// </summary>
    void BuildGreeting()
    {
        MainCamera();
        director = Director();
        GameObject go = Make("GreetingManager");
        greeting = go.AddComponent<GreetingManager>();
        Host.Set(greeting, "chime", chime = go.AddComponent<AudioSource>());
        // With playOnAwake off, the chime plays only when the manager starts it, which makes
        // chime.isPlaying a reliable sign of the greeting path.
        chime.playOnAwake = false;
        chime.clip = Clip("chime", 2);
        Host.Set(greeting, "director", director);
        Host.Set(greeting, "playScenes", scenes);
        Host.Set(greeting, "playTutorial", tutorial);
        Host.Set(greeting, "room", room = Active("Room").transform);
        Host.Set(greeting, "objReturnButton", Active("Return"));
        Host.Set(greeting, "objCameraParent", Active("CameraParent"));
        // The start panel and subtitles begin inactive, so their later active state shows only
        // what the manager chose.
        Host.Set(greeting, "objStartPanel", startPanel = Make("StartPanel"));
        Host.Set(greeting, "objSubTitleCanvas", subtitles = Make("SubTitles"));
        go.SetActive(true);
        Host.Step();
    }

    [Fact]
    public void AFirstGreetingPlaysTheTutorialThenTheGreeting()
    {
        PlayerPrefs.SetInt("Language", 1);
        BuildGreeting();
        Assert.True(startPanel.activeSelf);
        Assert.True(subtitles.activeSelf);
        // A first visit with no HandTutorial key is expected to store Greeting as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Greeting", -1));

        greeting.StartTutorial();
        Host.Step();
        Assert.False(startPanel.activeSelf);
        Assert.Same(tutorial, director.playableAsset);
        Assert.True(director.playableGraph.IsPlaying());
        // The tutorial is 5 s long: at 3.5 s no fade has started, by 4.5 s one has, and 2.2 s
        // later the first greeting plays with the chime, HandTutorial is 1 and the room has moved
        // to (1, 0, -3.5).
        Host.Run(3.5f);
        Assert.False(ScreenFadeManager.isFade);
        Host.Run(1f);
        Assert.True(ScreenFadeManager.isFade);
        Host.Run(2.2f);
        Assert.True(chime.isPlaying);
        Assert.Same(scenes[0], director.playableAsset);
        Assert.True(director.playableGraph.IsPlaying());
        Assert.Equal(1, PlayerPrefs.GetInt("HandTutorial"));
        Assert.Equal(new Vector3(1, 0, -3.5f), room.position);
        // Four more seconds let the fade into the greeting finish.
        Host.Run(4f);
        Assert.False(ScreenFadeManager.isFade);
    }

    [Fact]
    public void ALaterVisitGreetsAtOnceAndEscapeReturnsOnce()
    {
        PlayerPrefs.SetInt("HandTutorial", 1);
        BuildGreeting();
        // With HandTutorial already set, the start panel stays hidden and the greeting with its
        // chime starts at once.
        Assert.False(startPanel.activeSelf);
        Assert.True(chime.isPlaying);
        Assert.Same(scenes[0], director.playableAsset);

        // Escape and ReturnScene both ask to return in the same stretch of time, and the test
        // expects a single move to Title_Menu.
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        greeting.ReturnScene();
        Host.Run(3f);
        Assert.Equal("Title_Menu", Scene);
    }

    [Fact]
    public void AReplayedManualReturnsToTheMenuAfterTheTutorial()
    {
        PlayerPrefs.SetInt("HandTutorial", 1);
        // ReplayManual brings the start panel back even though HandTutorial is set, and no chime
        // plays. After the 5 s tutorial the manager returns to Title_Menu and deletes the key.
        PlayerPrefs.SetInt("ReplayManual", 1);
        BuildGreeting();
        Assert.True(startPanel.activeSelf);
        Assert.False(chime.isPlaying);
        greeting.StartTutorial();
        Host.Run(7f);
        Assert.Equal("Title_Menu", Scene);
        Assert.False(PlayerPrefs.HasKey("ReplayManual"));
        Assert.False(chime.isPlaying);
    }

    HizamakuraManager lap;
    UnityChanLipSync lipSync;
    Text txtReturn;
    TimelineAsset[] situations = { Timeline("s0", 30), Timeline("s1", 30), Timeline("s2", 30) };

    /// <summary>
    /// Same build order as BuildGreeting. The static modeNum chooses the first situation, so 1
    /// makes situations[1] play at start.
    /// </summary>
    void BuildLap(int modeNum)
    {
        ScreenFadeManager.modeNum = modeNum;
        director = Director();
        GameObject chara = Active("Chara");
        chara.AddComponent<AudioSource>();
        lipSync = chara.AddComponent<UnityChanLipSync>();
        GameObject go = Make("HizamakuraManager");
        lap = go.AddComponent<HizamakuraManager>();
        Host.Set(lap, "director", director);
        Host.Set(lap, "playScenes", situations);
        Host.Set(lap, "lipSync", lipSync);
        Host.Set(lap, "objReturnButton", Active("Return"));
        Host.Set(lap, "txtReturn", txtReturn = Label("ReturnLabel"));
        // One string for each Language value: Language 2 is expected to show the third entry on
        // txtReturn.
        Host.Set(lap, "strReturn", new[] { "戻る", "Return", "返回" });
        Host.Set(lap, "objSubTitleCanvas", subtitles = Make("SubTitles"));
        go.SetActive(true);
        Host.Step();
    }

    [Fact]
    public void TheLapPillowPlaysItsSituationAndSwitches()
    {
        PlayerPrefs.SetInt("Language", 2);
        BuildLap(1);
        Assert.Equal("返回", txtReturn.text);
        Assert.True(subtitles.activeSelf);
        Assert.Same(situations[1], director.playableAsset);
        Assert.True(director.playableGraph.IsPlaying());

        lipSync.Play(Clip("line", 10));
        // Switching stops the graph at once, the lip sync falls silent within 2.2 s, and by 4.4 s
        // situations[2] plays and modeNum records 2.
        lap.PlaySituation(2);
        Assert.False(director.playableGraph.IsValid());
        Host.Run(2.2f);
        Assert.False(lipSync.IsTalking);
        Host.Run(2.2f);
        Assert.Same(situations[2], director.playableAsset);
        Assert.True(director.playableGraph.IsPlaying());
        Assert.Equal(2, ScreenFadeManager.modeNum);

        // Replaying also tears the graph down for a while, then restarts the same situation about
        // 4.4 s later.
        lap.ReplaySituation();
        Host.Run(1f);
        Assert.False(director.playableGraph.IsValid());
        Host.Run(3.4f);
        Assert.Same(situations[2], director.playableAsset);
        Assert.True(director.playableGraph.IsPlaying());
    }

    [Fact]
    public void TheLapPillowLoadsOnlyOneScene()
    {
        PlayerPrefs.SetInt("Language", 0);
        BuildLap(0);
        Assert.Equal("戻る", txtReturn.text);
        // Language 0 hides the subtitle canvas, and Language 1 or 2 shows it.
        Assert.False(subtitles.activeSelf);
        // Two scene requests are made in a row; only RoomScene is expected to be active 3 s later.
        lap.LoadRoomScene();
        lap.ReturnScene();
        Host.Run(3f);
        Assert.Equal("RoomScene", Scene);
    }

    [Fact]
    public void ClipsShowSubtitlesSpeakAndSwitchTexts()
    {
        PlayerPrefs.SetInt("Language", 1);
        PlayableDirector dir = Director();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();

        TrackAsset track = timeline.CreateTrack<PlayableTrack>();
        TimelineClip sub = track.CreateClip<SubTitleAsset>();
        sub.start = 0; sub.duration = 1;
        var subAsset = (SubTitleAsset)sub.asset;
        // Each exposedName must match a key given to SetReferenceValue on the director, or the
        // clip would not resolve its image, text, character or audio clip.
        subAsset.obj.exposedName = "subImage";
        subAsset.txtObj.exposedName = "subText";
        subAsset.strSub = new[] { "こんにちは", "Hello", "你好" };
        GameObject image = Make("SubImage");
        Text subText = Label("SubText");
        dir.SetReferenceValue("subImage", image);
        dir.SetReferenceValue("subText", subText);

        TimelineClip voice = track.CreateClip<VoiceAsset>();
        voice.start = 1; voice.duration = 1;
        var voiceAsset = (VoiceAsset)voice.asset;
        voiceAsset.charaObj.exposedName = "chara";
        voiceAsset.clip.exposedName = "line";
        GameObject chara = Active("Chara");
        chara.AddComponent<AudioSource>();
        UnityChanLipSync lip = chara.AddComponent<UnityChanLipSync>();
        AudioClip line = Clip("line", 3);
        dir.SetReferenceValue("chara", chara);
        dir.SetReferenceValue("line", line);

        TextSwitcherTrack texts = timeline.CreateTrack<TextSwitcherTrack>();
        // The second clip only sets text, so its font size stays at the Text default of 14 while
        // the first clip applies red and size 20.
        TimelineClip first = texts.CreateClip<TextSwitcherClip>(), second = texts.CreateClip<TextSwitcherClip>();
        first.start = 0; first.duration = 1; second.start = 1; second.duration = 2;
        var firstClip = (TextSwitcherClip)first.asset;
        firstClip.template.text = new[] { "一", "One" };
        firstClip.template.color = Color.red;
        firstClip.template.fontSize = 20;
        ((TextSwitcherClip)second.asset).template.text = new[] { "二", "Two" };
        Text board = Label("Board");
        dir.SetGenericBinding(texts, board);

        TimelineClip fade = track.CreateClip<FadeAsset>();
        // The fade clip starts at 2.5 s, after the voice clip ends at 2 s, and the asserts expect
        // it to fade and load the scene named in sceneName.
        fade.start = 2.5; fade.duration = 2;
        ((FadeAsset)fade.asset).sceneName = "Hizamakura";

        dir.playableAsset = timeline;
        // Evaluate builds the playable graph for the assigned asset; only after that does
        // playableGraph exist to be played.
        dir.Evaluate();
        dir.playableGraph.Play();
        Host.Step();
        // Two frames let the subtitle and the first text clip apply. Language 1 selects "Hello"
        // and "One".
        Host.Step();
        Assert.True(image.activeSelf);
        Assert.Equal("Hello", subText.text);
        Assert.Equal(("One", 20), (board.text, board.fontSize));
        Assert.Equal(Color.red, board.color);
        Host.Run(1f);
        // At about 1 s the subtitle clip has ended and hidden its image, while the voice clip
        // hands the line to the lip sync and the second text clip applies.
        Assert.False(image.activeSelf);
        Assert.True(lip.IsTalking);
        Assert.Same(line, lip.audioClip);
        Assert.Equal(("Two", 14), (board.text, board.fontSize));
        Host.Run(1.5f);
        Assert.True(ScreenFadeManager.isFade);
        Host.Run(3f);
        Assert.Equal("Hizamakura", Scene);
    }
}
