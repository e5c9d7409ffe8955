/*
 * Applies wind from a source object to spring bones and a cloth skirt. Each frame, Ray tests a box
 * one unit ahead of windObject and then a box cast along its forward direction. A hit sets dis and
 * turns the wind on; Wind then scales Perlin noise by windPower and dis_windMax / dis along
 * windObject.forward and writes the result to every spring bone and, when enabled, to the skirt.
 * With no hit, those forces are set to zero.
 */
using UnityEngine;

/// <summary>
/// 揺れ物に対して風再現を行う
/// </summary>
public class WindManager : MonoBehaviour
{
    /// <summary>風の発生源、中心となるObject</summary>
    public Transform windObject;

    /// <summary>スカート用Clothコンポーネント</summary>
    public Cloth clothSkirt;

    /// <summary>当たり判定用レイヤー</summary>
    public LayerMask layer;

    /// <summary>風の強さ</summary>
    [Range(0.0f, 1.0f)]
    public float windPower = 1.0f;
    /// <summary>
    /// ray_radius is the half-size of the test box on each axis; ray_distance is how far the box
    /// cast reaches.
    /// </summary>
    public float ray_radius = 1.0f;
    public float ray_distance = 2.0f;

    /// <summary>風が発生源までの距離(風の計算用)</summary>
    private float dis;

    /// <summary>設定可能なSpringBone全て</summary>
    private FUnit.SpringBone[] springBones;

    /// <summary>windObjectの方向ベクトル</summary>
    private Vector3 v3;

    /// <summary>発生源Object前センサーに入ったか</summary>
    public bool isWindActive = true;

    /// <summary>感知範囲の最大距離</summary>
    public float dis_windMax = 0.5f;

    void Start()
    {
        // なんか取得
        springBones = GetComponent<FUnit.SpringManager>().springBones;
    }

    private void Update()
    {
        // With no source the wind stops, as it does out of range.
        // 位置検知
        isWindActive = windObject != null && Ray();

        // 風位置で挙動を変化
        if (isWindActive)
        {
            // 風再現
            Wind();
        }
        else
        {
            // 風を止める
            for (int i = 0; i < springBones.Length; ++i)
            {
                springBones[i].springForce = Vector3.zero;
            }
            if (clothSkirt.enabled == true)
            {
                clothSkirt.randomAcceleration = Vector3.zero;
            }
        }

        return;
    }

    /// <summary>
    /// 風の発生源の前方にいるか判定
    /// </summary>
    private bool Ray()
    {
        Vector3 v3 = new Vector3(ray_radius, ray_radius, ray_radius);

        //感知オブジェクトの正面
        if (Physics.CheckBox(windObject.position + windObject.forward, v3, Quaternion.identity, layer))
        {
            // A hit directly in front sets dis to dis_windMax, which gives a reduction ratio of 1
            // and the full force.
            dis = dis_windMax;
            return true;
        }
        else
        {
            if (Physics.BoxCast(windObject.position, v3, windObject.forward, Quaternion.identity, ray_distance, layer))
            {
                // dis becomes the distance from this object to the source; for example, 1.0 with
                // dis_windMax 0.5 gives a ratio of 0.5, halving the force.
                dis = Vector3.Distance(this.gameObject.transform.position, windObject.transform.position);
                return true;
            }
            else
            {
                dis = 100.0f;
                return false;
            }
        }
    }

    /// <summary>
    /// 風再現処理
    /// </summary>
    private void Wind()
    {
        // 入っていたら風計算
        if (windObject != null)
        {
            // Update calls this only while windObject is set.
            v3 = windObject.forward;
        }
        else
        {
            v3 = Vector3.zero;
        }

        // 風力に応じて減衰
        float windReductionRatio = dis_windMax / dis;

        // 直線ベクトル
        Vector3 springForce = Vector3.zero;
        if (isWindActive)
        {
            // Perlin noise sampled along time gives about 0 to 1. For example, noise 0.5, power 1
            // and ratio 1 give a force of 50 along forward.
            springForce = Mathf.PerlinNoise(Time.time, 0) * 100.0f * windPower * windReductionRatio * v3;
        }

        // 直線ベクトルを付与
        for (int i = 0; i < springBones.Length; ++i)
        {
            springBones[i].springForce = springForce;
        }
        if (clothSkirt.enabled == true)
        {
            clothSkirt.randomAcceleration = springForce;
        }
    }
}
