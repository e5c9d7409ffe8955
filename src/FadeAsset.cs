/*
 * Timeline clip asset that carries a scene name. Each time a graph is built, it creates a
 * FadeLineBehavior that holds that name.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// シーンの名前を指定するタイムライン用ScriptableObject
/// 指定したシーンにFadeを使って自動で遷移する
/// </summary>
[System.Serializable]
public class FadeAsset : PlayableAsset
{
    public string sceneName = string.Empty;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        var behaviour = new FadeLineBehavior();
        behaviour.sceneName = sceneName;
        return ScriptPlayable<FadeLineBehavior>.Create(graph, behaviour);
    }
}
