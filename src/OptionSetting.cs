/*
 * Sets up the room options object. Start moves it to the Transform published by RoomInfo and
 * applies the stored light setting. LightSet records the flag in TouchSceneMode and swaps
 * textures, LoadScene hands off to the fade manager, and DestroyItems removes the listed items
 * over several frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class OptionSetting : MonoBehaviour
{
    [SerializeField]
    [Header("アイテムセット")]
    private GameObject[] ItemList;
    [SerializeField]
    [Header("電気設定")]
    private GameObject[] objItemMat;
    [SerializeField]
    private Texture[] texOn;
    [SerializeField]
    private Texture[] texOff;

    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.transform.position = RoomInfo.GetRoomInfo.position;
        this.gameObject.transform.rotation = RoomInfo.GetRoomInfo.rotation;
        LightSet(TouchSceneMode.hasLight);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {

    }

    public void LightSet(bool flag)
    {
        TouchSceneMode.hasLight = flag;
        if (TouchSceneMode.hasLight == true)
        {
            for (int i = 0; i < texOn.Length; i++)
            {
                // sharedMaterial changes the material asset itself, so every renderer using it
                // changes too; objItemMat needs at least as many entries as texOn.
                objItemMat[i].GetComponent<Renderer>().sharedMaterial.mainTexture = texOn[i];
            }
        }
        else
        {
            for (int i = 0; i < texOff.Length; i++)
            {
                objItemMat[i].GetComponent<Renderer>().sharedMaterial.mainTexture = texOff[i];
            }
        }
    }
    public void LoadScene(string name)
    {
        ScreenFadeManager.Instance.LoadSceneFade(name, 2f);
    }

    /// <summary>
    /// 指定オブジェクトをすべて破棄する
    /// </summary>
    public IEnumerator DestroyItems(UnityAction callback = null)
    {
        // One item is destroyed per frame; the method must be run with StartCoroutine, and
        // callback runs after the last one.
        for(int i = 0;i< ItemList.Length; i++)
        {
            Destroy(ItemList[i]);
            ItemList[i] = null;
            VRBaseRaycaster.isCatch = false;
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }
}
