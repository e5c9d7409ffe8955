/*
 * Timeline clip asset for voice lines. When a graph is built, it resolves the character object and
 * the AudioClip through the graph's resolver and passes both to a new VoiceLineBehavior.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// ボイス用ScriptableObject
/// Output:UnityChanLipSyncなどのリップキャラ用
/// </summary>
[System.Serializable]
public class VoiceAsset : PlayableAsset
{
    public ExposedReference<GameObject> charaObj;

    public ExposedReference<AudioClip> clip;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        var behaviour = new VoiceLineBehavior();

        // Outputチェザラしてる方作って
        behaviour.Go = charaObj.Resolve(graph.GetResolver());

        // audioclipの入力
        behaviour.clip = clip.Resolve(graph.GetResolver());


        return ScriptPlayable<VoiceLineBehavior>.Create(graph, behaviour);
    }
}
