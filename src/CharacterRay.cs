using UnityEngine;

public class CharacterRay : MonoBehaviour
{
    //判定取得用
    [SerializeField]
    private Animator anim;
    private AnimatorStateInfo state;

    //カウンターとクールタイム
    private float counter;
    /// <summary>
    /// The first action can fire after 4 s. Later actions wait 5 to 10 s.
    /// </summary>
    private float cooltime = 4.0f;
    
    //アクション起動
    private bool isAction;
    public bool IsAction{ set { isAction = value; } }
    /// <summary>
    /// Parameterless form of IsAction = true.
    /// </summary>
    public void SetIsAction() { IsAction = true; }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //カウンターの値を加算
        counter += Time.deltaTime;

        //nullではない場合、状態を代入
        if(anim !=null)
        {
            state = anim.GetCurrentAnimatorStateInfo(0);
        }

        //カウンターの値がクールタイムを過ぎた場合かつアクション値がTrueの場合、アニメーションのステートを変更し、ステータスをリセット
        if (counter > cooltime && isAction)
        {
            // counter keeps running while no action is requested. A request made after a long idle
            // fires on the next frame, and one made during cooldown waits instead of being
            // dropped.
            anim.SetTrigger("Action");
            counter = 0;
            cooltime = 5.0f + Random.Range(0f, 5f);
            isAction = false;
        }
    }
}
