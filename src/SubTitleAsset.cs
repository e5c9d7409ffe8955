/*
 * Timeline clip asset for subtitles. When a graph is built, it resolves the image object and the
 * Text through the graph's resolver, then hands them, along with the strings, to a new
 * SubTitleLineBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

/// <summary>
/// 画像&文字字幕の為のFile
/// </summary>
[System.Serializable]
public class SubTitleAsset : PlayableAsset
{
    public ExposedReference<GameObject> obj;
    public ExposedReference<Text> txtObj;

    [TextArea()]
    public string[] strSub;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
    {
        var behaviour = new SubTitleLineBehaviour();
        behaviour.imgObject = obj.Resolve(graph.GetResolver());
        behaviour.txtLocalize = txtObj.Resolve(graph.GetResolver());
        behaviour.strLocalize = strSub;

        return ScriptPlayable<SubTitleLineBehaviour>.Create(graph,behaviour);
    }
}
