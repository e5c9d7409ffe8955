/*
 * Playable behaviour that shows imgObject while its clip plays and hides it on pause; on play it
 * also writes the string for the stored language.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

/// <summary>
/// 字幕用クラス
/// </summary>
public class SubTitleLineBehaviour : PlayableBehaviour
{
    public GameObject imgObject = null;
    public Text txtLocalize = null;
    public string[] strLocalize;

    int languageNumber;

    public override void OnGraphStart(Playable playable)
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            // The language is read once per graph start, so a change made during playback takes
            // effect only at the next start.
            languageNumber = PlayerPrefs.GetInt("Language");
        }
        else
        {
            languageNumber = 0;
        }
    }
    public override void OnGraphStop(Playable playable)
    {
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        imgObject.SetActive(true);

        // 日本語以外のローカライズ
        if (languageNumber != 0)
        {
            // Language 0 leaves the Text unchanged; any other value indexes strLocalize, so a
            // value of 2 needs at least three strings.
            txtLocalize.text = strLocalize[languageNumber];
        }
    }
    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        imgObject.SetActive(false);
        Debug.Log("終了");
    }
    public override void PrepareFrame(Playable playable, FrameData info)
    {

    }
}
