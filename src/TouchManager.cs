using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Diagnostics;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TouchManager : MonoBehaviour
{
    [SerializeField]
    UnityEvent touch, drag, upFlick, downFlick;

    bool isTouch = false;
    float touchTime;
    float interval = 3f;
    float longPressTime = .5f;
    public int TouchId { get { return touchId; } }
    /// <summary>
    /// -2 marks that no pointer is being tracked.
    /// </summary>
    int touchId = -2;

    bool f_longTap;

    PointerEventData _pointEventData;
    public PointerEventData pointEventData { get { return _pointEventData; } }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (isTouch)
        {
            //タッチカウント開始
            touchTime += Time.deltaTime;
        }
    }
    /// <summary>
    /// A new interval takes effect after the wait already running.
    /// </summary>
    public float Interval
    {
        set { interval = value; }
    }

    /// <summary>
    /// タッチ開始,タッチ継続
    /// </summary>
    public void OnTouchEnter(BaseEventData baseEvent)
    {
        PointerEventData point = (PointerEventData)baseEvent;

        // Only the first pointer pressed on this object is tracked. Others are ignored until it is
        // released.
        if (point.pointerEnter == this.gameObject && touchId == -2)
        {
            // A long-press wait left from the last press ends here, so only one loop runs.
            StopAllCoroutines();
            touchId = point.pointerId;
            _pointEventData = point;
            isTouch = true;
            StartCoroutine(OnTouchStay());
        }
    }

    /// <summary>
    /// ドラッグ
    /// </summary>
    public void OnTouchMove(BaseEventData baseEvent)
    {
        PointerEventData point = (PointerEventData)baseEvent;

        if (touchId == point.pointerId)
        {
            if (drag != null)
            {
                drag.Invoke();
            }
        }
    }

    /// <summary>
    /// タッチ終了
    /// </summary>
    public void OnTouchExit(BaseEventData baseEvent)
    {
        PointerEventData point = (PointerEventData)baseEvent;
        if (touchId == point.pointerId)
        {
            // A release on this object before longPressTime (0.5 s) is judged as a flick or tap.
            // Longer presses have already fired repeated touch events. A release elsewhere only
            // ends the press.
            if (touchTime < longPressTime && point.pointerEnter == this.gameObject)
            {
                Judgment(point);
            }
            touchId = -2;
            isTouch = false;
            touchTime = 0;
        }
    }

    void Judgment(PointerEventData point)
    {
        // Only the sign of vertical movement counts. Even 1 px up is an up flick, horizontal
        // motion is ignored, and exactly zero is a tap.
        Vector2 dis = point.position - point.pressPosition;

        //縦方向の位置変化から判定
        if (dis.y > 0)
        {
            UnityEngine.Debug.Log("上フリック");
            if (upFlick != null)
            {
                upFlick.Invoke();
            }
            return;
        }
        else if (dis.y < 0)
        {
            UnityEngine.Debug.Log("下フリック");
            if (downFlick != null)
            {
                downFlick.Invoke();
            }
            return;
        }

        UnityEngine.Debug.Log("クリック");
        if (touch != null)
        {
            touch.Invoke();
        }

    }
    /// <summary>
    /// ロングタップ
    /// </summary>
    IEnumerator OnTouchStay()
    {
        // Waits until the press passes longPressTime or ends. Then touch fires at once and again
        // every interval seconds (3 by default) while held.
        yield return new WaitWhile(() => touchTime < longPressTime && isTouch);//ロングタップ開始
        while (isTouch)
        {
            LongTap();
            yield return new WaitForSeconds(interval);
        }
    }
    void LongTap()
    {
        if (touch != null)
        {
            touch.Invoke();
        }
    }
}
