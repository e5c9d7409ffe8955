/*
 * Static coroutine helpers meant to be passed to StartCoroutine. They delay an action by time or
 * until a condition goes false, run a per-frame step with a 0-to-1 progress value, or wait for
 * several running coroutines before a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Coroutineをカスタマイズしたクラス<br/>
/// </summary>
public static class CustomCoroutine
{
    /// <summary>
    /// 指定した時間後にアクションを起こす
    /// </summary>
    /// <param name="action">指定のアクション</param>
    /// <param name="waitTime">待ち時間</param>
    public static IEnumerator WaitAction(UnityAction action, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        action();
    }

    /// <summary>
    /// 指定したメソッドが終わったときにアクションを起こす
    /// </summary>
    /// <param name="action">指定のアクション</param>
    public static IEnumerator WaitAction(UnityAction action, System.Func<bool> conditions)
    {
        // WaitWhile resumes only once conditions returns false, so the action runs after the
        // condition ends, not when it becomes true.
        yield return new WaitWhile(conditions);
        action();
    }

    /// <summary>
    /// 処理を継続する関数
    /// </summary>
    /// <param name="repetition">1フレームに流す処理</param>
    /// <param name="endTime">all Operation End</param>
    /// <param name="callback">終了演出</param>
    public static IEnumerator ContinuationAction(UnityAction<float> repetition, float endTime = 0.3f, UnityAction callback = null)
    {
        float elTime = 0;

        // Progress is sampled before elTime grows, so the first call gets 0 and the last stays
        // below 1; with endTime 0.3 and 0.1-second frames it receives roughly 0, 0.33 and 0.67. An
        // endTime of 0 or less skips the loop and goes straight to the callback.
        while (elTime < endTime)
        {
            repetition(elTime / endTime);
            elTime += Time.deltaTime;
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 複数のコルーチンが終わったかどうかを判定
    /// </summary>
    public static IEnumerator WaitForMultipleEnd(UnityAction callback, List<Coroutine>waitList)
    {
        // Coroutines are awaited in list order, so the callback runs only after each of them has
        // ended.
        foreach (Coroutine wait in waitList)
        {
            yield return wait;
        }
        if (callback != null)
        {
            callback();
        }
    }
    /// <summary>
    /// 複数のコルーチンが終わったかどうかを判定
    /// </summary>
    public static IEnumerator WaitForMultipleEnd(UnityAction callback, params Coroutine [] waitList)
    {
        foreach (Coroutine wait in waitList)
        {
            yield return wait;
        }
        if (callback != null)
        {
            callback();
        }
    }
}
