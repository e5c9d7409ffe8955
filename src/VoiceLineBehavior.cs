/*
 * Playable behaviour that plays its clip through the UnityChanLipSync on Go each time its clip
 * starts, stopping any current speech first.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// ボイス用クラス
/// UnityChanLipSyncに対応した音声を流す
/// </summary>
public class VoiceLineBehavior : PlayableBehaviour
{
    // Output参照する
    public GameObject Go;

    // OutputのAudioClip入手するもの
    public AudioClip clip;

    UnityChanLipSync lipSync;

    public override void OnGraphStart(Playable playable)
    {
        if (Go != null)
        {
            // The component is looked up once per graph start and cached, so OnBehaviourPlay uses
            // whatever was present at that time.
            lipSync = Go.GetComponent<UnityChanLipSync>();
        }
    }

    public override void OnGraphStop(Playable playable)
    {
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (Go != null)
        {
            lipSync.Stop();

            // lipsyncのPlayに期待する音源を代入
            lipSync.Play(clip);
        }
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
    }

    public override void PrepareFrame(Playable playable, FrameData info)
    {

    }
}
