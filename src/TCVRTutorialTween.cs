using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// TCVRTutorialの演出
/// Shows and hides its own panels by scaling them over time, and calls the callback when a show or
/// hide ends; the tutorial moves on only through those callbacks.
/// </summary>
public class TCVRTutorialTween : MonoBehaviour
{
    [SerializeField]
    Transform tutorialPanel;
    [SerializeField]
    Transform tipsPanel;
    [SerializeField]
    Transform help;
    [SerializeField]
    Transform missionStartText;
    [SerializeField]
    Transform clearEffect;
    [SerializeField]
    Transform okEffect;
    [SerializeField]
    Transform[] emphasisArrows;
    [SerializeField]
    Transform exitArrow;

    [SerializeField]
    float showTime = 0.3f;
    [SerializeField]
    float missionTextTime = 1.5f;
    [SerializeField]
    float arrowMoveWidth = 0.1f;
    [SerializeField]
    float arrowMoveTime = 1f;

    public void ShowTutorialPanel(bool isShow, UnityAction callback)
    {
        Scale(tutorialPanel, isShow, callback);
    }

    public void ShowTipsPanel(bool isShow, UnityAction callback)
    {
        Scale(tipsPanel, isShow, callback);
    }

    public void ShowHelp(bool isShow)
    {
        // Hiding a help that is not shown does nothing.
        if (isShow || help.gameObject.activeSelf)
        {
            Scale(help, isShow, null);
        }
    }

    /// <summary>
    /// ミッション開始の文字を出して、しばらくして消す
    /// </summary>
    public void ShowMissionStartText()
    {
        Scale(missionStartText, true, () =>
        {
            StartCoroutine(CustomCoroutine.WaitAction(() => Scale(missionStartText, false, null), missionTextTime));
        });
    }

    /// <summary>
    /// ターゲットの位置でクリア演出（失敗ならOK演出）を出して消し、終わったらcallback
    /// </summary>
    public void ShowClearEffect(Transform target, bool isClear, UnityAction callback)
    {
        Transform effect = isClear ? clearEffect : okEffect;
        effect.position = target.position;
        Scale(effect, true, () => Scale(effect, false, callback));
    }

    public void StartMoveEmphasisArrows()
    {
        StartCoroutine(MoveArrows(emphasisArrows));
    }

    /// <summary>
    /// 出口を示す矢印に切り替える
    /// </summary>
    public void StartMoveEmphasisExit()
    {
        for (int i = 0; i < emphasisArrows.Length; i++)
        {
            emphasisArrows[i].gameObject.SetActive(false);
        }
        exitArrow.gameObject.SetActive(true);
        StartCoroutine(MoveArrows(new Transform[] { exitArrow }));
    }

    void Scale(Transform target, bool isShow, UnityAction callback)
    {
        target.gameObject.SetActive(true);
        StartCoroutine(CustomCoroutine.ContinuationAction(rate =>
        {
            target.localScale = Vector3.one * (isShow ? rate : 1f - rate);
        }, showTime, () =>
        {
            target.localScale = isShow ? Vector3.one : Vector3.zero;
            target.gameObject.SetActive(isShow);
            if (callback != null)
            {
                callback();
            }
        }));
    }

    /// <summary>
    /// 矢印を上下に揺らし続ける（非表示の矢印は止まる）
    /// </summary>
    IEnumerator MoveArrows(Transform[] arrows)
    {
        Vector3[] start = new Vector3[arrows.Length];
        for (int i = 0; i < arrows.Length; i++)
        {
            start[i] = arrows[i].localPosition;
        }
        while (true)
        {
            yield return CustomCoroutine.ContinuationAction(rate =>
            {
                for (int i = 0; i < arrows.Length; i++)
                {
                    if (arrows[i].gameObject.activeSelf)
                    {
                        arrows[i].localPosition = start[i] + Vector3.up * Mathf.Sin(rate * Mathf.PI) * arrowMoveWidth;
                    }
                }
            }, arrowMoveTime);
        }
    }
}
