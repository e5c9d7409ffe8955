/*
 * Drives the opening greeting scene. Start reads PlayerPrefs to set subtitle visibility, the
 * return button and the camera height, then either shows the start panel or plays the greeting
 * timeline at once. StartTutorial plays the tutorial timeline, and Update watches for its end; it
 * then either returns to the title or fades out, places the room and starts the greeting. Both
 * timelines share one PlayableDirector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Playables;

/// <summary>
/// タイトル開始時に挨拶する為に初タイムラインを用意する
/// </summary>
public class GreetingManager : MonoBehaviour
{
    [SerializeField]
    [Header("Timeline")]
    AudioSource chime = null;
    [SerializeField]
    PlayableDirector director = null;
    [SerializeField]
    PlayableAsset[] playScenes = null;   // 順番に
    [SerializeField]
    PlayableAsset playTutorial = null;

    [SerializeField]
    [Header("SceneObject")]
    Transform room;
    [SerializeField]
    GameObject objReturnButton = null;
    [SerializeField]
    GameObject objCameraParent = null;
    [SerializeField]
    GameObject objStartPanel = null;

    [SerializeField]
    [Header("字幕")]
    GameObject objSubTitleCanvas = null;

    TCVRBehaviour TCVR;

    int cutNum;

    /// <summary>
    /// Set by StartTutorial; while it is true, Update checks each frame whether the tutorial is
    /// near its end.
    /// </summary>
    bool isTutorial = false;
    bool once = true;
    bool canReturn = true;

    void Start()
    {
        // A Language value of 0, or no key at all, hides the subtitle canvas; any other value
        // shows it.
        if (PlayerPrefs.HasKey("Language"))
        {
            int languageNum = PlayerPrefs.GetInt("Language");
            if (languageNum != 0)
            {
                objSubTitleCanvas.SetActive(true);
            }
            else
            {
                objSubTitleCanvas.SetActive(false);
            }
        }
        else
        {
            objSubTitleCanvas.SetActive(false);
        }
        
        PlayerPrefs.SetInt("Greeting", 0);

        // 特殊文チェック
        cutNum = 0;
        // cutNum becomes one past the highest Special index found. For example, Special0 and
        // Special2 give 3. It is used as the index into playScenes, so it stays below its length.
        for (int i = 0; i < playScenes.Length - 1; i++)
        {
            if (PlayerPrefs.HasKey("Special" + i.ToString("0")))
            {
                cutNum = i + 1;
            }
        }

        // ボタンの表示
        if (PlayerPrefs.GetInt("CardBoard") == 1)
        {
            objReturnButton.SetActive(false);
        }
        else
        {
            objReturnButton.SetActive(true);
        }

        // TCVRの対話
        if (PlayerPrefs.HasKey("TCVR") && PlayerPrefs.GetInt("TCVR") >= 1)
        {
            StartCoroutine("GetTCVR");
        }

        // scale1・位置設定
        if (PlayerPrefs.GetInt("TCVR") <= 1)
        {
            objCameraParent.transform.localPosition = new Vector3(0,1.6f,0);
        }

        // チュートリアルの有無
        if (PlayerPrefs.HasKey("ReplayManual"))
        {
            objStartPanel.SetActive(true);
            Debug.Log("チュートリアルのみ再生");
        }
        else
        {
            // HandTutorial is written by GreetingStart, so a player who has heard the greeting
            // before skips the panel.
            if (PlayerPrefs.HasKey("HandTutorial"))
            {
                PositionSet();

                // 挨拶開始
                chime.Play();
                GreetingStart();

                objStartPanel.SetActive(false);
                Debug.Log("挨拶を再生する");
            }
            else
            {
                objStartPanel.SetActive(true);
                Debug.Log("チュートリアルを再生");
            }
        }
    }

    void Update()
    {
        if (isTutorial)
        {
            // Fires once the director is within one second of its duration; for example, a
            // duration of 30 triggers after time 29. Clearing isTutorial first makes this branch
            // run only once.
            if (director.time + 1 > director.duration)
            {
                isTutorial = false;

                // リプレイマニュアルだったらシーンに戻る
                if (PlayerPrefs.HasKey("ReplayManual"))
                {
                    PlayerPrefs.DeleteKey("ReplayManual");
                    ReturnScene();
                }
                else
                {
                    Debug.Log("チュートリアルを終えて挨拶に移行");
                    // The room is placed and the greeting started inside the fade-out callback,
                    // while the screen is dark; the scene then fades back in over 3.5 seconds.
                    ScreenFadeManager.Instance.FadeOut(2.0f, () =>
                    {
                        PositionSet();

                        // 挨拶開始
                        chime.Play();
                        GreetingStart();

                        ScreenFadeManager.Instance.FadeIn(3.5f, null);
                    });
                }
            }
        }

        // escキーでタイトルに戻る
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnScene();
        }
    }

    /// <summary>
    /// 挨拶開始
    /// TimeLineのアセットをシーン番号順番で変更してPlayする
    /// </summary>
    public void GreetingStart()
    {
        // 初回再生
        if (once)
        {
            // チュートリアル再生したキー作成
            PlayerPrefs.SetInt("HandTutorial", 1);

            // Cleared before the coroutine starts, so any later call from Start or the tutorial
            // path does nothing.
            once = false;
            StartCoroutine(TimelinePlay());
            return;
        }
    }

    /// <summary>
    /// チュートリアル開始
    /// </summary>
    public void StartTutorial()
    {
        // チュートリアルを再生する
        StartCoroutine(TutorialPlay());
        isTutorial = true;

        objStartPanel.SetActive(false);
        Debug.Log("チュートリアルを再生させる");
    }

    /// <summary>
    /// 位置調整
    /// </summary>
    void PositionSet()
    {
        // Matches the main camera's x, keeps the room's own height, and puts z 5.5 below the
        // camera's z. For example, a camera at (1, 1.6, 2) gives a room at x 1 and z -3.5.
        room.position = new Vector3(Camera.main.transform.position.x, room.position.y, -5.5f + Camera.main.transform.position.z);
        room.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
    }

    /// <summary>
    /// シーン戻る
    /// </summary>
    public void ReturnScene()
    {
        // Only the first call loads Title_Menu, because canReturn is never set back to true in
        // this class.
        if (canReturn == true)
        {
            ScreenFadeManager.Instance.LoadSceneFade("Title_Menu",2.0f);
            canReturn = false;
        }
    }

    IEnumerator GetTCVR()
    {
        bool hasTCVR = false;

        while (hasTCVR == false)
        {
            TCVR = TCVRBehaviour.Instance;

            if (TCVR != null)
            {
                hasTCVR = true;
                Debug.Log("TCVR取得");
            }
            else
            {
                Debug.Log("TCVR取得できなかった");
            }

            yield return null;
        }
    }

    IEnumerator TimelinePlay()
    {
        // セットしidとPlay
        director.playableAsset = playScenes[cutNum];
        // Evaluate builds the graph for the newly set asset. While the graph stays invalid, the
        // asset is set and evaluated again once per second, and then the graph is played.
        director.Evaluate();
        while (!director.playableGraph.IsValid())
        {
            // 再度セットしてirとPlay
            director.playableAsset = playScenes[cutNum];
            director.Evaluate();
            Debug.Log("@CSRS : PlayableGraph Invalid");
            yield return new WaitForSeconds(1);
        }

        director.playableGraph.Play();
    }

    IEnumerator TutorialPlay()
    {
        // セットしidとPlay
        director.playableAsset = playTutorial;
        director.Evaluate();
        while (!director.playableGraph.IsValid())
        {
            // 再度セットしてirとPlay
            director.playableAsset = playTutorial;
            director.Evaluate();
            Debug.Log("@CSRS : PlayableGraph Invalid");
            yield return new WaitForSeconds(1);
        }

        director.playableGraph.Play();
    }
}
