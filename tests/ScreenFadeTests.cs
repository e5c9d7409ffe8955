/*
 * Checks the shared ScreenFadeManager singleton against the clock that Host.Run and Host.Step
 * advance: fade callbacks, a scene load behind a loading panel, additive loads that replace the
 * scenes held in currentSceneName, and music volume ramps. The tests read the static flags isFade
 * and isPlaying, which the SceneTest constructor clears before each test, and the alpha of the
 * FadeCanvas object, which is expected to be gone once a fade in has finished.
 */
using UnityEngine;
using Xunit;

public class ScreenFadeTests : SceneTest
{
    /// <summary>
    /// Reads the CanvasGroup alpha of FadeCanvas and gives 0 when no such object exists, so a
    /// removed canvas and a fully clear one read the same.
    /// </summary>
    static float Alpha => GameObject.Find("FadeCanvas")?.GetComponent<CanvasGroup>().alpha ?? 0f;

    [Fact]
    public void FadeOutThenFadeInRunTheirCallbacks()
    {
        bool faded = false, back = false;
        ScreenFadeManager.Instance.FadeOut(1f, () => faded = true);
        // A second FadeOut issued while the first is still running is expected to be ignored, so
        // its callback must not have run after 1.2 seconds.
        ScreenFadeManager.Instance.FadeOut(1f, () => back = true);
        Host.Run(1.2f);
        Assert.True(faded);
        Assert.False(back);
        // After 1.2 s of a 1 s fade the canvas should be almost opaque, and the 0.85 bound leaves
        // room for frame timing.
        Assert.True(Alpha > 0.85f);

        ScreenFadeManager.Instance.FadeIn(1f, () => back = true);
        Host.Run(1.2f);
        Assert.True(back);
        Assert.False(ScreenFadeManager.isFade);
        Assert.Null(GameObject.Find("FadeCanvas"));
    }

    [Fact]
    public void LoadSceneFadeShowsLoadingAndKeepsTheManager()
    {
        GameObject old = Active("OldSceneObject");
        ScreenFadeManager manager = ScreenFadeManager.Instance;
        manager.LoadSceneFade("Title_Menu", 1f);
        // This call comes while the first load is still under way and is expected to change
        // nothing, because the scene asserted at the end is Title_Menu.
        manager.LoadSceneFade("Other", 1f);
        bool panelSeen = false;
        // Steps one frame at a time instead of calling Host.Run, so that the short-lived loading
        // panel is seen while it exists; 30 frames must cover the fade out, the load and the fade
        // in.
        for (int i = 0; i < 30; i++)
        {
            Host.Step();
            panelSeen |= GameObject.Find("Canvas_Loading(Clone)") != null;
        }
        Assert.True(panelSeen);
        Assert.Null(GameObject.Find("Canvas_Loading(Clone)"));
        Assert.Equal("Title_Menu", Scene);
        // Unity's overloaded == reports a destroyed object as null, which shows the load removed
        // the old scene while the manager stayed the same instance.
        Assert.True(old == null);
        Assert.True(manager == ScreenFadeManager.Instance);
        Assert.False(ScreenFadeManager.isFade);
        Assert.Equal(0f, Alpha);
    }

    [Fact]
    public void AdditiveLoadsLoadAndUnloadTheirScenes()
    {
        var loaded = new System.Collections.Generic.List<string>();
        // Runs the clock and then takes a snapshot of every loaded scene's name in SceneManager
        // order, so the checks can compare exact lists.
        void Run(float seconds)
        {
            Host.Run(seconds);
            loaded.Clear();
            for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++) loaded.Add(UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name);
        }
        // The first transition has no earlier scenes to unload.
        ScreenFadeManager.currentSceneName = new string[2];
        ScreenFadeManager.Instance.LoadSceneFade("Room", "Chara", 1f, true);
        Run(3f);
        Assert.Contains("Room", loaded);
        Assert.Contains("Chara", loaded);
        Assert.Equal(new[] { "Room", "Chara" }, ScreenFadeManager.currentSceneName);
        Assert.False(ScreenFadeManager.isFade);

        ScreenFadeManager.Instance.LoadSceneFade("Room2", "Chara2", 1f, true);
        Run(3f);
        // Title_Download stays loaded as the base scene, while Room and Chara, which were recorded
        // in currentSceneName, are replaced by Room2 and Chara2.
        Assert.Equal(new[] { "Title_Download", "Room2", "Chara2" }, loaded);
        // The Single load of the base scene has already removed Room2 and Chara2.
        ScreenFadeManager.Instance.LoadSceneFade("Base", "Item", "Chara3", 1f, true);
        Run(4f);
        Assert.Equal(new[] { "Base", "Item", "Chara3" }, loaded);
        Assert.False(ScreenFadeManager.isFade);
    }

    [Fact]
    public void AudioPlayAndStopRampTheVolume()
    {
        AudioSource source = ScreenFadeManager.Instance.GetComponent<AudioSource>();
        ScreenFadeManager.Instance.AudioPlay(Clip("bgm", 10f));
        Host.Run(0.5f);
        // The volume is sampled halfway through the fade-in ramp and is expected to lie between
        // 0.2 and 0.5.
        float early = source.volume;
        Host.Run(1.1f);
        Assert.True(early > 0.2f && early < 0.5f);
        Assert.True(source.volume > 0.9f);
        Assert.True(source.isPlaying && ScreenFadeManager.isPlaying);

        ScreenFadeManager.Instance.AudioStop();
        Host.Run(0.5f);
        // Half a second into the stop the volume is below 0.6 but the source still plays; by about
        // 1.2 s it has stopped and isPlaying is cleared.
        Assert.True(source.volume < 0.6f && source.isPlaying);
        Host.Run(0.7f);
        Assert.False(source.isPlaying);
        Assert.False(ScreenFadeManager.isPlaying);

        // Music played again while a stop still fades out keeps playing.
        ScreenFadeManager.Instance.AudioStop();
        Host.Run(0.5f);
        ScreenFadeManager.Instance.AudioPlay();
        Host.Run(1.6f);
        Assert.True(source.isPlaying && ScreenFadeManager.isPlaying);
        Assert.True(source.volume > 0.9f);
    }
}
