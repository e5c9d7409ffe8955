/*
 * Checks room props one at a time in the RoomScene host, each test using a few objects made
 * inline. The props are wind on spring bones and a skirt cloth, the fan's spin, clock hands, the
 * CD player UI, item sets tied to a room anchor and the light state, the out-of-bounds trigger,
 * the mirror camera and AR floor placement. Tests wire fields with Host.Set or plain assignment,
 * activate the objects and advance time with Host.Step or Host.Run. They then assert transforms,
 * component state and the static flags shared through TouchSceneMode, VRBaseRaycaster, RoomInfo
 * and UnityARAnchorManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.iOS;
using Xunit;

/// <summary>The room's props: wind and fan, clock, CD player, item sets, mirror and AR floor.</summary>
public class RoomPropsTests : SceneTest
{
    public RoomPropsTests() : base("RoomScene") { }

    [Fact]
    public void WindBlowsAlongTheFanOnlyWhileTheBodyIsInFront()
    {
        // Turning the fan 90 degrees about Y points it along +X. With the body at x = 1 on layer 9
        // and wind.layer = 1 << 9, the test expects wind along +X: x above 1 and z near 0, with
        // the cloth's random acceleration equal to the spring force.
        GameObject fan = Active("Fan");
        fan.transform.rotation = Quaternion.Euler(0, 90, 0);
        GameObject body = Active("Body");
        body.layer = 9;
        body.AddComponent<BoxCollider>();
        body.transform.position = new Vector3(1, 0, 0);
        GameObject chara = Make("Chara");
        FUnit.SpringBone bone = chara.AddComponent<FUnit.SpringBone>();
        chara.AddComponent<FUnit.SpringManager>().springBones = new[] { bone };
        WindManager wind = chara.AddComponent<WindManager>();
        wind.clothSkirt = chara.AddComponent<Cloth>();
        wind.layer = 1 << 9;
        wind.windObject = fan.transform;
        chara.SetActive(true);
        Host.Step(0.37f);
        Host.Step(0.37f);
        Assert.True(wind.isWindActive);
        Assert.True(bone.springForce.x > 1f);
        Assert.Equal(0f, bone.springForce.z, 3);
        Assert.Equal(bone.springForce, wind.clothSkirt.randomAcceleration);

        // At x = -5 the body is behind the fan, so wind is off and both forces are back to zero.
        body.transform.position = new Vector3(-5, 0, 0);
        Host.Step();
        Assert.False(wind.isWindActive);
        Assert.Equal(Vector3.zero, bone.springForce);
        Assert.Equal(Vector3.zero, wind.clothSkirt.randomAcceleration);

        body.transform.position = new Vector3(1, 0, 0);
        Host.Step();
        Assert.NotEqual(Vector3.zero, bone.springForce);
        // Clearing the wind source zeroes both forces even with the body in front.
        wind.windObject = null;
        Host.Step();
        Assert.Equal(Vector3.zero, bone.springForce);
        Assert.Equal(Vector3.zero, wind.clothSkirt.randomAcceleration);
    }

    [Fact]
    public void TheFanSpinsUpAndDown()
    {
        GameObject fan = Make("Fan");
        FanControll control = fan.AddComponent<FanControll>();
        // Worked numbers: with maxSpeed 100 and timeLag 1, after 1.2 s the next 0.5 s is expected
        // to add 100 × 0.5 = 50 degrees about Z. After RollControll and another 1.2 s, the angle
        // stays put.
        Host.Set(control, "maxSpeed", 100f);
        Host.Set(control, "timeLag", 1f);
        fan.SetActive(true);
        float Angle() => fan.transform.localEulerAngles.z;
        Host.Run(1.2f);
        float a = Angle();
        Host.Run(0.5f);
        Assert.Equal(50f, Angle() - a, 0);
        control.RollControll();
        Host.Run(1.2f);
        a = Angle();
        Host.Run(0.5f);
        Assert.Equal(a, Angle(), 3);
    }

    [Fact]
    public void TheClockShowsTheTime()
    {
        GameObject clock = Make("Clock");
        ClockTimer timer = clock.AddComponent<ClockTimer>();
        Transform hour = Active("Hour").transform, minute = Active("Minute").transform;
        Host.Set(timer, "HourHand", hour);
        Host.Set(timer, "MinuteHand", minute);
        clock.SetActive(true);
        Host.Step();
        DateTime now = DateTime.Now;
        // Gives the shortest unsigned gap between two angles in degrees. For example, expected 10
        // and actual 350 give ((-340 % 360) + 540) % 360 - 180 = 20.
        float Off(float expected, float actual) => Math.Abs(((expected - actual) % 360 + 540) % 360 - 180);
        // The hour hand moves 30 degrees per hour plus 0.5 per minute, and the minute hand 6 per
        // minute plus 0.1 per second. Each hand has the fixed offset shown and half a degree of
        // tolerance.
        Assert.True(Off(now.Hour * 30 + now.Minute * 0.5f + 60, hour.localEulerAngles.z) < 0.5f);
        Assert.True(Off(now.Minute * 6 + now.Second * 0.1f - 60, minute.localEulerAngles.z) < 0.5f);
    }

    [Fact]
    public void TheCdPlayerPlaysSkipsLoopsAndShows()
    {
        GameObject go = Make("CDPlayer");
        CDPlayer cd = go.AddComponent<CDPlayer>();
        AudioSource source = go.AddComponent<AudioSource>();
        Text title = Label("Title");
        GameObject canvas = Active("PlayerCanvas");
        Animator anim = canvas.AddComponent<Animator>();
        Image icon = Picture("PlayIcon"), repeat = Picture("Repeat");
        Sprite[] icons = Sprites(2);
        Host.Set(cd, "audioSource", source);
        Host.Set(cd, "clips", new[] { Clip("a", 5), Clip("b", 5) });
        Host.Set(cd, "txtMusicTitle", title);
        Host.Set(cd, "clipName", new[] { "Song A", "Song B" });
        Host.Set(cd, "objPlayerCanvas", canvas);
        Host.Set(cd, "imgPlayIcon", icon);
        Host.Set(cd, "srcPlayIcon", icons);
        Host.Set(cd, "imgRepeaticon", repeat);
        go.SetActive(true);
        Host.Step();
        Assert.Equal("Song A", title.text);

        // PlayStop toggles playback, and the stop is checked after one step. The icon follows the
        // state: index 1 while playing and 0 when stopped.
        cd.PlayStop();
        Assert.True(source.isPlaying && anim.GetBool("Play"));
        Assert.Same(icons[1], icon.sprite);
        cd.PlayStop();
        Host.Step();
        Assert.False(source.isPlaying || anim.GetBool("Play"));
        Assert.Same(icons[0], icon.sprite);

        // Selecting a track also starts playback. Forward wraps from Song B to Song A, and
        // backward wraps from Song A to Song B.
        cd.MusicSelect(true);
        Assert.Equal("Song B", title.text);
        Assert.True(source.isPlaying && source.clip.name == "b");
        cd.MusicSelect(true);
        Assert.Equal("Song A", title.text);
        cd.MusicSelect(false);
        Assert.Equal("Song B", title.text);

        cd.LoopSelecter();
        Assert.True(source.loop);
        Assert.Equal(1f, repeat.color.a);
        cd.LoopSelecter();
        Assert.Equal(0.5f, repeat.color.a);

        cd.RayTriggerEvent(true);
        Assert.True(anim.GetBool("Visible"));
        cd.RayTriggerEvent(false);
        Assert.False(anim.GetBool("Visible"));
    }

    [Fact]
    public void ItemSetsFollowTheRoomLightsAndDestroyTheirItems()
    {
        GameObject anchor = Active("Anchor");
        anchor.transform.position = new Vector3(1, 0, 2);
        GameObject infoGo = Make("RoomInfo");
        Host.Set(infoGo.AddComponent<RoomInfo>(), "transformRoom", anchor.transform);
        infoGo.SetActive(true);
        // hasLight is static and shared with TouchSceneMode. Because it starts true, the lamp
        // should show the on texture.
        TouchSceneMode.hasLight = true;

        GameObject set = Make("ItemSet");
        OptionSetting option = set.AddComponent<OptionSetting>();
        GameObject lamp = Active("Lamp"), cup = Active("Cup");
        lamp.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        Texture on = new Texture(), off = new Texture();
        Host.Set(option, "ItemList", new[] { cup });
        Host.Set(option, "objItemMat", new[] { lamp });
        Host.Set(option, "texOn", new[] { on });
        Host.Set(option, "texOff", new[] { off });
        // RoomInfo gets one step before the set is activated. The set is then expected at the
        // anchor (1, 0, 2).
        Host.Step();
        set.SetActive(true);
        Host.Step();
        Assert.Equal(anchor.transform.position, set.transform.position);
        Assert.Same(on, lamp.GetComponent<Renderer>().sharedMaterial.mainTexture);
        option.LightSet(false);
        Assert.Same(off, lamp.GetComponent<Renderer>().sharedMaterial.mainTexture);
        Assert.False(TouchSceneMode.hasLight);

        GameObject other = Active("OtherAnchor");
        Host.Set(infoGo.GetComponent<RoomInfo>(), "transformRoom", other.transform);
        // After the anchor field changes, ResetTransform and one step make GetRoomInfo return the
        // new anchor.
        RoomInfo.ResetTransform();
        Host.Step();
        Assert.Same(other.transform, RoomInfo.GetRoomInfo);

        bool done = false;
        // isCatch is another static flag. The items and the flag are cleared within one step, and
        // the callback runs a step later. cup == null uses Unity's overloaded equality, which is
        // true for a destroyed object, whereas Assert.Null would still see the C# reference.
        VRBaseRaycaster.isCatch = true;
        option.StartCoroutine(option.DestroyItems(() => done = true));
        Host.Step();
        Assert.True(cup == null);
        Assert.False(VRBaseRaycaster.isCatch);
        Host.Step();
        Assert.True(done);

        option.LoadScene("Soine");
        Host.Run(5f);
        Assert.Equal("Soine", Scene);
    }

    [Fact]
    public void FallenItemsGoBackAndTheMirrorRenders()
    {
        GameObject area = Make("OutArea");
        OutArea outArea = area.AddComponent<OutArea>();
        outArea.setPosition = Active("Spawn").transform;
        outArea.setPosition.position = new Vector3(0, 1, 0);
        area.SetActive(true);
        GameObject item = Active("Item");
        item.tag = "itemGrv";
        Rigidbody body = item.AddComponent<Rigidbody>();
        // The trigger message is sent by hand. An itemGrv item is expected one unit above
        // setPosition, so (0, 1, 0) becomes (0, 2, 0), and its body should not be kinematic.
        area.SendMessage("OnTriggerStay", item.AddComponent<BoxCollider>());
        Assert.Equal(new Vector3(0, 2, 0), item.transform.position);
        Assert.False(body.isKinematic);

        GameObject main = Active("Main Camera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        main.transform.position = new Vector3(0, 1.5f, 0);
        GameObject mirrorRoot = Active("Mirror");
        GameObject surface = Make("Surface", mirrorRoot);
        // The camera sits 2 units in front of the plane z = 2, so its reflection is at z = 2 × 2 -
        // 0 = 4. This gives the expected (0, 1.5, 4), turned 180 degrees about Y and rendered once
        // while staying disabled.
        surface.transform.position = new Vector3(0, 1.5f, 2);
        surface.transform.rotation = Quaternion.Euler(0, 180, 0);
        surface.AddComponent<MirrorReflectionScript>();
        GameObject mirrorCam = Make("MirrorCamera", mirrorRoot);
        Camera camera = mirrorCam.AddComponent<Camera>();
        mirrorCam.AddComponent<MirrorCameraScript>();
        surface.SetActive(true);
        mirrorCam.SetActive(true);
        Host.Step();
        surface.SendMessage("OnWillRenderObject");
        Assert.Equal(1, camera.renderCount);
        Assert.Equal(new Vector3(0, 1.5f, 4), mirrorCam.transform.position);
        Assert.Equal(180f, mirrorCam.transform.eulerAngles.y, 1);
        Assert.False(camera.enabled);
    }

    [Fact]
    public void TheArFloorWaitsForAPlaneAndIsRestoredLater()
    {
        // Plane anchors and isStart are static, so both are reset first.
        UnityARAnchorManager.ClearPlaneAnchors();
        TouchSceneMode.isStart = false;
        GameObject floor = Active("Floor"), button = Active("SetButton"), overlay = Active("Overlay"), image = Active("Image");
        overlay.AddComponent<CanvasGroup>();
        FloorSetting Visit()
        {
            GameObject go = Make("FloorSetting");
            go.AddComponent<CanvasGroup>();
            FloorSetting setting = go.AddComponent<FloorSetting>();
            Host.Set(setting, "objFloor", floor);
            Host.Set(setting, "objButton", button);
            Host.Set(setting, "objCanvas", overlay);
            Host.Set(setting, "objImage", image);
            go.SetActive(true);
            GameObject rig = Active("Rig");
            GameObject cam = Active("Main Camera", rig);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.localPosition = new Vector3(2, 1.4f, 0);
            return setting;
        }
        FloorSetting first = Visit();
        Host.Step();
        // The set button waits for a plane anchor. A plane at y = -0.3 shows the button after one
        // step.
        Assert.False(button.activeSelf);
        GameObject plane = Active("Plane");
        plane.transform.position = new Vector3(0, -0.3f, 0);
        UnityARAnchorManager.AddPlaneAnchor(plane);
        Host.Step();
        Assert.True(button.activeSelf);

        // The rig is expected down at the plane's height, (0, -0.3, 0), and the image should be
        // gone within 1.2 s.
        first.FloorSet();
        Assert.Equal(new Vector3(0.5f, -0.3f, 1.2f), floor.transform.position);
        Assert.Equal(new Vector3(0, -0.3f, 0), Camera.main.transform.parent.position);
        Assert.True(TouchSceneMode.isStart);
        Host.Run(1.2f);
        Assert.False(image.activeSelf);

        // After the rig moves and the scene reloads, the new floor is expected back at (0.5, -0.3,
        // 1.2). The new rig is expected at the old x and z, with y = 0.
        Camera.main.transform.parent.position = new Vector3(3, -0.3f, 4);
        UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");
        floor = Active("Floor"); button = Active("SetButton"); overlay = Active("Overlay"); image = Active("Image");
        overlay.AddComponent<CanvasGroup>();
        Visit();
        Host.Step();
        Assert.Equal(new Vector3(0.5f, -0.3f, 1.2f), floor.transform.position);
        Assert.Equal(new Vector3(3, 0, 4), Camera.main.transform.parent.position);
    }
}
