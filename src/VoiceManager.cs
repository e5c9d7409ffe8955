/*
 * Chooses and plays voice clips through the lip sync and loops breathing sounds on audioNeiki.
 * Each frame, while nothing is being said and bc.sleepEye is true, a random clipNeiki clip starts
 * whenever the source is idle; otherwise the source is stopped. ReactionPlay picks from
 * reactionClips or hotReactionClips by mm.sampleValue, skipping notSleep indexes while sleepEye is
 * set. ReactionRandomPlay picks from sleepingClips or reactionClips.
 */
using UnityEngine;

/// <summary>
/// UnityChanLipSyncで発話用
/// </summary>
public class VoiceManager : MonoBehaviour
{
    [SerializeField]
    UnityChanLipSync voiceSync = null;

    [Header("*AudioClips")]
    [SerializeField]
    AudioClip[] reactionClips = null;
    [SerializeField]
    AudioClip[] hotReactionClips = null;
    [SerializeField]
    AudioClip[] sleepingClips = null;
    [SerializeField]
    int[] notSleep = null;
    [SerializeField]
    AudioClip[] clipNeiki = null;

    [Header("*寝息用AudioSource")]
    [SerializeField]
    AudioSource audioNeiki = null;

    [SerializeField]
    MaterialManager mm = null;
    [SerializeField]
    BlinkController bc = null;

    void Start()
    {
    }

    void Update()
    {
        // 寝息再生
        if (!voiceSync.IsTalking && bc.sleepEye == true)
        {
            if (!audioNeiki.isPlaying)
            {
                // The integer form of Random.Range excludes its maximum, so num runs from 0 to
                // clipNeiki.Length - 1. A new clip is drawn only after the previous one ends.
                int num = Random.Range(0, clipNeiki.Length);
                audioNeiki.clip = clipNeiki[num];
                audioNeiki.Play();
            }
        }
        else
        {
            // 寝息の時だけ
            if (audioNeiki.isPlaying)
            {
                audioNeiki.Stop();
            }
        }

    }

    /// <summary>
    /// ReactionPlay
    /// </summary>
    public void ReactionPlay()
    {
        // ランダムトーク
        if (mm.sampleValue < 0.9f)
        {
            // A sampleValue below 0.9 uses reactionClips; 0.9 and above uses hotReactionClips in
            // the branch below.
            int num = Random.Range(0, reactionClips.Length);

            // Walks notSleep in order and steps past each listed index it meets, wrapping to 0.
            // For example, with 5 clips and notSleep {4, 0}, num 4 becomes 0 and then 1. Entries
            // earlier in the list are not checked again.
            for (int i = 0; i < notSleep.Length; i++)
            {
                if (bc.sleepEye == true)
                {
                    if (num == notSleep[i])
                    {
                        num++;
                        if (num > reactionClips.Length - 1)
                        {
                            num = 0;
                        }
                    }
                }
            }

            voiceSync.audioClip = reactionClips[num];
            voiceSync.Play();
        }
        else
        {
            int num = Random.Range(0, hotReactionClips.Length);

            for (int i = 0; i < notSleep.Length; i++)
            {
                if (bc.sleepEye == true)
                {
                    if (num == notSleep[i])
                    {
                        num++;
                        if (num > hotReactionClips.Length - 1)
                        {
                            num = 0;
                        }
                    }
                }
            }

            voiceSync.audioClip = hotReactionClips[num];
            voiceSync.Play();
        }
    }

    /// <summary>
    /// ReactionRandomPlay
    /// </summary>
    public void ReactionRandomPlay()
    {
        int num = 0;

        // Random選択
        if (bc.sleepEye == true)
        {
            num = Random.Range(0, sleepingClips.Length);
            if (num > sleepingClips.Length - 1)
            {
                num = 0;
            }

            voiceSync.audioClip = sleepingClips[num];
        }
        else
        {
            num = Random.Range(0, reactionClips.Length);
            if (num > reactionClips.Length - 1)
            {
                num = 0;
            }

            voiceSync.audioClip = reactionClips[num];
        }

        // 再生
        voiceSync.Play();
    }
}
