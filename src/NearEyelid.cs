/*
 * Closes the character's eyes while a collider on the face layer stays inside this trigger, by
 * setting the Animator bool Near. Stay steps keep raising sample, and Update checks every 3
 * seconds whether it moved; if not, Near is cleared even without an exit event.
 */
using UnityEngine;

/// <summary>
/// 顔に当たり判定を持った手を近づけた時に目を閉じる処理をするクラス<br/>
/// 顔オブジェクトにAnimatorを付ける必要がある<br/>
/// Animatorの画面設定の「Apply Root Motion」status変更が必要
/// </summary>
public class NearEyelid : MonoBehaviour
{
    [SerializeField]
    private LayerMask _FaceLayer;
    [SerializeField]
    private Animator charaAnimator;
    private bool isNear = false;
    private float sample = 0;
    private float lastSample = 0;
    private float timer = 0;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (timer > 3)
        {
            timer = 0;
            // An unchanged sample means no face collider stayed inside during the last 3 seconds.
            if (lastSample != sample)
            {
                lastSample = sample;
            }
            else
            {
                if (isNear)
                {
                    charaAnimator.SetBool("Near", false);
                    isNear = false;
                }
            }
        }
    }

    private void OnTriggerStay(Collider collider)
    {
        // Equality with a single-bit mask matches only when _FaceLayer holds exactly that layer.
        if (_FaceLayer == NoToMask(collider.gameObject.layer))
        {
            sample += 0.01f;
            // Writing only when the bool is false avoids setting it again on every physics step.
            if (!charaAnimator.GetBool("Near"))
            {
                charaAnimator.SetBool("Near", true);
            }
            isNear = true;
        }
    }
    private void OnTriggerExit(Collider collider)
    {
        if (_FaceLayer == NoToMask(collider.gameObject.layer))
        {
            if (charaAnimator.GetBool("Near"))
            {
                charaAnimator.SetBool("Near", false);
            }
            isNear = false;
        }
    }

    /// <summary>
    /// レイヤー名をLayerMask型に変更して返す<br/>
    /// <param name="layerNo">レイヤー名</param>
    /// <returns>LayerMask型のレイヤー名</returns>
    /// </summary>
    public LayerMask NoToMask(int layerNo)
    {
        return 1 << layerNo;
    }
}
