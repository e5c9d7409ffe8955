// Test helpers: each test starts from an empty world and builds its scene as a scene file would,
// the objects inactive until their fields are set.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected readonly List<string> log = new List<string>();

    protected SceneTest(string scene = "Title_Download")
    {
        Host.Reset(scene);
        ScreenFadeManager.isFade = false;
        ScreenFadeManager.isPlaying = false;
        Application.logMessageReceived += Record;
    }

    void Record(string text, string stack, LogType type) => log.Add(type + ": " + text);

    /// <summary>No script threw in a message or coroutine.</summary>
    public void Dispose()
    {
        Application.logMessageReceived -= Record;
        Assert.DoesNotContain(log, line => line.StartsWith("Exception"));
    }

    /// <summary>A new object, inactive until Activate, under an optional parent.</summary>
    protected static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    protected static GameObject Active(string name, GameObject parent = null)
    {
        GameObject go = Make(name, parent);
        go.SetActive(true);
        return go;
    }

    protected static Text Label(string name, GameObject parent = null) => Active(name, parent).AddComponent<Text>();
    protected static Image Picture(string name, GameObject parent = null) => Active(name, parent).AddComponent<Image>();
    protected static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    protected static Sprite[] Sprites(int count)
    {
        var s = new Sprite[count];
        for (int i = 0; i < count; i++) s[i] = new Sprite { name = "sprite" + i };
        return s;
    }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
