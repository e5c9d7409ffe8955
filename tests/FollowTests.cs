/*
 * Checks components that turn or move toward a target, the P and Space key handlers, and
 * Register's Awake events. Each test runs frames through the SceneTest host and reads back
 * transforms, particle counts, files or a counter.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>Objects that follow or face their targets, the particle and screenshot keys, and Register.</summary>
public class FollowTests : SceneTest
{
    [Fact]
    public void LookersAndFollowersTrackTheirTargets()
    {
        Transform target = Active("Target").transform;
        target.position = new Vector3(0, 10, 10);

        GameObject yawOnly = Make("YawOnly");
        LookAt look = yawOnly.AddComponent<LookAt>();
        Host.Set(look, "lookTarget", target);
        Host.Set(look, "x", false);
        GameObject full = Make("Full");
        Host.Set(full.AddComponent<LookAtScript>(), "tfLookTarget", target);
        GameObject follower = Active("Follower");
        FollowingObject follow = Active("Follow").AddComponent<FollowingObject>();
        follow.followerObject = follower.transform;
        follow.targetObject = target;
        yawOnly.SetActive(true);
        full.SetActive(true);
        // Set after activation, so the first step must replace the 90° yaw while keeping the 10°
        // pitch.
        yawOnly.transform.eulerAngles = new Vector3(10, 90, 0);
        Host.Step();
        Assert.Equal(new Vector3(10, 0, 0), yawOnly.transform.eulerAngles);
        // The target is 10 up and 10 ahead, a 45° climb; Unity counts upward pitch as negative x
        // rotation, so the full looker reads 315.
        Assert.Equal(new Vector3(315, 0, 0), full.transform.eulerAngles);

        float before = Vector3.Distance(follower.transform.position, target.position);
        Host.Run(1f);
        float after = Vector3.Distance(follower.transform.position, target.position);
        Assert.True(after < before);
        // After 1 s the follower is closer to the target and has moved up without leaving x = 0.
        Assert.True(follower.transform.position.y > 0 && follower.transform.position.x == 0);
    }

    [Fact]
    public void PBurstsParticlesOnlyWhenNoneAreLeft()
    {
        GameObject go = Make("Particles");
        ParticleSystem ps = Active("System").AddComponent<ParticleSystem>();
        Host.Set(go.AddComponent<ParticleManager>(), "_ps", ps);
        go.SetActive(true);
        // The first press gives 9 particles, and a press while some remain only lets the count
        // fall; once all have died, a press starts a new burst, with 2 alive 0.3 s later.
        Host.PressKey(KeyCode.P);
        Host.Run(1f);
        Assert.Equal(9, ps.particleCount);
        Host.PressKey(KeyCode.P);
        Host.Run(0.3f);
        Assert.True(ps.particleCount < 9);
        Host.Run(1f);
        Assert.Equal(0, ps.particleCount);
        Host.PressKey(KeyCode.P);
        Host.Run(0.3f);
        Assert.Equal(2, ps.particleCount);
    }

    [Fact]
    public void SpaceSavesNumberedScreenshots()
    {
        string dir = Directory.CreateTempSubdirectory().FullName, old = Directory.GetCurrentDirectory();
        // The test reads the images from the current directory, so it points that at a temporary
        // folder and restores it in finally.
        Directory.SetCurrentDirectory(dir);
        try
        {
            Active("Shooter").AddComponent<ScreenShot>();
            Host.Step();
            Host.PressKey(KeyCode.Space);
            Host.Step();
            Host.Step();
            Host.PressKey(KeyCode.Space);
            Host.Step();
            Host.Step();
            byte[] png = File.ReadAllBytes(Path.Combine(dir, "img_1.png"));
            Assert.True(File.Exists(Path.Combine(dir, "img_0.png")));
            // The first four bytes start the PNG signature; the IHDR width is the big-endian int
            // at offset 16, after the 8-byte signature and the chunk's length and type fields.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[..4]);
            Assert.Equal(1920, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        }
        finally { Directory.SetCurrentDirectory(old); }
    }

    [Fact]
    public void RegisterRunsItsEventsInAwake()
    {
        int runs = 0;
        var onAwake = new UnityEvent();
        onAwake.AddListener(() => runs++);
        GameObject go = Make("Register");
        Host.Set(go.AddComponent<RegisterObject.Register>(), "onAwake", onAwake);
        // Nothing runs while the object is inactive; activating it runs the events once.
        Assert.Equal(0, runs);
        go.SetActive(true);
        Assert.Equal(1, runs);
    }
}
