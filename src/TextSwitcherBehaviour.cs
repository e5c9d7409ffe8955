/*
 * Holds a behaviour template with a color, a font size and text lines, plus a clip asset that
 * creates its playables from that template.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Timeline;


[Serializable]
public class TextSwitcherBehaviour : PlayableBehaviour
{
    public Color color = Color.white;
    public int fontSize = 14;

    [TextArea]
    public string[] text = new string[0];
}

/// <summary>
/// 文章を順次送り
/// </summary>
[Serializable]
public class TextSwitcherClip : PlayableAsset, ITimelineClipAsset
{
    public TextSwitcherBehaviour template = new TextSwitcherBehaviour();

    public ClipCaps clipCaps
    {
        // Blending lets overlapping clips on a track fade into each other, which gives the track
        // mixer weighted inputs.
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<TextSwitcherBehaviour>.Create(graph, template);
    }
}
