/*
 * Drives the character's reaction components through the SceneTest host: each test adds components
 * to an object from Make, fills private fields with Host.Set, switches the object on, advances
 * time with Host.Step or Host.Run, and then asserts on animator parameters, the lip-sync clip, an
 * audio source or material floats. Trigger callbacks are raised with SendMessage, using colliders
 * from Body so that the test picks the layer of each contact.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>The character's reactions: touches, voices, blinks, eyelids and blend.</summary>
public class CharacterTests : SceneTest
{
    /// <summary>
    /// Each call makes a new active object, so repeated Body(0) calls give distinct colliders.
    /// </summary>
    static Collider Body(int layer)
    {
        GameObject go = Active("Part" + layer);
        go.layer = layer;
        return go.AddComponent<BoxCollider>();
    }

    [Fact]
    public void AHandOnTheCharacterReactsThenWaitsItsCooldown()
    {
        GameObject yui = Active("Yui");
        Animator anim = yui.AddComponent<Animator>();
        GameObject hand = Make("Hand");
        HandManager manager = hand.AddComponent<HandManager>();
        int touches = 0;
        var events = new UnityEvent();
        events.AddListener(() => touches++);
        // Bit 9 marks the character layer and bit 10 the face layer; Body(0) matches neither.
        Host.Set(manager, "_characterLayer", (LayerMask)(1 << 9));
        Host.Set(manager, "_FaceLayer", (LayerMask)(1 << 10));
        Host.Set(manager, "_yui", yui);
        Host.Set(manager, "events", events);
        hand.SetActive(true);
        Host.Step();

        // Layer-0 contacts count no touch, even a Stay that comes before any Enter.
        hand.SendMessage("OnTriggerStay", Body(0));
        hand.SendMessage("OnTriggerEnter", Body(0));
        hand.SendMessage("OnTriggerStay", Body(0));
        Assert.Equal(0, touches);

        Collider face = Body(10);
        hand.SendMessage("OnTriggerEnter", face);
        hand.SendMessage("OnTriggerStay", face);
        Assert.Equal(1, touches);
        Assert.True(anim.GetBool("Action"));
        // A face touch runs the events once and sets Action; at 3.5 s it is still cooling down, so
        // a Stay adds nothing, and by 8.5 s in all a Stay fires again.
        Host.Run(3.5f);
        hand.SendMessage("OnTriggerStay", face);
        Assert.Equal(1, touches);
        Host.Run(5f);
        hand.SendMessage("OnTriggerStay", face);
        Assert.Equal(2, touches);

        // After Exit, Stay messages no longer count, even 9 s later.
        hand.SendMessage("OnTriggerExit", face);
        Host.Run(9f);
        hand.SendMessage("OnTriggerStay", face);
        Assert.Equal(2, touches);
    }

    /// <summary>
    /// Set by BuildVoice; xUnit makes a new class instance per test, so nothing carries over
    /// between tests.
    /// </summary>
    VoiceManager voice;
    UnityChanLipSync lip;
    MaterialManager blend;
    Animator anim;
    AudioSource breath;
    AudioClip[] calm = { Clip("calm0"), Clip("calm1") }, hot = { Clip("hot0"), Clip("hot1") }, sleeping = { Clip("sleep0") };

    void BuildVoice()
    {
        GameObject chara = Make("Chara");
        anim = chara.AddComponent<Animator>();
        chara.AddComponent<AudioSource>();
        lip = chara.AddComponent<UnityChanLipSync>();
        BlinkController blink = chara.AddComponent<BlinkController>();
        Host.Set(blink, "anim", anim);
        blend = chara.AddComponent<MaterialManager>();
        // With an empty go array, the voice test sets sampleValue directly.
        Host.Set(blend, "go", new GameObject[0]);
        // The second AudioSource on the object goes to VoiceManager as audioNeiki, and the test
        // watches it as breath.
        breath = chara.AddComponent<AudioSource>();
        voice = chara.AddComponent<VoiceManager>();
        Host.Set(voice, "voiceSync", lip);
        Host.Set(voice, "reactionClips", calm);
        Host.Set(voice, "hotReactionClips", hot);
        Host.Set(voice, "sleepingClips", sleeping);
        Host.Set(voice, "notSleep", new[] { 0 });
        Host.Set(voice, "clipNeiki", new[] { Clip("neiki", 2) });
        Host.Set(voice, "audioNeiki", breath);
        Host.Set(voice, "mm", blend);
        Host.Set(voice, "bc", blink);
        chara.SetActive(true);
    }

    [Fact]
    public void VoicesFollowTheBlendAndSleep()
    {
        BuildVoice();
        // In Sleep, one step starts breath; ten ReactionPlay calls all give calm[1], so the pick
        // is fixed rather than random, and the next step stops breath.
        anim.Play("Sleep");
        Host.Step();
        Assert.True(breath.isPlaying);
        for (int i = 0; i < 10; i++)
        {
            voice.ReactionPlay();
            Assert.Same(calm[1], lip.audioClip);
        }
        Host.Step();
        Assert.False(breath.isPlaying);
        // At sampleValue 0.9, ReactionPlay gives hot[1]; ReactionRandomPlay gives the one sleeping
        // clip in Sleep and a calm clip outside it.
        blend.sampleValue = 0.9f;
        voice.ReactionPlay();
        Assert.Same(hot[1], lip.audioClip);
        voice.ReactionRandomPlay();
        Assert.Same(sleeping[0], lip.audioClip);

        anim.Play("Study_A");
        Host.Step();
        voice.ReactionRandomPlay();
        Assert.Contains(lip.audioClip, calm);
        lip.Stop();
        Host.Step();
        Assert.False(breath.isPlaying);
    }

    /// <summary>
    /// Under Bookshelf_A, BlinkFight is still false at 3.9 s and true at 4.2 s; Add_A and Lying set
    /// sleepEye and None clears it, each after one step.
    /// </summary>
    [Fact]
    public void BlinksFollowThePoseTag()
    {
        GameObject chara = Make("Chara");
        Animator a = chara.AddComponent<Animator>();
        BlinkController blink = chara.AddComponent<BlinkController>();
        Host.Set(blink, "anim", a);
        Host.Set(blink, "flag_addPoseSleep", new[] { true, false, false });
        chara.SetActive(true);
        a.Play("Bookshelf_A");
        Host.Run(3.9f);
        Assert.False(a.GetBool("BlinkFight"));
        Host.Run(0.3f);
        Assert.True(a.GetBool("BlinkFight"));
        Assert.False(blink.sleepEye);

        a.Play("Add_A");
        Host.Step();
        Assert.True(blink.sleepEye);
        a.Play("Lying");
        Host.Step();
        Assert.True(blink.sleepEye);
        a.Play("None");
        Host.Step();
        Assert.False(blink.sleepEye);
    }

    /// <summary>
    /// Layer-0 contact leaves Near false; a layer-10 Stay sets it, it still holds at 3.5 s and is
    /// cleared by 6.5 s with no further contact, and an Exit right after a fresh Stay clears it at
    /// once.
    /// </summary>
    [Fact]
    public void EyelidsCloseOnFaceContactAndOpenAfterAQuietWindow()
    {
        GameObject face = Make("Face");
        Animator a = face.AddComponent<Animator>();
        NearEyelid eyelid = face.AddComponent<NearEyelid>();
        Host.Set(eyelid, "_FaceLayer", (LayerMask)(1 << 10));
        Host.Set(eyelid, "charaAnimator", a);
        face.SetActive(true);
        Host.Step();
        face.SendMessage("OnTriggerStay", Body(0));
        Assert.False(a.GetBool("Near"));
        Collider hand = Body(10);
        face.SendMessage("OnTriggerStay", hand);
        Assert.True(a.GetBool("Near"));
        Host.Run(3.5f);
        Assert.True(a.GetBool("Near"));
        Host.Run(3f);
        Assert.False(a.GetBool("Near"));

        face.SendMessage("OnTriggerStay", hand);
        face.SendMessage("OnTriggerExit", hand);
        Assert.False(a.GetBool("Near"));
    }

    /// <summary>
    /// SetIsAction sets the Action trigger only after about 4 s (false at 3.9 s, true at 4.2 s);
    /// setting IsAction directly after a ResetTrigger does not set it within 4.5 s.
    /// </summary>
    [Fact]
    public void CharacterRayActsOnlyAfterItsCooldown()
    {
        GameObject go = Make("Ray");
        Animator a = go.AddComponent<Animator>();
        CharacterRay ray = go.AddComponent<CharacterRay>();
        Host.Set(ray, "anim", a);
        go.SetActive(true);
        ray.SetIsAction();
        Host.Run(3.9f);
        Assert.False(a.GetBool("Action"));
        Host.Run(0.3f);
        Assert.True(a.GetBool("Action"));
        a.ResetTrigger("Action");
        ray.IsAction = true;
        Host.Run(4.5f);
        Assert.False(a.GetBool("Action"));
    }

    /// <summary>
    /// Only materials using the shader given as sh are driven: four ValTest(0.3) calls leave 1.2 on
    /// the mix material, the fifth sets it to exactly 1 with sampleValue 1, the Standard material
    /// stays 0, and ValTest2 returns both to 0.
    /// </summary>
    [Fact]
    public void TheBlendRisesToOneAndResets()
    {
        Shader shader = Shader.Find("Mix");
        GameObject body = Active("Body");
        Material mix = new Material(shader), plain = new Material(Shader.Find("Standard"));
        body.AddComponent<MeshRenderer>().materials = new[] { mix, plain };
        GameObject go = Make("Blend");
        MaterialManager manager = go.AddComponent<MaterialManager>();
        Host.Set(manager, "sh", shader);
        Host.Set(manager, "go", new[] { body });
        go.SetActive(true);
        for (int i = 0; i < 4; i++) manager.ValTest(0.3f);
        Assert.Equal(1.2f, mix.GetFloat("_Mix_BlendTexture"), 4);
        manager.ValTest(0.3f);
        Assert.Equal(1f, mix.GetFloat("_Mix_BlendTexture"));
        Assert.Equal(1f, manager.sampleValue);
        Assert.Equal(0f, plain.GetFloat("_Mix_BlendTexture"));
        manager.ValTest2();
        Assert.Equal(0f, mix.GetFloat("_Mix_BlendTexture"));
        Assert.Equal(0f, manager.sampleValue);
    }
}
