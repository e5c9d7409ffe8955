/*
 * Runs timeline choice and navigation for this scene. Start sets subtitle visibility and the
 * return text from Language, then plays playScenes at the static ScreenFadeManager.modeNum plus an
 * offset from the Special keys. PlaySituation and ReplaySituation stop the director, fade out,
 * stop any speech, fade in, and then start a timeline with the same offset. LoadRoomScene and
 * ReturnScene share canReturn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// 膝枕シーンのUI操作
/// </summary>
public class HizamakuraManager : MonoBehaviour
{
    [SerializeField]
    [Header("Timeline")]
    PlayableDirector director = null;

    [SerializeField]
    PlayableAsset[] playScenes = null;

    [SerializeField]
    UnityChanLipSync lipSync = null;

    [SerializeField]
    [Header("SceneObject")]
    GameObject objReturnButton = null;
    [SerializeField]
    Text txtReturn = null;
    [SerializeField, TextArea()]
    string[] strReturn = null;

    [SerializeField]
    [Header("字幕")]
    GameObject objSubTitleCanvas = null;

    /// <summary>
    /// Stays 0 unless Language is present and nonzero, and it indexes strReturn, so strReturn needs
    /// an entry for each language value used.
    /// </summary>
    int languageNum;

    [SerializeField]
    [Header("*付加文字")]
    string strMainScene = "RoomScene";

    bool once = true;
    bool canReturn = true;

    void Start()
    {
        // 文字ローカライズチェック
        languageNum = 0;
        if (PlayerPrefs.HasKey("Language"))
        {
            if (PlayerPrefs.GetInt("Language") != 0)
            {
                languageNum = PlayerPrefs.GetInt("Language");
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

        // テキスト変更
        txtReturn.text = strReturn[languageNum];


        // 再生するタイムライン
        int num = ScreenFadeManager.modeNum;

        // 特殊文チェック
        for (int i = 0; i < 5; i++)
        {
            // Each present key from Special0 to Special4 adds i + 1, and the additions sum; for
            // example, Special1 and Special3 turn modeNum 0 into index 6.
            if (PlayerPrefs.HasKey("Special" + i.ToString("0")))
            {
                num += i + 1;
            }
        }

        // 再生
        StartCoroutine(TimelinePlay(num));

        canReturn = true;

        return;
    }

    void Update()
    {
        // escキーでタイトルに戻る
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnScene();
            return;
        }

        return;
    }


    /// <summary>
    /// 膝枕のシチュエーション再生
    /// </summary>
    public void PlaySituation(int num)
    {
        // Timeline再生を止める
        director.Stop();

        // 膝まくらの再生シーン番号の変更
        ScreenFadeManager.modeNum = num;

        // Fade処理
        ScreenFadeManager.Instance.FadeOut(2.0f, () =>
        {
            // 喋りだけとめる
            if (lipSync.IsTalking == true)
            {
                // Speech is stopped only if the lip sync reports talking, and only while the
                // screen is dark.
                lipSync.Stop();
            }

            // The timeline starts only after the fade-in finishes. The closure uses the method
            // argument num, whose base value was already stored in the static modeNum for later
            // replays.
            ScreenFadeManager.Instance.FadeIn(2.0f,() =>
            {
                // 特殊文チェック
                for (int i = 0; i < 5; i++)
                {
                    // The Special keys are read after the fade-in, not when PlaySituation was
                    // called.
                    if (PlayerPrefs.HasKey("Special" + i.ToString("0")))
                    {
                        num += i + 1;
                    }
                }

                // 再生
                StartCoroutine(TimelinePlay(num));

            });
            
        });
    }


    /// <summary>
    /// もう一度の再生
    /// </summary>
    public void ReplaySituation()
    {
        // Timeline再生を止める
        director.Stop();

        // Fade処理
        ScreenFadeManager.Instance.FadeOut(2.0f, () =>
        {
            // 喋りだけとめる
            if (lipSync.IsTalking == true)
            {
                lipSync.Stop();
            }

            // modeNum is read when the fade-in finishes, so this replays the last PlaySituation
            // choice or the value the scene started with.
            ScreenFadeManager.Instance.FadeIn(2.0f, () =>
            {
                // タイムライン再生
                int num = ScreenFadeManager.modeNum;

                // 特殊文チェック
                for (int i = 0; i < 5; i++)
                {
                    if (PlayerPrefs.HasKey("Special" + i.ToString("0")))
                    {
                        num += i + 1;
                    }
                }

                // 再生
                StartCoroutine(TimelinePlay(num));
            });
            
        });
    }


    /// <summary>
    /// ルームにもどる
    /// </summary>
    public void LoadRoomScene()
    {
        // Shares canReturn with ReturnScene; once either one has started a load, both do nothing.
        if (canReturn == true)
        {
            ScreenFadeManager.Instance.LoadSceneFade(strMainScene, 2.0f);
            canReturn = false;
        }

        return;
    }

    /// <summary>
    /// シーン戻る
    /// </summary>
    public void ReturnScene()
    {
        if (canReturn == true)
        {
            ScreenFadeManager.Instance.LoadSceneFade("Title_Menu",2.0f);
            canReturn = false;
        }

        return;
    }

    IEnumerator TimelinePlay(int num)
    {
        // セットしidとPlay
        director.playableAsset = playScenes[num];
        director.Evaluate();
        // The asset is set and evaluated again once per second until the graph is valid, then the
        // graph is played through playableGraph.
        while (!director.playableGraph.IsValid())
        {
            // 再度セットしてirとPlay
            director.playableAsset = playScenes[num];
            director.Evaluate();
            Debug.Log("@CSRS : PlayableGraph Invalid");
            yield return new WaitForSeconds(1);
        }

        director.playableGraph.Play();
    }
}
