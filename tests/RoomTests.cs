/*
 * Drives TouchSceneMode, the room scene's main controller, through a rig, character, menus, lights
 * and gaze colliders built in Build, and through item-set bundles. The constructor writes two
 * bundle descriptions as JSON into a fresh temp directory and passes its path through
 * ASSETBUNDLE_DIR. The situation tests later find Study1(Clone) and Study2(Clone) built from them.
 * Build writes the TCVR and Language keys, then injects the controller's fields through the local
 * Obj and Comp helpers and a TransformList of per-situation positions. Finally it activates the
 * controller and steps twice before any assertion.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>The room scene: TouchSceneMode with its rig, character, menus, lights and item sets.</summary>
public class RoomTests : SceneTest
{
    TouchSceneMode room;
    TCVRBehaviour tcvr;
    GameObject rig, head, chara, mainMenu, subMenu, shoes, modeCol, rayCol, touchManager, catchHand, manoManager, returnButton;
    GameObject[] objMode;
    Text modeLabel;
    Transform tfRoom, roomInfo;
    Camera cam;
    Light charaLight;
    Material roomMaterial;
    /// <summary>
    /// Kept as fields so that Assert.Same can check the exact on and off instances.
    /// </summary>
    Texture[] texOn = { new Texture { name = "on" } }, texOff = { new Texture { name = "off" } };
    VRBaseRaycaster raycaster;
    VideoPlayer movie;
    TransformList positions;

    public RoomTests() : base("RoomScene")
    {
        TouchSceneMode.hasLight = true;
        ScreenFadeManager.Instance.name = "ScreenFadeManager";
        // The GUID gives each test instance its own directory.
        string dir = Path.Combine(Path.GetTempPath(), "abroom-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // Study1's set carries a child named and tagged Fan, which the wind source is expected to
        // pick up. Study2 has no such child, so the wind source goes back to null.
        File.WriteAllText(Path.Combine(dir, "study1"), "{\"Study1\":{\"name\":\"Study1\",\"components\":[\"OptionSetting\"],\"children\":[{\"name\":\"Fan\",\"tag\":\"Fan\",\"components\":[\"FanControll\"]}]}}");
        File.WriteAllText(Path.Combine(dir, "study2"), "{\"Study2\":{\"name\":\"Study2\",\"components\":[\"OptionSetting\"]}}");
        Environment.SetEnvironmentVariable("ASSETBUNDLE_DIR", dir);
        PlayerPrefs.SetInt("CardBoard", 1);
        PlayerPrefs.SetInt("Hand", 1);
    }

    static TransformList.TransformData Data(string name, float x, float z) =>
        new TransformList.TransformData { name = name, position = new Vector3(x, 0, z), rotation = new Vector3(0, 90, 0) };

    void Build(int tcvrMode = 1, int language = 0)
    {
        PlayerPrefs.SetInt("TCVR", tcvrMode);
        PlayerPrefs.SetInt("Language", language);
        ScreenFadeManager.Instance.name = "ScreenFadeManager";
        Host.Step();
        rig = Active("TCVR");
        tcvr = rig.AddComponent<TCVRBehaviour>();
        head = Active("Head", rig);
        GameObject camera = Active("Main Camera", head);
        camera.tag = "MainCamera";
        cam = camera.AddComponent<Camera>();
        tfRoom = Active("Room").transform;
        roomInfo = Active("RoomAnchor").transform;
        roomInfo.position = new Vector3(0, 0, 4);
        GameObject info = Make("RoomInfo");
        Host.Set(info.AddComponent<RoomInfo>(), "transformRoom", roomInfo);
        info.SetActive(true);

        chara = Make("Chara");
        chara.AddComponent<Animator>();
        chara.AddComponent<FUnit.SpringManager>().springBones = new[] { chara.AddComponent<FUnit.SpringBone>() };
        WindManager wind = chara.AddComponent<WindManager>();
        wind.clothSkirt = chara.AddComponent<Cloth>();
        chara.SetActive(true);

        positions = ScriptableObject.CreateInstance<TransformList>();
        // All arrays follow one index order: Menu, Study1, Study2. Loading Study1 should put the
        // room at PlayerData[1] (2, 0, 3), the character at ChatacterData[1] (0.5, 0, 1) and the
        // head at HeadPosition3DoF[1]. Study2 should put the room at (-1, 0, 1).
        positions.PlayerData = new[] { Data("Menu", 0, 0), Data("Study1", 2, 3), Data("Study2", -1, 1) };
        positions.ChatacterData = new[] { Data("Menu", 0, 0), Data("Study1", 0.5f, 1), Data("Study2", 0, 2) };
        positions.MenuData = new[] { Data("Menu", 0, 0), Data("Study1", 0, 1), Data("Study2", 0, 1) };
        positions.HeadPosition3DoF = new[] { Vector3.up, new Vector3(0, 1.2f, 0), new Vector3(0, 1.1f, 0) };
        positions.BodyLight = new[] { Vector3.zero, new Vector3(21, 180, 18), Vector3.zero };
        positions.TeleportTransform = new TransformList.TeleportData[3];

        GameObject go = Make("TouchSceneMode");
        room = go.AddComponent<TouchSceneMode>();
        // Obj and Comp use the field name both as the object's name and as the controller field
        // passed to Host.Set. Obj uses Make instead of Active when active is false, as for the
        // main menu.
        GameObject Obj(string field, bool active = true) { GameObject o = active ? Active(field) : Make(field); Host.Set(room, field, o); return o; }
        T Comp<T>(string field) where T : Component { T c = Active(field).AddComponent<T>(); Host.Set(room, field, c); return c; }
        // Layer 5 matches maskMode 1 << 5 set below, and the box collider gives the gaze ray
        // something to hit.
        GameObject ColliderWithIcon(string field)
        {
            GameObject o = Obj(field);
            o.layer = 5;
            o.AddComponent<BoxCollider>();
            Picture("Icon", o);
            return o;
        }
        manoManager = Obj("objManoManager");
        Comp<HandTrackerARKit>("csManoManager");
        Comp<HandRepresentation>("csManoLine");
        GameObject hand = Make("HandClick");
        HandClick handClick = hand.AddComponent<HandClick>();
        Host.Set(handClick, "HTM", hand.AddComponent<HandTrackerManager>());
        Host.Set(handClick, "HR", hand.AddComponent<HandRepresentation>());
        Host.Set(handClick, "colsphere", Active("HandSphere"));
        Host.Set(handClick, "click", Active("Spark").AddComponent<ParticleSystem>());
        hand.SetActive(true);
        Host.Set(room, "csHandClick", handClick);
        Obj("objHandCollision");
        Obj("objHandLayer");
        Comp<adjustToScreen>("csHandLayer");
        returnButton = Obj("objReturnButton");
        Host.Set(room, "playerHead", head);
        Host.Set(room, "objTeleport", new[] { Active("Teleport0") });
        Obj("objMusicPanel");
        Obj("objParentRotation");
        Host.Set(room, "maskMode", (LayerMask)(1 << 5));
        touchManager = Obj("objTouchManager");
        catchHand = Obj("objCatchHand");
        catchHand.AddComponent<SphereCollider>();
        Host.Set(room, "cam", cam);
        modeCol = ColliderWithIcon("objModeCol");
        rayCol = ColliderWithIcon("objRayShotCol");
        Host.Set(room, "sprThumb", Sprites(2));
        Host.Set(room, "sprHand", Sprites(2));
        raycaster = Comp<VRBaseRaycaster>("csVRray");
        Host.Set(room, "PositionSet", positions);
        Host.Set(room, "tfRoom", tfRoom);
        Host.Set(room, "character", chara);
        Host.Set(room, "bodyLight", Active("BodyLight").transform);
        Obj("menuIcon");
        mainMenu = Obj("objMainMenu", false);
        subMenu = Obj("objSubMenu");
        subMenu.AddComponent<Animator>();
        roomMaterial = new Material(Shader.Find("Standard"));
        Host.Set(room, "roomMaterial", new[] { roomMaterial });
        charaLight = Obj("objCharaLight").AddComponent<Light>();
        Obj("objCharaFaceLight").AddComponent<Light>();
        Host.Set(room, "texOn", texOn);
        Host.Set(room, "texOff", texOff);
        Obj("objRemoteController");
        movie = Comp<VideoPlayer>("moviePlayer");
        Host.Set(room, "strMovieUrl", "file://movie.mp4");
        shoes = Obj("objYuiShoes");
        Host.Set(room, "audioSource", Active("Audio").AddComponent<AudioSource>());
        Host.Set(room, "clips", new[] { Clip("se0") });
        // Twenty-four call clips, call0 to call23; loading Study1 is expected to play call0.
        Host.Set(room, "clipCall", Enumerable.Range(0, 24).Select(i => Clip("call" + i)).ToArray());
        Host.Set(room, "objMode", objMode = new[] { Active("ModeImage") });
        modeLabel = Make("ModeLabel").AddComponent<Text>();
        // strMode is picked by the Language key, so Language 1 gives Mode.
        Host.Set(room, "LocalizeText", new[] { new TouchSceneMode.Localize { txtMode = modeLabel, strMode = new[] { "モード", "Mode", "模式" } } });
        go.SetActive(true);
        Host.Step();
        Host.Step();
    }

    [Fact]
    public void StartSetsUpTheRoomForTheChosenModes()
    {
        // CardBoard 0 overrides the constructor's default. The room should be in its menu state,
        // placed by the Menu entry at the origin and turned 90 degrees.
        PlayerPrefs.SetInt("CardBoard", 0);
        Build(tcvrMode: 1, language: 1);
        Assert.False(objMode[0].activeSelf);
        Assert.True(modeLabel.gameObject.activeSelf);
        Assert.Equal("Mode", modeLabel.text);
        Assert.False(manoManager.activeSelf);
        Assert.True(returnButton.activeSelf);
        Assert.Equal(new Vector3(0, 1.6f, 0), head.transform.localPosition);
        Assert.Equal(new Vector3(0, 0, 0), tfRoom.position);
        Assert.Equal(90f, tfRoom.eulerAngles.y, 3);
        Assert.True(mainMenu.activeSelf);
        Assert.False(chara.activeSelf || subMenu.activeSelf);
        Assert.True(tcvr.VerticalMoveEnabled && tcvr.UseMoveMode && tcvr.HeadRotationEnabled && tcvr.HorizontalMoveEnabled);
    }

    [Fact]
    public void HandTrackingModeKeepsTheHeadAndTurnsTheMovesOff()
    {
        // Compared with the start-up test, TCVR 2 with Manomotion 1 leaves the head at zero rather
        // than (0, 1.6, 0) and hides the return button.
        PlayerPrefs.SetInt("Manomotion", 1);
        Build(tcvrMode: 2);
        Assert.True(manoManager.activeSelf);
        Assert.False(returnButton.activeSelf);
        Assert.Equal(Vector3.zero, head.transform.localPosition);
        Assert.False(tcvr.VerticalMoveEnabled || tcvr.UseMoveMode || tcvr.HeadRotationEnabled);
    }

    [Fact]
    public void ASituationPlacesTheRoomAndLoadsItsItems()
    {
        Build();
        // The call clip plays as soon as the load starts. Placement is checked at 2 s, and the
        // item set's move to the room anchor after 5 s more.
        room.MenuIconSet("Study1");
        room.MenuSituationLoad();
        Assert.Contains("Log: PlayOneShot: call0", log);
        Host.Run(2f);
        Assert.Equal(new Vector3(2, 0, 3), tfRoom.position);
        Assert.True(chara.activeSelf && chara.GetComponent<Animator>().GetBool("Study1"));
        Assert.Equal(new Vector3(0.5f, 0, 1), chara.transform.localPosition);
        Assert.False(mainMenu.activeSelf);
        Assert.True(subMenu.activeSelf && shoes.activeSelf);
        Assert.Equal(new Vector3(0, 1.2f, 0), head.transform.localPosition);
        GameObject items = GameObject.Find("Study1(Clone)");
        Assert.NotNull(items);
        Host.Run(5f);
        Assert.Equal(roomInfo.position, items.transform.position);
        Assert.False(ScreenFadeManager.isFade);
        Assert.Equal("Fan", chara.GetComponent<WindManager>().windObject.name);

        // Adds 0.1 per Host.Step until the fade flag clears, stopping at 20, so a forward switch
        // and a backward switch can be compared.
        float FadeSeconds() { float t = 0; do { Host.Step(); t += 0.1f; } while (ScreenFadeManager.isFade && t < 20); return t; }
        // Switching forward destroys the Study1 instance, spawns Study2 and moves the room to
        // PlayerData[2]. Switching back must take the same time.
        room.SceneLoadSelecter(true);
        float fade = FadeSeconds();
        Assert.True(items == null);
        Assert.NotNull(GameObject.Find("Study2(Clone)"));
        Assert.Equal(new Vector3(-1, 0, 1), tfRoom.position);
        Assert.Null(chara.GetComponent<WindManager>().windObject);
        room.SceneLoadSelecter(false);
        Assert.Equal(fade, FadeSeconds(), 2);

        // Study3's bundle is not on the server: the fade still ends.
        room.SceneLoadSelecter(true);
        FadeSeconds();
        room.SceneLoadSelecter(true);
        FadeSeconds();
        Assert.Contains("Log: CSLog: Load Error", log);
        Assert.False(ScreenFadeManager.isFade);
    }

    [Fact]
    public void TheLapPillowLieBesideAndReloadScenesLoad()
    {
        Build();
        // Index 2 is expected to reach ScreenFadeManager.modeNum along with the Hizamakura scene.
        room.MenuIconHizamakuraSet(2);
        room.MenuSituationLoad();
        Host.Run(5f);
        Assert.Equal("Hizamakura", Scene);
        Assert.Equal(2, ScreenFadeManager.modeNum);

        Host.Reset("RoomScene");
        Build();
        room.MenuIconSoineSet(1);
        room.MenuSituationLoad();
        Host.Run(5f);
        Assert.Equal("Soine", Scene);

        Host.Reset("Title_Menu");
        Build();
        // The reload target is RoomScene even though the host started from Title_Menu.
        room.SceneReload();
        Host.Run(5f);
        Assert.Equal("RoomScene", Scene);

        Host.Reset("RoomScene");
        Build();
        // Two ReturnScene calls 0.5 s apart switch the reload target, so the same SceneReload then
        // leads to Title_Menu.
        room.ReturnScene();
        Host.Run(0.5f);
        room.ReturnScene();
        room.SceneReload();
        Host.Run(5f);
        Assert.Equal("Title_Menu", Scene);
    }

    [Fact]
    public void LightsSwitchWithACooldown()
    {
        Build();
        // Cooldown trace: the call right after Build leaves the light at 1. At 5.2 s a call dims
        // it to 0.25, swaps the texture and clears hasLight. An immediate repeat changes nothing,
        // and 5.2 s later the light returns to 1 with the on texture.
        room.LightReverse();
        Assert.Equal(1f, charaLight.intensity);
        Host.Run(5.2f);
        room.LightReverse();
        Assert.Equal(0.25f, charaLight.intensity);
        Assert.Same(texOff[0], roomMaterial.mainTexture);
        Assert.False(TouchSceneMode.hasLight);
        room.LightReverse();
        Assert.Equal(0.25f, charaLight.intensity);
        Host.Run(5.2f);
        room.LightReverse();
        Assert.Equal(1f, charaLight.intensity);
        Assert.Same(texOn[0], roomMaterial.mainTexture);
    }

    [Fact]
    public void GazingAtTheModeButtonsTogglesThem()
    {
        Build();
        Host.Run(1f);
        // Gaze trace: one step after the mode collider lands 2 units ahead, the touch manager,
        // catch hand and thumb controller are off and the catch sphere's centre is moved away.
        // They are still off 0.5 s later and are back on after a further 0.6 s.
        modeCol.transform.position = cam.transform.position + Vector3.forward * 2;
        Host.Step();
        Assert.False(touchManager.activeSelf);
        Assert.False(catchHand.activeSelf);
        Assert.False(tcvr.ThumbConEnabled);
        Assert.Equal(new Vector3(500, 500, 500), catchHand.GetComponent<SphereCollider>().center);
        Host.Run(0.5f);
        Assert.False(touchManager.activeSelf);
        Host.Run(0.6f);
        Assert.True(touchManager.activeSelf && tcvr.ThumbConEnabled);

        // Gazing at the ray collider instead for 1.1 s turns raycasting off.
        modeCol.transform.position = new Vector3(0, -50, 0);
        rayCol.transform.position = cam.transform.position + Vector3.forward * 2;
        Host.Run(1.1f);
        Assert.False(raycaster.raycastEnabled);
    }

    [Fact]
    public void TeleportSoundAndMovie()
    {
        Build();
        GameObject point = Active("Point");
        point.transform.position = new Vector3(3, 2, -1);
        // The rig takes the point's x and z with y set to 0, so (3, 2, -1) becomes (3, 0, -1)
        // within 0.8 s. The fade is over by 1.6 s.
        room.Teleport(point.transform);
        Host.Run(0.8f);
        Assert.Equal(new Vector3(3, 0, -1), rig.transform.position);
        Host.Run(0.8f);
        Assert.False(ScreenFadeManager.isFade);

        // PlaySe(0) loads clips[0] into the source, and PlayMovie plays from strMovieUrl.
        room.PlaySe(0);
        Assert.Equal("se0", GameObject.Find("Audio").GetComponent<AudioSource>().clip.name);
        room.PlayMovie();
        Assert.True(movie.isPlaying);
        Assert.Equal("file://movie.mp4", movie.url);
    }
}
