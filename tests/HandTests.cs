/*
 * Exercises the hand and touch input components by building them in code, filling private fields
 * with Host.Set, and raising trigger and pointer callbacks directly. Tracking builds the shared
 * pieces: a tracking device whose first finger position the hand follows, a sphere collider, and a
 * HandManager whose events count into reactions. BuildHand adds the room's TouchSceneMode and a
 * HandClick wired to all of them, and Item, Phone and Target make the objects it touches. The
 * gesture is switched by writing tracker.gesture.mano_gesture_trigger as 1 or 0, and BuildTouch
 * makes a TouchManager whose four events count into fields.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using Xunit;

/// <summary>Hands that grab and use items, and the touch input of the screen.</summary>
public class HandTests : SceneTest
{
    /// <summary>
    /// Filled by Tracking, BuildHand and BuildTouch and read by the tests; xUnit creates a fresh
    /// instance per test.
    /// </summary>
    HandTrackerManager tracker;
    HandRepresentation finger;
    GameObject hand, sphere;
    int reactions;
    HandManager reaction;
    TouchSceneMode mode;

    void Tracking()
    {
        GameObject device = Active("HandDevice");
        tracker = device.AddComponent<HandTrackerManager>();
        finger = device.AddComponent<HandRepresentation>();
        // The test expects HandClick to move its object to this point.
        finger.FingerPos[0] = new Vector3(0, 1, 1);
        sphere = Active("HandSphere");
        sphere.AddComponent<SphereCollider>();
        GameObject yui = Active("Yui");
        yui.AddComponent<Animator>();
        // Made inactive and switched on only after its events are set, so each reaction the tests
        // raise adds one to reactions.
        reaction = Make("Reaction").AddComponent<HandManager>();
        var events = new UnityEvent();
        events.AddListener(() => reactions++);
        Host.Set(reaction, "_yui", yui);
        Host.Set(reaction, "events", events);
        reaction.gameObject.SetActive(true);
    }

    /// <summary>An item whose first child holds the named effect with a particle system, and a ray that reaches the character.</summary>
    static GameObject Item(string name, string effect)
    {
        GameObject item = Active(name);
        item.tag = "itemGrv";
        item.AddComponent<Rigidbody>();
        item.AddComponent<BoxCollider>().isTrigger = true;
        GameObject model = Active("Model", item);
        // The ParticleSystem sits under Model, then the effect, then Particles, where the tests
        // find it with GetComponentInChildren.
        Active("Particles", Active(effect, model)).AddComponent<ParticleSystem>();
        GameObject muzzle = Active("Muzzle", item);
        RayTest ray = item.AddComponent<RayTest>();
        Host.Set(ray, "shotObject", muzzle);
        // Layer 9 matches the layer that Target puts the character body on.
        Host.Set(ray, "_layer", (LayerMask)(1 << 9));
        return item;
    }

    static GameObject Phone()
    {
        GameObject phone = Active("C_Smartphone");
        phone.tag = "itemGrv";
        phone.AddComponent<Rigidbody>();
        phone.AddComponent<AudioSource>().clip = Clip("shutter");
        GameObject model = Active("Model", phone);
        // The screen starts active and the Camera, from Make, inactive; grabbing is expected to
        // switch the camera on, and releasing to show the screen.
        Active("screen", model);
        Make("Camera", model);
        return phone;
    }

    static GameObject Target()
    {
        GameObject target = Active("CharacterBody");
        target.layer = 9;
        target.AddComponent<BoxCollider>();
        return target;
    }

    /// <summary>The hand with the room's mode manager, whose lights it can switch.</summary>
    HandClick BuildHand(GameObject tv = null)
    {
        Tracking();
        GameObject room = Make("Room");
        mode = room.AddComponent<TouchSceneMode>();
        Host.Set(mode, "objCharaLight", Active("Light").AddComponent<Light>().gameObject);
        Host.Set(mode, "objCharaFaceLight", Active("FaceLight").AddComponent<Light>().gameObject);
        Host.Set(mode, "texOn", new Texture[0]);
        Host.Set(mode, "texOff", new Texture[0]);
        // hasLight is static, so it is set here to give the lamp touch a known starting value.
        TouchSceneMode.hasLight = true;
        hand = Make("HandClick");
        HandClick click = hand.AddComponent<HandClick>();
        Host.Set(click, "HTM", tracker);
        Host.Set(click, "HR", finger);
        Host.Set(click, "ModeManager", mode);
        Host.Set(click, "colsphere", sphere);
        Host.Set(click, "objVp", tv);
        Host.Set(click, "click", Active("Spark").AddComponent<ParticleSystem>());
        Host.Set(click, "clsHM", reaction);
        // Bit 5 is the layer that the test's VR button is put on.
        Host.Set(click, "layerVrRay", (LayerMask)(1 << 5));
        hand.SetActive(true);
        // One second of frames lets the hand reach the finger position before any contact.
        Host.Run(1f);
        return click;
    }

    [Fact]
    public void HandClickGrabsUsesAndReleasesItems()
    {
        GameObject tv = Active("TV");
        VideoPlayer video = tv.AddComponent<VideoPlayer>();
        MeshRenderer screen = tv.AddComponent<MeshRenderer>();
        // Disabled so the test can see the TV touch turn it on.
        screen.enabled = false;
        HandClick click = BuildHand(tv);
        Assert.Equal(finger.FingerPos[0], hand.transform.position);

        GameObject phone = Phone();
        // Before the gesture is set, touching the phone does not grab it.
        hand.SendMessage("OnTriggerStay", phone.AddComponent<BoxCollider>());
        Assert.Null(phone.transform.parent);
        tracker.gesture.mano_gesture_trigger = 1;
        hand.SendMessage("OnTriggerStay", phone.GetComponent<Collider>());
        Assert.Same(hand.transform, phone.transform.parent);
        Assert.True(phone.GetComponent<Rigidbody>().isKinematic && click.IsCatch);
        Assert.True(phone.transform.Find("Model").Find("Camera").gameObject.activeSelf);
        // Held for 4.2 s, the phone plays its shutter clip, which shows up in the captured log.
        Host.Run(4.2f);
        Assert.Contains("Log: PlayOneShot: shutter", log);
        // Another touch with the gesture still 1 releases the phone; the sphere collider becomes a
        // trigger for less than 0.7 s.
        hand.SendMessage("OnTriggerStay", phone.GetComponent<Collider>());
        Assert.Null(phone.transform.parent);
        Assert.False(phone.GetComponent<Rigidbody>().isKinematic);
        Assert.True(phone.transform.Find("Model").Find("screen").gameObject.activeSelf);
        Assert.True(sphere.GetComponent<SphereCollider>().isTrigger);
        Host.Run(0.7f);
        Assert.False(sphere.GetComponent<SphereCollider>().isTrigger);

        GameObject gun = Item("C_Watergun", "SplashEffect");
        // The body sits 0.5 beyond the finger point (0, 1, 1) along z.
        Target().transform.position = new Vector3(0, 1, 1.5f);
        hand.SendMessage("OnTriggerStay", gun.GetComponent<Collider>());
        tracker.gesture.mano_gesture_trigger = 0;
        // The gesture is still 1 from the phone, so the touch grabs the gun; held with the gesture
        // at 0 for 4.2 s, it sprays and the character reacts once.
        Host.Run(4.2f);
        ParticleSystem spray = gun.GetComponentInChildren<ParticleSystem>();
        Assert.True(spray.particleCount > 0);
        Assert.Equal(1, reactions);

        tracker.gesture.mano_gesture_trigger = 1;
        // While the static fade flag is set, a touch with the gesture at 1 does not release the
        // gun; the flag is cleared again right after.
        ScreenFadeManager.isFade = true;
        hand.SendMessage("OnTriggerStay", gun.GetComponent<Collider>());
        Assert.Same(hand.transform, gun.transform.parent);
        ScreenFadeManager.isFade = false;
        tracker.gesture.mano_gesture_trigger = 0;

        // The room's Update grows its cooldowns; here the room is not running.
        tv.tag = "tv";
        // At CoolTimeTv 1.5, the first touch starts the video and shows the screen and the second
        // leaves it playing; at 1.6, the third stops it and hides the screen.
        mode.CoolTimeTv = 1.5f;
        hand.SendMessage("OnTriggerStay", tv.AddComponent<BoxCollider>());
        Assert.True(video.isPlaying && screen.enabled);
        hand.SendMessage("OnTriggerStay", tv.GetComponent<Collider>());
        Assert.True(video.isPlaying);
        mode.CoolTimeTv = 1.6f;
        hand.SendMessage("OnTriggerStay", tv.GetComponent<Collider>());
        Assert.False(video.isPlaying || screen.enabled);

        GameObject lamp = Active("Lamp");
        lamp.tag = "Light";
        // With CoolTimeLight at 5, touching a Light-tagged object turns the static hasLight off.
        mode.CoolTimeLight = 5f;
        hand.SendMessage("OnTriggerStay", lamp.AddComponent<BoxCollider>());
        Assert.False(TouchSceneMode.hasLight);

        GameObject button = Active("VRButton");
        button.layer = 5;
        int pressed = 0;
        button.AddComponent<VRBaseEventTrigger>().OnProcess.AddListener(() => pressed++);
        tracker.gesture.mano_gesture_trigger = 1;
        // A gesture-1 touch on the layer-5 button runs its OnProcess once.
        hand.SendMessage("OnTriggerStay", button.AddComponent<BoxCollider>());
        Assert.Equal(1, pressed);
    }

    [Fact]
    public void AToothbrushTurnsOnAndOffEveryFourSeconds()
    {
        BuildHand();
        GameObject brush = Active("C_Toothbrush");
        brush.tag = "item";
        GameObject model = Active("Model", brush);
        AudioSource buzz = model.AddComponent<AudioSource>();
        buzz.clip = Clip("buzz", 60);
        Animator anim = model.AddComponent<Animator>();
        tracker.gesture.mano_gesture_trigger = 1;
        hand.SendMessage("OnTriggerStay", brush.AddComponent<BoxCollider>());
        tracker.gesture.mano_gesture_trigger = 0;
        // A grabbed item tagged item sits at the hand's origin; with the gesture at 0, it turns on
        // after 4.2 s and off again after another 4.2 s.
        Assert.Equal(Vector3.zero, brush.transform.localPosition);
        Host.Run(4.2f);
        Assert.True(buzz.isPlaying && anim.GetBool("ON"));
        Host.Run(4.2f);
        Assert.False(buzz.isPlaying || anim.GetBool("ON"));
    }

    [Fact]
    public void HoloclickGrabsAndColoursTheCube()
    {
        Tracking();
        GameObject go = Make("Holo");
        Holoclick holo = go.AddComponent<Holoclick>();
        GameObject cube = Active("Cube");
        Renderer cubeRenderer = cube.AddComponent<MeshRenderer>();
        Host.Set(holo, "HTM", tracker);
        Host.Set(holo, "HR", finger);
        Host.Set(holo, "colsphere", sphere);
        Host.Set(holo, "click", Active("Spark").AddComponent<ParticleSystem>());
        Host.Set(holo, "cube", cube);
        go.SetActive(true);
        Host.Run(1f);

        GameObject red = Active("Red");
        red.tag = "red";
        // A red-tagged touch colours the cube red, and while the ball is held a blue touch leaves
        // it red.
        go.SendMessage("OnTriggerStay", red.AddComponent<BoxCollider>());
        Assert.Equal(Color.red, cubeRenderer.material.color);

        GameObject ball = Active("Ball");
        ball.tag = "item";
        tracker.gesture.mano_gesture_trigger = 1;
        go.SendMessage("OnTriggerStay", ball.AddComponent<BoxCollider>());
        Assert.Same(go.transform, ball.transform.parent);
        GameObject blue = Active("Blue");
        blue.tag = "blue";
        go.SendMessage("OnTriggerStay", blue.AddComponent<BoxCollider>());
        Assert.Equal(Color.red, cubeRenderer.material.color);
        Host.Run(0.8f);
        // After 0.8 s, a further touch on the held ball releases it.
        go.SendMessage("OnTriggerStay", ball.GetComponent<Collider>());
        Assert.Null(ball.transform.parent);

        // Holding the ball, a click on another item releases the ball.
        Host.Run(0.8f);
        go.SendMessage("OnTriggerStay", ball.GetComponent<Collider>());
        GameObject cup = Active("Cup");
        cup.tag = "item";
        Host.Run(0.8f);
        go.SendMessage("OnTriggerStay", cup.AddComponent<BoxCollider>());
        Assert.Null(ball.transform.parent);
        Assert.Null(cup.transform.parent);
    }

    TouchManager touch;
    int taps, ups, downs, drags;

    /// <summary>
    /// pointerEnter is set to the panel so the pointer counts as over it; the off-panel release
    /// below clears it.
    /// </summary>
    PointerEventData Pointer(int id, Vector2 press, Vector2 position) =>
        new PointerEventData(null) { pointerId = id, pointerEnter = touch.gameObject, pressPosition = press, position = position };

    static UnityEvent Counter(System.Action count)
    {
        var e = new UnityEvent();
        e.AddListener(() => count());
        return e;
    }

    void BuildTouch()
    {
        GameObject panel = Make("TouchPanel");
        touch = panel.AddComponent<TouchManager>();
        Host.Set(touch, "touch", Counter(() => taps++));
        Host.Set(touch, "drag", Counter(() => drags++));
        Host.Set(touch, "upFlick", Counter(() => ups++));
        Host.Set(touch, "downFlick", Counter(() => downs++));
        panel.SetActive(true);
        Host.Step();
    }

    [Fact]
    public void TouchesAreTapsFlicksAndRepeatingLongPresses()
    {
        BuildTouch();
        // Each press sends two pointers through enter, move and exit, releases them in reverse
        // order, and then steps once.
        void Press(Vector2 from, Vector2 to, float seconds)
        {
            touch.OnTouchEnter(Pointer(1, from, from));
            touch.OnTouchEnter(Pointer(2, from, from));
            touch.OnTouchMove(Pointer(1, from, to));
            touch.OnTouchMove(Pointer(2, from, to));
            Host.Run(seconds);
            touch.OnTouchExit(Pointer(2, from, to));
            touch.OnTouchExit(Pointer(1, from, to));
            Host.Step();
        }
        Press(new Vector2(5, 5), new Vector2(5, 5), 0.2f);
        Press(new Vector2(5, 5), new Vector2(9, 60), 0.2f);
        Press(new Vector2(5, 60), new Vector2(5, 5), 0.2f);
        // An unmoved press is a tap, 55 up is an up flick and 55 down a down flick; the three
        // presses count three drags, though each sends two moves.
        Assert.Equal((1, 1, 1, 3), (taps, ups, downs, drags));
        Press(new Vector2(5, 5), new Vector2(5, 5), 3.8f);
        // A still press of 3.8 s adds two taps.
        Assert.Equal(3, taps);

        // A long press released off the panel ends; the next press is tracked again.
        touch.OnTouchEnter(Pointer(1, Vector2.zero, Vector2.zero));
        Host.Run(0.7f);
        PointerEventData off = Pointer(1, Vector2.zero, Vector2.zero);
        off.pointerEnter = null;
        touch.OnTouchExit(off);
        Host.Run(3.5f);
        // The 0.7 s press and the 3.5 s after it add one tap in all.
        Assert.Equal(4, taps);
        // Pressed again while the last long press still waits: one loop repeats, not two.
        touch.OnTouchEnter(Pointer(1, Vector2.zero, Vector2.zero));
        Host.Run(0.7f);
        touch.OnTouchExit(Pointer(1, Vector2.zero, Vector2.zero));
        Host.Run(0.1f);
        touch.OnTouchEnter(Pointer(1, Vector2.zero, Vector2.zero));
        Host.Run(3.2f);
        // This pair of presses adds two taps.
        Assert.Equal(6, taps);
    }

    [Fact]
    public void TouchEventRepeatsUntilCancel()
    {
        TouchEvent ev = Active("Event").AddComponent<TouchEvent>();
        int clicks = 0;
        ev.clickAction = () => clicks++;
        // Tap counts at once, and two repeats follow within 2.05 s; after Cancel, 3 s add none.
        ev.Tap();
        Assert.Equal(1, clicks);
        Host.Run(2.05f);
        Assert.Equal(3, clicks);
        ev.Cancel();
        Host.Run(3f);
        Assert.Equal(3, clicks);

        // A Tap soon after Cancel repeats from one loop only.
        ev.Tap();
        ev.Cancel();
        Host.Run(0.5f);
        ev.Tap();
        Host.Run(0.6f);
        // Tap, Cancel, Tap counts two clicks, with no repeat within 0.6 s of the last Tap.
        Assert.Equal(5, clicks);
    }

    [Fact]
    public void SampleEventsDragTapAndRelease()
    {
        Tracking();
        BuildTouch();
        GameObject go = Make("Events");
        SampleEvents events = go.AddComponent<SampleEvents>();
        Transform target = Active("Target").transform;
        GameObject holder = Active("Holder"), mano = Make("Mano");
        Host.Set(events, "m_target", target);
        Host.Set(events, "m_maxPos", new Vector2(0.3f, 0.3f));
        Host.Set(events, "m_minPos", new Vector2(-0.3f, -0.3f));
        Host.Set(events, "objItem", holder);
        Host.Set(events, "tm", touch);
        Host.Set(events, "objMano", mano);
        Host.Set(events, "clsHM", reaction);
        go.SetActive(true);
        Host.Step();

        touch.OnTouchEnter(Pointer(1, Vector2.zero, Vector2.zero));
        touch.pointEventData.delta = new Vector2(192, 960);
        events.MoveTarget();
        // A delta of 192 across moves the target 0.1 on x, while the 960 upward delta leaves y at
        // 0; the second delta moves both axes by 0.1, inside the ±0.3 limits.
        Assert.Equal(new Vector3(0.1f, 0, 0), target.localPosition);
        touch.pointEventData.delta = new Vector2(192, -192);
        events.MoveTarget();
        Assert.Equal(new Vector3(0.2f, -0.1f, 0), target.localPosition);

        GameObject gun = Item("C_Watergun", "SplashEffect");
        gun.transform.SetParent(holder.transform);
        // The gun is put in the holder as a held item: parented and kinematic.
        gun.GetComponent<Rigidbody>().isKinematic = true;
        Target().transform.position = new Vector3(0, 0, 1.2f);
        // With the gun held and the body 1.2 ahead, TapAction gives spray within 0.3 s and one
        // reaction; an immediate second TapAction adds no reaction.
        events.TapAction();
        Host.Run(0.3f);
        Assert.True(gun.GetComponentInChildren<ParticleSystem>().particleCount > 0);
        Assert.Equal(1, reactions);
        events.TapAction();
        Assert.Equal(1, reactions);

        GameObject yoghurt = Item("C_Yoghurt", "Effect");
        yoghurt.transform.SetParent(holder.transform);
        VRBaseRaycaster.isCatch = true;
        // ItemRelease unparents both held items, leaves the gun neither kinematic nor a trigger,
        // and clears the static isCatch flag.
        events.ItemRelease();
        Assert.Null(gun.transform.parent);
        Assert.Null(yoghurt.transform.parent);
        Assert.False(gun.GetComponent<Rigidbody>().isKinematic || gun.GetComponent<BoxCollider>().isTrigger);
        Assert.False(VRBaseRaycaster.isCatch);
    }
}
