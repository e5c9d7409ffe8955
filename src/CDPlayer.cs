/*
 * Plays a list of clips through one AudioSource and keeps the title text, the play icon, the
 * repeat icon and the canvas Animator's "Visible" and "Play" bools in step with it. The field
 * nowNumner holds the current track and indexes clips and clipName together. Start selects track
 * 0, and MusicSelect steps the track in either direction with wrap-around. Update resets the play
 * icon whenever the source is not playing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CD型のARのUI制御
/// </summary>
public class CDPlayer : MonoBehaviour
{
    [SerializeField, Header("*AudioSource")]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip[] clips;
    [SerializeField]
    private Text txtMusicTitle;
    [SerializeField, TextArea]
    private string[] clipName;
    [SerializeField]
    private Text txtClipTime, txtPlayTime;
    private int nowNumner;

    [SerializeField]
    private GameObject objPlayerCanvas;
    [SerializeField]
    private Image imgPlayIcon;
    /// <summary>
    /// Index 0 is the stopped or paused icon and index 1 is the playing icon.
    /// </summary>
    [SerializeField]
    private Sprite[] srcPlayIcon;

    [SerializeField]
    private Image imgRepeaticon;

    // Start is called before the first frame update
    void Start()
    {
        audioSource.playOnAwake = false;
        nowNumner = 0;
        if(clips.Length >= 1)
        {
            audioSource.clip = clips[0];
        }
        txtMusicTitle.text = clipName[0];

    }

    // Update is called once per frame
    void Update()
    {
        // This check runs every frame, so a clip that ends by itself returns the icon to index 0
        // without any button press.
        if (!audioSource.isPlaying)
        {
            imgPlayIcon.sprite = srcPlayIcon[0];
        }
    }

    //注視判定を適用したときのプレイヤー制御
    public void RayTriggerEvent(bool isEnter)
    {
        if (isEnter)
        {
            objPlayerCanvas.GetComponent<Animator>().SetBool("Visible",true);

        }
        else
        {
            objPlayerCanvas.GetComponent<Animator>().SetBool("Visible", false);
        }
    }

    //音楽の再生停止
    public void PlayStop()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Pause();
            imgPlayIcon.sprite = srcPlayIcon[0];

            objPlayerCanvas.GetComponent<Animator>().SetBool("Play", false);
        }
        else
        {
            audioSource.Play();
            imgPlayIcon.sprite = srcPlayIcon[1];

            objPlayerCanvas.GetComponent<Animator>().SetBool("Play", true);
        }
    }

    //音楽を次へすすめる or 前へ戻す
    public void MusicSelect(bool next)
    {
        if (next)
        {
            // Wraps forward; with 3 clips, index 2 becomes (2+1)%3 = 0.
            nowNumner = (nowNumner + 1) % clips.Length;
            audioSource.clip = clips[nowNumner];
            txtMusicTitle.text = clipName[nowNumner];

            // A skip always starts playback, even from pause, so the icon and the Animator "Play"
            // bool are forced to the playing state.
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
            audioSource.Play();

            imgPlayIcon.sprite = srcPlayIcon[1];
            if(objPlayerCanvas.GetComponent<Animator>().GetBool("Play") == false)
            {
                objPlayerCanvas.GetComponent<Animator>().SetBool("Play", true);
            }
        }
        else
        {
            // Adding clips.Length keeps the dividend non-negative, because C# % keeps its sign;
            // with 3 clips, index 0 becomes (0-1+3)%3 = 2.
            nowNumner = (nowNumner - 1 + clips.Length) % clips.Length;
            audioSource.clip = clips[nowNumner];
            txtMusicTitle.text = clipName[nowNumner];
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            audioSource.Play();

            imgPlayIcon.sprite = srcPlayIcon[1];
            if (objPlayerCanvas.GetComponent<Animator>().GetBool("Play") == false)
            {
                objPlayerCanvas.GetComponent<Animator>().SetBool("Play", true);
            }
        }
    }

    //ループ再生の切り替え
    public void LoopSelecter()
    {
        // Toggles looping; the repeat icon is half transparent when off and opaque when on.
        if (audioSource.loop)
        {
            audioSource.loop = false;
            imgRepeaticon.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            audioSource.loop = true;
            imgRepeaticon.color = new Color(1, 1, 1, 1);

        }
    }
}
