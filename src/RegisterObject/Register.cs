/*
 * Component that invokes a configured UnityEvent in Awake. Its execution order of -100 makes it
 * run before components that keep the default order.
 */
using UnityEngine;
using UnityEngine.Events;


// スクリプト実行順を先に
namespace RegisterObject
{
    /// <summary>
    /// Awake時に登録されたイベントを実行する
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public class Register : MonoBehaviour
    {
        [SerializeField]
        UnityEvent onAwake;

        void Awake()
        {
            onAwake.Invoke();
        }
    }
}
