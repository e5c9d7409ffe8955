/*
 * Drives a character's blink triggers from the tag of the Animator's current layer-0 state. Each
 * frame Update matches the tag and decides whether the eyes count as sleeping. In blinking states
 * it also adds frame time to count, and once count passes rate, Blinking fires the Animator
 * trigger for that state's face type, clears count and picks a new random interval. The add-pose
 * states take both their sleep flag and their face type from the inspector arrays, indexed 0 for
 * Add_A through 2 for Add_C.
 */
using UnityEngine;

/// <summary>
/// キャラクターの瞬きを制御するクラス<\br>
/// スクリプトアタッチ用のオブジェクトが目に当たり判定のある場合、layerNum変数を自身のlayer番号に設定する<\br>
/// </summary>
public class BlinkController : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private int layerNum = 5;
    /// <summary>
    /// Index 0, 1, 2 match Add_A, Add_B, Add_C; a true entry keeps that pose's eyes shut and stops
    /// its blink timer.
    /// </summary>
    [SerializeField]
    [Header("追加ポーズのスリープ状態")]
    private bool[] flag_addPoseSleep = new bool[3];
    /// <summary>
    /// Each value is passed to Blinking, so only 0 to 3 fire a trigger; any other value only
    /// restarts the timer.
    /// </summary>
    [SerializeField]
    [Header("瞬きする場合の表情型")]
    [Tooltip("0：通常\n" +
        "1：照れ\n" +
        "2：真面目\n" +
        "3：うつむき")]
    private int[] num_addPoseFace = new int[3];

    [SerializeField]
    private string closeClip;

    public bool sleepEye;
    /// <summary>
    /// Seconds since the last blink; it is not cleared on state changes, so time carried over from
    /// one blinking state can trigger an early blink in the next.
    /// </summary>
    private float count = 0;
    /// <summary>
    /// Seconds to wait before the next blink, starting at 4 and redrawn by Blinking.
    /// </summary>
    private float rate = 4.0f;
    private bool isBlink = false;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Study_A"))
        {
            count += Time.deltaTime;
            sleepEye = false;
            if (count > rate)
            {
                Blinking(0);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Bookshelf_A"))
        {
            count += Time.deltaTime;
            sleepEye = false;
            if (count > rate)
            {
                Blinking(2);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Bookshelf_B"))
        {
            count += Time.deltaTime;
            sleepEye = false;
            if (count > rate)
            {
                Blinking(3);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Bookshelf_C"))
        {
            count += Time.deltaTime;
            sleepEye = false;
            if (count > rate)
            {
                Blinking(1);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Dinner_A") || anim.GetCurrentAnimatorStateInfo(0).IsTag("Dinner_C"))
        {
            count += Time.deltaTime;
            sleepEye = false;
            if (count > rate)
            {
                Blinking(1);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("None") || anim.GetCurrentAnimatorStateInfo(0).IsTag("Dinner_B"))
        {
            // These states keep the eyes open without advancing the timer, so count holds its
            // value until a blinking state resumes.
            sleepEye = false;
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Add_A"))
        {
            sleepEye = flag_addPoseSleep[0];
            // Returning before the increment freezes count while the pose is asleep.
            if (sleepEye) return;
            
            count += Time.deltaTime;

            if (count > rate)
            {
                Blinking(num_addPoseFace[0]);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Add_B"))
        {
            sleepEye = flag_addPoseSleep[1];
            if (sleepEye) return;

            count += Time.deltaTime;

            if (count > rate)
            {
                Blinking(num_addPoseFace[1]);
            }
        }
        else if (anim.GetCurrentAnimatorStateInfo(0).IsTag("Add_C"))
        {
            sleepEye = flag_addPoseSleep[2];
            if (sleepEye) return;

            count += Time.deltaTime;

            if (count > rate)
            {
                Blinking(num_addPoseFace[2]);
            }
        }
        else
        {
            // Any tag not listed above is treated as eyes closed.
            sleepEye = true;
        }
    }

    /// <summary>
    /// 瞬きを制御する関数
    /// <param name=num> 処理を行うモーション番号</param>
    /// </summary>
    private void Blinking(int num)
    {
        switch (num)
        {
            case 0:
                anim.SetTrigger("Blink");
                break;
            case 1:
                anim.SetTrigger("BlinkTere");
                break;
            case 2:
                anim.SetTrigger("BlinkFight");
                break;
            case 3:
                anim.SetTrigger("BlinkUtumuki");
                break;
            default:
                break;
        }
        count = 0;
        // Random.Range with floats can return either bound, so the next interval falls between 3
        // and 7 seconds; a draw of 1.5 gives 5.5 seconds.
        rate = 4.0f + Random.Range(-1f, 3f);
    }
}
