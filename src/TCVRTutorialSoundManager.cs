/*
 * Plays tutorial sound effects by type through one instance exposed as Instance. Short effects go
 * through this object's AudioSource as one-shots. The gaze sound uses its own AudioSource so it
 * can be stopped when the gaze breaks. Awake must run before callers read Instance.
 */
using UnityEngine;

public class TCVRTutorialSoundManager : MonoBehaviour
{
    static TCVRTutorialSoundManager instance = null;

    [System.Serializable]
    public class SoundData
    {
        public SEType type;
        public AudioClip clip;
    }

    public enum SEType
    {
        SUCCESS,    // ミッション成功音
        DECISION,   // 任務決定音
        GAZE,       // 時間制限有り決定音
        COMPLETE,   // チュートリアル完了音
        SKIP,       // スキップ音
        START,      // ミッション開始音
        OK          // 任務完了音
    }

    [SerializeField]
    SoundData[] soundData;
    [SerializeField]
    AudioSource gazeSound;

    AudioSource sePlayer;
    
    public static TCVRTutorialSoundManager Instance
    {
        get
        {
            // Logs an error but still returns null when no instance has awoken.
            if (!instance)
            {
                Debug.LogError("TCVRTutorialSoundManager has not found.");
            }
            return instance;
        }
    }

    private void Awake()
    {
        // The first instance to wake is kept; later ones are not reachable through Instance.
        if (!instance)
        {
            instance = this;
        }
        sePlayer = GetComponent<AudioSource>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void Play(SEType type)
    {
        // Every entry with a matching type plays, so duplicate types play several clips and a
        // missing type plays nothing. GAZE ignores the entry's clip and restarts gazeSound from
        // its beginning.
        foreach(SoundData data in soundData)
        {
            if(data.type == type)
            {
                if(type == SEType.GAZE)
                {
                    if (gazeSound.isPlaying)
                    {
                        gazeSound.Stop();
                    }
                    gazeSound.Play();
                }
                else
                {
                    sePlayer.PlayOneShot(data.clip);
                }
            }
        }
    }

    public void StopGazeSound()
    {
        gazeSound.Stop();
    }

}
