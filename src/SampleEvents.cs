/*
 * Drives the item the player holds under objItem from touch events. MoveTarget moves m_target by
 * the drag delta read from TouchManager, keeping it inside a box. TapAction acts on the first held
 * item by name: it plays a sound, fires a particle burst after a short raycast that can trigger
 * HandManager.Action, or toggles a sound and animation. ItemRelease hands every held item back to
 * physics and detaches it. TapAction picks _ps before starting Emit, which reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Diagnostics;
using System.Collections;
using UnityEngine.EventSystems;

public class SampleEvents : MonoBehaviour
{

    [SerializeField, Header("操作設定")] private Transform m_target;

    /// <summary>
    /// Bounds for m_target.localPosition x and y; a step that would leave them is dropped on that
    /// axis.
    /// </summary>
    [SerializeField]
    private Vector2 m_maxPos;

    [SerializeField]
    private Vector2 m_minPos;

    [Range(1, 10)]
    [SerializeField]
    private float sensitivity = 1f;

    [SerializeField] private GameObject objItem;
    [SerializeField] private TouchManager tm;
    [SerializeField,Header("Manomotionチェック")] private GameObject objMano;

    [SerializeField, Range(10, 20), Header("パーティクル設定")]
    private int loop = 10;
    [SerializeField, Header("リアクション管理")] private HandManager clsHM;

    ParticleSystem _ps;
    bool isRunning;

    public void MoveTarget()
    {
        PointerEventData point = tm.pointEventData;
        // Only the pointer TouchManager is tracking moves the target; -1 is the left mouse
        // button's pointer id, so mouse drags also work.
        if (point.pointerId == tm.TouchId || point.pointerId == -1)
        {
            // Both axes are divided by screen width so a pixel moves the same distance either way.
            // Example: delta (108, 54) on a 1080-wide screen with sensitivity 2 gives d = (0.2,
            // 0.1).
            var d = new Vector2(point.delta.x / Screen.width, point.delta.y / Screen.width) * sensitivity;
            Vector3 pos = m_target.localPosition + new Vector3(d.x, d.y, 0);

            bool f_maxX = false;
            bool f_maxY = false;
            if (m_maxPos.x < pos.x || m_minPos.x > pos.x)
            {
                f_maxX = true;
            }
            if (m_maxPos.y < pos.y || m_minPos.y > pos.y)
            {
                f_maxY = true;
            }
            // The candidate position is checked. Example: max x 1, current x 0.95, d.x 0.1 gives
            // 1.05, so only the y part is applied; out on both axes, nothing moves.
            if (f_maxX && f_maxY)
            {
                m_target.localPosition += new Vector3(0, 0, 0);
            }
            else if(f_maxX)
            {
                m_target.localPosition += new Vector3(0, d.y, 0);
            }
            else if(f_maxY)
            {
                m_target.localPosition += new Vector3(d.x, 0, 0);
            }
            else
            {
                m_target.localPosition += new Vector3(d.x, d.y, 0);
            }
        }
    }

    /// <summary>
    /// オブジェクトを持ったときの動作終了時呼び出し
    /// </summary>
    public void ItemRelease()
    {
        if(objItem.transform.childCount > 0)
        {
            for(int i = 0; i < objItem.transform.childCount; i++)
            {
                UnityEngine.Debug.Log("Release: " + objItem.transform.GetChild(i).gameObject.name);
                // Each held item needs a Rigidbody; turning off kinematic lets it fall and collide
                // again.
                objItem.transform.GetChild(i).gameObject.GetComponent<Rigidbody>().isKinematic = false;
                ItemAction(objItem.transform.GetChild(i));
                
                if (!objMano.activeSelf)
                {
                    VRBaseRaycaster.isCatch = false;
                }
                else
                {
                    VRBaseRaycaster.isCatch = true;
                }

                //トリガー解除
                if (objItem.transform.GetChild(i).gameObject.GetComponentInChildren<BoxCollider>() != null)
                {
                    // Only one collider is switched back from trigger: the first BoxCollider found
                    // on the item or its children, else MeshCollider, else CapsuleCollider.
                    objItem.transform.GetChild(i).gameObject.GetComponentInChildren<BoxCollider>().isTrigger = false;
                }
                else if (objItem.transform.GetChild(i).gameObject.GetComponentInChildren<MeshCollider>() != null)
                {
                    objItem.transform.GetChild(i).gameObject.GetComponentInChildren<MeshCollider>().isTrigger = false;
                }
                else if (objItem.transform.GetChild(i).gameObject.GetComponentInChildren<CapsuleCollider>() != null)
                {
                    objItem.transform.GetChild(i).gameObject.GetComponentInChildren<CapsuleCollider>().isTrigger = false;
                }
                // Detaching comes last because every step above finds the item as child i of
                // objItem. The next item then moves up to child i, so i steps back.
                objItem.transform.GetChild(i).SetParent(null);
                i--;
            }
        }
    }

    void ItemAction(Transform item)
    {
        //iPhone起動
        if (item.gameObject.name == "C_Smartphone")
        {
            // ItemRelease always handles child 0, since i returns to 0 after each detach, so child
            // 0 here is the item passed in; its first child holds the screen to show and the
            // Camera to hide.
            Transform child = objItem.transform.GetChild(0).GetChild(0);
            child.Find("screen").gameObject.SetActive(true);
            child.Find("Camera").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 画面タップ処理
    /// </summary>
    public void TapAction()
    {
        // Needs at least one held item; only child 0 is acted on.
        string _objName = objItem.transform.GetChild(0).gameObject.name;
        //スマートフォン
        if(_objName == "C_Smartphone")
        {
            AudioClip clip = objItem.transform.GetChild(0).gameObject.GetComponent<AudioSource>().clip;
            objItem.transform.GetChild(0).gameObject.GetComponent<AudioSource>().PlayOneShot(clip);
        }
        //水鉄砲
        else if(_objName == "C_Watergun")
        {
            // Searches the item's first child for SplashEffect; the last match wins, and with none
            // _ps keeps the system from an earlier tap.
            int count = objItem.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                if ("SplashEffect" == objItem.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.name)
                {
                    _ps = objItem.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();
                }
            }
            // A tap while particles from the last burst are alive is ignored.
            if (_ps.particleCount > 0)
            {
                return;
            }
            // A hit within 1.5 units calls clsHM.Action; the burst below starts whether or not the
            // ray hits.
            if (objItem.transform.GetChild(0).gameObject.GetComponent<RayTest>().Ray(1.5f))
            {
                clsHM.Action();
            }
            StartCoroutine(Emit());
        }
        //ヨーグルト
        else if(_objName== "C_Yoghurt")
        {
            // Same steps as the water gun, with an Effect child and a 1-unit ray.
            int count = objItem.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                if ("Effect" == objItem.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.name)
                {
                    _ps = objItem.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();
                }
            }
            if (_ps.particleCount > 0)
            {
                return;
            }
            if (objItem.transform.GetChild(0).gameObject.GetComponent<RayTest>().Ray(1f))
            {
                clsHM.Action();
            }
            StartCoroutine(Emit());
        }
        //歯ブラシ
        else if(_objName == "C_Toothbrush")
        {
            // Whether the sound is playing decides the toggle, and the Animator bool ON follows it
            // so sound and animation change together.
            if (objItem.transform.GetChild(0).gameObject.GetComponentInChildren<AudioSource>().isPlaying)
            {
                objItem.transform.GetChild(0).gameObject.GetComponentInChildren<AudioSource>().Stop();
                objItem.transform.GetChild(0).gameObject.GetComponentInChildren<Animator>().SetBool("ON",false);
            }
            else
            {
                objItem.transform.GetChild(0).gameObject.GetComponentInChildren<AudioSource>().Play();
                objItem.transform.GetChild(0).gameObject.GetComponentInChildren<Animator>().SetBool("ON", true);
            }
        }
    }

    /// <summary>
    /// Emits one particle per frame for loop frames, so loop 10 gives 10 particles over 10 frames;
    /// isRunning drops a second start while one runs.
    /// </summary>
    IEnumerator Emit()
    {
        if (isRunning) yield break;
        isRunning = true;

        for (int i = 0; i < loop; i++)
        {
            _ps.Emit(1);
            yield return 0;
        }
        isRunning = false;
    }

    // Use this for initialization
    void Start()
    {
        isRunning = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
