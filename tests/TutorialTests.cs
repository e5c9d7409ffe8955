/*
 * Drives the tutorial scene through its phases using simulated touches, camera turns and trigger
 * entries, then checks which phase panel is shown, which sounds were logged and which scene is
 * loaded at the end. Build wires every serialized field by name with Host.Set and then starts the
 * scene, so each test must call it before anything else. The helpers share the fields it fills.
 * Phase reads progress as the index of the single active child of Contents.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The thumb-controller tutorial scene, run by touches, gazes and triggers.</summary>
public class TutorialTests : SceneTest
{
    /// <summary>
    /// Each Build call fills these fields again, and the helpers and asserts read them.
    /// </summary>
    TCVRTutorial tutorial;
    TCVRBehaviour tcvr;
    Transform contents, tipsPanel, help;
    GameObject tapToSkip, gazeTarget, player;
    TCVRTutorialTrigger trigger;
    AudioSource gazeSound;

    public TutorialTests() : base("Tutorial") { }

    /// <summary>Builds the scene with the given keys set before it starts.</summary>
    void Build(int tcvrMode = 1, bool replay = false)
    {
        // The scene is reset at the start of every build, so a test can build twice, as the replay
        // and calibration test does.
        Host.Reset("Tutorial");
        // The key is set only when replay is requested, and the test that uses it checks that the
        // run removes it.
        if (replay) PlayerPrefs.SetInt("ReplayThumbCon", 1);
        PlayerPrefs.SetInt("TCVR", tcvrMode);
        ScreenFadeManager.Instance.name = "ScreenFadeManager";
        PlayerPrefs.SetInt("Greeting", 1);
        PlayerPrefs.SetInt("Costume", 1);
        GameObject rig = Active("TCVR");
        tcvr = rig.AddComponent<TCVRBehaviour>();
        rig.AddComponent<TCVRBlink>();
        player = Active("Player", rig);
        // Enter sends this collider to the trigger.
        player.AddComponent<SphereCollider>().center = new Vector3(0, -5, 0);
        GameObject cam = Active("PlayerCamera", player);
        // The camera sits at height 1.6, level with GazeAppear at (0, 1.6, 3), so the default
        // forward view faces the gaze point. The tests turn the camera 90° in yaw or 60° down to
        // look away.
        cam.transform.position = new Vector3(0, 1.6f, 0);
        tcvr.targetPlayer = player.transform;
        tcvr.playerCamera = cam.AddComponent<Camera>();

        GameObject sounds = Make("Sounds");
        sounds.AddComponent<AudioSource>();
        TCVRTutorialSoundManager manager = sounds.AddComponent<TCVRTutorialSoundManager>();
        gazeSound = sounds.AddComponent<AudioSource>();
        gazeSound.clip = Clip("gaze", 0.5f);
        gazeSound.loop = true;
        // One SoundData is made per SEType, with its clip named after the enum value, which is the
        // name the PlayOneShot log asserts look for.
        Host.Set(manager, "soundData", System.Enum.GetValues(typeof(TCVRTutorialSoundManager.SEType)).Cast<TCVRTutorialSoundManager.SEType>()
            .Select(t => new TCVRTutorialSoundManager.SoundData { type = t, clip = Clip(t.ToString()) }).ToArray());
        Host.Set(manager, "gazeSound", gazeSound);
        sounds.SetActive(true);

        GameObject go = Make("Tutorial");
        tutorial = go.AddComponent<TCVRTutorial>();
        TCVRTutorialTween tween = go.AddComponent<TCVRTutorialTween>();
        contents = Active("Contents", go).transform;
        // This makes eleven panels, Phase0 to Phase10, matching the range that Phase scans.
        for (int i = 0; i < 11; i++) Make("Phase" + i, contents.gameObject);
        Host.Set(tutorial, "tutorialContents", contents);
        Host.Set(tutorial, "playerCanvas", (RectTransform)Active("PlayerCanvas").transform);
        Host.Set(tutorial, "processButton", Active("ProcessButton"));
        Host.Set(tutorial, "gazeLoop", Make("GazeLoop").transform);
        Host.Set(tutorial, "cubePositions", Active("CubePositions").transform);
        Host.Set(tutorial, "nextProgress", Picture("NextProgress"));
        Host.Set(tutorial, "skipProgress", Picture("SkipProgress"));
        Host.Set(tutorial, "tapToNext", Make("TapToNext"));
        Host.Set(tutorial, "tapToSkip", tapToSkip = Make("TapToSkip"));
        gazeTarget = Make("GazeTarget");
        gazeTarget.AddComponent<BoxCollider>();
        GameObject appear = Active("GazeAppear");
        appear.transform.position = new Vector3(0, 1.6f, 3);
        // The gaze target belongs to LOOK_AROUND and the exit object to TELEPORT_2.
        Host.Set(tutorial, "tutorialObjects", new[]
        {
            new TCVRTutorial.TutorialObject { phase = TCVRTutorial.TutorialPhase.LOOK_AROUND, obj = gazeTarget, appearPosition = appear.transform },
            new TCVRTutorial.TutorialObject { phase = TCVRTutorial.TutorialPhase.TELEPORT_2, obj = Make("Exit") },
        });
        // Costume was set to 1, so entry 1, "_Uniform", gives the asserted scene
        // "Greeting_Uniform".
        Host.Set(tutorial, "strCostumeScene", new[] { "", "_Uniform" });
        Host.Set(tween, "tutorialPanel", Make("TutorialPanel").transform);
        Host.Set(tween, "tipsPanel", tipsPanel = Make("TipsPanel").transform);
        Host.Set(tween, "help", help = Make("Help").transform);
        Host.Set(tween, "missionStartText", Make("MissionStart").transform);
        Host.Set(tween, "clearEffect", Make("ClearEffect").transform);
        Host.Set(tween, "okEffect", Make("OkEffect").transform);
        Host.Set(tween, "emphasisArrows", new[] { Active("Arrow").transform });
        Host.Set(tween, "exitArrow", Make("ExitArrow").transform);
        GameObject trig = Make("Trigger");
        trigger = trig.AddComponent<TCVRTutorialTrigger>();
        // The objects are activated only after every field is set, and one step is run so they
        // start.
        go.SetActive(true);
        trig.SetActive(true);
        Host.Step();
    }

    /// <summary>
    /// Single throws if no panel or more than one panel is active.
    /// </summary>
    int Phase => Enumerable.Range(0, 11).Single(i => contents.GetChild(i).gameObject.activeSelf);

    /// <summary>
    /// The press lasts 1.1 s of simulated time, then 0.5 s runs after the release.
    /// </summary>
    void Hold()
    {
        tutorial.OnTouchPress();
        Host.Run(1.1f);
        tutorial.OnTouchRelease();
        Host.Run(0.5f);
    }

    void Enter()
    {
        // The call goes through SendMessage with the player's SphereCollider.
        trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Host.Run(0.5f);
    }

    /// <summary>Plays every step: holds on the panels, the gaze and the triggers of the missions.</summary>
    List<int> RunToEnd()
    {
        // Trace: the start is 0. The four holds give 1, 2, 3, 3, because the fourth lands on the
        // gaze step. The 2.5 s gaze gives 4. The hold-and-enter loop gives 5 to 8. A hold and two
        // enters give 9. A final hold, an enter and a 4 s wait let the ending load.
        var phases = new List<int> { Phase };
        for (int i = 0; i < 4; i++) { Hold(); phases.Add(Phase); }
        Host.Run(2.5f);
        phases.Add(Phase);
        for (int i = 0; i < 4; i++) { Hold(); Enter(); phases.Add(Phase); }
        Hold();
        Enter();
        Enter();
        phases.Add(Phase);
        Hold();
        Enter();
        Host.Run(4f);
        return phases;
    }

    [Fact]
    public void AWholeRunShowsEachPanelAndLoadsTheGreeting()
    {
        Build();
        Assert.Equal(new[] { 0, 1, 2, 3, 3, 4, 5, 6, 7, 8, 9 }, RunToEnd());
        Assert.False(gazeTarget.activeSelf);
        Assert.Contains("Log: PlayOneShot: SUCCESS", log);
        Assert.Contains("Log: PlayOneShot: COMPLETE", log);
        Assert.True(tcvr.HeadRotationEnabled && tcvr.VerticalMoveEnabled && tcvr.HorizontalMoveEnabled && tcvr.TeleportEnabled);
        Assert.Equal("Greeting_Uniform", Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void TheEndLoadsByReplayAndCalibration()
    {
        Build(replay: true);
        RunToEnd();
        Assert.Equal("Title_Menu", Scene);
        Assert.False(PlayerPrefs.HasKey("ReplayThumbCon"));
        // The second build uses mode 2 and no replay key, and this changes the destination to
        // Calibration.
        Build(tcvrMode: 2);
        RunToEnd();
        Assert.Equal("Calibration", Scene);
    }

    [Fact]
    public void LookingDownShowsTipsAndAHoldThereSkips()
    {
        Build();
        for (int i = 0; i < 3; i++) Hold();
        // A pitch of 60° looks down, and the hold that follows at the gaze step opens the tips
        // instead of advancing.
        tcvr.playerCamera.transform.localEulerAngles = new Vector3(60, 0, 0);
        Hold();
        Assert.True(tipsPanel.gameObject.activeSelf);
        Assert.Equal(3, Phase);
        Hold();
        Assert.Contains("Log: PlayOneShot: SKIP", log);
        Assert.False(tipsPanel.gameObject.activeSelf);
        Assert.Equal(4, Phase);
        Assert.False(gazeTarget.activeSelf);
    }

    [Fact]
    public void HelpAndSkipShowAfterTenSecondsOfAMission()
    {
        Build();
        for (int i = 0; i < 3; i++) Hold();
        // Looking 90° away keeps the mission from finishing. After the hold's 0.5 s plus 8 s
        // nothing shows, but by 11 s both help and skip do.
        tcvr.playerCamera.transform.localEulerAngles = new Vector3(0, 90, 0);
        Hold();
        Host.Run(8f);
        Assert.False(tapToSkip.activeSelf || help.gameObject.activeSelf);
        Host.Run(2.5f);
        Assert.True(tapToSkip.activeSelf && help.gameObject.activeSelf);
    }

    [Fact]
    public void GazingStartsTheLoopingSoundAndLookingAwayStopsIt()
    {
        Build();
        for (int i = 0; i < 4; i++) Hold();
        Assert.True(gazeSound.isPlaying);
        tcvr.playerCamera.transform.localEulerAngles = new Vector3(0, 90, 0);
        // One step is enough for the sound to stop once the gaze leaves.
        Host.Step();
        Assert.False(gazeSound.isPlaying);
    }

    [Fact]
    public void TheSpriteAnimationCyclesItsFrames()
    {
        GameObject go = Make("Anim");
        Image img = go.AddComponent<Image>();
        Sprite[] frames = Sprites(3);
        Host.Set(go.AddComponent<TCVRTutorialSpriteAnimation>(), "sprites", frames);
        go.SetActive(true);
        var seen = new List<Sprite>();
        // Each 0.085 s step shows the next frame and wraps after the last one, giving 1, 2, 0, 1.
        for (int i = 0; i < 4; i++) { Host.Step(0.085f); seen.Add(img.sprite); }
        Assert.Equal(new[] { frames[1], frames[2], frames[0], frames[1] }, seen);
        // Deactivating the object turns the Image off.
        go.SetActive(false);
        Assert.False(img.enabled);
    }
}
