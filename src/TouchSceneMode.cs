/*
 * Runs a room scene in which the player picks situations from menus. Each pick fades the screen,
 * moves the room, head, teleport points, character and menus to that situation's PositionSet
 * entries, and swaps in an item prefab loaded from an asset bundle. Start reads PlayerPrefs
 * (Language, TCVR, Manomotion, CardBoard, Hand) to set the layout and input mode, and GetTCVR
 * polls until the TCVRBehaviour instance exists. Update advances cooldown timers, keeps a yaw-only
 * rig on the camera and handles gaze clicks on two toggle colliders. The static situationName is
 * the shared state: menu and selector methods write it, and FadeEvent and FadeOutEvent read it
 * later inside fade callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TCVR;
using TCVR.Presets;
using TCVR.VirtualHand;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Video;
using DORDEVEL;

public class TouchSceneMode : MonoBehaviour
{
    [SerializeField,Header("*SceneSettings")]
    private string thisSceneName = "RoomScene";
    [SerializeField] private string hizamakuraSceneName = "Hizamakura";
    [SerializeField] private string soineSceneName = "Soine";
    /// <summary>
    /// Used only for the prefab fades started by SituationLoad, MenuSituationLoad and
    /// SceneLoadSelecter; whole-scene loads in this class use a fixed 2.0 seconds.
    /// </summary>
    [SerializeField] private float fadeTime = 1.5f;
    /// <summary>
    /// Assigned to moviePlayer.url each time PlayMovie runs.
    /// </summary>
    [SerializeField] private string strMovieUrl = string.Empty;

    /// <summary>
    /// ManomotionMode switches all seven of these objects and components to one state. Update also
    /// reads objManoManager.activeSelf to tell whether that mode is currently on.
    /// </summary>
    [SerializeField,Header("【Manomotionオブジェクト】")]
    GameObject objManoManager;
    [SerializeField] HandTrackerARKit csManoManager;
    [SerializeField] HandRepresentation csManoLine;
    [SerializeField] HandClick csHandClick;
    [SerializeField] GameObject objHandCollision;
    [SerializeField] GameObject objHandLayer;
    [SerializeField] adjustToScreen csHandLayer;

    [SerializeField,Header("【VRオブジェクト】")]
    VRDeviceController csVRDeviceController;
    [SerializeField] GameObject objReturnButton;

    [SerializeField,Header("ポジトラ設定")]
    GameObject playerHead;
    [SerializeField] GameObject[] objTeleport;
    [SerializeField] GameObject objMusicPanel;

    /// <summary>
    /// objParentRotation follows the camera's position every frame and its yaw while the head is
    /// roughly level. Start activates it only when the Hand preference is 1.
    /// </summary>
    [SerializeField, Header("【モードチェンジ】")]
    GameObject objParentRotation;
    [SerializeField] LayerMask maskMode;
    [SerializeField] GameObject objTouchManager;
    /// <summary>
    /// Its SphereCollider center is moved between the origin and (500, 500, 500) when the gaze
    /// toggle switches modes.
    /// </summary>
    [SerializeField] GameObject objCatchHand;
    [SerializeField] Camera cam;
    [SerializeField] GameObject objModeCol;
    [SerializeField] GameObject objRayShotCol;
    [SerializeField] Sprite[] sprThumb;
    [SerializeField] Sprite[] sprHand;
    [SerializeField] VRBaseRaycaster csVRray;
    /// <summary>
    /// Null until GetTCVR finds TCVRBehaviour.Instance. Update dereferences it when the TCVR
    /// preference is 1 or 2.
    /// </summary>
    private TCVRBehaviour TCVR;
    /// <summary>
    /// Static, so it keeps its value across scene loads. Start sets it true, and Update processes
    /// gaze clicks only while it is true.
    /// </summary>
    public static bool isStart;
    /// <summary>
    /// Seconds since the last gaze hit on maskMode. A new hit is acted on only once this exceeds
    /// 1.0.
    /// </summary>
    private float coolTime;

    [SerializeField, Header("【シーン選択】")]
    GameObject objCatchItem;
    [SerializeField] GameObject objManoItem;
    [SerializeField] TransformList PositionSet;
    [SerializeField] Transform tfRoom;
    [SerializeField] GameObject character;
    [SerializeField] Transform bodyLight;
    AnimatorStateInfo stateChara;
    [SerializeField] GameObject menuIcon;
    [SerializeField] GameObject objMainMenu;
    [SerializeField] GameObject objSubMenu;
    /// <summary>
    /// Static, so it survives scene loads. It serves as the PositionSet lookup key, the Animator
    /// trigger name, the asset name, and, lowercased, the asset bundle name.
    /// </summary>
    public static string situationName;
    /// <summary>
    /// 0 loads situationName as a prefab, while 1 and 2 load the Hizamakura and Soine scenes. Any
    /// other value makes MenuSituationLoad do nothing.
    /// </summary>
    private int situationFlag;

    /// <summary>
    /// roomMaterial must have at least as many entries as texOn and texOff, because LightChange
    /// indexes it by their lengths.
    /// </summary>
    [SerializeField, Header("電気設定")]
    Material[] roomMaterial;
    [SerializeField] GameObject objCharaLight;
    [SerializeField] GameObject objCharaFaceLight;
    [SerializeField] Texture[] texOn;
    [SerializeField] Texture[] texOff;
    /// <summary>
    /// The instantiated situation prefab, or null. FadeEvent destroys and replaces it, and
    /// LightChange forwards the light state to its OptionSetting.
    /// </summary>
    GameObject ItemSet;

    [SerializeField, Header("オプション関連")]
    GameObject objRemoteController;
    VideoClip movieClip;
    [SerializeField]
    VideoPlayer moviePlayer;
    [SerializeField] GameObject objYuiShoes;
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip[] clips;
    /// <summary>
    /// Indexed by PlayCall with a base of 0, 6, 12 or 18 plus an offset from the Special keys.
    /// </summary>
    [SerializeField,Tooltip("開始時のボイス(追加シチュは18個目から)")]
    AudioClip[] clipCall;

    [SerializeField, Header("翻訳差し替え")]
    GameObject[] objMode;
    /// <summary>
    /// Pairs one UI Text with its strings per language. strMode is indexed by the Language
    /// preference, so it needs an entry for every value that preference can hold.
    /// </summary>
    [System.Serializable]
    public class Localize
    {
        public Text txtMode;
        public string[] strMode;
    };
    [SerializeField]
    Localize[] LocalizeText;

    /// <summary>
    /// coolTimeTv and coolTimeLight count up in Update and stop growing once they reach 10.
    /// </summary>
    private float coolTimeTv;
    private float coolTimeLight;
    /// <summary>
    /// Grows only while isPoseChage is set, measuring how long the current situation change has
    /// taken.
    /// </summary>
    private float coolPoseChange;
    /// <summary>
    /// minChangeTime is the least number of seconds between FadeEvent starting and EndPrefabFade,
    /// so a fast bundle load still keeps the screen faded this long.
    /// </summary>
    [SerializeField, Header("フェード時間")]
    private float minChangeTime = 3.0f;
    private bool isPoseChage;
    private bool ClipSet;
    /// <summary>
    /// Static, so the light state survives scene reloads. LightChange compares against it before
    /// doing anything.
    /// </summary>
    public static bool hasLight = true;
    /// <summary>
    /// Prevents repeated ReturnScene calls from starting more than one title load.
    /// </summary>
    private bool canReturn = true;

    /// <summary>
    /// Within this class only Update advances the field; the property lets other code read it or
    /// reset it.
    /// </summary>
    public float CoolTimeTv
    {
        get
        {
            return coolTimeTv;
        }
        set
        {
            coolTimeTv = value;
        }
    }

    /// <summary>
    /// LightReverse needs this at 5 or more, so setting it lower delays the next toggle.
    /// </summary>
    public float CoolTimeLight
    {
        get
        {
            return coolTimeLight;
        }
        set
        {
            coolTimeLight = value;
        }
    }

    /// <summary>
    /// Applies the saved preferences and puts the scene in its menu state: the character is hidden,
    /// the main menu is shown and the room is placed at PlayerData[0].
    /// </summary>
    void Start()
    {
        //Localize
        int tempLocalize = 0;
        if (PlayerPrefs.HasKey("Language"))
        {
            tempLocalize = PlayerPrefs.GetInt("Language");
            // A Language of 0 or a missing key leaves the default objMode objects as they are.
            // Higher values hide them and show the translated Text objects instead.
            if (tempLocalize >= 1)
            {
                for (int i = 0; i < objMode.Length; i++)
                {
                    objMode[i].SetActive(false);
                }

                for (int i = 0; i < LocalizeText.Length; i++)
                {
                    LocalizeText[i].txtMode.gameObject.SetActive(true);
                    // Each strMode array must be longer than the stored language value.
                    LocalizeText[i].txtMode.text = LocalizeText[i].strMode[tempLocalize];
                }
            }
        }

        objRemoteController.SetActive(false);
        // Does nothing when hasLight is already true, as it is on first launch. If an earlier
        // scene left the lights off, this turns them back on.
        LightChange(true);
        isStart = true;

        //普通の立体視モードの場合
        //(ベース３個）+（ハンドレイヤーのレイヤー２個）＝５個
        if (PlayerPrefs.HasKey("Manomotion"))
        {
            // Manomotion is switched on only when the key exists, TCVR is 2 and Manomotion is not
            // 0. Every other combination turns it off.
            if (PlayerPrefs.GetInt("TCVR") == 2)
            {
                if (PlayerPrefs.GetInt("Manomotion") == 0)
                {
                    //マノーモーションオフ
                    ManomotionMode(false);
                }
                else
                {
                    //マノーモーションオン
                    ManomotionMode(true);
                }
            }
            else
            {
                ManomotionMode(false);
            }
        }
        else
        {
            ManomotionMode(false);
        }

        // A CardBoard value of 1 hides the return button. Any other value, including a missing
        // key, shows it.
        if (PlayerPrefs.GetInt("CardBoard") == 1)
        {
            objReturnButton.SetActive(false);
        }
        else
        {
            objReturnButton.SetActive(true);
        }

        // Started by name. It retries each frame until the TCVR instance appears, so TCVR may
        // still be null for the first frames.
        StartCoroutine("GetTCVR");

        // For TCVR values other than 2, the head is raised 1.6 units above its current local
        // height. Only value 0 also moves the music panel in front of the player.
        if (PlayerPrefs.GetInt("TCVR") != 2)
        {
            //プレイヤーのカメラを上へ
            playerHead.transform.localPosition += new Vector3(0, 1.6f, 0);

            //音楽プレイヤーを正面に
            if (PlayerPrefs.GetInt("TCVR") == 0)
            {
                objMusicPanel.transform.localPosition = new Vector3(0.2f, -0.12f, 1.2f);
                objMusicPanel.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
        }

        // Without a Hand key neither branch runs, so objParentRotation and csVRray keep their
        // scene settings.
        if (PlayerPrefs.HasKey("Hand"))
        {
            if (PlayerPrefs.GetInt("Hand") == 1)
            {
                objParentRotation.SetActive(true);
            }
            else
            {
                objParentRotation.SetActive(false);
                // With hand mode off, the raycaster's target layer becomes its catched layer.
                csVRray.targetLayer = csVRray.catchedlayer;
            }
        }

        //プレイヤー位置調整
        Vector3 temp = new Vector3(PositionSet.PlayerData[0].position.x, tfRoom.position.y, PositionSet.PlayerData[0].position.z);
        // The room takes PlayerData[0]'s x and z plus the main camera's world x and z, and keeps
        // its own height. For example, entry (1, y, 2) with the camera at (0.5, 1.6, -1) puts the
        // room at (1.5, room y, 1).
        Transform parent = Camera.main.gameObject.transform;
        tfRoom.position = new Vector3(temp.x + parent.position.x, temp.y, temp.z + parent.position.z);
        // Rotation is set absolutely from the entry and is not offset by the camera.
        tfRoom.rotation = Quaternion.Euler(PositionSet.PlayerData[0].rotation);

        // Teleport points stay hidden until FadeOutEvent enables them for TCVR 0.
        for (int i = 0; i < objTeleport.Length; i++)
        {
            objTeleport[i].SetActive(false);
        }

        //シーン選択関連
        character.SetActive(false);
        objMainMenu.SetActive(true);
        objSubMenu.SetActive(false);
        // Starting at Study1 means SceneLoadSelecter steps through the Study group first.
        situationName = "Study1";
        canReturn = true;
    }

    /// <summary>
    /// Per-frame work: cache the animation state, advance the cooldowns, move the rotation rig,
    /// handle Escape, and process gaze clicks.
    /// </summary>
    void Update()
    {
        // The state is cached only while the character is shown; otherwise stateChara keeps its
        // last value.
        if (character.activeSelf)
        {
            stateChara = character.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        }

        //音声・電気の連打防止
        //音声
        if (coolTimeTv < 10)
        {
            // The counters stop once they reach 10, which is above the 5-second threshold
            // LightReverse checks.
            coolTimeTv += Time.deltaTime;
        }

        if (coolTimeLight < 10)
        {
            coolTimeLight += Time.deltaTime;
        }

        // FadeEvent compares this against minChangeTime to decide how long to hold the fade.
        if (isPoseChage)
        {
            coolPoseChange += Time.deltaTime;
        }

        // Unity reports euler angles from 0 to 360. Pitch below 70 or above 200 excludes looking
        // steeply down, and roll within 20 degrees of 0 excludes a strong head tilt. Outside those
        // ranges the rig keeps its previous yaw, and only yaw is ever copied, so it stays level.
        if (cam.transform.eulerAngles.x < 70.0f || cam.transform.eulerAngles.x > 200.0f)
        {
            if (cam.transform.eulerAngles.z < 20.0f || cam.transform.eulerAngles.z > 340.0f)
            {
                objParentRotation.transform.eulerAngles = new Vector3(0, cam.transform.eulerAngles.y, 0);
            }
        }

        // Position is copied every frame, even while yaw is held.
        objParentRotation.transform.position = cam.gameObject.transform.position;

        // Grows without limit; it is only compared with 1.0 and reset on a hit.
        coolTime += Time.deltaTime;
        // Escape goes through ReturnScene, which ignores repeats.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnScene();
        }
        
        if (isStart)
        {
            //くりっく
            Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            // The gaze ray starts at the screen center (viewport 0.5, 0.5) and is cast 3 units
            // against maskMode only.
            RaycastHit hit;
            // The ray is cast every frame, but a hit acts only once coolTime passes 1.0. Holding
            // gaze on a toggle therefore flips it about once per second rather than every frame.
            if (Physics.Raycast(ray, out hit, 3f, maskMode) && coolTime > 1.0f) //CatchedObjectにあったRayが他のオブジェクトに当たった
            {
                // Both objects are flipped, so whatever on/off relation they start with is kept.
                // objTouchManager's new state chooses the branch below.
                if (hit.collider.gameObject == objModeCol)
                {
                    //さむコン <=> マノーモーション
                    objTouchManager.SetActive(!objTouchManager.activeSelf);   //スクリプト書かなくていいのって便利～～～～
                    objCatchHand.SetActive(!objCatchHand.activeSelf);

                    // Thumb control follows the toggle only for TCVR 1 and 2.
                    if(PlayerPrefs.GetInt("TCVR")>=1)
                    {
                        TCVR.ThumbConEnabled = !TCVR.ThumbConEnabled;
                    }

                    if (objTouchManager.activeSelf)
                    {
                        // Entering touch mode turns Manomotion off only if the preferences enabled
                        // it and it is currently on. The else branch turns it back on under the
                        // same preference conditions.
                        if (PlayerPrefs.GetInt("TCVR") == 2 && PlayerPrefs.HasKey("Manomotion") && PlayerPrefs.GetInt("Manomotion") == 1 && objManoManager.activeSelf)
                        {
                            ManomotionMode(false);
                        }

                        // Centering the collider puts the catch volume back on the hand object and
                        // switches the icon to sprThumb[1].
                        objCatchHand.GetComponent<SphereCollider>().center = new Vector3(0, 0, 0);
                        objModeCol.GetComponentInChildren<Image>().sprite = sprThumb[1];
                        Debug.Log("モード変更：操作モード");
                    }
                    else
                    {
                        if (PlayerPrefs.GetInt("TCVR") == 2 && PlayerPrefs.HasKey("Manomotion") && PlayerPrefs.GetInt("Manomotion") == 1 && !objManoManager.activeSelf)
                        {
                            ManomotionMode(true);
                        }

                        // Shifting the center 500 units out on each local axis moves the collision
                        // volume far from the hand without disabling the component.
                        objCatchHand.GetComponent<SphereCollider>().center = new Vector3(500, 500, 500);
                        objModeCol.GetComponentInChildren<Image>().sprite = sprThumb[0];
                        Debug.Log("モード変更：さむコンモード");
                    }
                }
                else if (hit.collider.gameObject == objRayShotCol)
                {
                    //ティレポON <=> OFF
                    csVRray.raycastEnabled = !csVRray.raycastEnabled;
                    // sprHand[0] marks the ray as on and sprHand[1] as off.
                    if (csVRray.raycastEnabled)
                    {
                        objRayShotCol.GetComponentInChildren<Image>().sprite = sprHand[0];
                    }
                    else
                    {
                        objRayShotCol.GetComponentInChildren<Image>().sprite = sprHand[1];
                    }
                }
                // The reset happens on any maskMode hit, including colliders that are neither
                // toggle, so such a hit also starts the one-second lockout.
                coolTime = 0;
            }
        }
    }

    /// <summary>
    /// Sets every Manomotion object and component listed in the fields to the same flag and logs
    /// the result.
    /// </summary>
    public void ManomotionMode(bool flag)
    {
        objManoManager.SetActive(flag);
        csManoManager.enabled = flag;
        csManoLine.enabled = flag;
        csHandClick.enabled = flag;
        objHandCollision.SetActive(flag);
        objHandLayer.SetActive(flag);
        csHandLayer.enabled = flag;
        Debug.Log("Manomotion Set: " + flag);
    }

    /* Library */
    public void ReturnScene()
    {
        // Only Start sets canReturn true again, so after the first call every later call in this
        // scene is ignored.
        if (canReturn)
        {
            ScreenFadeManager.Instance.LoadSceneFade("Title_Menu", 2.0f);
            canReturn = false;
        }
    }

    /// <summary>
    /// situationName is written before the fade starts because FadeEvent and FadeOutEvent read it
    /// when the fade calls back.
    /// </summary>
    public void SituationLoad(string situation)
    {
        Debug.Log("Load: " + situation);
        situationName = situation;
        ScreenFadeManager.Instance.LoadPrefabFade(situation, fadeTime, FadeEvent);
    }

    //メニュー用
    public void MenuIconSet(string reserve)
    {
        // Menu buttons only record the choice here; MenuSituationLoad acts on it. A situationFlag
        // of 0 selects the prefab path.
        situationName = reserve;
        situationFlag = 0;
    }

    public void MenuIconHizamakuraSet(int reserve)
    {
        // modeNum is a static on ScreenFadeManager and is set before MenuSituationLoad starts the
        // Hizamakura scene load. MenuIconSoineSet does the same for Soine.
        ScreenFadeManager.modeNum = reserve;
        situationFlag = 1;
    }

    public void MenuIconSoineSet(int reserve)
    {
        ScreenFadeManager.modeNum = reserve;
        situationFlag = 2;
    }

    /// <summary>
    /// Moves menuIcon to the button's anchored position shifted by -600 on x and +1224 on y. For
    /// example, a button at (100, -1000) puts the icon at (-500, 224).
    /// </summary>
    public void IconPosition(RectTransform tf)
    {
        menuIcon.GetComponent<RectTransform>().anchoredPosition = new Vector3(tf.anchoredPosition.x + -600, tf.anchoredPosition.y + 1224.0f, 0);
    }

    /// <summary>
    /// Flag 0 loads the situation prefab and plays an opening voice, while 1 and 2 load a whole
    /// scene over 2.0 seconds.
    /// </summary>
    public void MenuSituationLoad()
    {
        Debug.Log("Load: " + situationName);
        switch (situationFlag)
        {
            //シーン遷移
            case 0:
                ScreenFadeManager.Instance.LoadPrefabFade(situationName, fadeTime, FadeEvent);
                // Only the first situation of each group has an opening voice, played as the fade
                // begins. PlayCall adds 0 to 15 to the bases 0, 6, 12 and 18.
                if (situationName == "Study1")
                {
                    PlayCall(0);
                }

                if (situationName == "Dinner1")
                {
                    PlayCall(6);
                }

                if (situationName == "Bookshelf1")
                {
                    PlayCall(12);
                }

                if (situationName == "Add1")
                {
                    PlayCall(18);
                }
                break;

            case 1:
                ScreenFadeManager.Instance.LoadSceneFade(hizamakuraSceneName, 2.0f);
                break;

            case 2:
                ScreenFadeManager.Instance.LoadSceneFade(soineSceneName, 2.0f);
                break;
        }
    }

    /// <summary>
    /// Loads directly, without going through situationFlag.
    /// </summary>
    public void LoadHizamakuraMode(int num)
    {
        ScreenFadeManager.modeNum = num;
        ScreenFadeManager.Instance.LoadSceneFade(hizamakuraSceneName, 2.0f);
    }

    /// <summary>
    /// Steps to the next or previous of the three variants in the current group and loads it as a
    /// prefab.
    /// </summary>
    public void SceneLoadSelecter(bool isNext)
    {
        situationName = SituationPrefab(isNext);
        ScreenFadeManager.Instance.LoadPrefabFade(situationName, fadeTime, FadeEvent);
    }

    /// <summary>
    /// Reloading runs Start again, which resets canReturn, situationName and the menu state and
    /// turns the lights back on.
    /// </summary>
    public void SceneReload()
    {
        ScreenFadeManager.Instance.LoadSceneFade(thisSceneName, 2.0f);
    }

    /// <summary>
    /// Runs as the prefab-fade callback. It first repositions everything for situationName, then
    /// swaps the item prefab, and ends the fade only once the new prefab is in place or the load
    /// has failed.
    /// </summary>
    private void FadeEvent()
    {
        //画面切り替え中のイベント
        FadeOutEvent();
        // Starts the timer that Update advances until the load completes.
        isPoseChage = true;
        coolPoseChange = 0.0f;

        //アイテム削除
        GameObject fan = null;

        // An existing item set is torn down first through its OptionSetting.DestroyItems
        // coroutine. The bundle load starts only in that coroutine's completion callback, so the
        // new set is created after the old one is destroyed.
        if (ItemSet != null)
        {
            StartCoroutine(ItemSet.GetComponent<OptionSetting>().DestroyItems(() =>
            {
                Destroy(ItemSet);
                ItemSet = null;

                // The bundle name is situationName lowercased and the asset name is situationName
                // as is, so Dinner2 loads asset Dinner2 from bundle dinner2. situationName is read
                // when this callback runs, not when FadeEvent started.
                AssetBundleManager.LoadAssetBundle(situationName.ToLower(), delegate (AssetBundle[] loadedAssetBundle, string error)
                {
                    Debug.Log("CSLog: Prefab Load");
                    if (string.IsNullOrEmpty(error))
                    {
                        AssetBundleManager.GetAssetAsync<GameObject>(situationName.ToLower(), situationName, delegate (GameObject asset)
                        {
                            //今からアイテムを呼び出します。
                            if (asset != null)
                            {
                                ItemSet = GameObject.Instantiate(asset);
                                Debug.Log("取得： " + asset.name);
                            }
                            else
                            {
                                Debug.Log("Assetを取得できなかった。");
                            }

                            // Keeps the screen faded for at least minChangeTime. With 3.0 and a
                            // load that took 1.2 seconds, the fade ends after 1.8 more seconds; a
                            // load that took 3.5 seconds ends it at once.
                            if (coolPoseChange < minChangeTime)
                            {
                                float time = minChangeTime - coolPoseChange;

                                StartCoroutine(CustomCoroutine.WaitAction(() =>
                                {
                                    ScreenFadeManager.Instance.EndPrefabFade(2.0f);

                                    // The fan is looked up only after the new item set exists, so
                                    // a Fan-tagged object inside that prefab is found. If none is
                                    // found, the wind target is cleared.
                                    fan = GameObject.FindGameObjectWithTag("Fan");
                                    if (fan != null)
                                    {
                                        character.GetComponent<WindManager>().windObject = fan.transform;
                                    }
                                    else
                                    {
                                        character.GetComponent<WindManager>().windObject = null;
                                    }
                                }, time));
                            }
                            else
                            {
                                // This is the same fade end and fan lookup as the delayed branch.
                                // The four copies in this method must be kept in step.
                                ScreenFadeManager.Instance.EndPrefabFade(2.0f);

                                fan = GameObject.FindGameObjectWithTag("Fan");
                                if (fan != null)
                                {
                                    character.GetComponent<WindManager>().windObject = fan.transform;
                                }
                                else
                                {
                                    character.GetComponent<WindManager>().windObject = null;
                                }
                            }
                            // Cleared after the asset callback runs, or when the bundle load
                            // fails.
                            isPoseChage = false;
                        });
                    }
                    else
                    {
                        Debug.Log("CSLog: Load Error");
                        // On a bundle error the fade still ends, so the screen does not stay dark,
                        // and ItemSet stays null.
                        ScreenFadeManager.Instance.EndPrefabFade(2.0f);
                        isPoseChage = false;
                    }
                });
            }));
        }
        else
        {
            // Same flow when no previous item set exists. Here the asset arrives as
            // UnityEngine.Object and is cast to GameObject.
            AssetBundleManager.LoadAssetBundle(situationName.ToLower(), delegate (AssetBundle[] loadedAssetBundles, string error)
            {
                if (string.IsNullOrEmpty(error))
                {
                    AssetBundleManager.GetAssetAsync(situationName.ToLower(), situationName, delegate (UnityEngine.Object asset)
                    {
                        //今からアイテムを呼び出します。

                        if (asset != null)
                        {
                            ItemSet = GameObject.Instantiate((GameObject)asset);
                            Debug.Log("取得： " + asset.name);
                        }
                        else
                        {
                            Debug.Log("Assetを取得できなかった。");
                        }


                        if (coolPoseChange < minChangeTime)
                        {
                            float time = minChangeTime - coolPoseChange;

                            StartCoroutine(CustomCoroutine.WaitAction(() =>
                            {
                                ScreenFadeManager.Instance.EndPrefabFade(2.0f);

                                fan = GameObject.FindGameObjectWithTag("Fan");
                                if (fan != null)
                                {
                                    character.GetComponent<WindManager>().windObject = fan.transform;
                                }
                                else
                                {
                                    character.GetComponent<WindManager>().windObject = null;
                                }
                            }, time));
                        }
                        else
                        {
                            ScreenFadeManager.Instance.EndPrefabFade(2.0f);

                            fan = GameObject.FindGameObjectWithTag("Fan");
                            if (fan != null)
                            {
                                character.GetComponent<WindManager>().windObject = fan.transform;
                            }
                            else
                            {
                                character.GetComponent<WindManager>().windObject = null;
                            }
                        }
                        // Cleared as soon as the end is scheduled, so coolPoseChange stops while a
                        // delayed fade end is still pending.
                        isPoseChage = false;
                    });
                }
                else
                {
                    Debug.Log("CSLog: Load Error");
                    ScreenFadeManager.Instance.EndPrefabFade(2.0f);
                    isPoseChage = false;
                }
            });
        }
    }

    /// <summary>
    /// Moves the room, head, teleport points, character, body light and menus to the PositionSet
    /// entries for situationName. Index 0 is the menu layout with no character.
    /// </summary>
    private void FadeOutEvent()
    {
        int situationNo = 0;
        // Finds the PlayerData entry named situationName. The last match wins, and no match leaves
        // index 0, the menu layout.
        for (int i = 0; i < PositionSet.PlayerData.Length; i++)
        {
            if (situationName == PositionSet.PlayerData[i].name)
            {
                situationNo = i;
            }
        }

        // Uses the same placement rule as Start, with the entry found above.
        Vector3 temp = new Vector3(PositionSet.PlayerData[situationNo].position.x, tfRoom.position.y, PositionSet.PlayerData[situationNo].position.z);
        Transform parent = Camera.main.gameObject.transform;
        tfRoom.position = new Vector3(temp.x + parent.position.x, temp.y, temp.z + parent.position.z);
        tfRoom.rotation = Quaternion.Euler(PositionSet.PlayerData[situationNo].rotation);

        // Head placement applies only for TCVR values other than 2, and teleport placement only
        // for 0.
        if (PlayerPrefs.GetInt("TCVR") != 2)
        {
            playerHead.transform.localPosition = PositionSet.HeadPosition3DoF[situationNo];
            if (PlayerPrefs.GetInt("TCVR") == 0)
            {
                for (int i = 0; i < objTeleport.Length; i++)
                {
                    if (objTeleport[i].activeSelf == false)
                    {
                        objTeleport[i].SetActive(true);
                    }
                    // TeleportTransform[situationNo].position needs one entry for each
                    // objTeleport.
                    objTeleport[i].transform.localPosition = PositionSet.TeleportTransform[situationNo].position[i];
                }
            }
        }

        Debug.Log("SFM name: " + situationName);
        // This search compares ChatacterData names with this component's GameObject name, not
        // situationName. Without a match, situationNo keeps the PlayerData index, and the
        // remaining arrays are read at that index.
        for (int i = 0; i < PositionSet.ChatacterData.Length; i++)
        {
            if (this.name == PositionSet.ChatacterData[i].name)
            {
                situationNo = i;
                Debug.Log("Name: " + PositionSet.ChatacterData[i].name);
            }
        }

        //チャラ見参
        if (!character.activeSelf && situationNo != 0)
        {
            // Index 0 hides the character and any other index shows it. The checks skip SetActive
            // when the state already matches.
            character.SetActive(true);
        }
        else if (character.activeSelf && situationNo == 0)
        {
            character.SetActive(false);
        }

        //機能停止後の調整は出来ない。再利用しないなら良いのでは？
        if (character.activeSelf)
        {
            // Placement and the trigger are applied only while the character is active, so a
            // hidden character keeps its old transform.
            character.transform.localPosition = PositionSet.ChatacterData[situationNo].position;
        }

        if (character.activeSelf)
        {
            character.transform.localRotation = Quaternion.Euler(PositionSet.ChatacterData[situationNo].rotation);
        }
        
        if (character.activeSelf)
        {
            // The trigger has the same name as the situation, so the Animator controller needs a
            // trigger for each situation name.
            character.GetComponent<Animator>().SetTrigger(situationName);
        }

        // The body light and submenu transforms are set for every index, including 0.
        bodyLight.localRotation = Quaternion.Euler(PositionSet.BodyLight[situationNo]);

        //シチュエーション見参
        if (situationNo == 0)
        {
            if (!objMainMenu.activeSelf)
            {
                objMainMenu.SetActive(true);
            }
        }
        else
        {
            if (objMainMenu.activeSelf)
            {
                objMainMenu.SetActive(false);
            }
        }

        if (situationNo != 0)
        {
            if (!objSubMenu.activeSelf)
            {
                // The submenu and objYuiShoes are shown exactly when the character is, that is, at
                // nonzero indices.
                objSubMenu.SetActive(true);
            }
            if(!objYuiShoes.activeSelf)
            {
                objYuiShoes.SetActive(true);
            }
        }
        else
        {
            if(objSubMenu.activeSelf)
            {
                objSubMenu.SetActive(false);
            }
            if(objYuiShoes.activeSelf)
            {
                objYuiShoes.SetActive(false);
            }
        }

        // MenuData, BodyLight and ChatacterData need an entry at every index these searches can
        // produce.
        objSubMenu.transform.localPosition = PositionSet.MenuData[situationNo].position;
        objSubMenu.transform.localRotation = Quaternion.Euler((PositionSet.MenuData[situationNo].rotation));

        Debug.Log("chara pos:"+ character.transform.localPosition);
        Debug.Log("chara rot:" + character.transform.localRotation.eulerAngles);
    }

    /// <summary>
    /// Toggles only when at least 5 seconds have passed since the last change, because LightChange
    /// zeroes coolTimeLight.
    /// </summary>
    public void LightReverse()
    {
        if (coolTimeLight >= 5.0f)
        {
            LightChange(!hasLight);
        }
    }

    public void LightChange(bool flag)
    {
        // Does nothing when already in the requested state, so neither the cooldown nor the item
        // set is touched.
        if (hasLight != flag)
        {
            hasLight = flag;

            if (flag)
            {
                // On sets both lights to intensity 1.0 and applies the on textures; off uses 0.25
                // and the off textures.
                objCharaLight.GetComponent<Light>().intensity = 1.0f;
                objCharaFaceLight.GetComponent<Light>().intensity = 1.0f;

                for (int i = 0; i < texOn.Length; i++)
                {
                    // The textures are swapped on the Material objects themselves, so every
                    // renderer sharing them changes.
                    roomMaterial[i].mainTexture = texOn[i];
                }
            }
            else
            {
                objCharaLight.GetComponent<Light>().intensity = 0.25f;
                objCharaFaceLight.GetComponent<Light>().intensity = 0.25f;

                for (int i = 0; i < texOff.Length; i++)
                {
                    roomMaterial[i].mainTexture = texOff[i];
                }
            }

            coolTimeLight = 0;

            if (ItemSet != null)
            {
                // Forwards the new state to the current item set's OptionSetting.
                ItemSet.GetComponent<OptionSetting>().LightSet(flag);
            }
        }
    }

    /// <summary>
    /// Adds i + 1 for each of the keys Special0 through Special4 that exists, giving an offset from
    /// 0 to 15. For example, Special0 and Special2 give 1 + 3 = 4, which turns base 6 into clip 10.
    /// </summary>
    public void PlayCall(int num)
    {
        for (int i = 0; i < 5; i++)
        {
            if (PlayerPrefs.HasKey("Special" + i.ToString("0")))
            {
                num += i + 1;
            }
        }

        // PlayOneShot lets the voice overlap whatever audioSource is already playing.
        audioSource.PlayOneShot(clipCall[num]);
    }

    //シチュエーション選択
    string SituationPrefab(bool next)
    {
        // Any name outside the four groups yields Study1.
        string tempStr = "Study1";
        if (next == true)
        {
            // The four if chains are independent, but a name matches at most one of them, so a
            // known name gets exactly one assignment. Next wraps from 3 to 1, so Dinner3 gives
            // Dinner1.
            if (situationName == "Study1")
            {
                tempStr = "Study2";
            }
            else if (situationName == "Study2")
            {
                tempStr = "Study3";
            }
            else if (situationName == "Study3")
            {
                tempStr = "Study1";
            }

            if (situationName == "Dinner1")
            {
                tempStr = "Dinner2";
            }
            else if (situationName == "Dinner2")
            {
                tempStr = "Dinner3";
            }
            else if (situationName == "Dinner3")
            {
                tempStr = "Dinner1";
            }

            if (situationName == "Bookshelf1")
            {
                tempStr = "Bookshelf2";
            }
            else if (situationName == "Bookshelf2")
            {
                tempStr = "Bookshelf3";
            }
            else if (situationName == "Bookshelf3")
            {
                tempStr = "Bookshelf1";
            }

            if (situationName == "Add1")
            {
                tempStr = "Add2";
            }
            else if (situationName == "Add2")
            {
                tempStr = "Add3";
            }
            else if (situationName == "Add3")
            {
                tempStr = "Add1";
            }
        }
        else
        {
            // Previous wraps from 1 to 3, so Add1 gives Add3.
            if (situationName == "Study1")
            {
                tempStr = "Study3";
            }
            else if (situationName == "Study2")
            {
                tempStr = "Study1";
            }
            else if (situationName == "Study3")
            {
                tempStr = "Study2";
            }

            if (situationName == "Dinner1")
            {
                tempStr = "Dinner3";
            }
            else if (situationName == "Dinner2")
            {
                tempStr = "Dinner1";
            }
            else if (situationName == "Dinner3")
            {
                tempStr = "Dinner2";
            }

            if (situationName == "Bookshelf1")
            {
                tempStr = "Bookshelf3";
            }
            else if (situationName == "Bookshelf2")
            {
                tempStr = "Bookshelf1";
            }
            else if (situationName == "Bookshelf3")
            {
                tempStr = "Bookshelf2";
            }

            if (situationName == "Add1")
            {
                tempStr = "Add3";
            }
            else if (situationName == "Add2")
            {
                tempStr = "Add1";
            }
            else if (situationName == "Add3")
            {
                tempStr = "Add2";
            }
        }
        return tempStr;
    }

    /// <summary>
    /// Drives the submenu Animator's Visible bool from a ray entering or leaving.
    /// </summary>
    public void RayTriggerEvent(bool isEnter)
    {
        if (isEnter)
        {
            objSubMenu.GetComponent<Animator>().SetBool("Visible", true);
        }
        else
        {
            objSubMenu.GetComponent<Animator>().SetBool("Visible", false);
        }
    }


    /// <summary>
    /// Sets the URL again on each call and plays from it.
    /// </summary>
    public void PlayMovie()
    {
        moviePlayer.url = strMovieUrl;
        moviePlayer.Play();
    }

    /// <summary>
    /// Replaces audioSource's clip and plays it; clips[num] must exist.
    /// </summary>
    public void PlaySe(int num)
    {
        audioSource.clip = clips[num];
        audioSource.Play();
    }

    /// <summary>
    /// Fades out over 0.6 seconds, moves the rig to obj's x and z at height 0, then fades back in
    /// over 0.6 seconds.
    /// </summary>
    public void Teleport(Transform obj)
    {
        ScreenFadeManager.Instance.FadeOut(0.6f, () =>
        {
            // Requires the main camera to have at least two ancestors; the grandparent is what
            // gets moved.
            GameObject tcvrManager = Camera.main.transform.parent.parent.gameObject;
            tcvrManager.transform.position = new Vector3(obj.position.x, 0, obj.position.z);
            ScreenFadeManager.Instance.FadeIn(0.6f, null);
        });
    }

    /// <summary>
    /// Polls TCVRBehaviour.Instance once per frame. After success it still yields one frame before
    /// the loop ends.
    /// </summary>
    IEnumerator GetTCVR()
    {
        bool hasTCVR = false;
        do
        {
            TCVR = TCVRBehaviour.Instance;
            if (TCVR != null)
            {
                hasTCVR = true;

                Debug.Log("TCVR取得");
                // 0 disables thumb control, 1 enables movement and head rotation, and 2 disables
                // them. Other values change nothing.
                switch (PlayerPrefs.GetInt("TCVR"))
                {
                    case 0:
                        TCVR.ThumbConEnabled = false;
                        break;
                    case 1:
                        TCVR.VerticalMoveEnabled = true;
                        TCVR.UseMoveMode = true;
                        TCVR.HeadRotationEnabled = true;
                        TCVR.HorizontalMoveEnabled = true;
                        break;
                    case 2:
                        TCVR.VerticalMoveEnabled = false;
                        TCVR.UseMoveMode = false;
                        TCVR.HeadRotationEnabled = false;
                        TCVR.HorizontalMoveEnabled = false;
                        break;
                }
            }
            else
            {
                Debug.Log("TCVR取得できなかった");
            }

            yield return null;
        } while (hasTCVR == false);
    }
}
