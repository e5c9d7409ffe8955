using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// TextSwitcherTrackのミキサー
/// Blends color and font size of the clips by weight and shows the text of the strongest clip in
/// the Language setting.
/// </summary>
public class TextSwitcherMixerBehaviour : PlayableBehaviour
{
    int languageNumber;

    public override void OnGraphStart(Playable playable)
    {
        languageNumber = PlayerPrefs.GetInt("Language");
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Text trackBinding = playerData as Text;
        if (trackBinding == null)
        {
            return;
        }

        Color blendedColor = Color.clear;
        float blendedFontSize = 0f;
        float totalWeight = 0f;
        float greatestWeight = 0f;

        for (int i = 0; i < playable.GetInputCount(); i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            TextSwitcherBehaviour input = ((ScriptPlayable<TextSwitcherBehaviour>)playable.GetInput(i)).GetBehaviour();

            blendedColor += input.color * inputWeight;
            blendedFontSize += input.fontSize * inputWeight;
            totalWeight += inputWeight;

            if (inputWeight > greatestWeight)
            {
                trackBinding.text = input.text[languageNumber];
                greatestWeight = inputWeight;
            }
        }

        // Nothing is written between clips, so the last text stays.
        if (totalWeight > 0f)
        {
            trackBinding.color = blendedColor;
            trackBinding.fontSize = Mathf.RoundToInt(blendedFontSize / totalWeight);
        }
    }
}
