/*
 * Ties a hand tracker's finger position and click gesture to grabbing, using and dropping scene
 * items, and to toggling a video and a light. Each frame the component moves itself and a collider
 * sphere to the first finger position. OnTriggerStay picks up or drops tagged colliders by
 * parenting them under this transform, which makes the held item child 0. While an item is held,
 * Update runs that item's action about every four seconds, chosen by the child's name. Grabs and
 * drops are kept 0.7 seconds apart, and the TV and the light use cool-down timers on the mode
 * manager.
 */
using UnityEngine;
using System.Collections;

    public class HandClick : MonoBehaviour {

        [SerializeField] HandTrackerManager HTM;
        [SerializeField] HandRepresentation HR;
        [SerializeField] TouchSceneMode ModeManager;

        [SerializeField] GameObject colsphere;
        [SerializeField] GameObject objVp;
        [SerializeField] ParticleSystem click;
        [SerializeField] HandManager clsHM;

        /// <summary>
        /// Particle system of the held item's effect. Update finds it by name, Emit uses it, and it
        /// keeps its last value between lookups.
        /// </summary>
        private ParticleSystem _ps;
        private bool isRunning;

        //　オートファイアーのインターバルタイマー
        float autoFire;
        /// <summary>
        /// Seconds since the last grab or drop. Update stops adding once the value reaches 10, so
        /// an idle value sits at or just above 10.
        /// </summary>
        float coolTime;
        bool isCatch;

        /// <summary>
        /// Number of frames Emit runs, emitting one particle per frame; for example, 10 gives 10
        /// particles over 10 frames.
        /// </summary>
        [SerializeField][Range(10,20)][Header("パーティクル設定")] int loop = 10;
        /// <summary>
        /// Seconds of holding between item actions; Update sets it back to 4 after each action.
        /// </summary>
        float burst = 4;
        [SerializeField] LayerMask layerVrRay;

        /// <summary>
        /// Gets a value indicating whether this <see cref="HandClick"/> is catch.
        /// </summary>
        public bool IsCatch
        {
            // Setting this changes only the flag, so no item is parented or unparented.
            get
            {
                return isCatch;
            }
            set
            {
                isCatch = value;
            }
        }

        void Start ()
        {
            isCatch = false;
            coolTime = 0;
            isRunning = false;
        }

        void Update ()
        {
            if (coolTime < 10)
            {
                coolTime += Time.deltaTime;
            }
            // Both follow the first finger position every frame, so a held child moves with the
            // hand.
            transform.position = HR.FingerPos[0];
            colsphere.transform.position = HR.FingerPos[0];

            // A trigger value of 1 emits one click particle at the fingertip, whether or not
            // anything is grabbed.
            if (HTM.GetManomotionGesture().mano_gesture_trigger == 1)
            {
                click.gameObject.transform.position = HR.FingerPos[0];
                click.Emit(1);
            }
            if (isCatch)
            {
                autoFire += Time.deltaTime;

                // Fires after about four seconds of continuous holding. autoFire is reset only
                // after an action or when nothing is held.
                if (autoFire > burst)
                {

                    // The held item is child 0 because grabbing parents it here, and its name
                    // picks the action.
                    string itemName = gameObject.transform.GetChild(0).gameObject.name;
                    if (itemName == "C_Smartphone")
                    {
                        AudioClip se = gameObject.transform.GetChild(0).gameObject.GetComponent<AudioSource>().clip;
                        gameObject.transform.GetChild(0).gameObject.GetComponent<AudioSource>().PlayOneShot(se);
                    }
                    else if (itemName == "C_Watergun")
                    {
                        // Searches the held item's first child for a child named SplashEffect and
                        // takes the particle system on that node's first child. If several match,
                        // the last one wins; if none match, _ps keeps its earlier value.
                        int count = gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.childCount;
                        for (int i = 0; i < count; i++)
                        {
                            if ("SplashEffect" == gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.name)
                            {
                                _ps = gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();
                            }
                        }
                        // Returning here skips the timer reset, so the check repeats each frame
                        // until the effect's particles are gone.
                        if (_ps.particleCount > 0)
                        {
                            return;
                        }
                        StartCoroutine(Emit());
                        if (gameObject.transform.GetChild(0).gameObject.GetComponent<RayTest>() != null)
                        {
                            gameObject.transform.GetChild(0).gameObject.GetComponent<RayTest>().Ray();
                        }
                        // The hand manager's action runs only when Ray(1f) returns true.
                        if (gameObject.transform.GetChild(0).gameObject.GetComponent<RayTest>().Ray(1f))
                        {
                            clsHM.Action();
                        }
                    }
                    else if (itemName == "C_Yoghurt")
                    {
                        // Same lookup as for the water gun, but for a node named Effect.
                        int count = gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.childCount;

                        for (int i = 0; i < count; i++)
                        {
                            if ("Effect" == gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.name)
                            {
                                _ps = gameObject.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.transform.GetChild(i).gameObject.transform.GetChild(0).GetComponent<ParticleSystem>();
                            }
                        }
                        if (_ps.particleCount > 0)
                        {
                            return;
                        }
                        StartCoroutine(Emit());
                        if (gameObject.transform.GetChild(0).gameObject.GetComponent<RayTest>().Ray(1f))
                        {
                            clsHM.Action();
                        }
                    }
                    else if (itemName == "C_Toothbrush")
                    {

                        // Each action toggles the toothbrush: playing audio is stopped and the
                        // Animator bool ON cleared, otherwise both are started.
                        if (gameObject.transform.GetChild(0).gameObject.GetComponentInChildren<AudioSource>().isPlaying)
                        {
                            gameObject.transform.GetChild(0).gameObject.GetComponentInChildren<AudioSource>().Stop();
                            gameObject.transform.GetChild(0).gameObject.GetComponentInChildren<Animator>().SetBool("ON", false);

                        }
                        else
                        {
                            gameObject.transform.GetChild(0).gameObject.GetComponentInChildren<AudioSource>().Play();
                            gameObject.transform.GetChild(0).gameObject.GetComponentInChildren<Animator>().SetBool("ON", true);
                        }
                    }


                    autoFire = 0f;
                    burst = 4f;
                }
            }
            else
            {
                // While nothing is held the timer stays at zero, so each new grab waits the full
                // interval.
                autoFire = 0f;
            }
        }
        void OnTriggerStay(Collider col)
        {
            // Nothing here runs during a screen fade or while this component is disabled.
            if(!ScreenFadeManager.isFade&&this.gameObject.GetComponent<HandClick>().enabled)
            {
                //タグがItemの場合
                if (coolTime >= 0.7f)
                {
                    // A grab or drop needs the trigger gesture while touching the collider, and
                    // 0.7 seconds since the last one. Because coolTime is reset on each toggle, a
                    // gesture held over several frames does not flip the item back and forth.
                    if (HTM.GetManomotionGesture().mano_gesture_trigger == 1)
                    {//押していてかつアイテムから出てくる光線に触れている時に発動
                        // While an item is held, a gesture on any item drops the held one, child 0.
                        if (isCatch && (col.gameObject.tag == "item" || col.gameObject.tag == "itemGrv"))
                        {
                            col = transform.GetChild(0).GetComponent<Collider>();
                        }
                        // Plain items are only reparented: picking up snaps them to the hand's
                        // origin, and dropping leaves them where they are in world space.
                        if (col.gameObject.tag == "item")
                        {
                            if (isCatch)
                            {
                                col.transform.parent = null;
                                coolTime = 0;
                                isCatch = !isCatch;
                            }
                            else
                            {
                                //アイテム取った！
                                col.transform.parent = transform;
                                col.transform.localPosition = Vector3.zero;
                                coolTime = 0;
                                isCatch = !isCatch;
                            }
                        }
                        else if (col.gameObject.tag == "itemGrv")
                        {
                            if (isCatch)
                            {
                                // Dropping a gravity item turns its physics back on and restores
                                // the smartphone screen if the item is the smartphone. It also
                                // starts ResetTrigger, which makes the collider sphere solid again
                                // 0.65 seconds later.
                                col.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                                StartCoroutine("ResetTrigger");
                                ReleaseAction(col.gameObject);
                                col.gameObject.transform.parent = null;
                                coolTime = 0;
                                isCatch = !isCatch;
                            }
                            else
                            {
                                //アイテム取った！
                                col.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                                // With the Rigidbody made kinematic on the line above, the item
                                // follows the hand. The collider sphere stays a trigger until
                                // ResetTrigger runs after a drop.
                                colsphere.GetComponent<SphereCollider>().isTrigger = true;
                                col.transform.parent = transform;
                                col.transform.localPosition = Vector3.zero;
                                ItemAction(col.gameObject);
                                coolTime = 0;
                                isCatch = !isCatch;
                            }
                        }
                        else if (NoToMask(col.gameObject.layer) == layerVrRay)
                        {
                            if (col.gameObject.GetComponent<VRBaseEventTrigger>() != null)
                            {
                                //VR用のスクリプトを読み込んでいるボタンの場合に動く
                                col.gameObject.GetComponent<VRBaseEventTrigger>().OnProcess.Invoke();
                            }
                        }
                    }

                }

                //タグがTVの場合
                if (ModeManager.CoolTimeTv >= 1.5f)
                {
                    // The TV needs no gesture: touching it toggles the video and its renderer.
                    // Resetting CoolTimeTv to 0 blocks the next toggle until the timer reaches 1.5
                    // again.
                    if (col.gameObject.tag == "tv")
                    {
                        Debug.Log("hit");
                        if (objVp.GetComponent<UnityEngine.Video.VideoPlayer>().isPlaying)
                        {
                            objVp.GetComponent<UnityEngine.Video.VideoPlayer>().Pause();
                            objVp.GetComponent<MeshRenderer>().enabled = false;
                            ModeManager.CoolTimeTv = 0f;
                        }
                        else
                        {
                            objVp.GetComponent<MeshRenderer>().enabled = true;
                            objVp.GetComponent<UnityEngine.Video.VideoPlayer>().Play();
                            ModeManager.CoolTimeTv = 0f;
                        }
                    }
                }

                //タグがLighの場合
                if (ModeManager.CoolTimeLight >= 5f)
                {
                    // The light also needs no gesture, and its timer is not reset here.
                    if (col.gameObject.tag == "Light")
                    {
                        ModeManager.LightReverse();
                    }
                }
            }
        }

        /// <summary>
        /// Sets each item's held pose; names other than these three get no pose.
        /// </summary>
        private void ItemAction(GameObject item)
        {
            if(item.gameObject.name=="C_Smartphone")
            {
                GameObject obj = item.transform.GetChild(0).gameObject;
                obj.transform.Find("screen").gameObject.SetActive(false);
                obj.transform.Find("Camera").gameObject.SetActive(true);
                item.transform.localEulerAngles = new Vector3(0f, 180.0f,0f);

            }
            else if (item.gameObject.name == "C_Watergun")
            {
                item.gameObject.transform.localEulerAngles = new Vector3(0f, 90.0f, 0f);
            }
            else if (item.gameObject.name == "C_Yoghurt")
            {

                // For the yoghurt, the hand transform itself is tilted 45 degrees about x, not the
                // item.
                this.gameObject.transform.localEulerAngles = new Vector3(45f, 0, 0);
            }
        }

        /// <summary>
        /// Undoes only the smartphone's screen and camera swap; rotations set by ItemAction stay.
        /// </summary>
        private void ReleaseAction(GameObject item)
        {
            if (item.gameObject.name == "C_Smartphone")
            {
                GameObject obj = item.transform.GetChild(0).gameObject;
                obj.transform.Find("screen").gameObject.SetActive(true);
                obj.transform.Find("Camera").gameObject.SetActive(false);
            }
        }
        IEnumerator ResetTrigger()
        {
            yield return new WaitForSeconds(0.65f);
            colsphere.GetComponent<SphereCollider>().isTrigger = false;
        }
        /// <summary>
        /// Turns a layer index into a one-bit mask; for example, 3 becomes 8.
        /// </summary>
        public LayerMask NoToMask(int layerNo)
        {
            return 1 << layerNo;
        }
        IEnumerator Emit()
        {
            // The flag stops runs from overlapping: a call made while another is running ends at
            // once.
            if (isRunning)
            {
                yield break;
            }
            else
            {
                isRunning = true;
                for (int i = 0; i < loop; i++)
                {
                    // Emits into whatever _ps holds at that frame, one particle, then waits one
                    // frame.
                    _ps.Emit(1);
                    yield return null;
                }
                isRunning = false;
            }
        }
    }
