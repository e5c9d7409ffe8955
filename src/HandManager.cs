/*
 * Reacts to touches by characters or faces. Trigger enter and exit keep a count of overlapping
 * colliders on the two configured layers, and while that count is positive each trigger-stay step
 * calls Action. Action fires the Animator trigger on _yui and the touch event, then waits a random
 * cool-down measured by timer before it can fire again.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 食器を持たせる際の処理を行うクラス<br/>
/// </summary>
public class HandManager : MonoBehaviour
{
    [SerializeField]
    private LayerMask _characterLayer;
    [SerializeField]
    private LayerMask _FaceLayer;
    private float val;
    
    private bool characterHit;
    private int count;
    [SerializeField]
    private GameObject _yui;

    //演出スキップタイム
    [SerializeField]
    [Range(5.0f, 20.0f)]
    private float limitTime = 10.0f;
    private float timer;
    [SerializeField]
    [Range(0.0f, 10.0f)]
    [Header("リアクションクールタイム")]
    private float coolTime = 5.0f;
    private float cool;
    private float totalTouchTime;

    [SerializeField]
    [Header("タッチイベント")]
    private UnityEvent events;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_yui != null)
        {
            val = Time.deltaTime * (1 / limitTime);
        }

        timer += Time.deltaTime;
    }

    /// <summary>
    /// 物体に接触した場合の条件分岐
    /// </summary>
    /// <param name="collider">当たり判定</param>
    private void OnTriggerEnter(Collider collider)
    {
        // The comparison is equality with a single-bit mask, so it only matches when the inspector
        // mask holds exactly that one layer.
        if (_characterLayer == NoToMask(collider.gameObject.layer) ||
            _FaceLayer == NoToMask(collider.gameObject.layer))
        {
            count++;
        }
    }

    /// <summary>
    /// 物体に触れたままの条件分岐
    /// </summary>
    /// <param name="collider">当たり判定</param>
    private void OnTriggerStay(Collider collider)
    {
        if (count > 0)
        {
            // Once count is positive, a staying collider on any layer reaches Action.
            Action();
        }
    }

    /// <summary>
    /// 物体から離れた場合の条件分岐
    /// </summary>
    private void OnTriggerExit(Collider collider)
    {
        if (_characterLayer == NoToMask(collider.gameObject.layer) ||
            _FaceLayer == NoToMask(collider.gameObject.layer))
        {
            count--;
        }
    }

    public void Action()
    {
        // cool starts at 0, so the first touch reacts at once.
        if (timer > cool)
        {
            _yui.GetComponent<Animator>().SetTrigger("Action");
            if(events != null)
            {
                events.Invoke();
            }
            timer = 0;
            // With coolTime 5 the next reaction waits between 4 and 8 seconds.
            cool = coolTime + Random.Range(-1f, 3f);
        }
    }

    //タッチ時間をリセット
    private void Reset()
    {
        totalTouchTime = 0;
    }
    /// <summary>
    /// レイヤー名をLayerMask型に変更して返す
    /// <param name="layerNo">レイヤー名</param>
    /// <returns>LayerMask型のレイヤー名</returns>
    /// </summary>
    public LayerMask NoToMask(int layerNo)
    {
        // Layer 8 gives 1 << 8 = 256.
        return 1 << layerNo;
    }
}
