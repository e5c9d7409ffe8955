/*
 * Playable behaviour that asks ScreenFadeManager to load sceneName with a 2-second fade when its
 * clip starts.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// シーンFade用のクラス
/// FadeAssetLineのままにしてるけど
/// </summary>
public class FadeLineBehavior : PlayableBehaviour
{
    public string sceneName;

    /// <summary>
    /// Cleared on the first play and never reset, so this behaviour requests the load at most once.
    /// </summary>
    private bool canLoad = true;

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (canLoad)
        {
            canLoad = false;
            ScreenFadeManager.Instance.LoadSceneFade(sceneName,2.0f);
        }
    }
}
