using UnityEngine;

public class ReviewManager : SingletonMonoBehaviour<ReviewManager> {
    private bool _canReviewInApp;
    [SerializeField, Header("-----各OSのID-----")]
    private int _iosID = 0;
    [SerializeField]
    private string _androidID = "com.example.app";

    public bool CanReviewInApp { get => _canReviewInApp; }

    protected override void Init() {
        base.Init();
    }
    public void RequestReview()
    {
#if UNITY_ANDROID
        //ストアの評価する画面を開く
        Application.OpenURL("market://details?id=" + _androidID);
        
#elif UNITY_IOS
        Application.OpenURL("itms-apps://itunes.apple.com/app/id"+ _iosID + "?action=write-review");
#endif
    }
}
