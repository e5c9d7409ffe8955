// Stand-in for the lip-sync asset: plays its clip on the AudioSource beside it; IsTalking while
// that plays.
using UnityEngine;

public class UnityChanLipSync : MonoBehaviour
{
    public AudioClip audioClip;
    AudioSource Source => GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
    public bool IsTalking => Source.isPlaying;
    public void Play() { Source.clip = audioClip; Source.Play(); }
    public void Play(AudioClip clip) { audioClip = clip; Play(); }
    public void Stop() => Source.Stop();
}
