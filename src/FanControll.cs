/*
 * Spins this object about one local axis at speed degrees per second, and RollControll eases that
 * speed between 0 and maxSpeed over timeLag seconds. Start begins the spin-up; each later call
 * reverses the direction of the ramp, with flagRoll recording the last finished phase.
 */
using UnityEngine;
using DG.Tweening;

public class FanControll : MonoBehaviour
{
    //回転用変数
    private float speed;
    private float rot;
    private float count;
    private bool isStart;
    private enum RotationVector
    {
        X,
        Y,
        Z
    }
    /// <summary>
    /// 0 before any ramp, 1 after spin-up, 2 after spin-down; any value but 1 makes the next call
    /// accelerate.
    /// </summary>
    private int flagRoll;
    [SerializeField]
    private float maxSpeed = 1;
    [SerializeField]
    private float timeLag = 2;
    [SerializeField]
    private RotationVector rotVec = RotationVector.Z;

    // Start is called before the first frame update
    void Start()
    {
        RollControll();
    }

    // Update is called once per frame
    void Update()
    {
        //回転用カウンター
        rot += Time.deltaTime * speed;

        //回転用ベクトル
        switch (rotVec)
        {
            case RotationVector.X:
                gameObject.transform.localRotation = Quaternion.Euler(rot, 0, 0);
                break;
            case RotationVector.Y:
                gameObject.transform.localRotation = Quaternion.Euler(0, rot, 0);
                break;
            case RotationVector.Z:
                gameObject.transform.localRotation = Quaternion.Euler(0, 0, rot);
                break;
        }
    }

    /// <summary>
    /// スピードの加減速値とフラグを制御する
    /// </summary>
    public void RollControll()
    {
        // Calls made while a ramp is running are ignored, so ramps never overlap.
        if (isStart) return;
        isStart = true;

        StartCoroutine(CustomCoroutine.ContinuationAction(
            (rate) =>
            {
            if (flagRoll != 1)
            {
                // With timeLag 2 and one second gone, rate is 0.5 and speed is half of maxSpeed.
                speed = Mathf.Lerp(0.0f, maxSpeed, rate);
            }
            else
            {
                speed = Mathf.Lerp(maxSpeed, 0.0f, rate);
            }
            }, timeLag,
            () =>
            {
            //フラグセット
            if (flagRoll != 1)
            {
                // The step callback never sees rate 1, so the end value is set here.
                speed = maxSpeed;
                flagRoll = 1;
            }
            else
            {
                speed = 0;
                flagRoll = 2;
            }
            isStart = false;
            }
            ));
    }
}
