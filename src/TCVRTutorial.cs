/*
 * Drives a step-by-step VR tutorial through a hand-advanced enumerator that holds the sequence of
 * panels and missions. Each call to its MoveNext runs exactly one step, up to the next yield. Long
 * touch holds, gazing at a collider named GazeTarget, and trigger volumes all lead into OnProcess,
 * which hides the current panel and advances the enumerator. Update keeps the canvas yaw on the
 * head, runs the hold and gaze timers, and shows tips or help during missions. Movement abilities
 * on the shared TCVRBehaviour are unlocked one by one as steps run, and the last step fades out so
 * SceneLoad can pick the next scene from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TCVRTutorial : MonoBehaviour
{
    /// <summary>
    /// One scene object tied to a phase. ActivateTutorialObject shows it only during that phase
    /// and, when appearPosition is set, snaps it to that transform's position and rotation.
    /// </summary>
    [System.Serializable]
    public struct TutorialObject
    {
        public TutorialPhase phase;
        public GameObject obj;
        public Transform appearPosition;
    }

    /// <summary>
    /// Ordinal values double as child indexes under tutorialContents, so INTRO is child 0 and
    /// TELEPORT_2 is child 9. Reordering entries changes which panel each phase shows and breaks
    /// comparisons such as currentPhase &gt;= TELEPORT_1.
    /// </summary>
    public enum TutorialPhase
    {
        INTRO,
        TIPS_1,
        TIPS_2,
        LOOK_AROUND,
        HEAD_ROTATE,
        VERTICAL_MOVE,
        TO_NEAR,
        HORIZONTAL_MOVE,
        TELEPORT_1,
        TELEPORT_2,
        COMPLETE
    }

    [Header("*No need to change ----")]

    [SerializeField]
    Transform tutorialContents;
    [SerializeField]
    RectTransform playerCanvas;
    [SerializeField]
    GameObject processButton;
    [SerializeField]
    Transform gazeLoop;
    [SerializeField]
    Transform cubePositions;
    [SerializeField]
    Image nextProgress;
    [SerializeField]
    Image skipProgress;
    [SerializeField]
    GameObject tapToNext;
    [SerializeField]
    GameObject tapToSkip;
    /// <summary>
    /// Several entries may share a phase. Every obj must be assigned, because activating and
    /// disabling dereference it.
    /// </summary>
    [SerializeField]
    TutorialObject[] tutorialObjects;

    public static string nextScene = "Demo";

    // 変数
    TCVRBehaviour tcvr;
    TCVRTutorialTween tween;
    TCVRTutorialSoundManager sound;
    /// <summary>
    /// Advanced by hand through MoveNext rather than started as a coroutine, so each yield return
    /// null in StepPhase waits for the next OnProcess rather than for a frame.
    /// </summary>
    IEnumerator stepPhase;
    TutorialPhase currentPhase;

    Vector3 startPositon;
    
    /// <summary>
    /// Seconds a touch must be held before it counts as a press; the progress bars fill over this
    /// span.
    /// </summary>
    float fixedProcessTime = 1f;
    /// <summary>
    /// Seconds of continuous gaze on GazeTarget needed to complete it.
    /// </summary>
    float fixedGazeTime = 1f;
    /// <summary>
    /// Seconds into a mission before the help hint and skip prompt appear.
    /// </summary>
    float fixedHelpTime = 10f;
    float touchHoldTime;

    /// <summary>
    /// Set once a hold completes so the same hold cannot fire OnProcess again; only OnTouchRelease
    /// clears it.
    /// </summary>
    bool isProcessed;
    bool isGazing;
    bool isTouched;
    /// <summary>
    /// True while UIFollowingCoroutine runs, so at most one follow coroutine is started at a time.
    /// </summary>
    bool isFollowing;
    /// <summary>
    /// True during a mission step; it enables tips-by-looking-down and the help timer in Update.
    /// </summary>
    bool isMissionTrying;
    bool isTipsPanelShowed;

    float gazeTimer;
    float helpTimer;


    [SerializeField]
    [Header("*読み込むシーン名")]
    private string ThumbConScene = "Tutorial";
    [SerializeField]
    private string CalibrationScene = "Calibration";
    [SerializeField]
    private string GreetingScene = "Greeting";
    [SerializeField]
    private string MainScene = "RoomScene";
    [SerializeField]
    private string TitleScene = "Title_Menu";

    void Start()
    {
        tcvr = TCVRBehaviour.Instance;
        sound = TCVRTutorialSoundManager.Instance;

        startPositon = tcvr.targetPlayer.position;

        tween = GetComponent<TCVRTutorialTween>();

        // Creates the step enumerator and runs its first step (the INTRO panel) right away.
        stepPhase = StepPhase();
        stepPhase.MoveNext();

        tween.StartMoveEmphasisArrows();

        // All movement starts locked; StepPhase unlocks each ability as its mission begins.
        tcvr.TeleportEnabled = false;
        tcvr.HeadRotationEnabled = false;
        tcvr.VerticalMoveEnabled = false;
        tcvr.HorizontalMoveEnabled = false;

        // Marks the tutorial as seen; SceneLoad reads this key.
        PlayerPrefs.SetInt("Tutorial", 1);

        // The ReplayThumbCon key is used once: it is deleted here and remembered in isReplay,
        // which makes SceneLoad return to TitleScene.
        if (PlayerPrefs.HasKey("ReplayThumbCon")){
            PlayerPrefs.DeleteKey("ReplayThumbCon");
            isReplay = true;
        }else{
            isReplay = false;
        }
    }

    void Update()
    {
        UIFollowing();

        UpdateTouchTime();

        UpdateRaycast();

        // Keeps only the camera's yaw, so the cube anchors turn with the player but stay level.
        cubePositions.eulerAngles = new Vector3(0f, tcvr.playerCamera.transform.eulerAngles.y, 0f);


        if (isMissionTrying)
        {
            if (tcvr.touchPoint == TCVRBehaviour.TouchPoint.FREE)
            {
                // Only while touchPoint is FREE: looking down (pitch between 50 and 90 degrees)
                // opens the tips panel, and a pitch below 40 closes it. Between 40 and 50 the
                // current state is kept, so small head movements near one threshold do not toggle
                // the panel.
                if (!isTipsPanelShowed)
                {
                    if (tcvr.playerCamera.transform.localEulerAngles.x > 50 && 
                        tcvr.playerCamera.transform.localEulerAngles.x < 90)
                    {
                        processButton.SetActive(true);
                        tween.ShowTipsPanel(true, null);
                        tween.ShowHelp(false);
                        isTipsPanelShowed = true;
                        if (tapToNext.activeSelf)
                        {
                            tapToNext.SetActive(false);
                        }
                    }
                }

                if (isTipsPanelShowed)
                {
                    if (tcvr.playerCamera.transform.localEulerAngles.x < 40)
                    {
                        processButton.SetActive(false);
                        tween.ShowTipsPanel(false, null);
                        isTipsPanelShowed = false;
                    }
                }
            }

            // After fixedHelpTime seconds of one mission, the help hint and skip prompt show once.
            // helpTimer resets to 0 on every frame with no mission active.
            if (helpTimer < fixedHelpTime)
            {
                helpTimer += Time.deltaTime;
            }
            else
            {
                if (!tapToSkip.activeSelf)
                {
                    tween.ShowHelp(true);
                    tapToSkip.SetActive(true);
                    return;
                }
            }
        }
        else
        {
            helpTimer = 0f;
        }
    }

    /// <summary>
    /// 各ミッション
    /// </summary>
    /// <returns></returns>
    IEnumerator StepPhase()
    {
        // Each block below runs on one MoveNext. Panel steps call SwitchNextTutorial. Mission
        // steps set isMissionTrying, hide the process button, show that phase's objects and unlock
        // one ability.
        SwitchNextTutorial(TutorialPhase.INTRO);

        yield return null;
        SwitchNextTutorial(TutorialPhase.TIPS_1);

        yield return null;
        SwitchNextTutorial(TutorialPhase.TIPS_2);

        yield return null;
        SwitchNextTutorial(TutorialPhase.LOOK_AROUND);

        yield return null;
        // The LOOK_AROUND mission unlocks no movement.
        isMissionTrying = true;
        processButton.SetActive(false);
        ActivateTutorialObject(currentPhase);
        sound.Play(TCVRTutorialSoundManager.SEType.START);

        tween.ShowMissionStartText();

        yield return null;
        SwitchNextTutorial(TutorialPhase.HEAD_ROTATE);

        yield return null;
        tcvr.HeadRotationEnabled = true;
        isMissionTrying = true;
        processButton.SetActive(false);
        ActivateTutorialObject(currentPhase);
        sound.Play(TCVRTutorialSoundManager.SEType.START);
        tween.ShowMissionStartText();

        yield return null;
        SwitchNextTutorial(TutorialPhase.VERTICAL_MOVE);

        yield return null;
        tcvr.VerticalMoveEnabled = true;
        isMissionTrying = true;
        processButton.SetActive(false);
        ActivateTutorialObject(currentPhase);
        sound.Play(TCVRTutorialSoundManager.SEType.START);
        tween.ShowMissionStartText();

        yield return null;
        SwitchNextTutorial(TutorialPhase.TO_NEAR);

        yield return null;
        tcvr.HorizontalMoveEnabled = true;
        isMissionTrying = true;
        processButton.SetActive(false);
        ActivateTutorialObject(currentPhase);
        sound.Play(TCVRTutorialSoundManager.SEType.START);
        tween.ShowMissionStartText();

        yield return null;
        SwitchNextTutorial(TutorialPhase.HORIZONTAL_MOVE);

        yield return null;

        isMissionTrying = true;
        processButton.SetActive(false);
        ActivateTutorialObject(currentPhase);
        sound.Play(TCVRTutorialSoundManager.SEType.START);
        tween.ShowMissionStartText();

        yield return null;
        SwitchNextTutorial(TutorialPhase.TELEPORT_1);
        // TELEPORT_1 shows its objects together with its panel, before the following mission step
        // enables teleport.
        ActivateTutorialObject(currentPhase);

        yield return null;
        tcvr.TeleportEnabled = true;
        isMissionTrying = true;
        processButton.SetActive(false);
        sound.Play(TCVRTutorialSoundManager.SEType.START);
        tween.ShowMissionStartText();

        yield return null;
        // Switches the phase without showing a panel, so only the TELEPORT_2 objects appear. The
        // next step then shows the TELEPORT_2 panel and the COMPLETE objects.
        currentPhase = TutorialPhase.TELEPORT_2;
        ActivateTutorialObject(currentPhase);
        yield return null;
        sound.Play(TCVRTutorialSoundManager.SEType.COMPLETE);
        SwitchNextTutorial(TutorialPhase.TELEPORT_2);
        ActivateTutorialObject(TutorialPhase.COMPLETE);
        tween.StartMoveEmphasisExit();
        yield return null;
        // The next OnProcess takes one of two routes, and both end in SceneLoad. With the tips
        // panel open it fades to white. Otherwise it advances to the black fade below.
        isMissionTrying = true;
        processButton.SetActive(false);
        yield return null;
        TCVRBlink.Instance.Blink(0.5f, 0.5f, Color.black,
            () => { 
                SceneLoad(); 
            }, null);
        yield return null;
    }

    /// <summary>
    /// Sets currentPhase and shows the tutorial panel and the tap-to-next prompt, hiding the skip
    /// prompt. It then swaps the tutorialContents child at the previous ordinal for the one at
    /// phase's ordinal. Example: TO_NEAR (6) hides child 5 and shows child 6, while INTRO (0) has
    /// no previous child to hide. The process button ends hidden for 0.1 s and then reappears
    /// through Wait.
    /// </summary>
    void SwitchNextTutorial(TutorialPhase phase)
    {
        currentPhase = phase;
        processButton.SetActive(true);
        tween.ShowTutorialPanel(true, null);

        if (!tapToNext.activeSelf)
        {
            tapToNext.SetActive(true);
        }
        if (tapToSkip.activeSelf)
        {
            tapToSkip.SetActive(false);
        }

        if((int)phase - 1 >= 0)
        {
            tutorialContents.GetChild((int)phase - 1).gameObject.SetActive(false);
        }
        tutorialContents.GetChild((int)phase).gameObject.SetActive(true);

        processButton.SetActive(false);

        StartCoroutine(Wait(0.1f, () =>
        {
            processButton.SetActive(true);
        }));
    }

    /// <summary>
    /// Calls callback once after time seconds of scaled time.
    /// </summary>
    IEnumerator Wait(float time, UnityAction callback)
    {
        yield return new WaitForSeconds(time);
        
        callback.Invoke();
    }
    
    /// <summary>
    /// Starts a follow coroutine when the canvas rotation differs from the head rotation by more
    /// than 25 degrees and none is already running.
    /// </summary>
    void UIFollowing()
    {
        if (!isFollowing)
        {
            float dist = Quaternion.Angle(tcvr.playerCamera.transform.rotation, playerCanvas.rotation);
            if (dist > 25f || dist < -25f)
            {
                Debug.Log("きてる");
                StartCoroutine(UIFollowingCoroutine());
            }
        }
    }

    /// <summary>
    /// Casts a 10-unit ray along the camera's forward; only a collider named exactly GazeTarget
    /// counts.
    /// </summary>
    void UpdateRaycast()
    {
        Vector3 forward = tcvr.playerCamera.transform.TransformDirection(Vector3.forward);

        RaycastHit hit;
        bool is_hit = Physics.Raycast(tcvr.playerCamera.transform.position, forward, out hit, 10f);
        if (is_hit)
        {
            if(hit.collider.name == "GazeTarget")
            {
                // 視線での決定の処理
                if (!isGazing)
                {
                    isGazing = true;
                    sound.Play(TCVRTutorialSoundManager.SEType.GAZE);
                }
                if (gazeTimer < fixedGazeTime)
                {
                    gazeTimer += Time.deltaTime;
                    if (!gazeLoop.gameObject.activeSelf)
                    {
                        gazeLoop.gameObject.SetActive(true);
                    }
                    // The ring shrinks as the timer fills. With fixedGazeTime 1 and gazeTimer 0.25
                    // the scale is 0.75, and it reaches 0 as the gaze completes.
                    float scale = fixedGazeTime - gazeTimer;
                    gazeLoop.localScale = new Vector3(scale, scale, scale);
                    gazeLoop.position = hit.collider.transform.position;
                    gazeLoop.LookAt(tcvr.playerCamera.transform.position);
                }
                else
                {
                    // The gaze is complete. GazeAction deactivates the target, so its collider
                    // leaves later raycasts.
                    GazeAction(hit.collider.gameObject);
                }
            }
            else
            {
                // ターゲット以外を見ていたら視線タイマーとサウンドを停止
                if (isGazing)
                {
                    gazeTimer = 0f;
                    isGazing = false;
                    sound.StopGazeSound();
                }
                if (gazeLoop.gameObject.activeSelf)
                {
                    gazeLoop.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Raycastが当たらなかったら視線タイマーとサウンドを停止
            gazeTimer = 0f;
            isGazing = false;
            sound.StopGazeSound();
            if (gazeLoop.gameObject.activeSelf)
            {
                gazeLoop.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ends the current mission by gaze: hides the target and the help, then plays the success
    /// effect at the target. ClearEffect's callback advances the tutorial.
    /// </summary>
    void GazeAction(GameObject gazeTarget)
    {
        gazeTarget.SetActive(false);
        isMissionTrying = false;
        tween.ShowHelp(false);
        ClearEffect(gazeTarget.transform, true);
    }

    /// <summary>
    /// 任務実行時の演出
    /// </summary>
    /// <param name="target">クリア演出を行うターゲット。基本的にプレイヤー</param>
    /// <param name="isClear">成功か失敗か</param>
    public void ClearEffect(Transform target, bool isClear)
    {
        if (isClear)
        {
            sound.Play(TCVRTutorialSoundManager.SEType.SUCCESS);
        }
        else
        {
            sound.Play(TCVRTutorialSoundManager.SEType.OK);
        }

        tween.ShowClearEffect(target, isClear, 
            () => { OnProcess(); });
    }

    /// <summary>
    /// Shows every entry whose phase matches and moves those with an appearPosition onto it; every
    /// other entry is deactivated. A phase with no entries, such as LOOK_AROUND if none is
    /// configured, hides them all.
    /// </summary>
    void ActivateTutorialObject(TutorialPhase phase)
    {
        for(int i = 0; i < tutorialObjects.Length; i++)
        {
            TutorialObject to = tutorialObjects[i];
            if(to.phase == phase)
            {
                to.obj.SetActive(true);
                if(to.appearPosition != null)
                {
                    to.obj.transform.position= to.appearPosition.position;
                    to.obj.transform.rotation = to.appearPosition.rotation;
                }
            }
            else
            {
                if (to.obj.activeSelf)
                {
                    to.obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Eases the canvas yaw toward the head rotation captured at the start. Head movement after
    /// that is only picked up by a new run once this one ends. Only yaw is applied, so the canvas
    /// stays upright.
    /// </summary>
    IEnumerator UIFollowingCoroutine()
    {
        isFollowing = true;

        float rate = 0f;
        Quaternion headRot = tcvr.playerCamera.transform.rotation;
        Quaternion uiRot = playerCanvas.rotation;

        // rate grows by deltaTime each pass, so the loop ends once the summed deltaTime passes 1.
        while (rate <= 1f)
        {
            // Slerps from the already moved uiRot with a growing factor, so it eases in and
            // reaches headRot once rate is 1.
            uiRot = Quaternion.Slerp(uiRot, headRot, rate);
            rate += Time.deltaTime;
            playerCanvas.eulerAngles = new Vector3(0f, uiRot.eulerAngles.y, 0f);
            yield return new WaitForFixedUpdate();
        }
        isFollowing = false;
    }

    /// <summary>
    /// プログレスバー更新　長押し判定
    /// </summary>
    void UpdateTouchTime()
    {
        // A hold counts only between OnTouchPress and OnTouchRelease, and only until one press has
        // fired.
        if (isTouched && !isProcessed)
        {
            touchHoldTime += Time.deltaTime;
            if (touchHoldTime < fixedProcessTime)
            {
                if (tapToNext.activeSelf)
                {
                    // The fill is the held fraction: 0.4 s of a 1 s hold gives 0.4.
                    nextProgress.fillAmount = touchHoldTime / fixedProcessTime;
                }
                if (tapToSkip.activeSelf)
                {
                    skipProgress.fillAmount = touchHoldTime / fixedProcessTime;
                }
            }
            else
            {
                // Completing the hold resets the bars and the timer. It plays SKIP when the tips
                // panel is open (the hold then skips the mission) or DECISION otherwise, then
                // advances through OnProcess.
                nextProgress.fillAmount = 0f;
                skipProgress.fillAmount = 0f;
                touchHoldTime = 0f;
                isProcessed = true;
                if (isTipsPanelShowed)
                {
                    sound.Play(TCVRTutorialSoundManager.SEType.SKIP);
                }
                else
                {
                    sound.Play(TCVRTutorialSoundManager.SEType.DECISION);
                }
                OnProcess();
            }
        }
    }

    /// <summary>
    /// Deactivates every entry's object before the tips panel is left.
    /// </summary>
    void AllDisableTutorialObjects()
    {
        for (int i = 0; i < tutorialObjects.Length; i++)
        {
            tutorialObjects[i].obj.SetActive(false);
        }
    }

    /// <summary>
    /// ボタンうごかす
    /// </summary>
    public void OnProcess()
    {
        // With the tips panel open, this clears all phase objects and waits for the panel to hide.
        // From TELEPORT_1 on it then fades to white and loads the next scene; before that it
        // advances one step.
        if (isTipsPanelShowed)
        {
            AllDisableTutorialObjects();
            tween.ShowTipsPanel(false, () =>
            {
                if (currentPhase >= TutorialPhase.TELEPORT_1)
                {
                    TCVRBlink.Instance.Blink(0.5f, 0.5f, Color.white,
                        () =>
                        {
                            SceneLoad();
                        }, null);
                }
                else
                {
                    stepPhase.MoveNext();
                }
            });
        }
        else
        {
            // Outside a mission, the tutorial panel hides first and the step advances in its
            // callback. During a mission without the tips panel, the step advances at once.
            if (!isMissionTrying)
            {
                tween.ShowTutorialPanel(false, () =>
                {
                    stepPhase.MoveNext();
                });
            }
            else
            {
                stepPhase.MoveNext();
            }
        }

        // These resets run after the direct advance. If the tween invokes its callback later, they
        // also run before any callback-driven advance, so a step run from such a callback keeps
        // the isMissionTrying it sets.
        isMissionTrying = false;
        isTipsPanelShowed = false;

        tween.ShowHelp(false);
    }

    /// <summary>
    /// Starts a hold; UpdateTouchTime measures its length each frame.
    /// </summary>
    public void OnTouchPress()
    {
        if (!isTouched)
        {
            isTouched = true;
        }
    }

    /// <summary>
    /// Ends a hold: clears the progress and the one-press lock so the next hold can fire, and shows
    /// the process button again.
    /// </summary>
    public void OnTouchRelease()
    {
        isProcessed = false;
        isTouched = false;
        nextProgress.fillAmount = 0f;
        skipProgress.fillAmount = 0f;
        touchHoldTime = 0f;
        processButton.SetActive(true);
    }

    /// <summary>
    /// Set in Start from the ReplayThumbCon key.
    /// </summary>
    private bool isReplay;
    

    //　*********************　追加（デート用)​　​　*********************

    int numCos = 0;

    /// <summary>
    /// Suffixes appended to the greeting and main scene names, indexed by the Costume preference;
    /// the stored value must be a valid index.
    /// </summary>
    [SerializeField]
    [Header("付加文字")]
    string[] strCostumeScene;

    /// <summary>
    /// Picks the next scene and fades into it over 2 s. A replay goes to TitleScene. A Tutorial key
    /// holding anything but 1 is set to 1 and also goes to TitleScene. Otherwise TCVR 1 loads the
    /// greeting or main scene, and TCVR 2 does the same only when TitleMenuManager.IsCalibration is
    /// set, loading CalibrationScene otherwise. Any other TCVR value loads nothing.
    /// </summary>
    private void SceneLoad()
    {
        // GetInt returns 0 when Costume is absent, so the first suffix is used.
        numCos = PlayerPrefs.GetInt("Costume");
        if (isReplay)
        {
            ScreenFadeManager.Instance.LoadSceneFade(TitleScene, 2f);
        }
        else
        {
            if (PlayerPrefs.HasKey("Tutorial") && PlayerPrefs.GetInt("Tutorial") != 1)
            {
                PlayerPrefs.SetInt("Tutorial", 1);
                ScreenFadeManager.Instance.LoadSceneFade(TitleScene, 2f);
            }
            else
            {
                if(PlayerPrefs.GetInt("TCVR") == 1){

                    
                    // ThumbConScene is chosen only when the Tutorial key is missing.
                    if (!PlayerPrefs.HasKey("Tutorial"))
                    {
                        ScreenFadeManager.Instance.LoadSceneFade(ThumbConScene, 2f);
                    }
                    else
                    {
                        // *********　　追加（デート用）     *********　　　
                        if (PlayerPrefs.HasKey("Greeting"))
                        {
                            if (PlayerPrefs.GetInt("Greeting") == 1)
                            {
                                ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2f);
                            }
                            else
                            {
                                ScreenFadeManager.Instance.LoadSceneFade(MainScene + strCostumeScene[numCos], 2f);
                            }
                        }
                        else
                        {
                            ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2f);
                        }
                        
                        // *********（デート用)       *********
                    }
                    

                }
                else if(PlayerPrefs.GetInt("TCVR") == 2)
                {
                    // The same choice as for TCVR 1, made only after calibration; otherwise
                    // CalibrationScene loads.
                    if (TitleMenuManager.IsCalibration)
                    {
                        if (!PlayerPrefs.HasKey("Tutorial"))
                        {
                            ScreenFadeManager.Instance.LoadSceneFade(ThumbConScene, 2f);
                        }
                        else
                        {
                            // *********　　追加（デート用）     *********　　　
                            if (PlayerPrefs.HasKey("Greeting"))
                            {
                                if (PlayerPrefs.GetInt("Greeting") == 1)
                                {
                                    ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2f);
                                }
                                else
                                {
                                    ScreenFadeManager.Instance.LoadSceneFade(MainScene + strCostumeScene[numCos], 2f);
                                }
                            }
                            else
                            {
                                ScreenFadeManager.Instance.LoadSceneFade(GreetingScene + strCostumeScene[numCos], 2f);
                            }
                            // *********（デート用)       *********

                        }
                    }
                    else
                    {
                        ScreenFadeManager.Instance.LoadSceneFade(CalibrationScene, 2f);
                    }
                }
            }
        }
    }
}
